using System;
using System.ComponentModel;
using GarriVan.Commands;
using GarriVan.DataStructures;
using System.Runtime.Serialization;
using GarriVan.Properties;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Text;

namespace GarriVan.Commands.Storage
{
	/// <summary>
	/// Command node representing a Read Integer command.
	/// </summary>
	[Serializable]
	public class ReadIntegerCommandNode : DataOutputCommandNode, ISerializable
	{
		#region Private Constants

		/// <summary>
		/// The default index.
		/// </summary>
		private const int DEFAULT_INDEX = 1;

		#endregion

		#region Private Fields

		/// <summary>
		/// Static means m_index is emitted as a literal slot; Local means the slot is taken from
		/// the local i1 at run time.
		/// </summary>
		private StorageIndexSource m_indexSource;
		private int m_index;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ReadIntegerCommandNode"/> class.
		/// </summary>
		public ReadIntegerCommandNode(CommandNode parent) : base(null, parent)
		{
			// Starts reading the static slot 1.
			LoadDefaults();
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Initializes a new instance of the <see cref="ReadIntegerCommandNode"/> class.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
			Justification = "Only called from deserializing constructor.")]
		protected ReadIntegerCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// If either key is missing or invalid, both fields revert to defaults together.
			try
			{
				m_indexSource = (StorageIndexSource)info.GetValue("m_indexSource", typeof(StorageIndexSource));
				m_index = info.GetInt32("m_index");
			}
			catch (Exception)
			{
				LoadDefaults();
			}
		}

		/// <summary>
		/// Shared by the normal constructor and the deserialization fallback.
		/// </summary>
		private void LoadDefaults()
		{
			m_indexSource = StorageIndexSource.Static;
			m_index = DEFAULT_INDEX;
		}

		/// <summary>
		/// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		[SuppressMessage("Microsoft.Usage", "CA2102:CatchNonClsCompliantExceptionsInGeneralHandlers")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
			Justification = "Interface method so can't throw ArgumentNullException.")]
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("m_indexSource", m_indexSource);
			info.AddValue("m_index", m_index);

			base.GetObjectData(info, context);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the name of the Command.
		/// </summary>
		[Browsable(false)]
		public override string CommandName
		{
			get { return Resources.StorageReadInteger; }
		}

		/// <summary>
		/// Gets or sets the index source.
		/// </summary>
		/// <value>The index source.</value>
		[DefaultValue(StorageIndexSource.Static)]
		[LocalizedDescription("ReadIntegerCommandNode_IndexSource")]
		public StorageIndexSource IndexSource
		{
			get
			{
				return m_indexSource;
			}
			set
			{
				// Runs only when switching to Static from another source. An index outside 1..999
				// becomes DEFAULT_INDEX; 1000 is also reset here, though the Index setter accepts
				// it.
				if (value == StorageIndexSource.Static
					&& m_indexSource != StorageIndexSource.Static)
				{
					// limit to between (greater than) 0 and 1000
					if (m_index <= 0
						|| m_index >= 1000)
					{
						m_index = DEFAULT_INDEX;
					}
				}
				m_indexSource = value;
				SetDirty();
			}
		}

		/// <summary>
		/// Gets or sets the index.
		/// </summary>
		/// <value>The index.</value>
		[DefaultValue(DEFAULT_INDEX)]
		[LocalizedDescription("ReadIntegerCommandNode_Index")]
		public int Index
		{
			get
			{
				return m_index;
			}
			set
			{
				// While the source is Local, any integer is stored unchecked.
				if (m_indexSource == StorageIndexSource.Static)
				{
					// limit to between (greater than) 0 and 1000
					if (value <= 0)
					{
						throw new ArgumentOutOfRangeException(Resources.PropertyError_IndexSourceStatic);
					}

					if (value > 1000)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_IndexSourceStaticHigh, 1000));
					}
				}

				m_index = value;
				SetDirty();
			}
		}

		/// <summary>
		/// Gets the extended description of the Command.
		/// </summary>
		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.StorageReadIntegerExtendedDescription; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			// IndexSource is copied before Index so the index is validated against the copied
			// source.
			CommandNode newNode = new ReadIntegerCommandNode(null);

			((ReadIntegerCommandNode)newNode).IndexSource = IndexSource;
			((ReadIntegerCommandNode)newNode).Index = Index;
			((ReadIntegerCommandNode)newNode).Comments = Comments;

			return newNode;
		}

		/// <summary>
		/// Emits actionscript code for current node and its descendents.
		/// </summary>
		/// <returns>Actionscript text.</returns>
		public override string Emit()
		{
			StringBuilder sb = new StringBuilder();

			// The result overwrites i1. Because the Local index is also i1, ReadInteger(i1)
			// replaces its own index variable.
			sb.Append("i1 := ReadInteger(");
			switch (m_indexSource)
			{
				case StorageIndexSource.Local:
					sb.Append("i1");
					break;
				case StorageIndexSource.Static:
				// Any unrecognised enum value is emitted as a static slot.
				default:
					sb.AppendFormat("{0}", Index);
					break;
			}
			sb.Append(");\r\n");

			// A missing next node emits nothing, so no return is generated.
			if (TrueNode != null)
			{
				sb.Append(((CommandNode)TrueNode).Emit());
			}

			sb.Append("\r\n");

			return sb.ToString();
		}

		#endregion
	}
}
