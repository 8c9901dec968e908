/*
 * Models one SetAnalogOut command in a tree of command nodes and turns it into indicator script
 * text. The data source decides how the integer value is read: as the literal output value, as a
 * stored-integer index, or ignored when a local variable is used. The DataSource setter and the
 * Value setter keep the value in range for the current source. Emit writes the call as an if/else
 * and recurses into the true and false child nodes.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using GarriVan.Properties;
using System.ComponentModel;
using System.Security.Permissions;

namespace GarriVan.Commands.Analog
{
    /// <summary>
    /// Decision node that emits a SetAnalogOut call and branches on whether the indicator returns
    /// SysOK.
    /// </summary>
    [Serializable]
	public class SetAnalogOutCommandNode: DecisionCommandNode, ISerializable
	{
        #region Private Members

        /// <summary>
        /// Highest value the analog output takes.
        /// </summary>
        public const int MAX_VALUE = 4094;

        /// <summary>
        /// Decides whether m_value is emitted as a literal, as a stored index, or not at all.
        /// </summary>
        private DataSource m_dataSource;
        /// <summary>
        /// Literal output value for Static, index for StoredWithStaticIndex; unused by Emit for the
        /// two local sources.
        /// </summary>
        private int m_value;

        #endregion // End of private members.

        #region Constructors

		/// <summary>
		/// The base receives null as its first argument and the given parent.
		/// </summary>
		public SetAnalogOutCommandNode( CommandNode parent )
			:base( null, parent)
		{
            LoadDefaults();
		}

        /// <summary>
        /// Reads the same two keys that GetObjectData writes; the base restores its own state
        /// first.
        /// </summary>
        protected SetAnalogOutCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
            // Any missing or mistyped key resets both fields to defaults.
            try
            {
                m_dataSource = (DataSource)info.GetValue("m_dataSource", typeof(DataSource));
                m_value = info.GetInt32("m_value");
            }
            catch(Exception)
            {
                LoadDefaults();
            }
		}

        /// <summary>
        /// Static with 0 is a valid pair, since the Value setter accepts 0 when the source is
        /// Static.
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSource = DataSource.Static;
            m_value = 0;
        }

		#endregion // End of constructors

		#region Explicit IDeserialization Implementation

        /// <summary>
        /// Key names must match the deserialization constructor, or loading falls back to defaults.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_dataSource", m_dataSource);
            info.AddValue("m_value", m_value);
            base.GetObjectData(info, context);
        }

		#endregion

        #region TreeNode Members
        /// <summary>
        /// The data source is assigned before the value so the setter validates against it.
        /// </summary>
        public override object Clone()
        {
            // The clone is built with a null parent and starts from the defaults before the
            // properties are copied.
            SetAnalogOutCommandNode clone = new SetAnalogOutCommandNode(null);

            clone.DataSource = DataSource;
            clone.Value = Value;
            clone.Comments = Comments;

            return clone;
        }
        #endregion

        /// <summary>
        /// Builds "if SetAnalogOut(value) = SysOK then ... else ... end if;", e.g.
        /// "if SetAnalogOut(storedintegers[3]) = SysOK then".
        /// </summary>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("if SetAnalogOut(");
            // Any unlisted source falls through to the literal case.
            switch (m_dataSource)
            {
                case DataSource.Static:
                default:
                    sb.Append(m_value);
                    break;
                // The local sources emit i1 and ignore m_value.
                case DataSource.Local:
                    sb.Append("i1");
                    break;
                // For example, a value of 3 gives storedintegers[3].
                case DataSource.StoredWithStaticIndex:
                    sb.Append("storedintegers[");
                    sb.Append(m_value);
                    sb.Append("]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    sb.Append("storedintegers[i1]");
                    break;
            }

            // The call is compared with SysOK, so the true branch runs only on success.
            sb.Append(") = SysOK then\r\n");

            // true branch
            if (this.TrueNode != null)
            {
                sb.Append(((CommandNode)this.TrueNode).Emit());
            }
            else
            {
                // A missing child becomes a plain return in that branch.
                sb.Append("return;\r\n");
            }

            sb.Append("else\r\n");

            // false branch
            if (this.FalseNode != null)
            {
                sb.Append(((CommandNode)this.FalseNode).Emit());
            }
            else
            {
                sb.Append("return;\r\n");
            }

            sb.Append("end if;\r\n");

            // A blank line separates this block from the next emitted command.
            sb.Append("\r\n");

            return sb.ToString();
        }

        [Browsable(false)]
        public override string CommandName
        {
            get { return Resources.SetAnalogOut; }
        }

		#region Public Properties

        [LocalizedDescription("SetAnalogOutCommandNode_DataSource")]
        [DefaultValue(DataSource.Static)]
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set 
            {
                // Switching into StoredWithStaticIndex resets an out-of-range index to 1, and
                // back to Static resets an out-of-range value to 0.
                if (value == DataSource.StoredWithStaticIndex && (m_value <= 0 || m_value > Generator.NUMBER_OF_INTEGERS))
                {
                    m_value = 1;
                }
                else if (value == DataSource.Static && (m_value < 0 || m_value > MAX_VALUE))
                {
                    m_value = 0;
                }
                m_dataSource = value; 
                // SetDirty runs even when the new source equals the old one.
                SetDirty(); 
            }
        }

        [LocalizedDescription("SetAnalogOutCommandNode_Value")]
		[DefaultValue(0)]
        public int Value
		{
            get { return m_value; }
            // With Local or StoredWithLocalIndex no check is made, so any int is stored; a later
            // switch to Static or StoredWithStaticIndex corrects it in the DataSource setter.
            set 
            {
                // Stored-register indexes allow 1 to 1000; literal values allow 0 to 4094.
                if (m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    if (value <= 0)
                    {
                        throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
                    }
                    if (value > Generator.NUMBER_OF_INTEGERS)
                    {
                        throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_INTEGERS));
                    }
                }
                else if (m_dataSource == DataSource.Static)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException(Resources.PropertyError_InvalidZeroValue);
                    }
                    // For example, with Static 4094 is accepted and 4095 throws.
                    if (value > MAX_VALUE)
                    {
                        throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, MAX_VALUE));
                    }
                }
                // Reached only after the checks pass, so a rejected value leaves the node
                // unchanged and not dirty.
                m_value = value; 
                SetDirty(); 
            }
		}
		#endregion

        #region CommandNode Members

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.SetAnalogOutExtendedDescription; }
        }

        #endregion
    }
}
