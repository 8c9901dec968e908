using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using GarriVan.Properties;

namespace GarriVan.Commands.Math
{
    /// <summary>
    /// Takes the natural logarithm of a number and stores the real result in the internal operator register R1.
    /// </summary>
    [Serializable] // Note that the data structure is serializable
    public class LogCommandNode : DataOutputCommandNode, ISerializable
    {
        /// <summary>
        /// Creates a LogCommandNode with the specified parent.
        /// </summary>
        /// <param name="parent">The parent of this CommandNode.</param>
        public LogCommandNode(CommandNode parent)
            : base(null, parent) /* Passing null name initializes this node with the default class name */
        {
            // Every new node starts from the same defaults as a failed load.
            LoadDefaults();
        }

        /// <summary>
        /// Deserialization constructor for LogCommandNode. This constructor is called
        /// automatically when the object graph is being reconstructed from its serialized form.
        /// </summary>
        /// <param name="info">Serialization information specified by the framework.</param>
        /// <param name="context">Streaming context specified by the framework.</param>
        private LogCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context) /* Pass information handling to base class */
        {
            // If a key is missing or a value has the wrong type, both fields fall back to the
            // defaults.
            try
            {
                // These key names must stay equal to the ones written in GetObjectData, or saved
                // trees will load with defaults.
                m_dataSource = (DataSourceMath)info.GetValue("m_ds", typeof(DataSourceMath));
                m_operand = info.GetString("m_operand");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        /// <summary>
        /// Loads the default values of all command properties.
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSource = DataSourceMath.StaticReal;
            // The default literal is "1" because the Operand setter rejects a literal zero.
            m_operand = "1";
        }

        #region Command property variables

        DataSourceMath m_dataSource;
        String m_operand;

        #endregion

        #region Serialization methods

        /// <summary>
        /// Serialization method that is implicitly called by .NET framework when the object
        /// is about to be serialized.
        /// </summary>
        /// <param name="info">Serialization information specified by the framework.</param>
        /// <param name="context">Streaming context specified by the framework.</param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // The keys written here are the ones the deserialization constructor reads back.
            info.AddValue("m_ds", m_dataSource);
            info.AddValue("m_operand", m_operand);
            base.GetObjectData(info, context); /* Pass information handling to base class */
        }

        #endregion

        #region IGarriVanCommandNode members

        /// <summary>
        /// Creates a duplicate of this CommandNode and returns it.
        /// </summary>
        public override object Clone()
        {
            /* Create a duplicate CommandNode of the same type */
            LogCommandNode logCommandNode = new LogCommandNode(null);

            /* Copy every data member to the duplicate node */
            logCommandNode.DataSource = this.DataSource;
            // The operand is set after the data source so it is validated against the copied
            // source.
            logCommandNode.Operand = Operand;
            logCommandNode.Comments = this.Comments;

            /* Return the new CommandNode */
            return logCommandNode;
        }

        /// <summary>
        /// Emits C code for the current node and (optionally) for all children.
        /// </summary>
        /// <remarks>
        /// R1 := Log(storedint[3]) would be emitted when DataSource = StoredIntWithStaticIndex
        /// and Operand = 3.
        /// </remarks>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            // The result overwrites R1. A LocalReal operand reads R1's value from before this
            // statement.
            sb.Append("R1:=Log(");

            /* Handle the operand */
            switch (m_dataSource)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    sb.Append("storedreals[" + m_operand + "]");
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
                    // With a local index, the array index comes from I1 and the operand text is
                    // ignored.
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
                default: // StaticReal
                    // A literal is emitted exactly as it was typed.
                    sb.Append(m_operand);
                    break;
            }

            sb.Append(");");

            // This line break ends the node's statement. The one below follows any child output.
            sb.Append("\r\n");

            /* Recursively call all child nodes when present */
            if (TrueNode != null)
                sb.Append(((CommandNode)TrueNode).Emit());

            sb.Append("\r\n");

            return sb.ToString();
        }

        #endregion

        #region IGarriVanDataOutputNode members

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get { return Resources.MathLog; }
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the operand specified for this command should be interpreted as a literal constant,
        /// or as an element at the specified index of the real or int data store arrays.
        /// </summary>
        [LocalizedDescription("LogCommandNode_DataSource")]
        [DefaultValue(DataSourceMath.StaticReal)]
        public DataSourceMath DataSource
        {
            get { return m_dataSource; }
            set {
                /* validate the existing operand if the type is changing to *WithStaticIndex */
                if (m_dataSource != DataSourceMath.StoredIntWithStaticIndex && m_dataSource != DataSourceMath.StoredRealWithStaticIndex) {
                    /* was not a *WithStaticIndex value */
                    if (value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex) {
                        /* It is changing to a *WithStaticIndex, so validate the existing value to make sure it is
                         * in range. */
                        int storedRealOrIntIndex;
                        if (Int32.TryParse(m_operand, out storedRealOrIntIndex)) {
                            // Only the range 1..1000 is kept. For example, "0" and "2.5" become
                            // "1".
                            if (storedRealOrIntIndex <= 0 ||
                                storedRealOrIntIndex > 1000) {
                                m_operand = "1"; /* Must be >= 1 & <=1000 */
                            }
                        } else {
                            m_operand = "1";
                        }
                    }
                }
                // The source is assigned even if the operand stays out of range for a non-static
                // source.
                m_dataSource = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Gets or sets the operand of the Log command.
        /// </summary>
        [LocalizedDescription("LogCommandNode_Operand")]
        [DefaultValue("0")]
        public String Operand
        {
            get { return m_operand; }
            set
            {
                /* Make sure it is parses as a number */
                double value_as_double;
                // A value must first parse as a number. For a static index it must also parse as
                // an integer.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out value_as_double))
                {
                    /* If the data source is a *WithStaticIndex then the value has limits */
                    if (m_dataSource == DataSourceMath.StoredIntWithStaticIndex || m_dataSource == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        /* Range validation for Array Index */
                        int new_value_as_int;
                        if (Int32.TryParse(value, out new_value_as_int))
                        {
                            if (new_value_as_int <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            else if (new_value_as_int > 1000)
                            {
                                throw new ArgumentOutOfRangeException(string.Format(CultureInfo.CurrentCulture, Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            else
                            {
                                // The index is stored in its integer form, so "007" is stored as
                                // "7".
                                m_operand = new_value_as_int.ToString(CultureInfo.InvariantCulture); // normalize it
                            }
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        /* Stored op must not be zero */
                        /* (actually we don't know, it is just handled as a literal) */
                        if (value_as_double == 0.0)
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidZeroValue);
                        }
                        m_operand = value;
                    }
                    // Every rejected value throws before this line, so the field and the dirty
                    // flag stay unchanged.
                    SetDirty();
                }
                else
                {
                    throw new ArgumentException(Resources.PropertyError_InvalidNumber);
                }
            }
        }

        /// <summary>
        /// A long description of this CommandNode class and its layout and usage.
        /// </summary>
        [Browsable(false)]
        public override String ExtendedDescription
        {
            get { return Resources.MathLogExtendedDescription; }
        }

        #endregion
    }
}
