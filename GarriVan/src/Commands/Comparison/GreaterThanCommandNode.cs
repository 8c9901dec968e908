namespace GarriVan.Commands.Comparison
{
    using System;
    using System.ComponentModel;
    using System.Text;
    using System.Drawing.Design;
    using DataStructures;
    using Properties;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Globalization;

    /// <summary>
    /// Executes a command if the value on the left is greater than the value on the right. Commands to execute depending on
    /// the result of the comparison should be performed in the child node. If the comparison holds, performs 
    /// the actions in the true child node, otherwise performs the falseChild actions. If the child for the taken branch
    /// is not supplied, returns.
    /// </summary>
    [Serializable()]
    public class GreaterThanCommandNode : DecisionCommandNode, ISerializable
    {
        #region fields

        // these are serialized with the class.
        private DataSourceMath m_dataSourceMathLeft;
        /// <summary>
        /// The data source decides how the operand string is read: as a literal number, as an index
        /// into stored data, or not at all when a local variable is used.
        /// </summary>
        private DataSourceMath m_dataSourceMathRight;
        private string m_operandLeft;
        private string m_operandRight;

        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of a GreaterThanCommandNode object.
        /// </summary>
        /// <param name="parent">Sets the parent of this command node.</param>
        public GreaterThanCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// The deserialization constructor to load a object from a serialization stream.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">The desired context. Not used.</param>
        private GreaterThanCommandNode(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
            // If any of the four entries is missing or has the wrong type, every field goes back
            // to its default. Values read before the failure are discarded, so a node never holds
            // a mix of saved and default values.
            try
            {
                ////////////////////////////////
                // Set all non base class values
                m_dataSourceMathLeft = (DataSourceMath)info.GetValue("m_dsLeft", typeof(DataSourceMath));
                // These keys must match the ones written in GetObjectData. The key names differ
                // from the field names, so renaming a field does not change the saved format.
                m_dataSourceMathRight = (DataSourceMath)info.GetValue("m_dsRight", typeof(DataSourceMath));
                m_operandLeft = info.GetString("m_operandLeft");
                m_operandRight = info.GetString("m_operandRight");
                ////////////////////////////////
            }
            catch
            {
                // for any reason, invalid deserialization
                LoadDefaults();
                return;
            }
        }

        /// <summary>
        /// Loads the default values for this command node.
        /// </summary>
        private void LoadDefaults()
        {
            // Neither side starts in an index mode, so the operand "0" needs no range check even
            // though index operands must be at least 1.
            m_dataSourceMathLeft = DataSourceMath.StaticReal;
            m_dataSourceMathRight = DataSourceMath.StaticReal;
            m_operandLeft = "0";
            m_operandRight = "0";
        }

        #endregion

        #region ISerializable

        /// <summary>
        /// Populate the object with the data. This function is called by the serializer
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The desired streaming context. Not used.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info,
            StreamingContext context)
        {
            ///////////////////////////////
            // Save all non base class data
            info.AddValue("m_dsLeft", m_dataSourceMathLeft);
            // Renaming any of these keys breaks loading of saved nodes. The deserialization
            // constructor would fall back to defaults and lose the stored values.
            info.AddValue("m_dsRight", m_dataSourceMathRight);
            info.AddValue("m_operandLeft", m_operandLeft);
            info.AddValue("m_operandRight", m_operandRight);
            ///////////////////////////////

            base.GetObjectData(info, context); // save the base class data
        }
        #endregion ISerializable

        #region CommandNode Overrides

        /// <summary>
        /// Performs a shallow copy.
        /// </summary>
        /// <returns>The cloned object.</returns>
        public override object Clone()
        {
            // The data sources are assigned before the operands, so the operand setters check
            // values against the copied mode. Everything goes through the property setters, so
            // their validation and SetDirty run. The copy gets no parent and no true or false
            // child.
            return new GreaterThanCommandNode(null)
            {
                DataSourceLeft = this.DataSourceLeft,
                DataSourceRight = this.DataSourceRight,
                OperandLeft = this.OperandLeft,
                OperandRight = this.OperandRight,
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Emits the proper GIL text to represent this command node. 
        /// </summary>
        /// <returns>The GIL text that was emitted.</returns>
        public override string Emit()
        {
            StringBuilder gil = new StringBuilder();

            // Example: a left StoredIntWithStaticIndex "5" and a right StaticReal "2.5" produce
            // "if(storedintegers[5]>2.5)then" followed by CRLF.
            gil.Append("if(");

            switch (m_dataSourceMathLeft)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    gil.Append("storedreals[" + m_operandLeft + "]");
                    break;

                // Local-index modes always index with I1, and the operand string is ignored.
                case DataSourceMath.StoredRealWithLocalIndex:
                    gil.Append("storedreals[I1]");
                    break;

                case DataSourceMath.StoredIntWithStaticIndex:
                    gil.Append("storedintegers[" + m_operandLeft + "]");
                    break;

                case DataSourceMath.StoredIntWithLocalIndex:
                    gil.Append("storedintegers[I1]");
                    break;

                case DataSourceMath.LocalReal:
                    gil.Append("R1");
                    break;

                case DataSourceMath.LocalInt:
                    gil.Append("I1");
                    break;

                case DataSourceMath.StaticReal:
                // Any data source value not listed here is emitted as the literal operand text.
                default:
                    gil.Append(m_operandLeft);
                    break;
            }

            gil.Append(">");

            // Each right-hand case also closes the condition with ")then", so the left and right
            // switches cannot be swapped.
            switch (this.m_dataSourceMathRight)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    gil.Append("storedreals[" + m_operandRight + "])then");
                    break;

                case DataSourceMath.StoredRealWithLocalIndex:
                    gil.Append("storedreals[I1])then");
                    break;

                case DataSourceMath.StoredIntWithStaticIndex:
                    gil.Append("storedintegers[" + m_operandRight + "])then");
                    break;

                case DataSourceMath.StoredIntWithLocalIndex:
                    gil.Append("storedintegers[I1])then");
                    break;

                case DataSourceMath.LocalReal:
                    gil.Append("R1)then");
                    break;

                case DataSourceMath.LocalInt:
                    gil.Append("I1)then");
                    break;

                case DataSourceMath.StaticReal:
                default:
                    gil.Append(m_operandRight + ")then");
                    break;

            }
            gil.Append("\r\n");

            if (this.TrueNode != null)
            {
                gil.Append(((CommandNode)TrueNode).Emit());
            }
            else
            {
                // If a branch has no child, the script returns instead of continuing past the if.
                gil.Append("return;\r\n");
            }
            gil.Append("else\r\n");

            if (this.FalseNode != null)
            {
                gil.Append(((CommandNode)FalseNode).Emit());
            }
            else
            {
                gil.Append("return;\r\n");
            }
            gil.Append("end if;\r\n");
            gil.Append("\r\n");

            return gil.ToString();
        }

        /// <summary>
        /// Gets the friendly name of this command node.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                return Resources.CompareGreaterThan;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the DataSourceLeft. This affects how we interpret the OperandLeft value.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("GreaterThanCommandNode_DataSourceLeft")]
        public DataSourceMath DataSourceLeft
        {
            get
            {
                return m_dataSourceMathLeft;
            }
            set
            {
                // The operand is only adjusted when changing from a non-index mode to a
                // static-index mode. Moving between the two static-index modes keeps the operand,
                // since it already passed the 1..1000 check. Leaving an index mode keeps the
                // integer, which is still a valid number.
                if (m_dataSourceMathLeft != DataSourceMath.StoredIntWithStaticIndex &&
                    m_dataSourceMathLeft != DataSourceMath.StoredRealWithStaticIndex)
                {
                    // Set the OperandLeft to a valid value
                    if (value == DataSourceMath.StoredIntWithStaticIndex ||
                        value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int testValue;
                        // Examples: "7" is kept, while "0", "1500" and "2.5" all become "1".
                        if (int.TryParse(m_operandLeft, out testValue))
                        {
                            if (testValue <= 0 || testValue > 1000)
                            {
                                m_operandLeft = "1";
                            }
                        }
                        else
                        {
                            m_operandLeft = "1";
                        }
                    }
                }
                m_dataSourceMathLeft = value;
                this.SetDirty();
            }
        }

        /// <summary>
        /// Gets and sets the DataSourceRight. This affect how we interpret the OperandRight value.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("GreaterThanCommandNode_DataSourceRight")]
        public DataSourceMath DataSourceRight
        {
            get
            {
                return m_dataSourceMathRight;
            }
            set
            {
                // This follows the same rule as DataSourceLeft: only entering a static-index mode
                // from another mode forces the operand into 1..1000.
                if (m_dataSourceMathRight != DataSourceMath.StoredIntWithStaticIndex &&
                    m_dataSourceMathRight != DataSourceMath.StoredRealWithStaticIndex)
                {
                    // Set the OperandRight to a valid value
                    if (value == DataSourceMath.StoredIntWithStaticIndex ||
                        value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int testValue;
                        if (int.TryParse(m_operandRight, out testValue))
                        {
                            if (testValue <= 0 || testValue > 1000)
                            {
                                m_operandRight = "1";
                            }
                        }
                        else
                        {
                            m_operandRight = "1";
                        }
                    }
                }

                m_dataSourceMathRight = value;
                this.SetDirty();
            }
        }

        /// <summary>
        /// Get  or set the operand to use on the left of the expression. This may represent a static value or a index to a 
        /// datasource.
        /// </summary>
        [DefaultValue("0")]
        [LocalizedDescription("GreaterThanCommandNode_OperandLeft")]
        public string OperandLeft
        {
            get
            {
                return m_operandLeft;
            }
            set
            {
                double test;
                // Every operand must parse as a double using the invariant culture. On any failure
                // the setter throws and the field is left unchanged.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out test))
                {
                    if (m_dataSourceMathLeft == DataSourceMath.StoredIntWithStaticIndex ||
                        m_dataSourceMathLeft == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int index;
                        // In static-index mode the value must be an integer from 1 to 1000. It is
                        // stored in invariant form, so "+07" is saved as "7".
                        if (int.TryParse(value, out index))
                        {
                            if (index <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            else if (index > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            else
                            {
                                m_operandLeft = index.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Outside the index modes the text is stored as typed and later emitted
                        // verbatim.
                        m_operandLeft = value;
                    }
                    this.SetDirty();
                    return;
                }
                throw new ArgumentException(Resources.PropertyError_InvalidNumber);
            }
        }

        /// <summary>
        /// Get  or set the operand to use on the right of the expression. This may represent a static value or a index to a 
        /// datasource.
        /// </summary>
        [DefaultValue("0")]
        [LocalizedDescription("GreaterThanCommandNode_OperandRight")]
        public string OperandRight
        {
            get
            {
                return m_operandRight;
            }
            set
            {
                double test;
                // The same checks as OperandLeft apply, using the right-hand data source.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out test))
                {
                    if (m_dataSourceMathRight == DataSourceMath.StoredIntWithStaticIndex ||
                        m_dataSourceMathRight == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int index;
                        if (int.TryParse(value, out index))
                        {
                            if (index <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            else if (index > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            else
                            {
                                m_operandRight = index.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        m_operandRight = value;
                    }
                    this.SetDirty();
                    return;
                }
                throw new ArgumentException(Resources.PropertyError_InvalidNumber);
            }
        }
        /// <summary>
        /// Gets the extended description of this command node type.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                return Resources.CompareGreaterThanExtendedDescription;
            }
        }
        #endregion
    }
}
