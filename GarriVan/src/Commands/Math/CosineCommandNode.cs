/*
 * Represents one cosine step in a command tree and emits script that assigns Cos of a single
 * operand to R1. The operand is split into a source kind and an operand string. The constructors,
 * serialization and Clone handle the two fields as a unit. The setters keep the string valid for
 * the source: it must be numeric in every case, and it must be an index from 1 to 1000 for
 * static-index sources. Emit renders this node, then appends the TrueNode's output, forming a
 * sequential script from linked nodes.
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
    /// The COS command node.
    /// </summary>
    [Serializable]
    public class CosineCommandNode : DataOutputCommandNode, ISerializable
    {
        #region Class Data Members

        /// <summary>
        /// Source kind that decides the text Emit places inside Cos(...).
        /// </summary>
        private DataSourceMath m_dataSource;
        /// <summary>
        /// The literal or fixed index as text; only the static-index sources and the fallthrough
        /// case read it in Emit.
        /// </summary>
        private string m_operand;

        #endregion Class Data Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CosineCommandNode"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public CosineCommandNode(CommandNode parent) : base(null, parent)
        {
            // A new node starts as the static real literal "0".
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CosineCommandNode"/> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        private CosineCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // If either GetValue or GetString throws, both fields are reset together by
            // LoadDefaults.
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
            // The key names written here are the ones the deserialization constructor expects; the
            // base class's data follows.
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
            // Setter order matters: the source is copied before the operand, so the operand's
            // validation uses the copied source, and the default "0" is first coerced to "1" for
            // static-index sources. The parent is null, and the initializer does not set TrueNode.
            return new CosineCommandNode(null)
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

            // For example, LocalInt produces R1:=Cos(I1);, and StaticReal with "0.5" produces
            // R1:=Cos(0.5);.
            sb.Append("R1:=Cos(");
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
                // StaticReal and any other unlisted source place the raw operand text in the call.
                default:
                    sb.Append(m_operand);
                    break;
            }
            sb.Append(");");

            // Line break, the TrueNode's emitted text if there is one, then a closing line break.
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
                return Resources.MathCos;
            }
        }

        /// <summary>
        /// Gets or sets the source of the operand.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("CosineCommandNode_DataSource")]
        public DataSourceMath DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // The check runs only when entering a static-index source from a different kind;
                // an operand already valid for one static-index kind is left as it is.
                if (m_dataSource != DataSourceMath.StoredIntWithStaticIndex && m_dataSource != DataSourceMath.StoredRealWithStaticIndex)
                {
                    if (value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int result;
                        // Keeps the operand when it is an integer from 1 to 1000, otherwise sets
                        // "1"; for example, "3.14" becomes "1" and "7" is kept.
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
        [LocalizedDescription("CosineCommandNode_Operand")]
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
                // Input must parse as a double in the invariant culture first; otherwise
                // ArgumentException is thrown and nothing is stored.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    // For static-index sources the text must be an Int32 from 1 to 1000; zero or
                    // negatives and values over 1000 throw ArgumentOutOfRangeException, and "2.0"
                    // throws ArgumentException.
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
                            // Saves the canonical integer form, so "+5" becomes "5".
                            tmp = localResult.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Other sources store the text unchanged for Emit to copy.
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
            // Read-only resource text, not shown for property browsing because of
            // Browsable(false).
            get { return Resources.MathCosineExtendedDescription; }
        }

        #endregion
    }
}
