using GarriVan.DataStructures;

namespace GarriVan.UI
{
	/// <summary>
	/// Asks which path of a node with both a true and a false path survives its deletion. It is the
	/// replace dialog without the "Both Paths" choice, which a deleted node cannot keep.
	/// </summary>
	public class KeepPathDialog : ReplaceKeepPathDialog
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public KeepPathDialog() : base(false)
		{
			label1.Text = "The node you are deleting has a true path and a false path. Which path would you like to keep?";
		}

		/// <summary>
		/// Gets the method by which the user has chosen to delete the node. Read it only after
		/// ShowDialog returns OK.
		/// </summary>
		public DeleteNodeMethod DeleteNodeMethod
		{
			get
			{
				switch (ReplaceNodeMethod)
				{
					case ReplaceNodeMethod.KeepTrueFlowPath:
						return DeleteNodeMethod.KeepTrueFlowPath;
					case ReplaceNodeMethod.KeepFalseFlowPath:
						return DeleteNodeMethod.KeepFalseFlowPath;
					default:
						return DeleteNodeMethod.DeleteBothPaths;
				}
			}
		}
	}
}
