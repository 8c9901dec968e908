/*
 * Represents one ceiling step in a command tree and renders it as script text that stores Ceil of
 * an operand in R1. The operand is a source kind plus an operand string, and the two travel
 * together through the constructors, serialization and Clone. The DataSource setter coerces the
 * string into a valid index when a static-index source is chosen. The Operand setter rejects text
 * that does not fit the current source. Emit writes this node's line and then the TrueNode's
 * emitted text, so chained nodes come out in sequence.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using GarriVan.Properties;

namespace GarriVan.Commands.Math
{
    /// <summary>
    /// The CEIL command node.
    /// </summary>
    [Serializable]
    public class CeilCommandNode : DataOutputCommandNode, ISerializable
    {
        #region Class Data Members

        /// <summary>
        /// Decides whether Emit writes the operand as a literal, a storedreals or storedintegers
        /// element with a fixed or I1 index, or the R1 or I1 register.
        /// </summary>
        private DataSourceMath m_dataSource;
        /// <summary>
        /// Holds the literal value or the fixed index; Emit does not use it for the I1-indexed and
        /// local sources.
        /// </summary>
        private string m_operand;

        #endregion Class Data Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CeilCommandNode"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public CeilCommandNode(CommandNode parent) : base(null, parent)
        {
            // New nodes begin as the static real literal "0".
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CeilCommandNode"/> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        private CeilCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Any exception while reading the saved pair resets both fields to defaults, instead
            // of keeping one restored value beside one default.
            try
            {
                m_dataSource = (DataSourceMath)info.GetValue("m_dataSource", typeof(DataSourceMath));
                m_operand = info.GetString("m_operand");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }
        /// <summary>
        /// Sets the default values.
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSource = DataSourceMath.StaticReal;
            m_operand = "0";
        }

        #endregion Constructors

        #region ISerializable members

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Keys must stay identical to those read back in the deserialization constructor; base
            // values are written after these two.
            info.AddValue("m_dataSource", m_dataSource);
            info.AddValue("m_operand", m_operand);
            base.GetObjectData(info, context);
        }

        #endregion

        /// <summary>
        /// Makes a new clone of this instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Assigning DataSource before Operand makes the Operand setter check the copied text
            // against the copied source, so a copied index such as "12" passes the 1 to 1000
            // check. The clone gets a null parent, and the initializer leaves TrueNode unset.
            return new CeilCommandNode(null)
            {
                DataSource = this.DataSource,
                Operand = Operand,
                Comments = Comments
            };
        }

        /// <summary>
        /// Emits this instance.
        /// </summary>
        /// <returns></returns>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();

            // Output has the form R1:=Ceil(x);; for example, StoredIntWithLocalIndex gives
            // R1:=Ceil(storedintegers[I1]); regardless of the operand.
            sb.Append("R1:=Ceil(");
            switch (m_dataSource)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    sb.Append("storedreals[" + m_operand + "]");
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
                    sb.Append("storedreals[I1]");
                    break;
                case DataSourceMath.StoredIntWithStaticIndex:
                    sb.Append("storedintegers[" + m_operand + "]");
                    break;
                case DataSourceMath.StoredIntWithLocalIndex:
                    sb.Append("storedintegers[I1]");
                    break;
                case DataSourceMath.LocalReal:
                    sb.Append("R1");
                    break;
                case DataSourceMath.LocalInt:
                    sb.Append("I1");
                    break;
                // StaticReal and any unlisted source fall through to here and insert the operand
                // text unchanged.
                default:
                    sb.Append(m_operand);
                    break;
            }
            sb.Append(");");

            // The CRLF pair surrounds the TrueNode's text, so each node ends its own line before
            // the next begins.
            sb.Append("\r\n");
            if (TrueNode != null)
            {
                sb.Append(((CommandNode)TrueNode).Emit());
            }
            sb.Append("\r\n");

            return sb.ToString();
        }



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <value>The name of the command.</value>
        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                return Resources.MathCeil;
            }
        }

        /// <summary>
        /// Gets or sets the source of the operand.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("CeilCommandNode_DataSource")]
        public DataSourceMath DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // Only a move from a non-static-index source into a static-index one touches the
                // operand; the operand is then already an index for a static-index source.
                if (m_dataSource != DataSourceMath.StoredIntWithStaticIndex && m_dataSource != DataSourceMath.StoredRealWithStaticIndex)
                {
                    if (value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int result;
                        // A non-integer or out-of-range operand is replaced by "1"; "-4" or "0.5"
                        // becomes "1", and "250" stays.
                        if (int.TryParse(m_operand, out result))
                        {
                            if (result <= 0 || result > 1000)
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
        /// Operand
        /// </summary>
        [DefaultValue("0")]
        [LocalizedDescription("CeilCommandNode_Operand")]
        public string Operand
        {
            get
            {
                return m_operand;
            }
            set
            {
                string tmp;
                Double result;
                // Parsing uses NumberStyles.Float and the invariant culture, so "1.5e2" is
                // accepted but "1,5" and null are rejected with ArgumentException before any field
                // changes.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    // Static-index sources additionally require an integer in 1 to 1000; "1001"
                    // throws ArgumentOutOfRangeException with the limit formatted into the
                    // message.
                    if (m_dataSource == DataSourceMath.StoredIntWithStaticIndex || m_dataSource == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int localResult;
                        if (Int32.TryParse(value, out localResult))
                        {
                            if (localResult <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            if (localResult > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            // The normalized integer text is stored, so " 09" becomes "9".
                            tmp = localResult.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Non-index sources store the input verbatim, and Emit inserts exactly
                        // this text.
                        tmp = value;
                    }
                    m_operand = tmp;
                    SetDirty();
                }
                else
                {
                    throw new ArgumentException(Resources.PropertyError_InvalidNumber);
                }
            }

        }

        /// <summary>
        /// Gets the command extended description.
        /// </summary>
        /// <value>The extended description.</value>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            // Read-only resource text, kept off property browsing by Browsable(false).
            get { return Resources.MathCeilExtendedDescription; }
        }

        #endregion
    }
}
