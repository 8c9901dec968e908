using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace GarriVan.Commands.UI
{
	/// <summary>
	/// Wait for a key to be pressed on the pendant to continue on thorugh the program.
	/// </summary>
	[Serializable] // Required for ISerializable
    public class WaitForKeyPressCommandNode : ProcessCommandNode, ISerializable
    {
		#region Constants

        /// <summary>
        /// Index that Message falls back to when DataSource switches to StoredWithStaticIndex and
        /// the current text is not a number in range.
        /// </summary>
        private const string DEFAULT_INDEX = "1";

        #endregion

		#region Private Members

        private string m_message;
        private DataSource m_dataSource;

        #endregion

        #region Construction

        /// <summary>
        /// Create a new instance of the command
        /// </summary>
        public WaitForKeyPressCommandNode(CommandNode parent) : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        protected WaitForKeyPressCommandNode(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // A failure on either field resets both to defaults, so a message is never paired with
            // a data source it was not saved with.
            try
            {
				m_message = info.GetString("m_message");
                m_dataSource = (DataSource)info.GetValue("m_dataSource", typeof(DataSource));
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        /// <summary>
        /// Load defaults for the object.
        /// </summary>
        private void LoadDefaults()
        {
			m_message = "Press a key to continue";
			m_dataSource = DataSource.Static;
        }

        #endregion

		#region Serialization

        /// <summary>
        /// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"></see>) for this serialization.</param>
        /// <exception cref="T:System.Security.Permissions.SecurityPermission">
        /// 	<PermissionSet class="System.Security.Permissions.SecurityPermission" version="1"><IPermission class="System.Security.Permissions.SecurityPermission" version="1" Flags="SerializationFormatter" /></PermissionSet>
        /// </exception>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
			info.AddValue("m_message", m_message);
            info.AddValue("m_dataSource", m_dataSource);
            base.GetObjectData(info, context);
        }

        #endregion

		#region CommandNode Members

        /// <summary>
        /// Create a copy of the command.
        /// </summary>
        /// <returns>Copy of the command</returns>
        public override object Clone()
        {
            // The copy is built through the properties, so their checks run again. DataSource is
            // set before Message, so a stored-index message like "5" is checked as an index.
            return new WaitForKeyPressCommandNode(null)
            {
				Message = this.Message,
                DataSource = this.DataSource,
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Emit the contents of this command.
        /// </summary>
        /// <returns>String - emitted code for this item</returns>
        public override string Emit()
        {
            StringBuilder builder = new StringBuilder();

			builder.Append("WaitForKeyPress(");
            // Message is a literal only for Static. For StoredWithStaticIndex it is inserted
            // unquoted as an index, and Local and StoredWithLocalIndex ignore it. Any other
            // DataSource value writes an empty argument list.
            switch (m_dataSource)
            {
                case DataSource.Static:
					// The message is quoted as it stands, so a message that contains a double
					// quote ends the script string early.
					builder.Append("\"");
					builder.Append(m_message);
					builder.Append("\"");
                    break;
                case DataSource.Local:
                    builder.Append("s1");
                    break;
                case DataSource.StoredWithStaticIndex:
                    builder.AppendFormat("storedstrings[{0}]", m_message);
                    break;
                case DataSource.StoredWithLocalIndex:
                    builder.Append("storedstrings[i1]");
                    break;
            }
			builder.Append(");");
			builder.Append("\r\n");


            // The next command in the chain is emitted right after this one, so a chain yields one
            // script block.
            if (TrueNode != null)
            {
                builder.Append(((CommandNode)TrueNode).Emit());
            }

            builder.Append("\r\n");

            return builder.ToString();

        }

        #endregion

		#region Public Properties

        /// <summary>
        /// Get the base name of the clas.
        /// </summary>
        /// <value>Class name</value>
        [Browsable(false)]
        public override string CommandName
		{
			get
			{
				return Properties.Resources.UIWaitForKeypress;
			}
		}
		
		/// <summary>
		/// Gets or sets the data source for this command.
		/// </summary>
		/// <value>An instance of <see cref="DataSource"/>.</value>
		/// <remarks>Default is <see cref="DataSource.Static"/>.</remarks>
		[DefaultValue(DataSource.Static), LocalizedDescription("WaitForKeyPressCommandNode_DataSource")]
		public DataSource DataSource
		{
			get
			{
				return m_dataSource;
			}
			set
			{
				// The message is only coerced when entering StoredWithStaticIndex. For example
				// "abc" or "1000" becomes "1", while "42" is kept.
				if(m_dataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
				{
					int index;
					if(Int32.TryParse(m_message, out index))
					{
						// This accepts 1 to 999, but the Message setter accepts up to 1000. A
						// saved "1000" therefore resets to "1" when the mode is chosen again.
						if(index <= 0 || index >= Generator.NUMBER_OF_STRINGS)
						{
							m_message = DEFAULT_INDEX;
						}
					}
					else
					{
						m_message = DEFAULT_INDEX;
					}
				}
                m_dataSource = value;
				SetDirty();
			}
		}

        /// <summary>
        /// Gets or sets the output message to use.
        /// </summary>
        [DefaultValue("Press a key to continue"), LocalizedDescription("WaitForKeyPressCommandNode_Message")]
        public string Message
        {
            get
            {
                return m_message;
            }
            set
            {
                // In StoredWithStaticIndex mode the text must be an integer from 1 to 1000. Any
                // other text throws and leaves the message unchanged.
                if (m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    int index;
                    if (Int32.TryParse(value, out index))
                    {
                        if (index <= 0)
                        {
                            throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource);
                        }
                        else if(index > Generator.NUMBER_OF_STRINGS)
                        {
                            throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_ValueTooLargeDataSource,
                                Generator.NUMBER_OF_STRINGS));
                        }
						// The text is stored normalised, so " 07" is saved as "7" and emits
						// storedstrings[7].
						m_message = index.ToString(CultureInfo.InvariantCulture);
						SetDirty();
						return;
                    }
                    else
                    {
                         throw new ArgumentException(Properties.Resources.PropertyError_InvalidValueDataSource);
                    }
                }
                // In all other modes any text is accepted, including null or empty.
                m_message = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Gets the extended description.
        /// </summary>
        /// <returns>Extended description</returns>
        [Browsable(false)]
        public override string ExtendedDescription
		{
			get
			{
				return Properties.Resources.UIWaitForKeypressExtendedDescription;
			}
		}

        #endregion
    }
}
