using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel;
using GarriVan.DataStructures;
using System.Globalization;
using GarriVan.Properties;
using System.Security.Permissions;

namespace GarriVan.Commands.Math
{
    /// <summary>
    /// A command node used to compute the absolute value of a number.
    /// </summary>
    [Serializable]
    public class AbsCommandNode : DataOutputCommandNode, ISerializable
    {
        // Arguments
        #region Variables
        private DataSourceMath m_dataSource;
        private string m_operand;
        #endregion

        /// <summary>
        /// Constructs a new default AbsCommandNode instance. 
        /// </summary>
        public AbsCommandNode(CommandNode parent)
            : base(null, parent)
        {
            // The default is a static real operand "0", so a fresh node emits "R1:=Abs(0);".
            LoadDefaults();
        }

        /// <summary>
        /// Restores the source and operand after the base state. A missing key resets both through
        /// LoadDefaults.
        /// </summary>
        private AbsCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Attempt to deserialize settings for forward and backward compatibility.
            // Settings not found shouldn't',t stop deserialization, so use loaddefaults.
            try
            {
                m_dataSource = (DataSourceMath)info.GetValue("m_dataSource", typeof(DataSourceMath));
                // The stored string is taken as-is here. The index range checks in the setters are
                // skipped, so a saved out-of-range index survives loading.
                m_operand = info.GetString("m_operand");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_dataSource = DataSourceMath.StaticReal;
            // "0" is a valid number for the static-real case, but it is not a valid index. The
            // DataSource setter replaces it with "1" when switching to a static-index source.
            m_operand = "0";
        }

        /// <summary>
        /// The attribute precedes the doc comment, so the summary is not attached to the method.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        /// <summary>
        /// Sets the SerializationInfo object with all the data needed to recreate this node.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Add any variables of you own that you need to save here
            info.AddValue("m_dataSource", m_dataSource);
            info.AddValue("m_operand", m_operand);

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
            // The object initializer runs the property setters in this order. DataSource is set
            // first, so Operand is validated against the copied source, and a static-index operand
            // must already be between 1 and 1000 or the clone throws.
            return new AbsCommandNode(null)
            {
                DataSource = this.DataSource,
                Operand = this.Operand,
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
            // The result always goes to the script variable R1, whatever the source. For the
            // LocalReal source this emits "R1:=Abs(R1);".
            output.Append("R1:=Abs(");

            switch (m_dataSource)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    {
                        // The operand text is inserted as the index. The setters keep it a whole
                        // number from 1 to 1000 for this source.
                        output.Append("storedreals[" + m_operand + "]");
                        break;
                    }
                case DataSourceMath.StoredRealWithLocalIndex:
                    {
                        output.Append("storedreals[I1]");
                        break;
                    }
                case DataSourceMath.StoredIntWithStaticIndex:
                    {
                        output.Append("storedintegers[" + m_operand + "]");
                        break;
                    }
                case DataSourceMath.StoredIntWithLocalIndex:
                    {
                        output.Append("storedintegers[I1]");
                        break;
                    }
                case DataSourceMath.LocalReal:
                    {
                        output.Append("R1");
                        break;
                    }
                case DataSourceMath.LocalInt:
                    {
                        output.Append("I1");
                        break;
                    }
                case DataSourceMath.StaticReal:
                // For StaticReal and unknown values the operand text is emitted literally. It
                // passed Double.TryParse with the invariant culture.
                default:
                    {
                        output.Append(m_operand);
                        break;
                    }
            }
            output.Append(");");
            output.Append("\r\n");
            if (TrueNode != null)
            {
                output.Append(((CommandNode)TrueNode).Emit());
            }
            output.Append("\r\n");
            return output.ToString();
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
                return Resources.MathAbs;
            }
        }
        #endregion


        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("AbsCommandNode_DataSource")]
        public DataSourceMath DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // The operand is adjusted only on a switch from a non-index source to an index
                // source. Switching between the two static-index sources keeps the already
                // validated index.
                if ((m_dataSource != DataSourceMath.StoredIntWithStaticIndex) && (m_dataSource != DataSourceMath.StoredRealWithStaticIndex))
                {
                    if ((value == DataSourceMath.StoredIntWithStaticIndex) || (value == DataSourceMath.StoredRealWithStaticIndex))
                    {
                        int ParsedStaticIndex;
                        if (int.TryParse(m_operand, out ParsedStaticIndex))
                        {
                            // The operand field serves as a constant or as an index, depending on
                            // the source. A constant such as "0", "2.5" or "5000" is replaced with
                            // 1 so the index stays in the range 1 to 1000.
                            if ((ParsedStaticIndex <= 0) || (ParsedStaticIndex > 1000))
                            {
                                m_operand = "1";
                            }
                        }
                        else
                        {
                            m_operand = "1";
                        }
                    }
                }

                m_dataSource = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Gets or sets the operand.
        /// </summary>
        [DefaultValue("0")]
        [LocalizedDescription("AbsCommandNode_Operand")]
        public string Operand
        {
            get
            {
                return m_operand;
            }
            set
            {
                // See if the value entered is a valid number.
                Double CompareValue;
                // Any value must first parse as a double in the invariant culture. Null or empty
                // input fails here and throws ArgumentException.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out CompareValue) == true)
                {
                    if ((m_dataSource == DataSourceMath.StoredIntWithStaticIndex) || (m_dataSource == DataSourceMath.StoredRealWithStaticIndex))
                    {
                        int ParsedStaticIndex;
                        // A number like "2.5" passes the double check but fails here, giving the
                        // data-source-specific error instead of the general one.
                        if (int.TryParse(value, out ParsedStaticIndex) == true)
                        {
                            if (ParsedStaticIndex <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            else if (ParsedStaticIndex > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            // The index is stored normalised, so "+07" becomes "7" and the emitted
                            // script always gets plain invariant digits.
                            m_operand = ParsedStaticIndex.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Just store the number.
                        m_operand = value;
                    }
                    SetDirty();
                }
                else
                {
                    throw new ArgumentException(Resources.PropertyError_InvalidNumber);
                }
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
                return Resources.MathAbsExtendedDescription;
            }
        }

    }
}
