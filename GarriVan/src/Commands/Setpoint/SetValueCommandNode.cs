/*
 * Represents one SetSPValue step in a command tree. It holds a setpoint number and a value, and
 * each is paired with a DataSource that decides whether that argument is emitted as a literal, a
 * local variable or a stored register. The property setters keep each number within the range its
 * current source allows: they throw on a bad new number, or reset the number to 1 when the source
 * changes. Because numbers are checked against the current source, a source must be set before its
 * number, as Clone does for the setpoint. Emit turns the state into script text and appends the
 * recursively emitted text of both branches, while GetObjectData and the protected constructor
 * persist the four fields under fixed keys.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using GarriVan.Properties;
using System.ComponentModel;
using System.Security.Permissions;
using System.Globalization;
using System.Drawing.Design;

namespace GarriVan.Commands.Setpoint
{
    /// <summary>
    /// Decision node that emits a SetSPValue call and branches on whether the controller returns
    /// SysOk.
    /// </summary>
    [Serializable]
	public class SetValueCommandNode: DecisionCommandNode, ISerializable
	{
        #region Private Members

        /// <summary>
        /// Decides how the setpoint argument is emitted and which range SetpointNumber enforces.
        /// </summary>
        private DataSource m_setpointNumberDataSource;
        /// <summary>
        /// Holds the literal setpoint number under Static and the stored-integer index under
        /// StoredWithStaticIndex; under the other two sources it is not emitted.
        /// </summary>
        private int m_setpointNumber;
        private DataSource m_valueDataSource;
        /// <summary>
        /// Holds a literal value under Static, or a stored-real index under StoredWithStaticIndex,
        /// where the Value setter truncates it; a double serves both uses.
        /// </summary>
        private double m_value;

        #endregion // End of private members.

        #region Constructors

		/// <summary>
		/// Starts as Static with setpoint 1 and value 1, which matches the DefaultValue attributes
		/// on the properties.
		/// </summary>
		public SetValueCommandNode( CommandNode parent )
			:base( null, parent)
		{
            LoadDefaults();
		}

        /// <summary>
        /// Deserialization constructor; this class uses the key "m_setpointNumberDataSource",
        /// unlike the preact and band nodes.
        /// </summary>
        protected SetValueCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
            // Any missing or mistyped key resets all four fields to defaults.
            try
            {
                // Read with typeof(DataSource) because GetObjectData adds the enum value itself,
                // not an int.
                m_setpointNumberDataSource = (DataSource)info.GetValue("m_setpointNumberDataSource", typeof(DataSource));
                m_setpointNumber = info.GetInt32("m_setpointNumber");
                m_valueDataSource = (DataSource)info.GetValue("m_valueDataSource", typeof(DataSource));
                m_value = info.GetDouble("m_value");
            }
            catch(Exception)
            {
                // Runs even when some fields were already read, so no mix of loaded and default
                // values survives.
                LoadDefaults();
            }
		}

        /// <summary>
        /// Defaults satisfy the Static range checks in the setters: setpoint 1 and value 1.
        /// </summary>
        private void LoadDefaults()
        {
            m_setpointNumber = 1;

            m_setpointNumberDataSource = DataSource.Static;
            m_valueDataSource = DataSource.Static;
            
            m_value = 1;
        }

		#endregion // End of constructors

		#region Methods
		#region Explicit IDeserialization Implementation

        /// <summary>
        /// Keys here are the persisted format; renaming one breaks loading of existing files.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_setpointNumber", m_setpointNumber);
            info.AddValue("m_setpointNumberDataSource", m_setpointNumberDataSource);
            info.AddValue("m_valueDataSource", m_valueDataSource);
            info.AddValue("m_value", m_value);
            // The base class writes its own state into the same info, and the base deserialization
            // constructor reads it back.
            base.GetObjectData(info, context);
        }

		#endregion
	
		#endregion End of methods

        #region TreeNode Members
        /// <summary>
        /// Data sources are assigned before their dependent numbers so the setters validate against
        /// the copied source.
        /// </summary>
        public override object Clone()
        {
            SetValueCommandNode clone = new SetValueCommandNode(null);

            // The source is copied first so the SetpointNumber check below uses the copied source.
            // Otherwise a stored index of 500 would be rejected by the Static 1 to 100 check.
            clone.SetpointNumberDataSource = m_setpointNumberDataSource;
            clone.SetpointNumber = SetpointNumber;
            // Here the clone's value source is still the default Static, so Value is stored
            // unchecked and untruncated. The next line then applies only the range reset that
            // entering StoredWithStaticIndex performs.
            clone.Value = Value;
            clone.ValueDataSource = ValueDataSource;
            clone.Comments = Comments;

            return clone;
        }
        #endregion

        /// <summary>
        /// Builds "if SetSPValue(sp,value) = SysOk then ... else ... end if;", e.g. "if
        /// SetSPValue(1,250) = SysOk then".
        /// </summary>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("if SetSPValue(");
            // Local and StoredWithLocalIndex ignore m_setpointNumber and read i1 at run time
            // instead.
            switch (m_setpointNumberDataSource)
            {
                case DataSource.Static:
                // Unknown enum values are emitted as a literal, the same as Static.
                default:
                    sb.Append(m_setpointNumber);
                    break;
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
            }

            // Separates the setpoint argument from the value argument.
            sb.Append(",");
            switch (m_valueDataSource)
            {
                case DataSource.Static:
                default:
                    // Invariant culture keeps the decimal point a dot so the argument list stays
                    // intact.
                    sb.Append(m_value.ToString(CultureInfo.InvariantCulture));
                    break;
                case DataSource.Local:
                    sb.Append("r1");
                    break;
                case DataSource.StoredWithStaticIndex:
                    sb.Append("storedreals[");
                    // The cast drops any fraction kept by the ValueDataSource setter, so a kept
                    // value of 2.5 emits storedreals[2].
                    sb.Append((int)m_value);
                    sb.Append("]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    sb.Append("storedreals[i1]");
                    break;
            }

            // The call's result is compared with SysOk, so the true branch runs only when the call
            // succeeds.
            sb.Append(") = SysOk then\r\n");

            // true branch
            if (this.TrueNode != null)
            {
                // Each child emits its whole subtree, so the output nests as deep as the tree. The
                // cast requires every child to be a CommandNode.
                sb.Append(((CommandNode)this.TrueNode).Emit());
            }
            else
            {
                // A missing branch ends the routine instead of falling through.
                sb.Append("return;\r\n");
            }

            // Written even when both branches are missing, so the if block always has two arms.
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

            // The blank line separates this block from whatever the parent appends next.
            sb.Append("\r\n");

            return sb.ToString();
        }


        /// <summary>
        /// Hidden from the property grid; the name comes from localized resources.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get { return Resources.SetpointsSetValue; }
        }

		#region Public Properties
        [LocalizedDescription("SetValueCommandNode_SetpointNumber")]
        [DefaultValue(1)]
        public int SetpointNumber
		{
            get { return m_setpointNumber; }
            // Under Local or StoredWithLocalIndex any int is stored, since Emit does not print it.
            // For example, 150 throws under Static but is accepted under StoredWithStaticIndex.
            set 
            {
                // Stored-register indexes allow 1 to 1000; literal setpoint numbers allow 1 to
                // 100.
                if (m_setpointNumberDataSource == DataSource.StoredWithStaticIndex)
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
                else if (m_setpointNumberDataSource == DataSource.Static)
                {
                    if (value < 1)
                    {
                        throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_SetpointNumberLow, 1));
                    }
                    if (value > 100)
                    {
                        throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_SetpointNumberHigh, 100));
                    }
                }
                m_setpointNumber = value; 
                // Reached only when no check threw, so a rejected value leaves both the field and
                // the dirty state unchanged.
                SetDirty(); 
            }
		}

        [LocalizedDescription("SetValueCommandNode_SetpointNumberDataSource")]
        [DefaultValue(DataSource.Static)]
        public DataSource SetpointNumberDataSource
        {
            get { return m_setpointNumberDataSource; }
            // The reset happens before the new source is stored and never throws, unlike the
            // SetpointNumber setter.
            set 
            {
                // Switching into StoredWithStaticIndex resets an out-of-range number to 1.
                if (m_setpointNumberDataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
                {
                    if (m_setpointNumber <= 0 || m_setpointNumber > Generator.NUMBER_OF_INTEGERS)
                    {
                        m_setpointNumber = 1;
                    }
                }
                else if (value == DataSource.Static || (m_setpointNumberDataSource == DataSource.StoredWithStaticIndex && value != DataSource.StoredWithStaticIndex))
                {
                    // Covers any move to Static and any move out of StoredWithStaticIndex. An
                    // index of 500 switched to Static or to Local becomes 1, while a move from
                    // Static to Local keeps the number.
                    if (m_setpointNumber < 1 || m_setpointNumber > 100)
                    {
                        m_setpointNumber = 1;
                    }
                }
                m_setpointNumberDataSource = value; 
                SetDirty(); 
            }
        }
      
        [LocalizedDescription("SetValueCommandNode_ValueDataSource")]
        [DefaultValue(DataSource.Static)]
        public DataSource ValueDataSource
        {
            get { return m_valueDataSource; }
            // Leaving StoredWithStaticIndex changes nothing, so a stored index of 5 becomes the
            // literal value 5 under Static.
            set 
            {
                // Only entering StoredWithStaticIndex is checked; an in-range fractional value is
                // kept until Value is set again.
                if (m_valueDataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
                {
                    // For example, -3 or 0 becomes 1 when the source switches to
                    // StoredWithStaticIndex.
                    if (m_value < 1 || m_value > Generator.NUMBER_OF_REALS)
                    {
                        m_value = 1;
                    }
                }
                m_valueDataSource = value; 
                SetDirty(); 
            }
        }

        [LocalizedDescription("SetValueCommandNode_Value")]
		[DefaultValue(1)]
        public double Value
		{
            get { return m_value; }
            set 
            {
                // Under Static, Local and StoredWithLocalIndex the value is stored with no range
                // check.
                if (m_valueDataSource == DataSource.StoredWithStaticIndex)
                {
                    if (value < 1)
                    {
                        throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
                    }
                    if (value > Generator.NUMBER_OF_REALS)
                    {
                        throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_REALS));
                    }
                    // Stored-register indexes are whole numbers; 12.9 is stored as 12.
                    m_value = (int)value;
                }
                else
                {
                    m_value = value; 
                }
                // Marks the node changed; this is skipped when either range check throws.
                SetDirty(); 
            }
		}
		#endregion

        #region CommandNode Members

        /// <summary>
        /// Longer help text for the command, also hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.SetpointsSetValueExtendedDescription; }
        }

        #endregion
    }
}
