/*
 * Abstract base for flow nodes that adds a command node key and three highlight color schemes next
 * to the normal scheme each subclass defines. Selected, insert and replace all use a flat fill in
 * their own color, with a dark outline and black text. They turn the gradient off but still set a
 * gradient mode and color. Going back to the usual look means calling SetNormalColorScheme.
 */
using System.Drawing;

using Lassalle.Flow;

namespace GarriVan.UI.UINodes
{
	public abstract class UINode : Node
	{
        #region Public constants

        /// <summary>
        /// Public so other code can use the same highlight colors that the scheme methods below
        /// apply.
        /// </summary>
        public static readonly Color    NODE_INSERT_COLOR               = Color.PaleGreen;

        public static readonly Color    NODE_REPLACE_COLOR              = Color.LightSteelBlue;

        public static readonly Color    NODE_AND_CHILDREN_SELECT_COLOR = Color.Goldenrod;

        #endregion Public constants

		#region Private Data

        /// <summary>
        /// Key tying this drawn node to a command node; null until assigned.
        /// </summary>
        private string          m_commandNodeKey;

        #endregion Private Data

		#region Constructors

		protected UINode() 
			: base()
		{
			// Do nothing
		}
		#endregion Constructors

		#region Functions

		public virtual void SetSelectedColorScheme()
		{
			DrawColor       = SystemColors.ControlDarkDark;
			TextColor       = Color.Black;
			FillColor		= NODE_AND_CHILDREN_SELECT_COLOR;
			// With the gradient off, the node shows a flat FillColor.
			Gradient        = false;
			GradientMode    = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
			GradientColor   = Color.FromArgb (255, 121, 193, 39);
		}

		public virtual void SetInsertColorScheme()
		{
			DrawColor       = SystemColors.ControlDarkDark;
			TextColor       = Color.Black;
			FillColor		= NODE_INSERT_COLOR;
			Gradient        = false;
			GradientMode    = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
			GradientColor   = Color.FromArgb (255, 121, 193, 39);
		}

		public virtual void SetReplaceColorScheme()
		{
			DrawColor       = SystemColors.ControlDarkDark;
			TextColor       = Color.Black;
			FillColor		= NODE_REPLACE_COLOR;
			Gradient        = false;
			GradientMode    = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
			GradientColor   = Color.FromArgb (255, 121, 193, 39);
		}

        /// <summary>
        /// Each subclass restores its own shape-specific look here; the constructors shown call it
        /// once at creation.
        /// </summary>
        public abstract void SetNormalColorScheme();

		#endregion Functions

		#region Properties

		public string CommandNodeKey
		{
			get 
			{
				return m_commandNodeKey;
			}
			set 
			{
				m_commandNodeKey = value;
			}
		}
		#endregion Properties

	}
}
