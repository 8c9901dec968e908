/*
 * Builds a script command node that prints one of a fixed set of print formats. The chosen
 * PrintDataSource sits in one field, starts as GrossFormat and is kept through ISerializable under
 * the key "m_dataSource". Emit turns it into a Print(...) statement and then appends the text of
 * the following node (TrueNode), so emitting the first node of a chain yields the script for the
 * whole chain by recursion. Editors change the format through DataSource, which flags the node
 * dirty, and Clone copies only the format and the comments.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Security.Permissions;
using System.Text;

using GarriVan.DataStructures;
using GarriVan.Properties;

namespace GarriVan.Commands.Print
{
    /// <summary>
    /// PrintCommandNode
    /// </summary>
    [Serializable]
    public class PrintCommandNode : ProcessCommandNode, ISerializable
    {
        #region Member Variables

        /// <summary>
        /// Selected print format and the only state this class adds to its base, so it is the only
        /// value GetObjectData writes and the serialization constructor reads back.
        /// </summary>
        private PrintDataSource m_dataSource;

        #endregion

        #region Constructors

        /// <summary>
        /// PrintCommandNode default constructor.
        /// </summary>
        /// <param name="parent">Parent.</param>
        public PrintCommandNode(CommandNode parent)
            : base(null, parent)
        {
            // Every newly built node starts on GrossFormat, which matches the DefaultValue
            // declared on DataSource.
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintCommandNode"/> class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected PrintCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The base constructor has already restored the inherited state, so only the format is
            // read here.
            try
            {
                // Reads the value under the same key that GetObjectData writes; renaming either
                // key alone would stop saved nodes from loading their format.
                m_dataSource = (PrintDataSource)info.GetValue("m_dataSource", typeof(PrintDataSource));
            }
            catch (Exception)
            {
                // A missing key or an unreadable stored value gives GrossFormat instead of failing
                // the whole load.
                LoadDefaults();
            }
        }

        /// <summary>
        /// LoadDefaults
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSource = PrintDataSource.GrossFormat;
        }
        
        #endregion

        #region ISerializable Members
        /// <summary>
        /// Data for serialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This key string must stay identical to the one read in the serialization
            // constructor.
            info.AddValue("m_dataSource", m_dataSource);
            base.GetObjectData(info, context);
        }

        #endregion

        #region Member Methods

        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override object Clone()
        {
            // The initializer goes through the DataSource setter, so the copy is marked dirty. The
            // constructor gets a null parent, and TrueNode is not assigned here.
            return new PrintCommandNode(null) { DataSource = DataSource, Comments = Comments };
        }

        /// <summary>
        /// Emit the ContainerScript.
        /// </summary>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Print(");
            // Each enum member maps to one fixed script token; for example NetFormat gives
            // Print(NetFmt); followed by a line break.
            switch (m_dataSource)
            {
                case PrintDataSource.GrossFormat:
                // The default branch shares GrossFormat's output, so a value outside the listed
                // members, such as one cast from an integer, is emitted as GrossFmt.
                default:
                    sb.Append("GrossFmt");
                    break;

                case PrintDataSource.NetFormat:
                    sb.Append("NetFmt");
                    break;

                case PrintDataSource.AuxiliaryFormat:
                    sb.Append("AuxFmt");
                    break;

                case PrintDataSource.TruckWeighInFormat:
                    sb.Append("TrWInFmt");
                    break;

                case PrintDataSource.TruckRegisterFormat:
                    sb.Append("TrRegFmt");
                    break;

                case PrintDataSource.TruckWeighOutFormat:
                    sb.Append("TrWOutFmt");
                    break;

                case PrintDataSource.SetpointFormat:
                    sb.Append("SPFmt");
                    break;

                case PrintDataSource.AccumulatorFormat:
                    sb.Append("AccumFmt");
                    break;

                case PrintDataSource.AlertFormat:
                    sb.Append("AlertFmt");
                    break;

                case PrintDataSource.Auxiliary1Format:
                    sb.Append("AuxFmt1");
                    break;

                case PrintDataSource.Auxiliary2Format:
                    sb.Append("AuxFmt2");
                    break;

                case PrintDataSource.Auxiliary3Format:
                    sb.Append("AuxFmt3");
                    break;

                case PrintDataSource.Auxiliary4Format:
                    sb.Append("AuxFmt4");
                    break;

                case PrintDataSource.Auxiliary5Format:
                    sb.Append("AuxFmt5");
                    break;

                case PrintDataSource.Auxiliary6Format:
                    sb.Append("AuxFmt6");
                    break;

                case PrintDataSource.Auxiliary7Format:
                    sb.Append("AuxFmt7");
                    break;

                case PrintDataSource.Auxiliary8Format:
                    sb.Append("AuxFmt8");
                    break;

                case PrintDataSource.Auxiliary9Format:
                    sb.Append("AuxFmt9");
                    break;

                case PrintDataSource.Auxiliary10Format:
                    sb.Append("AuxFmt10");
                    break;

                case PrintDataSource.Auxiliary11Format:
                    sb.Append("AuxFmt11");
                    break;

                case PrintDataSource.Auxiliary12Format:
                    sb.Append("AuxFmt12");
                    break;

                case PrintDataSource.Auxiliary13Format:
                    sb.Append("AuxFmt13");
                    break;

                case PrintDataSource.Auxiliary14Format:
                    sb.Append("AuxFmt14");
                    break;

                case PrintDataSource.Auxiliary15Format:
                    sb.Append("AuxFmt15");
                    break;

                case PrintDataSource.Auxiliary16Format:
                    sb.Append("AuxFmt16");
                    break;

                case PrintDataSource.Auxiliary17Format:
                    sb.Append("AuxFmt17");
                    break;

                case PrintDataSource.Auxiliary18Format:
                    sb.Append("AuxFmt18");
                    break;

                case PrintDataSource.Auxiliary19Format:
                    sb.Append("AuxFmt19");
                    break;

                case PrintDataSource.Auxiliary20Format:
                    sb.Append("AuxFmt20");
                    break;
            }
            // Closes the call, and the next append is a verbatim string holding only a line break,
            // which ends the statement's line.
            sb.Append(@");");
            sb.Append(@"
");
            // With no following node nothing is added here, so the output is just this statement
            // and a blank line; otherwise the next node's full script is nested in by recursion.
            if (TrueNode != null)
            {
                sb.Append(((CommandNode)TrueNode).Emit());
            }
            // The trailing blank line separates this node's output from whatever the caller
            // appends next.
            sb.Append(@"
");
            return sb.ToString();
        }

        #endregion

        #region Member Properties
        /// <summary>
        /// Value representing CommandName.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            // The display name is read from the resource class, and Browsable(false) keeps it out
            // of a property grid.
            get { return Resources.PrintCommand; }
        }

        /// <summary>
        /// Print Data Source.
        /// </summary>
        [DefaultValue(PrintDataSource.GrossFormat)]
        [LocalizedDescription("PrintCommandNode_DataSource")]
        public PrintDataSource DataSource
        {
            get { return m_dataSource; }
            set 
            { 
                // There is no validation, so every PrintDataSource value is accepted and unlisted
                // ones are emitted as GrossFmt.
                m_dataSource = value;
                // Flags the change through the base class after the new format is stored.
                SetDirty(); 
            }
        }

        /// <summary>
        /// Value representing ExtendedDescription.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.PrintCommandExtendedDescription; }
        }

        #endregion
    }
}
