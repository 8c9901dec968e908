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
    /// A command node used to increment existing values.
    /// </summary>
    [Serializable]
    public class IncrementCommandNode : ProcessCommandNode, ISerializable
    {
        // Arguments
        #region Variables
        private IncrementDecrementDataSource m_dataSource;
        private int m_index;
        #endregion

        /// <summary>
        /// Constructs a new default IncrementCommandNode instance. 
        /// </summary>
        public IncrementCommandNode(CommandNode parent)
            : base(null, parent)
        {
            // Every new node starts as an increment of the local integer i1 with static index 1,
            // so a fresh node emits valid code before the user edits it.
            LoadDefaults();
        }

        /// <summary>
        /// Used by the formatter when loading a saved macro tree. Inherited state is restored by
        /// the base constructor before these fields are read.
        /// </summary>
        private IncrementCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Attempt to deserialize settings for forward and backward compatibility.
            // Settings not found shouldn't',t stop deserialization, so use loaddefaults.
            try
            {
                m_dataSource = (IncrementDecrementDataSource)info.GetValue("m_dataSource", typeof(IncrementDecrementDataSource));
                // A failure on either key resets both fields through LoadDefaults, so a partly
                // readable record never keeps a mixed state.
                m_index = info.GetInt32("m_index");
            }
            catch (Exception)
            {
                // A stream written without these keys still loads, as a LocalInt increment with
                // index 1.
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_dataSource = IncrementDecrementDataSource.LocalInt;
            m_index = 1;
        }

        /// <summary>
        /// The attribute precedes the doc comment, so the summary below is not attached to the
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
            // These key names must stay identical to the ones read in the deserialization
            // constructor.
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
            // Only the settings and comments are copied, and the parent is null. The following
            // TrueNode is not carried over.
            return new IncrementCommandNode(null)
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
                        

            // The stored-array cases go through a global temporary. With static index 3 on
            // integers this emits "g_incDecInteger := storedintegers[3] + 1;storedintegers[3] :=
            // g_incDecInteger;".
            switch(m_dataSource)
            {
                case IncrementDecrementDataSource.StoredRealWithStaticIndex:
                        {
                            output.Append("g_incDecReal := storedreals[");
                            output.Append(m_index);
                            output.Append("] + 1;");
                            output.Append("storedreals[");
                            output.Append(m_index);
                            output.Append("] := g_incDecReal;");
                            break;
                        }
                // With a local index, i1 selects the array element at script run time and m_index
                // is ignored.
                case IncrementDecrementDataSource.StoredRealWithLocalIndex:
                        {
                            output.Append("g_incDecReal := storedreals[");
                            output.Append("i1");
                            output.Append("] + 1;");
                            output.Append("storedreals[");
                            output.Append("i1");
                            output.Append("] := g_incDecReal;");
                            break;
                        }
                case IncrementDecrementDataSource.StoredIntWithStaticIndex:
                {
                    output.Append("g_incDecInteger := storedintegers[");
                    output.Append(m_index);
                    output.Append("] + 1;");
                    output.Append("storedintegers[");
                    output.Append(m_index);
                    output.Append("] := g_incDecInteger;");
                        break;
                        }
                case IncrementDecrementDataSource.StoredIntWithLocalIndex:
                        {
                            output.Append("g_incDecInteger := storedintegers[");
                            output.Append("i1");
                            output.Append("] + 1;");
                            output.Append("storedintegers[");
                            output.Append("i1");
                            output.Append("] := g_incDecInteger;");
                            break;
                        }
                case IncrementDecrementDataSource.LocalReal:
                        {
                            output.Append("r1 := r1 + 1;");
                            break;
                        }
                case IncrementDecrementDataSource.LocalInt:
                // An unrecognised enum value emits the LocalInt form instead of producing no
                // statement.
                default:
                        {
                            output.Append("i1 := i1 + 1;");
                            break;
                        }
            }

            // This node's statement, then the code of every node chained through TrueNode, each
            // separated by line breaks.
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
        [LocalizedDescription("IncrementCommandNode_DataSource")]
        public IncrementDecrementDataSource DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {

                m_dataSource = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Gets or sets a static index value for the incrementation
        /// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("IncrementCommandNode_Index")]
        public int Index
        {
            get
            {
                return m_index;
            }
            set
            {

                // The value is stored without a range check, so any int, including 0 or a negative
                // number, is written into the emitted index.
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
                return Properties.Resources.IncrementExtendedDescription;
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
                // The resource text serves as both the tree label and the command-type identity,
                // so it must be unique across commands in every language file.
                return Properties.Resources.Increment;
            }
        }
        #endregion

    }
}
