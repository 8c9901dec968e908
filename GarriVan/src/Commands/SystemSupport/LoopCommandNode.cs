/*
 * Generates a counted loop. A for statement runs from the start value to the end value; each pass
 * copies the counter into one storedintegers slot and, if a procedure name is set, calls that
 * procedure. The setters keep the index within 1 to Generator.NUMBER_OF_INTEGERS, keep the start
 * from going negative, and keep the end at or above the start, with StartValue raising the end
 * when needed. A procedure name is accepted only when it is empty or known to Registry.Project.
 * The four fields are serialized by name and restored by the serialization constructor, which
 * falls back to defaults on any failure.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Commands;
using GarriVan.Commands.SystemSupport;
using GarriVan.DataStructures;
using GarriVan.UI;

namespace GarriVan.Commands.SystemSupport
{
    /// <summary>
    /// The LoopCommand Node causes the RainLinkRL Builder to iterate between the values entered in this command for the StartValue and the EndValue.
    /// The current value of the iteration will be placed in the StoredInteger[] array in the StoredIntegerIndex. Every time the iteration occurs,
    /// the user procedure entered in the ProcedureName field will be executed.
    /// </summary>
    [Serializable]
	public class LoopCommandNode : ProcessCommandNode, ISerializable
	{
        #region Constructors
        public LoopCommandNode(CommandNode parent)
            : base(null, parent)
		{
            LoadDefaults();
		}

        // For serialization
        protected LoopCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                m_procedureName = info.GetString("m_procedureName");
                m_storedIntegerIndex = info.GetInt32("m_storedIntegerIndex");
                m_startValue = info.GetInt32("m_startValue");
                m_endValue = info.GetInt32("m_endValue");
            }
            catch (Exception)
            {
                // All four fields are reset, including any that were already read.
                LoadDefaults();
            }
        }
        #endregion
        #region Methods

        #region Utility Methods

        private void LoadDefaults()
        {
            m_procedureName = "";
            m_storedIntegerIndex = 1;
            m_startValue = 1;
            // These defaults pass every setter check, so a new node can be cloned or edited
            // without an exception.
            m_endValue = 2;
        }

        #endregion

        // Serializable
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_procedureName", m_procedureName);
            info.AddValue("m_storedIntegerIndex", m_storedIntegerIndex);
            info.AddValue("m_startValue", m_startValue);
            info.AddValue("m_endValue", m_endValue);
            base.GetObjectData(info, context);
        }

        // Common Methods
        public override object Clone()
        {
            // Setter order matters. StartValue runs before EndValue, so a source with start 0 and
            // end 0 copies cleanly; setting EndValue first would compare 0 with the default start
            // of 1 and throw. ProcedureName is checked against Registry.Project again during the
            // copy.
            return new LoopCommandNode(null)
            {
                ProcedureName = this.ProcedureName,
                StoredIntegerIndex = this.StoredIntegerIndex,
                StartValue = this.StartValue,
                EndValue = this.EndValue,
                Comments = this.Comments
            };
        }

        public override string Emit()
        {
            StringBuilder builder = new StringBuilder();

            // For example, start 1, end 3, index 5 and procedure Foo emit "for loopCounter := 1 to
            // 3", "loop", "storedintegers[5] := loopCounter;", "Foo;" and "end loop;" on separate
            // lines. TrueNode's code comes after the loop, not inside it.
            builder.AppendFormat("for loopCounter := {0} to {1}\r\n", m_startValue, m_endValue);
            builder.Append("loop\r\n");
            builder.AppendFormat("storedintegers[{0}] := loopCounter;\r\n", m_storedIntegerIndex);
            // An empty name emits no call, leaving only the counter assignment in the loop body.
            if (m_procedureName != null && m_procedureName != String.Empty)
            {
                builder.AppendFormat("{0};\r\n", m_procedureName);
            }

            builder.Append("end loop;\r\n");

            if (TrueNode != null)
            {
                builder.Append(((CommandNode)TrueNode).Emit());
            }
            
            builder.Append("\r\n");
            

            return builder.ToString();
        }
        
        #endregion
        #region Properties

        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                return Properties.Resources.SystemSupportLoop;
            }
        }

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                return Properties.Resources.SystemSupportLoopExtendedDescription;
            }
        }

        [DefaultValue("")]
        [LocalizedDescription("LoopCommandNode_ProcedureName")]
        [Editor(typeof(ProcedureNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ProcedureName
        {
            get
            {
                return m_procedureName;
            }
            set
            {
                // Null is rejected, but the empty string is allowed and means no procedure call.
                if(value == null)
                {
                    throw new ArgumentNullException(Properties.Resources.PropertyError_InvalidUserProcedureName);
                }

                // The lookup uses the value as given, but the stored value is trimmed, so " Foo "
                // must be found untrimmed and is saved as "Foo".
                if (value != String.Empty && !Registry.Project.ContainsMethod(value))
                {
                    throw new ArgumentException(Properties.Resources.PropertyError_InvalidUserProcedureName);
                }
                m_procedureName = value.Trim();
                this.SetDirty();
            }
        }

        [DefaultValue(1)]
        [LocalizedDescription("LoopCommandNode_StoredIntegerIndex")]
        public int StoredIntegerIndex
        {
            get
            {
                return m_storedIntegerIndex;
            }
            set
            {
                // Valid indexes run from 1 to Generator.NUMBER_OF_INTEGERS; values past either end
                // throw ArgumentOutOfRangeException without changing the field.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_IndexOutOfRange);
                }

                if (value > Generator.NUMBER_OF_INTEGERS)
                {
                    throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_IndexOutOfRange, Generator.NUMBER_OF_INTEGERS));
                }
                m_storedIntegerIndex = value;
                this.SetDirty();
            }
        }

        [DefaultValue(1)]
        [LocalizedDescription("LoopCommandNode_StartValue")]
        public int StartValue
        {
            get
            {
                return m_startValue;
            }
            set
            {
                // Zero is an accepted start; only negative values are refused.
                if (value < 0)
                {
                    throw new ArgumentException(Properties.Resources.PropertyError_LoopStartValueLow);
                }
                m_startValue = value;
                // Raising the start past the end pulls the end along: setting start 5 while the
                // end is 2 leaves both at 5.
                if (m_endValue < value)
                {
                    m_endValue = value;
                }
                this.SetDirty();
            }
        }

        [DefaultValue(2)]
        [LocalizedDescription("LoopCommandNode_EndValue")]
        public int EndValue
        {
            get
            {
                return m_endValue;
            }
            set
            {
                // An end equal to the start is accepted. To set an end below the current start,
                // lower StartValue first.
                if (value < m_startValue)
                {
                    throw new ArgumentException(Properties.Resources.PropertyError_LoopEndValueLow);
                }
                m_endValue = value;
                this.SetDirty();
            }
        }

        #endregion
        #region Variables

        private int m_storedIntegerIndex;
        private string m_procedureName;
        private int m_startValue;
        private int m_endValue;

        #endregion
    }
}
