/*
 * Models a decision step that emits a script conditional calling GetSPCaptured with a setpoint
 * reference and r1, branching on whether the call returned SysOk. The setpoint reference is chosen
 * by DataSource: a literal number, the local i1, a fixed storedintegers slot, or
 * storedintegers[i1]. The SetpointNumber setter checks the number against the current source, and
 * the DataSource setter resets an unfitting number to 1, so the source has to be set before the
 * number. Both fields are serialized with the base data, and defaults are loaded if either cannot
 * be read back.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Security.Permissions;

namespace GarriVan.Commands.Setpoint
{
    /// <summary>
    /// Serializable with ISerializable: GetObjectData saves and the protected (info, context)
    /// constructor loads, and being protected, it can be chained from derived classes.
    /// </summary>
    [Serializable]
    public class GetCapturedValueCommandNode : DecisionCommandNode, System.Runtime.Serialization.ISerializable
    {
        #region Serialization Members
        protected GetCapturedValueCommandNode(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // The source is read first here, but a failure on either key still resets both fields,
            // to Static and 1. Values loaded this way skip setter validation.
            try
            {
                m_dataSource = (DataSource)info.GetValue("m_dataSource", typeof(DataSource));
                m_setpointNumber = info.GetInt32("m_setpointNumber");
            }
            catch (Exception)
            {
                LoadDefaults();
            }

        }
        #endregion

        #region Constructors
        /// <summary>
        /// A new node starts as Static with setpoint 1.
        /// </summary>
        public GetCapturedValueCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }
        #endregion

        #region Private Members
        DataSource m_dataSource;
        /// <summary>
        /// This is a literal setpoint for Static and a storedintegers slot for
        /// StoredWithStaticIndex. It is not used in the output for Local or StoredWithLocalIndex.
        /// </summary>
        int m_setpointNumber;

        private void LoadDefaults()
        {
            m_setpointNumber = 1;
            m_dataSource = DataSource.Static;
        }
        #endregion

        #region Overridden Members

        /// <summary>
        /// Declared with new, so it hides the base method. The class's own ISerializable listing
        /// maps the interface to it. The two fields are written before the base data.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public new void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                                      System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("m_setpointNumber", m_setpointNumber);
            info.AddValue("m_dataSource", m_dataSource);
            base.GetObjectData(info, context);
        }


        /// <summary>
        /// Assigning DataSource before SetpointNumber validates the number against the copied
        /// source. The reverse order would reject stored slots above 100 while the clone is still
        /// Static.
        /// </summary>
        public override object Clone()
        {
            return new GetCapturedValueCommandNode(null)
            {
                DataSource = this.DataSource,
                SetpointNumber = this.SetpointNumber,
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Unlike the enable and disable nodes, the condition is not wrapped in parentheses. With
        /// Static 4, the first line is "if GetSPCaptured(4,r1) = SysOk then".
        /// </summary>
        public override string Emit()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("if GetSPCaptured(");
            // Local gives i1, StoredWithStaticIndex with 9 gives storedintegers[9], and
            // StoredWithLocalIndex gives storedintegers[i1]. Unlisted values fall to the literal
            // number.
            switch (m_dataSource)
            {
                case DataSource.Local:
                    builder.Append("i1");
                    break;
                case DataSource.StoredWithStaticIndex:
                    builder.Append("storedintegers[");
                    builder.Append(m_setpointNumber);
                    builder.Append("]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    builder.Append("storedintegers[i1]");
                    break;
                case DataSource.Static:
                default:
                    builder.Append(m_setpointNumber);
                    break;
            }

            // r1 is always passed as the second argument, whatever the source.
            builder.Append(",r1");
            builder.Append(") = SysOk then\r\n");

            // Children are emitted recursively inside the block. A missing child is replaced by
            // return; so each arm has a statement.
            if (TrueNode != null)
            {
                builder.Append(((CommandNode)TrueNode).Emit());
            }
            else
            {
                builder.Append("return;\r\n");
            }

            builder.Append("else\r\n");

            if (FalseNode != null)
            {
                builder.Append(((CommandNode)FalseNode).Emit());
            }
            else
            {
                builder.Append("return;\r\n");
            }

            builder.Append("end if;\r\n");

            // The blank line follows end if; to separate consecutive commands.
            builder.Append("\r\n");

            return builder.ToString();
        }
        #endregion

        #region Properties
        [Browsable(false)]
        public override string CommandName
        {
            // The display name comes from resources and is not shown in the property grid.
            get { return GarriVan.Properties.Resources.SetpointsGetCapturedValue; }
        }

        /// <summary>
        /// DefaultValue is only a hint to designers. LoadDefaults provides the real initial value.
        /// </summary>
        [DefaultValue(1),
        LocalizedDescription("GetCapturedValueCommandNode_SetpointNumber")]
        public int SetpointNumber
        {
            get { return m_setpointNumber; }
            set
            {
                // StoredWithStaticIndex accepts 1 to NUMBER_OF_INTEGERS and Static accepts 1 to
                // 100. Local and StoredWithLocalIndex accept any integer. An out-of-range value
                // throws and the field keeps its old value.
                if (m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    if (value <= 0)
                    {
                        throw new ArgumentOutOfRangeException(
                            GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
                    }
                    if (value > Generator.NUMBER_OF_INTEGERS)
                    {
                        throw new ArgumentOutOfRangeException(string.Format(
                            GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_INTEGERS));
                    }
                }
                else if (m_dataSource == DataSource.Static)
                {
                    if (value < 1)
                    {
                        throw new ArgumentOutOfRangeException(string.Format(
                            GarriVan.Properties.Resources.PropertyError_SetpointNumberLow, 1));
                    }
                    if (value > 100)
                    {
                        throw new ArgumentOutOfRangeException(string.Format(
                            GarriVan.Properties.Resources.PropertyError_SetpointNumberHigh, 100));
                    }
                }

                m_setpointNumber = value;

                SetDirty();
            }
        }

        [DefaultValue(DataSource.Static),
        LocalizedDescription("GetCapturedValueCommandNode_DataSource")]
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set
            {
                // Moving into StoredWithStaticIndex keeps the number only if it is a valid slot
                // from 1 to NUMBER_OF_INTEGERS. Otherwise, as with -2, it becomes 1.
                if (m_dataSource != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex)
                {
                    if (m_setpointNumber <= 0 ||
                        m_setpointNumber > Generator.NUMBER_OF_INTEGERS)
                    {
                        m_setpointNumber = 1;
                    }
                }
                else if (value == DataSource.Static ||
                         (m_dataSource == DataSource.StoredWithStaticIndex &&
                          value != DataSource.StoredWithStaticIndex))
                {
                    // Leaving the stored slot or entering Static narrows the range to 1 through 100. For example, 101
                    // becomes 1.
                    if (m_setpointNumber < 1 ||
                        m_setpointNumber > 100)
                    {
                        m_setpointNumber = 1;
                    }
                }
                // Transitions matching neither branch, such as Local to StoredWithLocalIndex,
                // leave the number alone. SetDirty runs even for an unchanged source.
                m_dataSource = value;
                SetDirty();
            }
        }

        [Browsable(false)]
        public override string ExtendedDescription
        {
            // The longer description is read from resources and hidden from the grid.
            get { return GarriVan.Properties.Resources.SetpointsGetCapturedValueExtendedDescription; }
        }

        #endregion
    }

}
