using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel;
using GarriVan.DataStructures;
using System.Security.Permissions;

namespace GarriVan.Commands.Math
{
    /// <summary>
    /// A command node used to decrement existing values.
    /// </summary>
    [Serializable]
    public class DecrementCommandNode : ProcessCommandNode, ISerializable
    {
        // Arguments
        #region Variables
        private IncrementDecrementDataSource m_dataSource;
        private int m_index;
        #endregion

        /// <summary>
        /// Constructs a new default DecrementCommandNode instance. 
        /// </summary>
        public DecrementCommandNode(CommandNode parent)
            : base(null, parent)
        {
            // Every new node starts as a decrement of the local integer i1 with static index 1, so
            // a fresh node emits valid code before the user edits it.
            LoadDefaults();
        }

        /// <summary>
        /// Used by the formatter when loading a saved macro tree. The base constructor runs first,
        /// so inherited state is already restored before these fields are read.
        /// </summary>
        private DecrementCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Attempt to deserialize settings for forward and backward compatibility.
            // Settings not found shouldn't',t stop deserialization, so use loaddefaults.
            try
            {
                // Both reads sit in one try block: if either key is missing or holds the wrong
                // type, both fields fall back to defaults, not just the one that failed.
                m_dataSource = (IncrementDecrementDataSource)info.GetValue("m_dataSource", typeof(IncrementDecrementDataSource));
                m_index = info.GetInt32("m_index");
            }
            catch (Exception)
            {
                // A stream written without these keys still loads, as a LocalInt decrement with
                // index 1, instead of aborting the whole tree.
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_dataSource = IncrementDecrementDataSource.LocalInt;
            // 1 is the lowest index the other math nodes accept for a stored array, so the default
            // stays usable when the source is switched to a static index.
            m_index = 1;
        }

        /// <summary>
        /// The attribute sits above the doc comment, so the summary below is not attached to the
        /// method as documentation.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        /// <summary>
        /// Sets the SerializationInfo object with all the data needed to recreate this node.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Add any variables of you own that you need to save here
            info.AddValue("m_dataSource", m_dataSource);
            // The key names must match the strings read in the deserialization constructor, or
            // saved files will silently load with defaults.
            info.AddValue("m_index", m_index);

            // Now also give all inherited classes a chance to store their
            // information.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Copies the relevant settings stored in this node to a new node.
        /// </summary>
        /// <returns>A valid copy of this node</returns>
        public override object Clone()
        {
            // The copy gets a null parent and copies only the settings and comments. TrueNode is
            // not copied, so the clone has no following node.
            return new DecrementCommandNode(null)
            {
                DataSource = this.DataSource,
                Index = this.Index,
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Emits the Pascal (Delphi) code for this command node.
        /// </summary>
        /// <returns>Pascal (Delphi) code.</returns>
        public override String Emit()
        {
            StringBuilder output = new StringBuilder();


            // Each stored-array case reads into a global temporary and then writes back. For
            // static index 5 on reals this emits "g_incDecReal := storedreals[5] -
            // 1;storedreals[5] := g_incDecReal;".
            switch (m_dataSource)
            {
                case IncrementDecrementDataSource.StoredRealWithStaticIndex:
                    {
                        output.Append("g_incDecReal := storedreals[");
                        output.Append(m_index);
                        output.Append("] - 1;");
                        output.Append("storedreals[");
                        output.Append(m_index);
                        output.Append("] := g_incDecReal;");
                        break;
                    }
                // The local-index cases use the script variable i1 as the array index, so m_index
                // is ignored for them.
                case IncrementDecrementDataSource.StoredRealWithLocalIndex:
                    {
                        output.Append("g_incDecReal := storedreals[");
                        output.Append("i1");
                        output.Append("] - 1;");
                        output.Append("storedreals[");
                        output.Append("i1");
                        output.Append("] := g_incDecReal;");
                        break;
                    }
                case IncrementDecrementDataSource.StoredIntWithStaticIndex:
                    {
                        output.Append("g_incDecInteger := storedintegers[");
                        output.Append(m_index);
                        output.Append("] - 1;");
                        output.Append("storedintegers[");
                        output.Append(m_index);
                        output.Append("] := g_incDecInteger;");
                        break;
                    }
                case IncrementDecrementDataSource.StoredIntWithLocalIndex:
                    {
                        output.Append("g_incDecInteger := storedintegers[");
                        output.Append("i1");
                        output.Append("] - 1;");
                        output.Append("storedintegers[");
                        output.Append("i1");
                        output.Append("] := g_incDecInteger;");
                        break;
                    }
                case IncrementDecrementDataSource.LocalReal:
                    {
                        // The local cases change the script variables in place and never touch the
                        // stored arrays.
                        output.Append("r1 := r1 - 1;");
                        break;
                    }
                case IncrementDecrementDataSource.LocalInt:
                // An unknown enum value, such as one from a newer saved file, falls through to the
                // LocalInt form instead of emitting nothing.
                default:
                    {
                        output.Append("i1 := i1 - 1;");
                        break;
                    }
            }

            // Code is emitted as a chain: this statement, a line break, then the whole code of the
            // following TrueNode, so output length grows with the chain.
            output.Append("\r\n");
            if (TrueNode != null)
            {
                output.Append(((CommandNode)TrueNode).Emit());
            }
            output.Append("\r\n");
            return output.ToString();
        }


                /// <summary>
        /// Gets or sets the data source. Default is localint.
        /// </summary>
        [DefaultValue(IncrementDecrementDataSource.LocalInt)]
        [LocalizedDescription("DecrementCommandNode_DataSource")]
        public IncrementDecrementDataSource DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {

                m_dataSource = value;
                // Every change marks the node dirty, including assignments that don't change the
                // value.
                SetDirty();
            }
        }

                /// <summary>
        /// Gets or sets a static index value for the decrementation
        /// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("DecrementCommandNode_Index")]
        public int Index
        {
            get
            {
                return m_index;
            }
            set
            {

                // No range check is made here, unlike the operand setters of the math nodes, so
                // zero or negative indices reach the emitted code unchanged.
                m_index = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Gets the extended description used to present advanced help cross all supported languages.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                return Properties.Resources.DecrementExtendedDescription;
            }
        }

        #region Description properties
        /// <summary>
        /// Gets the command name used to present the command in the tree and 
        /// gaol viewer for all supported languages. This field should be unique
        /// as it is also used to identify command nodes.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            // Names are used to uniquely identify each command type, thus they
            // should be defined in the same order across all language files.
            get
            {
                // The resource text serves as both the display name and the identity of the
                // command type, so translations must keep it unique per command.
                return Properties.Resources.Decrement;
            }
        }
        #endregion

    }
}
