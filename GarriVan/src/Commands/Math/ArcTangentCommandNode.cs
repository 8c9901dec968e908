/*
 * Represents one arc-tangent step in a command tree and turns it into a line of script text. The
 * operand is held as a source kind plus an operand string. The constructors, serialization and
 * Clone keep these two fields paired. The DataSource and Operand setters keep the string
 * consistent with the source, so a static-index source is left holding a whole number from 1 to
 * 1000. Emit assigns ATan of the chosen operand to R1, then appends whatever the TrueNode emits,
 * so a chain of nodes renders in order.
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
    /// The ARC TANGENT command node.
    /// </summary>
    [Serializable]
    public class ArcTangentCommandNode : DataOutputCommandNode, ISerializable
    {
        #region Class Data Members

        /// <summary>
        /// Chooses how Emit renders the operand: as literal text, as a stored array element with a
        /// fixed or I1 index, or as the local R1 or I1 register.
        /// </summary>
        private DataSourceMath m_dataSource;
        /// <summary>
        /// Literal number text, or the fixed array index for the static-index sources; the
        /// I1-indexed and local sources ignore it in Emit.
        /// </summary>
        private string m_operand;

        #endregion Class Data Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ArcTangentCommandNode"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ArcTangentCommandNode(CommandNode parent) : base(null, parent)
        {
            // A fresh node starts as the static real literal "0".
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArcTangentCommandNode"/> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        private ArcTangentCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // If reading either value fails, for example because of a missing key or a type
            // mismatch, both values are discarded and defaults are used, so the pair is not left
            // half restored.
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
            // These key strings must match the ones the deserialization constructor reads; the
            // base class adds its own values after them.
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
            // The initializer goes through the setters, with DataSource first, so Operand is
            // validated against the copied source. For a static-index source the DataSource setter
            // first turns the default "0" into "1", and Operand then overwrites it. The copy has
            // no parent, and TrueNode is not set here.
            return new ArcTangentCommandNode(null)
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

            // Produces R1:=ATan(x); where x depends on the source; for example,
            // StoredRealWithStaticIndex with operand "5" gives R1:=ATan(storedreals[5]);.
            sb.Append("R1:=ATan(");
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
                // StaticReal, and any source not listed above, writes the operand text verbatim,
                // so "1e3" appears as 1e3.
                default:
                    sb.Append(m_operand);
                    break;
            }
            sb.Append(");");

            // The node's line ends with CRLF, the next node's text follows, and one more CRLF
            // closes the block.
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
                return Resources.MathArc;
            }
        }

        /// <summary>
        /// Gets or sets the source of the operand.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("ATanCommandNode_DataSource")]
        public DataSourceMath DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // Coercion runs only when moving into a static-index source from another kind;
                // switching between the two static-index kinds keeps the operand as it is.
                if (m_dataSource != DataSourceMath.StoredIntWithStaticIndex && m_dataSource != DataSourceMath.StoredRealWithStaticIndex)
                {
                    if (value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int result;
                        // An operand that is not an integer, or lies outside 1 to 1000, becomes
                        // "1": "0" and "2.5" both turn into "1", while "42" is kept.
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
        [LocalizedDescription("ATanCommandNode_Operand")]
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
                // Every value must first parse as a floating-point number in the invariant
                // culture; null, empty or "abc" throws ArgumentException and leaves the operand
                // unchanged.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    // With a static-index source the value must also be a whole number from 1 to
                    // 1000; "3.0" passes the double check but fails Int32.TryParse and is
                    // rejected.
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
                            // Stores the parsed integer rather than the input, so " 007" is saved
                            // as "7".
                            tmp = localResult.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Other sources keep the text as typed, because Emit copies it straight
                        // into the script.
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
            // Read-only resource text, hidden from property browsing by Browsable(false).
            get { return Resources.MathArcExtendedDescription; }
        }

        #endregion
    }
}
