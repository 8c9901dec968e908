/*
 * Builds a decision command that emits an if/else block testing FindDateTime against a date taken
 * from one of four data sources, then nests the emitted text of its true and false child nodes.
 * The search data field holds either date text in the installed UI culture (Static) or a
 * stored-date index (StoredWithStaticIndex), and the DataSource and SearchData setters coerce or
 * check it against the current source. Serialization passes a static date through ToSavedDate on
 * write, and every saved value goes through FromSavedDate on read. If any field fails to read,
 * both fields fall back to defaults. Set DataSource before SearchData, because SearchData is
 * checked against whichever source is current.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Storage
{
    /// <summary>
    /// Find the Date and time on the controller.
    /// </summary>
    [Serializable] // Required for ISerializable
    public class FindDateTimeCommandNode : DecisionCommandNode, ISerializable
    {
        #region Private Members

        /// <summary>
        /// Selects how Emit reads m_searchData and which checks the SearchData setter applies.
        /// </summary>
        private DataSource m_dataSource;
        /// <summary>
        /// Holds date text for Static and a decimal index for StoredWithStaticIndex. Emit does not
        /// read it for Local or StoredWithLocalIndex.
        /// </summary>
        private string m_searchData;

        #endregion

        #region Construction

        /// <summary>
        /// Create a new instance of the command
        /// </summary>
        public FindDateTimeCommandNode(CommandNode parent)
            : base(null, parent)
        {
            // Starts as Static with the current time, so a new node emits a date that parses.
            LoadDefaults();
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        protected FindDateTimeCommandNode(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // Either read failing resets both fields together, so a good search string is never
            // left paired with a default source.
            try
            {
                // Every saved string is passed through FromSavedDate, whatever the source, while
                // GetObjectData converts only static dates.
                m_searchData = FromSavedDate(info.GetString("m_searchData"));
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
            // Uses the same InstalledUICulture that Parse and TryParse use in this class, so the
            // default text parses back.
            m_searchData = System.DateTime.Now.ToString(System.Globalization.CultureInfo.InstalledUICulture);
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
            // Only a Static value goes through ToSavedDate. An index string is stored as it
            // stands.
            info.AddValue("m_searchData", m_dataSource == DataSource.Static ? ToSavedDate(m_searchData) : m_searchData);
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
            // The object initializer runs the setters in the written order. DataSource is copied
            // first, so SearchData is then checked against the copied source rather than the
            // default Static. Child nodes are not set here.
            return new FindDateTimeCommandNode(null)
            {
                DataSource = this.DataSource,
                SearchData = this.SearchData,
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

            // For example, StoredWithStaticIndex with "5" produces "if
            // FindDateTime(storeddates[5],i1) = 1 then".
            builder.Append("if FindDateTime(");
            switch (m_dataSource)
            {
                case DataSource.Static:
                    {
                        // The saved text is parsed again on every Emit. If it no longer parses,
                        // for example in a chart that an older version saved under another culture,
                        // Parse throws a FormatException.
                        System.DateTime temp = System.DateTime.Parse(m_searchData, CultureInfo.InstalledUICulture, System.Globalization.DateTimeStyles.AllowLeadingWhite
                            | System.Globalization.DateTimeStyles.AllowTrailingWhite
                            | System.Globalization.DateTimeStyles.AllowInnerWhite
                            | System.Globalization.DateTimeStyles.AssumeLocal);
                        builder.Append("StringToDateTime(\"");
                        // Produces ten digits: 24-hour hour, minutes, month, day and two-digit
                        // year, with no separators, whatever the culture.
                        builder.Append(temp.ToString("HHmmMMddyy"));
                        builder.Append("\")");
                        // Every source branch passes i1 as the second argument.
                        builder.Append(",i1");
                        break;
                    }
                case DataSource.Local:
                    builder.Append("d1,i1");
                    break;
                case DataSource.StoredWithStaticIndex:
                    // The text is inserted as it stands. In this source the setters keep it a
                    // decimal integer string.
                    builder.AppendFormat("storeddates[{0}],i1", m_searchData);
                    break;
                case DataSource.StoredWithLocalIndex:
                    builder.Append("storeddates[i1],i1");
                    break;
            }
            builder.Append(") = 1 then\r\n");

            // A missing true branch emits "return;", so neither arm of the if is left empty.
            if (TrueNode != null)
            {
                // Each child emits its own subtree recursively, and the text is nested inside this
                // block.
                builder.Append(((CommandNode)TrueNode).Emit());
            }
            else
            {
                builder.Append("return;\r\n");
            }

            builder.Append("else\r\n");

            // The false branch follows the same rule: it emits the child's text, or "return;" when
            // there is no child.
            if (FalseNode != null)
            {
                builder.Append(((CommandNode)FalseNode).Emit());
            }
            else
            {
                builder.Append("return;\r\n");
            }

            builder.Append("end if;\r\n");

            // The blank line separates this block from the text that follows it.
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
                return GarriVan.Properties.Resources.StorageFindDateTime;
            }
        }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        [DefaultValue(DataSource.Static), LocalizedDescription("FindDateTimeCommandNode_DataSource")]
        public DataSource DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // The search data is coerced when entering StoredWithStaticIndex or Static. For the
                // index, anything that is not 1-999 becomes "1", for example a date string.
                if (m_dataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
                {
                    // Examples: "abc" and "0" both become "1", and so does an index equal to
                    // Generator.NUMBER_OF_DATES, because this check excludes the upper bound.
                    int temp;
                    if (Int32.TryParse(m_searchData, out temp))
                    {
                        if (temp <= 0 || temp >= Generator.NUMBER_OF_DATES)
                        {
                            m_searchData = "1";
                        }
                    }
                    else
                    {
                        m_searchData = "1";
                    }
                }
                else if (m_dataSource != DataSource.Static && value == DataSource.Static)
                {
                    // When the source changes to Static, text that does not parse, such as
                    // leftover index text, is replaced with the current time so that the Parse in
                    // Emit succeeds.
                    System.DateTime parsed;
                    if (!System.DateTime.TryParse(m_searchData, CultureInfo.InstalledUICulture, System.Globalization.DateTimeStyles.AllowLeadingWhite
                                | System.Globalization.DateTimeStyles.AllowTrailingWhite
                                | System.Globalization.DateTimeStyles.AllowInnerWhite
                                | System.Globalization.DateTimeStyles.AssumeLocal, out parsed))
                    {
                        m_searchData = System.DateTime.Now.ToString(CultureInfo.InstalledUICulture);
                    }
                }
                // The value is stored only after coercion. SetDirty runs on every assignment, even
                // when the value is unchanged.
                m_dataSource = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Return the search field to use.
        /// </summary>
        [DefaultValue("Search Data"), LocalizedDescription("FindDateTimeCommandNode_SearchData")]
        public string SearchData
        {
            get
            {
                return m_searchData;
            }
            set
            {
                // In index mode the value is normalised: Int32.TryParse accepts surrounding
                // spaces, so " 07 " is stored as "7".
                if (m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    int temp;
                    if (Int32.TryParse(value, out temp))
                    {
                        if (temp <= 0)
                        {
                            // Zero and negative indexes throw, and the field keeps its old value.
                            throw new ArgumentOutOfRangeException(GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
                        }
                        else if (temp > Generator.NUMBER_OF_DATES)
                        {
                            // Values above Generator.NUMBER_OF_DATES throw, so
                            // Generator.NUMBER_OF_DATES itself is accepted here.
                            throw new ArgumentOutOfRangeException(String.Format(GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSourceStatic,
                                Generator.NUMBER_OF_DATES));
                        }
                        // InvariantCulture keeps plain ASCII digits for the storeddates[...] text
                        // in Emit.
                        m_searchData = temp.ToString(CultureInfo.InvariantCulture);
                        SetDirty();
                        // Returning here skips the assignment below, which would otherwise store
                        // the raw, untrimmed text.
                        return;
                    }
                    else
                    {
                        throw new System.ArgumentException(GarriVan.Properties.Resources.PropertyError_InvalidValueDataSourceStatic);
                    }
                }
                else if (m_dataSource == DataSource.Static)
                {
                    System.DateTime temp;
                    // A static date is only checked here. It is stored exactly as typed and parsed
                    // again on each Emit.
                    if (!System.DateTime.TryParse(value, System.Globalization.CultureInfo.InstalledUICulture, System.Globalization.DateTimeStyles.AllowLeadingWhite
                                | System.Globalization.DateTimeStyles.AllowTrailingWhite
                                | System.Globalization.DateTimeStyles.AllowInnerWhite
                                | System.Globalization.DateTimeStyles.AssumeLocal, out temp))
                    {
                        throw new ArgumentException(GarriVan.Properties.Resources.PropertyError_InvalidDateTime);
                    }
                }
                // For Local and StoredWithLocalIndex, any string is accepted without a check.
                m_searchData = value;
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
                return GarriVan.Properties.Resources.StorageFindDateTimeExtendedDescription;
            }
        }

        #endregion
    }
}
