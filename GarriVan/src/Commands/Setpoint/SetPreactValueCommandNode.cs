/*
 * Builds a conditional script step that calls SetSPPreact with a setpoint number and a value, then
 * branches on whether the result equals SysOk. Each operand has its own DataSource mode. A mode
 * picks a fixed number, the locals i1 or r1, or an entry of storedintegers or storedreals by fixed
 * or local index. Setters range-check against the current mode, and the mode setters pull an
 * out-of-range number back to 1 when the mode changes, so assignment order matters, as Clone
 * shows. The four settings round-trip through ISerializable, and Emit nests the true and false
 * child nodes' text inside an if/else block.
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
    [Serializable]
	public class SetPreactValueCommandNode: DecisionCommandNode, ISerializable
	{
        #region Private Members

        /// <summary>
        /// Mode of the setpoint operand; it also decides which range the SetpointNumber setter
        /// enforces.
        /// </summary>
        private DataSource m_spNumberDataSource;
        /// <summary>
        /// Setpoint number under Static, index into storedintegers under StoredWithStaticIndex;
        /// Emit does not use it in the two i1 modes.
        /// </summary>
        private int m_setpointNumber;
        private DataSource m_valueDataSource;
        /// <summary>
        /// Value under Static. Under StoredWithStaticIndex it is a whole-number index into
        /// storedreals, kept as a double.
        /// </summary>
        private double m_value;

        #endregion // End of private members.

        #region Constructors

		/// <summary>
		/// A new node starts with setpoint 1, value 1 and both modes Static.
		/// </summary>
		public SetPreactValueCommandNode( CommandNode parent )
			:base( null, parent)
		{
            LoadDefaults();
		}

        protected SetPreactValueCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
            try
            {
                // Modes are stored as enum objects and read back with GetValue and a cast; a
                // failure on any key resets all four fields through LoadDefaults.
                m_spNumberDataSource = (DataSource)info.GetValue("m_spNumberDataSource", typeof(DataSource));
                m_setpointNumber = info.GetInt32("m_setpointNumber");
                m_valueDataSource = (DataSource)info.GetValue("m_valueDataSource", typeof(DataSource));
                m_value = info.GetDouble("m_value");
            }
            catch(Exception)
            {
                LoadDefaults();
            }
		}

        private void LoadDefaults()
        {
            m_setpointNumber = 1;

            m_spNumberDataSource = DataSource.Static;
            m_valueDataSource = DataSource.Static;
            
            m_value = 1;
        }

		#endregion // End of constructors

		#region Methods
		#region Explicit IDeserialization Implementation

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Key names must match the reads in the protected constructor; base data is added
            // after this node's own values.
            info.AddValue("m_setpointNumber", m_setpointNumber);
            info.AddValue("m_spNumberDataSource", m_spNumberDataSource);
            info.AddValue("m_valueDataSource", m_valueDataSource);
            info.AddValue("m_value", m_value);
            base.GetObjectData(info, context);
        }

		#endregion
	
		#endregion End of methods

        #region TreeNode Members
        public override object Clone()
        {
            // SetpointNumberDataSource is copied before SetpointNumber so the number is checked
            // against the copied mode rather than the default Static; a Local node holding 500
            // would otherwise throw, since Static allows at most 100. Value is assigned while the
            // clone is still Static, so it is stored unchanged, and the later ValueDataSource
            // change keeps it when it lies in 1..NUMBER_OF_REALS.
            SetPreactValueCommandNode clone = new SetPreactValueCommandNode(null);

            clone.SetpointNumberDataSource = SetpointNumberDataSource;
            clone.SetpointNumber = SetpointNumber;
            clone.Value = Value;
            clone.ValueDataSource = ValueDataSource;
            clone.Comments = Comments;

            return clone;
        }
        #endregion

        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            // Example: setpoint 3 and value 2.5, both Static, give "if SetSPPreact(3,2.5) = SysOk
            // then"; both Local modes give "if SetSPPreact(i1,r1) = SysOk then".
            sb.Append("if SetSPPreact(");
            switch (m_spNumberDataSource)
            {
                case DataSource.Static:
                // default shares the Static branch, so an unlisted mode emits the plain number.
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

            sb.Append(",");
            switch (m_valueDataSource)
            {
                case DataSource.Static:
                default:
                    // InvariantCulture keeps '.' as the decimal separator whatever the user's
                    // locale, so 2.5 never comes out as "2,5".
                    sb.Append(m_value.ToString(CultureInfo.InvariantCulture));
                    break;
                case DataSource.Local:
                    sb.Append("r1");
                    break;
                case DataSource.StoredWithStaticIndex:
                    sb.Append("storedreals[");
                    // The stored index is emitted whole, as the setter's int cast stores it, so 7.0 prints as "7".
                    sb.Append((int)m_value);
                    sb.Append("]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    sb.Append("storedreals[i1]");
                    break;
            }

            // The call's result is compared with SysOk; the true child runs on success, the false
            // child otherwise.
            sb.Append(") = SysOk then\r\n");

            // true branch
            if (this.TrueNode != null)
            {
                sb.Append(((CommandNode)this.TrueNode).Emit());
            }
            else
            {
                // A missing branch emits "return;", so neither side of the if is left empty.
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

            sb.Append("\r\n");

            return sb.ToString();
        }


        [Browsable(false)]
        public override string CommandName
        {
            get { return Resources.SetpointsSetPreactValue; }
        }

		#region Public Properties
        [LocalizedDescription("SetPreactValueCommandNode_SetpointNumber")]
        [DefaultValue(1)]
        public int SetpointNumber
		{
            get { return m_setpointNumber; }
            set 
            {
                // The accepted range follows the mode: StoredWithStaticIndex takes
                // 1..Generator.NUMBER_OF_INTEGERS, Static takes 1..100, and the i1 modes accept
                // anything. A rejected value throws before the field changes.
                if (m_spNumberDataSource == DataSource.StoredWithStaticIndex)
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
                else if (m_spNumberDataSource == DataSource.Static)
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
                SetDirty(); 
            }
		}

        [LocalizedDescription("SetPreactValueCommandNode_SetpointNumberDataSource")]
        [DefaultValue(DataSource.Static)]
        public DataSource SetpointNumberDataSource
        {
            get { return m_spNumberDataSource; }
            set 
            {
                // Entering StoredWithStaticIndex resets a number outside 1..NUMBER_OF_INTEGERS to
                // 1. Otherwise, moving to Static, or leaving StoredWithStaticIndex, resets a
                // number outside 1..100 to 1; for example, 150 held under Local becomes 1 when
                // switched to Static. A switch between Local and StoredWithLocalIndex changes
                // nothing.
                if (m_spNumberDataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
                {
                    if (m_setpointNumber <= 0 || m_setpointNumber > Generator.NUMBER_OF_INTEGERS)
                    {
                        m_setpointNumber = 1;
                    }
                }
                else if (value == DataSource.Static || (m_spNumberDataSource == DataSource.StoredWithStaticIndex && value != DataSource.StoredWithStaticIndex))
                {
                    if (m_setpointNumber < 1 || m_setpointNumber > 100)
                    {
                        m_setpointNumber = 1;
                    }
                }

                m_spNumberDataSource = value; 
                SetDirty(); 
            }
        }
      
        [LocalizedDescription("SetPreactValueCommandNode_ValueDataSource")]
        [DefaultValue(DataSource.Static)]
        public DataSource ValueDataSource
        {
            get { return m_valueDataSource; }
            set 
            {
                // Only entering StoredWithStaticIndex adjusts the value, resetting anything
                // outside 1..NUMBER_OF_REALS to 1. An in-range fraction such as 2.5 is kept, and
                // Emit truncates it to storedreals[2].
                if (m_valueDataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
                {
                    if (m_value < 1 || m_value > Generator.NUMBER_OF_REALS)
                    {
                        m_value = 1;
                    }
                }
                
                m_valueDataSource = value; 
                SetDirty(); 
            }
        }

        [LocalizedDescription("SetPreactValueCommandNode_Value")]
		[DefaultValue(1)]
        public double Value
		{
            get { return m_value; }
            set 
            {
                // Under StoredWithStaticIndex the value must lie in 1..NUMBER_OF_REALS and is
                // truncated to a whole index, so 7.9 becomes 7. The other modes store any double,
                // including negatives.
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

                    m_value = (int)value;
                }
                else
                {
                    m_value = value; 
                }

                SetDirty(); 
            }
		}
		#endregion

        #region CommandNode Members

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.SetpointsSetPreactValueExtendedDescription; }
        }

        #endregion
    }
}
