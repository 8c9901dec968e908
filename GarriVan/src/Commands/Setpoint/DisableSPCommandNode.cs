/*
 * Models a decision step that emits a script conditional calling DisableSP on one setpoint and
 * branching on whether the call returned SysOk. DataSource chooses how the setpoint is written: as
 * a literal number, as the local i1, as a fixed slot of storedintegers, or as the slot indexed by
 * i1. The DataSource and SetpointNumber setters together keep the number inside the range the
 * current source allows, so the source has to be set before the number, as Clone does.
 * Serialization saves both fields with the base data and restores defaults when they cannot be
 * read.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Security.Permissions;

namespace GarriVan.Commands.Setpoint
{
    /// <summary>
    /// Because the class is Serializable and lists ISerializable, a formatter saves it through
    /// GetObjectData and loads it through the private (info, context) constructor.
    /// </summary>
    [Serializable]
    public class DisableSPCommandNode : DecisionCommandNode, System.Runtime.Serialization.ISerializable
    {
        #region Serialization Members
        private DisableSPCommandNode(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Both reads share one try, so a missing second key also discards the first value and
            // LoadDefaults sets 1 and Static. Values read here skip the property setters, so no
            // range check runs on them.
            try
            {
                m_setpointNumber = info.GetInt32("m_setpointNumber");
                m_dataSource = (DataSource)info.GetValue("m_dataSource", typeof(DataSource));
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
        public DisableSPCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Its meaning depends on m_dataSource: a literal for Static, a slot index for
        /// StoredWithStaticIndex. Emit does not use it for Local or StoredWithLocalIndex.
        /// </summary>
        int m_setpointNumber;
        DataSource m_dataSource;

        void LoadDefaults()
        {
            m_setpointNumber = 1;
            m_dataSource = DataSource.Static;
        }
        #endregion

        #region Overridden Members

        /// <summary>
        /// Declared with new, this hides the base method. Because the class lists ISerializable
        /// itself, the interface maps to this method, but a call through a base-typed reference
        /// reaches the base version.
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
        /// DataSource is copied before SetpointNumber so the number is checked against the copied
        /// source. In the other order, a stored index above 100 would throw while the new node is
        /// still Static.
        /// </summary>
        public override object Clone()
        {
            return new DisableSPCommandNode(null)
            {
                DataSource = this.DataSource,
                SetpointNumber = this.SetpointNumber,
                Comments = this.Comments
            };

        }

        /// <summary>
        /// With Static 3 and no children, the output is "if (DisableSP(3) = SysOk) then",
        /// "return;", "else", "return;", "end if;" and a blank line, each ending in CR LF.
        /// </summary>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("if (DisableSP(");
            // Local gives i1, StoredWithStaticIndex with 5 gives storedintegers[5], and
            // StoredWithLocalIndex gives storedintegers[i1]. Any other value, including an
            // undefined enum value, falls through to the literal number.
            switch (m_dataSource)
            {
                case DataSource.Local:
                    sb.Append("i1");
                    break;
                case DataSource.StoredWithStaticIndex:
                    sb.Append("storedintegers[");
                    sb.Append(m_setpointNumber);
                    sb.Append("]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    sb.Append("storedintegers[i1]");
                    break;
                case DataSource.Static:
                default:
                    sb.Append(m_setpointNumber);
                    break;
            }
            sb.Append(") = SysOk) then\r\n");

            // Present children emit their own blocks recursively, nesting them here. A missing
            // branch becomes return; so each arm still holds a statement.
            if (TrueNode != null)
            {
                sb.Append(((CommandNode)TrueNode).Emit());
            }
            else
            {
                sb.Append("return;\r\n");
            }

            sb.Append("else\r\n");

            if (FalseNode != null)
            {
                sb.Append(((CommandNode)FalseNode).Emit());
            }
            else
            {
                sb.Append("return;\r\n");
            }

            sb.Append("end if;\r\n");

            // The blank line separates this block from the next command's text.
            sb.Append("\r\n");

            return sb.ToString();
        }
        #endregion

        #region Properties
        [Browsable(false)]
        public override string CommandName
        {
            // The display name comes from resources, and Browsable(false) hides it from the
            // property grid.
            get { return GarriVan.Properties.Resources.SetpointsDisableSetpoint; }
        }

        /// <summary>
        /// DefaultValue only informs designers. The real starting value comes from LoadDefaults.
        /// </summary>
        [DefaultValue(DataSource.Static),
        LocalizedDescription("DisableSPCommandNode_DataSource")]
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set
            {
                // On entering StoredWithStaticIndex, the number is kept only if it is a valid slot
                // from 1 to NUMBER_OF_INTEGERS. Otherwise, as with 0 or -4, it becomes 1.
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
                    // Leaving the stored slot or entering Static narrows the range to 1 through 100.
                    // For example, 250 becomes 1.
                    if (m_setpointNumber < 1 ||
                        m_setpointNumber > 100)
                    {
                        m_setpointNumber = 1;
                    }
                }
                // When neither branch applies, the number is kept as is, as in Local to
                // StoredWithLocalIndex. SetDirty runs even if the source did not change.
                m_dataSource = value;
                SetDirty();
            }
        }
        
        [DefaultValue(1),
        LocalizedDescription("DisableSPCommandNode_SetpointNumber")]
        public int SetpointNumber
        {
            get { return m_setpointNumber; }
            set
            {
                // Under StoredWithStaticIndex the allowed range is 1 to NUMBER_OF_INTEGERS and
                // under Static it is 1 to 100. Local and StoredWithLocalIndex accept any integer,
                // including zero and negatives. A rejected value throws before the field changes.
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

        /// <summary>
        /// The longer description also comes from resources and is hidden from the grid.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return GarriVan.Properties.Resources.SetpointsDisableSetpointExtendedDescription; }
        }

        #endregion
    }

}
