/*
 * Three decision nodes each hold a left and a right operand string, plus a source selector for
 * each side, and turn them into a text block through Emit. Emit writes an if line built from both
 * sides, then the true branch's own Emit output, an else, the false branch's output and an end if.
 * It puts return; in place of any missing branch, so nested nodes are emitted by recursion.
 * Property setters keep each operand consistent with its source, and each node saves its four
 * fields under fixed keys, restoring defaults if reading them back fails.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Properties;

namespace GarriVan.Commands.Comparison {
    #region NotCommandNode

    /// <summary>
    /// Decision node whose condition compares the left side with not of the right side.
    /// ISerializable is implemented by hand, so the four fields below are stored under named keys
    /// alongside whatever the base class writes.
    /// </summary>
    [Serializable()]
    public class NotCommandNode : DecisionCommandNode, ISerializable {
        /// <summary>
        /// The source selectors decide how Emit uses each operand string. Static writes it as
        /// literal text and StoredWithStaticIndex uses it as an index into storedintegers. Local
        /// and StoredWithLocalIndex ignore it and write I1 instead.
        /// </summary>
        private DataSource m_dataSourceLeft;
        private DataSource m_dataSourceRight;
        /// <summary>
        /// Operands are kept as strings, not numbers, so Emit writes them exactly as stored. The
        /// setters only accept numeric text, and LoadDefaults starts both at "0".
        /// </summary>
        private String m_operandLeft;
        private String m_operandRight;
        /// <summary>
        /// The base receives null as its first argument and the given parent. LoadDefaults then
        /// sets Static sources and "0" operands, the same values named in the DefaultValue
        /// attributes below.
        /// </summary>
        public NotCommandNode( CommandNode parent ) :
            base( null, parent ) {
            LoadDefaults( );
        }
        /// <summary>
        /// The key names written here must match the ones read in the private constructor. The base
        /// data is added after this node's four values.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context ) {
            info.AddValue( "m_dsLeft", m_dataSourceLeft );
            info.AddValue( "m_dsRight", m_dataSourceRight );
            info.AddValue( "m_operandLeft", m_operandLeft );
            info.AddValue( "m_operandRight", m_operandRight );
            base.GetObjectData( info, context );
        }
        /// <summary>
        /// Runtime serialization calls this constructor to rebuild the node, and the base part is
        /// restored first. If any of the four reads throws, for example because a key is missing,
        /// LoadDefaults resets all four fields, so values already read are discarded too.
        /// </summary>
        private NotCommandNode( SerializationInfo info, StreamingContext context ) :
            base( info, context ) {
            try {
                m_dataSourceLeft = (DataSource) info.GetValue( "m_dsLeft", typeof( DataSource ) );
                m_dataSourceRight = (DataSource) info.GetValue( "m_dsRight", typeof( DataSource ) );
                m_operandLeft = info.GetString( "m_operandLeft" );
                m_operandRight = info.GetString( "m_operandRight" );
            } catch( Exception ) {
                LoadDefaults( );
            }
        }
        /// <summary>
        /// Shared by the public constructor and the failed-deserialization path, so both leave the
        /// node in the same starting state.
        /// </summary>
        private void LoadDefaults( ) {
            m_dataSourceLeft = DataSource.Static;
            m_dataSourceRight = DataSource.Static;
            m_operandLeft = "0";
            m_operandRight = "0";
        }
        /// <summary>
        /// Each DataSource is copied first, and the operands are then copied straight into their
        /// fields, so an operand that the data source ignores is kept as it is without being
        /// checked again. The copy gets a null parent.
        /// </summary>
        public override object Clone( ) {
            // The new node starts with "0" operands, so setting DataSourceLeft to
            // StoredWithStaticIndex first turns that "0" into "1". The direct field assignment
            // that follows then overwrites it with the original operand.
            return new NotCommandNode( null ) {
                DataSourceLeft = this.DataSourceLeft,
                DataSourceRight = this.DataSourceRight,
                m_operandLeft = this.m_operandLeft,
                m_operandRight = this.m_operandRight,
                Comments = this.Comments
            };
        }
        /// <summary>
        /// Builds the whole conditional block as one string. Example: left Local, right
        /// StoredWithStaticIndex with operand "3" and no branches gives "if(I1 =
        /// not(storedintegers[3]))then", then return; for each branch and end if;. Every line ends
        /// with \r\n, and a blank line follows the block.
        /// </summary>
        public override string Emit( ) {
            StringBuilder sb = new StringBuilder( );
            sb.Append( "if(" );
            // Only Static and StoredWithStaticIndex read m_operandLeft. Any other enum value falls
            // into default and is written like Static.
            switch( m_dataSourceLeft ) {
                case DataSource.StoredWithStaticIndex:
                    sb.Append( "storedintegers[" + m_operandLeft + "]" );
                    break;
                case DataSource.StoredWithLocalIndex:
                    sb.Append( "storedintegers[I1]" );
                    break;
                case DataSource.Local:
                    sb.Append( "I1" );
                    break;
                case DataSource.Static:
                default:
                    sb.Append( m_operandLeft );
                    break;
            }
            // The right-hand switch also closes the not( and if( parentheses and writes then, so
            // each case carries the full "))then" tail. Any new case has to append it as well.
            sb.Append( " = not(" );
            switch( m_dataSourceRight ) {
                case DataSource.StoredWithStaticIndex:
                    sb.Append( "storedintegers[" + m_operandRight + "]))then" );
                    break;
                case DataSource.StoredWithLocalIndex:
                    sb.Append( "storedintegers[I1]))then" );
                    break;
                case DataSource.Local:
                    sb.Append( "I1))then" );
                    break;
                case DataSource.Static:
                default: // same as static
                    sb.Append( m_operandRight + "))then" );
                    break;
            }
            sb.Append( "\r\n" );
            // A branch is emitted by calling its own Emit, so a chain of decision nodes nests its
            // if blocks. The branch is cast to CommandNode before the call.
            if( this.TrueNode != null ) {
                sb.Append( ( (CommandNode) this.TrueNode ).Emit( ) );
            } else {
                sb.Append( "return;\r\n" );
            }
            sb.Append( "else\r\n" );
            if( this.FalseNode != null ) {
                sb.Append( ( (CommandNode) this.FalseNode ).Emit( ) );
            } else {
                sb.Append( "return;\r\n" );
            }
            // The extra \r\n leaves an empty line between this block and whatever text follows it.
            sb.Append( "end if;\r\n" );
            sb.Append( "\r\n");
            return sb.ToString( );
        }

        #region properties

        /// <summary>
        /// Browsable(false) keeps this out of the property grid. The name comes from the localized
        /// resources.
        /// </summary>
        [Browsable( false )]
        public override string CommandName {
            get {
                return Resources.CompareNot;
            }
        }
        /// <summary>
        /// Changing the source only adjusts the operand when entering StoredWithStaticIndex from
        /// another source. In that case the operand must be a whole number from 1 to
        /// Generator.NUMBER_OF_INTEGERS, otherwise it is replaced with "1". Example: Static with
        /// "0" becomes StoredWithStaticIndex with "1". Entering StoredWithLocalIndex or leaving
        /// StoredWithStaticIndex keeps the operand unchanged.
        /// </summary>
        [DefaultValue( DataSource.Static )]
        [LocalizedDescription( "NotCommandNode_DataSourceLeft" )]
        public DataSource DataSourceLeft {
            get {
                return m_dataSourceLeft;
            }
            set {
                // Selecting StoredWithStaticIndex again while it is already set skips the check
                // entirely.
                if( m_dataSourceLeft != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex ) {
                    int operand;
                    // This Int32.TryParse overload uses integer style with the current culture, so
                    // text such as "2.5" or "1e3" fails and is reset to "1".
                    if( Int32.TryParse( m_operandLeft, out operand ) ) {
                        if( operand <= 0 || operand > Generator.NUMBER_OF_INTEGERS ) {
                            m_operandLeft = "1";
                        }
                    } else {
                        m_operandLeft = "1";
                    }
                }
                m_dataSourceLeft = value;
                this.SetDirty( );
            }
        }
        /// <summary>
        /// Same rule as DataSourceLeft, applied to the right operand.
        /// </summary>
        [DefaultValue( DataSource.Static )]
        [LocalizedDescription( "NotCommandNode_DataSourceRight" )]
        public DataSource DataSourceRight {
            get {
                return m_dataSourceRight;
            }
            set {
                if( m_dataSourceRight != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex ) {
                    int operand;
                    if( Int32.TryParse( m_operandRight, out operand ) ) {
                        if( operand <= 0 || operand > Generator.NUMBER_OF_INTEGERS ) {
                            m_operandRight = "1";
                        }
                    } else {
                        m_operandRight = "1";
                    }
                }
                m_dataSourceRight = value;
                this.SetDirty( );
            }
        }
        /// <summary>
        /// For either stored source, the text must also parse as an int from 1 to
        /// Generator.NUMBER_OF_INTEGERS. It is then kept in invariant form, so " 7" or "+7" is
        /// stored as "7". Other sources keep the text exactly as given, such as "1e3" or "-0.5".
        /// </summary>
        [DefaultValue( "0" )]
        [LocalizedDescription( "NotCommandNode_OperandLeft" )]
        public String OperandLeft {
            get {
                return m_operandLeft;
            }
            set {
                // Every value must first parse as a number in the invariant culture, whatever the
                // source. Otherwise InvalidNumber is thrown and nothing changes.
                double v;
                // NumberStyles.Float permits surrounding whitespace, a leading sign, a decimal
                // point and an exponent, but no thousands separator, so "1,000" is rejected here.
                // A null value also fails this parse.
                if( double.TryParse( value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v ) ) {
                    if( m_dataSourceLeft == DataSource.StoredWithStaticIndex ||
                        m_dataSourceLeft == DataSource.StoredWithLocalIndex ) {
                        int i;
                        // A value such as "4.0" passes the double check but fails here, so it
                        // raises InvalidValueDataSource rather than InvalidNumber.
                        if( Int32.TryParse( value, out i ) ) {
                            if( i <= 0 ) {
                                throw new ArgumentOutOfRangeException( GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource );
                            } else if( i > Generator.NUMBER_OF_INTEGERS ) {
                                throw new ArgumentOutOfRangeException( string.Format( GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_INTEGERS ) );
                            } else {
                                m_operandLeft = i.ToString( System.Globalization.CultureInfo.InvariantCulture );
                            }
                        } else {
                            throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidValueDataSource );
                        }
                    } else {
                        m_operandLeft = value;
                    }
                    // SetDirty runs only after a value has been stored. Every rejected value
                    // throws before reaching it, which leaves the field unchanged.
                    this.SetDirty( );
                } else {
                    throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidNumber );
                }
            }
        }
        /// <summary>
        /// Same checks as OperandLeft, made against the right source.
        /// </summary>
        [DefaultValue( "0" )]
        [LocalizedDescription( "NotCommandNode_OperandRight" )]
        public String OperandRight {
            get {
                return m_operandRight;
            }
            set {
                double v;
                if( double.TryParse( value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v ) ) {
                    if( m_dataSourceRight == DataSource.StoredWithStaticIndex ||
                        m_dataSourceRight == DataSource.StoredWithLocalIndex ) {
                        int i;
                        if( Int32.TryParse( value, out i ) ) {
                            if( i <= 0 ) {
                                throw new ArgumentOutOfRangeException( GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource );
                            } else if( i > Generator.NUMBER_OF_INTEGERS ) {
                                throw new ArgumentOutOfRangeException( string.Format( GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_INTEGERS ) );
                            } else {
                                m_operandRight = i.ToString( System.Globalization.CultureInfo.InvariantCulture );
                            }
                        } else {
                            throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidValueDataSource );
                        }
                    } else {
                        m_operandRight = value;
                    }
                    this.SetDirty( );
                } else {
                    throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidNumber );
                }
            }
        }
        /// <summary>
        /// Hidden from property browsing like CommandName, and returns the localized long
        /// description.
        /// </summary>
        [Browsable( false )]
        public override string ExtendedDescription {
            get {
                return Resources.CompareNotExtendedDescription;
            }
        }

        #endregion
    }

    #endregion

    #region OrCommandNode

    /// <summary>
    /// Decision node whose condition joins the two sides with or. Its fields, defaults,
    /// serialization keys and setter rules match NotCommandNode, and the emitted operator is the
    /// main difference.
    /// </summary>
    [Serializable()]
    public class OrCommandNode : DecisionCommandNode, ISerializable {
        private DataSource m_dataSourceLeft;
        private DataSource m_dataSourceRight;
        private String m_operandLeft;
        private String m_operandRight;
        /// <summary>
        /// As in NotCommandNode, the node starts with Static sources and "0" operands.
        /// </summary>
        public OrCommandNode( CommandNode parent ) :
            base( null, parent ) {
            LoadDefaults( );
        }
        /// <summary>
        /// Writes the same four keys as NotCommandNode, and the private constructor reads them back
        /// under the same names.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context ) {
            info.AddValue( "m_dsLeft", m_dataSourceLeft );
            info.AddValue( "m_dsRight", m_dataSourceRight );
            info.AddValue( "m_operandLeft", m_operandLeft );
            info.AddValue( "m_operandRight", m_operandRight );
            base.GetObjectData( info, context );
        }
        /// <summary>
        /// A failed read resets all four fields to their defaults rather than leaving some of them
        /// restored.
        /// </summary>
        private OrCommandNode( SerializationInfo info, StreamingContext context ) :
            base( info, context ) {
            try {
                m_dataSourceLeft = (DataSource) info.GetValue( "m_dsLeft", typeof( DataSource ) );
                m_dataSourceRight = (DataSource) info.GetValue( "m_dsRight", typeof( DataSource ) );
                m_operandLeft = info.GetString( "m_operandLeft" );
                m_operandRight = info.GetString( "m_operandRight" );
            } catch( Exception ) {
                LoadDefaults( );
            }
        }
        private void LoadDefaults( ) {
            m_dataSourceLeft = DataSource.Static;
            m_dataSourceRight = DataSource.Static;
            m_operandLeft = "0";
            m_operandRight = "0";
        }
        public override object Clone( ) {
            // Each source is copied first, then each operand straight into its field, so an
            // operand that the source ignores is not checked again.
            return new OrCommandNode( null ) {
                DataSourceLeft = this.DataSourceLeft,
                DataSourceRight = this.DataSourceRight,
                m_operandLeft = this.m_operandLeft,
                m_operandRight = this.m_operandRight,
                Comments = this.Comments
            };
        }
        /// <summary>
        /// Example: left Static "5" with right StoredWithLocalIndex gives "if(5 or
        /// storedintegers[I1])then". The right operand text is not used in that case.
        /// </summary>
        public override string Emit( ) {
            StringBuilder sb = new StringBuilder( );
            sb.Append( "if(" );
            switch( m_dataSourceLeft ) {
                case DataSource.StoredWithStaticIndex:
                    sb.Append( "storedintegers[" + m_operandLeft + "]" );
                    break;
                case DataSource.StoredWithLocalIndex:
                    sb.Append( "storedintegers[I1]" );
                    break;
                case DataSource.Local:
                    sb.Append( "I1" );
                    break;
                case DataSource.Static:
                default:
                    sb.Append( m_operandLeft );
                    break;
            }
            // The spaces around or are written here, and each right-hand case adds the closing
            // ")then".
            sb.Append( " or " );
            switch( m_dataSourceRight ) {
                case DataSource.StoredWithStaticIndex:
                    sb.Append( "storedintegers[" + m_operandRight + "])then" );
                    break;
                case DataSource.StoredWithLocalIndex:
                    sb.Append( "storedintegers[I1])then" );
                    break;
                case DataSource.Local:
                    sb.Append( "I1)then" );
                    break;
                case DataSource.Static:
                default: // same as static
                    sb.Append( m_operandRight + ")then" );
                    break;
            }
            sb.Append( "\r\n" );
            // Branches are emitted recursively, and a null branch becomes return;.
            if( this.TrueNode != null ) {
                sb.Append( ( (CommandNode) this.TrueNode ).Emit( ) );
            } else {
                sb.Append( "return;\r\n" );
            }
            sb.Append( "else\r\n" );
            if( this.FalseNode != null ) {
                sb.Append( ( (CommandNode) this.FalseNode ).Emit( ) );
            } else {
                sb.Append( "return;\r\n" );
            }
            sb.Append( "end if;\r\n" );
            sb.Append( "\r\n" );
            return sb.ToString( );
        }

        #region properties

        [Browsable( false )]
        public override string CommandName {
            get {
                return Resources.CompareOr;
            }
        }
        /// <summary>
        /// Entering StoredWithStaticIndex forces the left operand to "1" unless it already parses
        /// as an int from 1 to Generator.NUMBER_OF_INTEGERS. For example, "0" or "2.5" becomes "1".
        /// </summary>
        [DefaultValue( DataSource.Static )]
        [LocalizedDescription( "OrCommandNode_DataSourceLeft" )]
        public DataSource DataSourceLeft {
            get {
                return m_dataSourceLeft;
            }
            set {
                if( m_dataSourceLeft != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex ) {
                    int operand;
                    if( Int32.TryParse( m_operandLeft, out operand ) ) {
                        if( operand <= 0 || operand > Generator.NUMBER_OF_INTEGERS ) {
                            m_operandLeft = "1";
                        }
                    } else {
                        m_operandLeft = "1";
                    }
                }
                m_dataSourceLeft = value;
                this.SetDirty( );
            }
        }
        /// <summary>
        /// Same rule as DataSourceLeft, applied to the right operand.
        /// </summary>
        [DefaultValue( DataSource.Static )]
        [LocalizedDescription( "OrCommandNode_DataSourceRight" )]
        public DataSource DataSourceRight {
            get {
                return m_dataSourceRight;
            }
            set {
                if( m_dataSourceRight != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex ) {
                    int operand;
                    if( Int32.TryParse( m_operandRight, out operand ) ) {
                        if( operand <= 0 || operand > Generator.NUMBER_OF_INTEGERS ) {
                            m_operandRight = "1";
                        }
                    } else {
                        m_operandRight = "1";
                    }
                }
                m_dataSourceRight = value;
                this.SetDirty( );
            }
        }
        /// <summary>
        /// Either stored source needs an int from 1 to Generator.NUMBER_OF_INTEGERS, kept in
        /// invariant form. Any other source takes the numeric text verbatim.
        /// </summary>
        [DefaultValue( "0" )]
        [LocalizedDescription( "OrCommandNode_OperandLeft" )]
        public String OperandLeft {
            get {
                return m_operandLeft;
            }
            set {
                double v;
                // Null or non-numeric text fails here and throws InvalidNumber before any field
                // changes.
                if( double.TryParse( value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v ) ) {
                    if( m_dataSourceLeft == DataSource.StoredWithStaticIndex ||
                        m_dataSourceLeft == DataSource.StoredWithLocalIndex ) {
                        int i;
                        if( Int32.TryParse( value, out i ) ) {
                            if( i <= 0 ) {
                                throw new ArgumentOutOfRangeException( GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource );
                            } else if( i > Generator.NUMBER_OF_INTEGERS ) {
                                throw new ArgumentOutOfRangeException( string.Format(GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_INTEGERS) );
                            } else {
                                m_operandLeft = i.ToString( System.Globalization.CultureInfo.InvariantCulture );
                            }
                        } else {
                            throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidValueDataSource );
                        }
                    } else {
                        m_operandLeft = value;
                    }
                    this.SetDirty( );
                } else {
                    throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidNumber );
                }
            }
        }
        /// <summary>
        /// Mirrors OperandLeft for the right operand and its source.
        /// </summary>
        [DefaultValue( "0" )]
        [LocalizedDescription( "OrCommandNode_OperandRight" )]
        public String OperandRight {
            get {
                return m_operandRight;
            }
            set {
                double v;
                if ( double.TryParse( value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v ) ) {
                    if ( m_dataSourceRight == DataSource.StoredWithStaticIndex ||
                        m_dataSourceRight == DataSource.StoredWithLocalIndex ) {
                        int i;
                        if ( Int32.TryParse( value, out i ) ) {
                            if ( i <= 0 ) {
                                throw new ArgumentOutOfRangeException( GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource );
                            } else if ( i > Generator.NUMBER_OF_INTEGERS ) {
                                throw new ArgumentOutOfRangeException( string.Format( GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_INTEGERS ) );
                            } else {
                                m_operandRight = i.ToString( System.Globalization.CultureInfo.InvariantCulture );
                            }
                        } else {
                            throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidValueDataSource );
                        }
                    } else {
                        m_operandRight = value;
                    }
                    this.SetDirty( );
                } else {
                    throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidNumber );
                }
            }
        }
        /// <summary>
        /// Hidden from property browsing and returns the localized long description for the or
        /// comparison.
        /// </summary>
        [Browsable( false )]
        public override string ExtendedDescription {
            get {
                return Resources.CompareOrExtendedDescription;
            }
        }

        #endregion
    }

    #endregion

    #region EqualToCommandNode    

    /// <summary>
    /// Decision node that tests the two sides for equality. It uses DataSourceMath, which adds
    /// real-valued sources written as storedreals and R1 to the integer ones. Its index limit is
    /// the literal 1000 rather than Generator.NUMBER_OF_INTEGERS.
    /// </summary>
    [Serializable()]
    public class EqualToCommandNode : DecisionCommandNode, ISerializable {
        private DataSourceMath m_dataSourceMathLeft;
        private DataSourceMath m_dataSourceMathRight;
        private String m_operandLeft;
        private String m_operandRight;
        /// <summary>
        /// Starts with StaticReal sources and "0" operands, matching the DefaultValue attributes
        /// below.
        /// </summary>
        public EqualToCommandNode( CommandNode parent ) :
            base( null, parent ) {
            LoadDefaults( );
        }
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context ) {
            // Uses the same key names as the other two nodes, but the stored values are
            // DataSourceMath members.
            info.AddValue( "m_dsLeft", m_dataSourceMathLeft );
            info.AddValue( "m_dsRight", m_dataSourceMathRight );
            info.AddValue( "m_operandLeft", m_operandLeft );
            info.AddValue( "m_operandRight", m_operandRight );
            base.GetObjectData( info, context );
        }
        /// <summary>
        /// Casts the stored values back to DataSourceMath. Any failed read resets all four fields
        /// through LoadDefaults.
        /// </summary>
        private EqualToCommandNode( SerializationInfo info, StreamingContext context ) :
            base( info, context ) {
            try {
                m_dataSourceMathLeft = (DataSourceMath) info.GetValue( "m_dsLeft", typeof( DataSourceMath ) );
                m_dataSourceMathRight = (DataSourceMath) info.GetValue( "m_dsRight", typeof( DataSourceMath ) );
                m_operandLeft = info.GetString( "m_operandLeft" );
                m_operandRight = info.GetString( "m_operandRight" );
            } catch( Exception ) {
                LoadDefaults( );
            }
        }
        private void LoadDefaults( ) {
            m_dataSourceMathLeft = DataSourceMath.StaticReal;
            m_dataSourceMathRight = DataSourceMath.StaticReal;
            m_operandLeft = "0";
            m_operandRight = "0";
        }
        public override object Clone( ) {
            // Unlike the other two nodes, operands are copied through the OperandLeft and
            // OperandRight setters after the sources, so each is re-parsed and checked against its
            // copied source. Trace: a StoredIntWithStaticIndex source first turns the new node's
            // "0" into "1", then the setter stores the original operand, for example "12". An
            // operand the setter rejects makes Clone throw.
            return new EqualToCommandNode( null ) {
                DataSourceLeft = this.DataSourceLeft,
                DataSourceRight = this.DataSourceRight,
                OperandLeft = this.OperandLeft,
                OperandRight = this.OperandRight,
                Comments = this.Comments
            };
        }
        /// <summary>
        /// There are six named sources plus default. Example: left StoredRealWithStaticIndex "4"
        /// with right LocalInt produces "if(storedreals[4]=I1)then", with no spaces around =.
        /// </summary>
        public override string Emit( ) {
            StringBuilder sb = new StringBuilder( );
            sb.Append( "if(" );
            // Only StaticReal and the two static-index sources use m_operandLeft. An unknown value
            // falls through and is written like StaticReal.
            switch( m_dataSourceMathLeft ) {
                case DataSourceMath.StoredRealWithStaticIndex:
                    sb.Append( "storedreals[" + m_operandLeft + "]");
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
                    sb.Append( "storedreals[I1]" );
                    break;
                case DataSourceMath.StoredIntWithStaticIndex:
                    sb.Append( "storedintegers[" + m_operandLeft + "]" );
                    break;
                case DataSourceMath.StoredIntWithLocalIndex:
                    sb.Append( "storedintegers[I1]" );
                    break;
                case DataSourceMath.LocalReal:
                    sb.Append( "R1" );
                    break;
                case DataSourceMath.LocalInt:
                    sb.Append( "I1" );
                    break;
                case DataSourceMath.StaticReal:
                default:
                    sb.Append( m_operandLeft );
                    break;
            }
            sb.Append( "=" );
            switch( m_dataSourceMathRight ) {
                case DataSourceMath.StoredRealWithStaticIndex:
                    sb.Append( "storedreals[" + m_operandRight + "])then" );
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
                    sb.Append( "storedreals[I1])then" );
                    break;
                case DataSourceMath.StoredIntWithStaticIndex:
                    sb.Append( "storedintegers[" + m_operandRight + "])then" );
                    break;
                case DataSourceMath.StoredIntWithLocalIndex:
                    sb.Append( "storedintegers[I1])then" );
                    break;
                case DataSourceMath.LocalReal:
                    sb.Append( "R1)then" );
                    break;
                case DataSourceMath.LocalInt:
                    sb.Append( "I1)then" );
                    break;
                case DataSourceMath.StaticReal:
                default: // same as static
                    sb.Append( m_operandRight + ")then" );
                    break;
            }
            sb.Append( "\r\n" );
            // As in the other nodes, a missing branch is emitted as return;.
            if( this.TrueNode != null ) {
                sb.Append( ( (CommandNode) this.TrueNode ).Emit( ) );
            } else {
                sb.Append( "return;\r\n" );
            }
            sb.Append( "else\r\n" );
            if( this.FalseNode != null ) {
                sb.Append( ( (CommandNode) this.FalseNode ).Emit( ) );
            } else {
                sb.Append( "return;\r\n" );
            }
            sb.Append( "end if;\r\n" );
            sb.Append( "\r\n" );
            return sb.ToString( );
        }

        #region properties

        [Browsable( false )]
        public override string CommandName {
            get {
                return Resources.CompareEqualTo;
            }
        }
        /// <summary>
        /// Entering either static-index source from a source that is neither forces the operand to
        /// "1", unless it parses as an int from 1 to 1000. Switching directly between
        /// StoredIntWithStaticIndex and StoredRealWithStaticIndex skips the check, and so does
        /// entering a local-index source.
        /// </summary>
        [DefaultValue( DataSourceMath.StaticReal )]
        [LocalizedDescription( "EqualToCommandNode_DataSourceLeft" )]
        public DataSourceMath DataSourceLeft {
            get {
                return m_dataSourceMathLeft;
            }
            set {
                if( m_dataSourceMathLeft != DataSourceMath.StoredIntWithStaticIndex &&
                    m_dataSourceMathLeft != DataSourceMath.StoredRealWithStaticIndex &&
                    ( value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex) ) {
                    int operand;
                    if( Int32.TryParse( m_operandLeft, out operand ) ) {
                        // Example: "1000" is kept, while "1001" or "0" becomes "1".
                        if( operand <= 0 || operand > 1000 ) {
                            m_operandLeft = "1";
                        }
                    } else {
                        m_operandLeft = "1";
                    }
                }
                m_dataSourceMathLeft = value;
                this.SetDirty( );
            }
        }
        /// <summary>
        /// Same rule as DataSourceLeft, applied to the right operand.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription( "EqualToCommandNode_DataSourceRight" )]
        public DataSourceMath DataSourceRight {
            get {
                return m_dataSourceMathRight;
            }
            set {
                if( m_dataSourceMathRight != DataSourceMath.StoredIntWithStaticIndex &&
                    m_dataSourceMathRight != DataSourceMath.StoredRealWithStaticIndex &&
                    ( value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex ) ) {
                    int operand;
                    if( Int32.TryParse( m_operandRight, out operand ) ) {
                        if( operand <= 0 || operand > 1000 ) {
                            m_operandRight = "1";
                        }
                    } else {
                        m_operandRight = "1";
                    }
                }
                m_dataSourceMathRight = value;
                this.SetDirty( );
            }
        }
        /// <summary>
        /// Only the two static-index sources require an int index here. StoredRealWithLocalIndex
        /// and StoredIntWithLocalIndex accept any numeric text, which differs from the local-index
        /// check in NotCommandNode and OrCommandNode.
        /// </summary>
        [DefaultValue( "0" )]
        [LocalizedDescription( "EqualToCommandNode_OperandLeft" )]
        public String OperandLeft {
            get {
                return m_operandLeft;
            }
            set {
                double v;
                if( double.TryParse( value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v ) ) {
                    if( m_dataSourceMathLeft == DataSourceMath.StoredIntWithStaticIndex ||
                        m_dataSourceMathLeft == DataSourceMath.StoredRealWithStaticIndex) {
                        int i;
                        if( Int32.TryParse( value, out i ) ) {
                            if( i <= 0 ) {
                                throw new ArgumentOutOfRangeException( GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource );
                            } else if( i > 1000 ) {
                                throw new ArgumentOutOfRangeException( string.Format( GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSource, 1000 ) );
                            } else {
                                m_operandLeft = i.ToString( System.Globalization.CultureInfo.InvariantCulture );
                            }
                        } else {
                            throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidValueDataSource );
                        }
                    } else {
                        // Non-index sources keep the text verbatim, so "2.50" is emitted as
                        // "2.50".
                        m_operandLeft = value;
                    }
                    this.SetDirty( );
                } else {
                    throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidNumber );
                }
            }
        }
        /// <summary>
        /// Mirrors OperandLeft for the right side, including the range of 1 to 1000 for
        /// static-index sources.
        /// </summary>
        [DefaultValue( "0" )]
        [LocalizedDescription( "EqualToCommandNode_OperandRight" )]
        public String OperandRight {
            get {
                return m_operandRight;
            }
            set {
                double v;
                if( double.TryParse( value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v ) ) {
                    if( m_dataSourceMathRight == DataSourceMath.StoredIntWithStaticIndex ||
                        m_dataSourceMathRight == DataSourceMath.StoredRealWithStaticIndex ) {
                        int i;
                        if( Int32.TryParse( value, out i ) ) {
                            if( i <= 0 ) {
                                throw new ArgumentOutOfRangeException( GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource );
                            } else if( i > 1000 ) {
                                throw new ArgumentOutOfRangeException( string.Format( GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSource, 1000 ) );
                            } else {
                                m_operandRight = i.ToString( System.Globalization.CultureInfo.InvariantCulture );
                            }
                        } else {
                            throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidValueDataSource );
                        }
                    } else {
                        m_operandRight = value;
                    }
                    this.SetDirty( );
                } else {
                    throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidNumber );
                }
            }
        }
        /// <summary>
        /// Hidden from property browsing and returns the localized long description for the
        /// equality comparison.
        /// </summary>
        [Browsable( false )]
        public override string ExtendedDescription {
            get {
                return Resources.CompareEqualToExtendedDescription;
            }
        }

        #endregion
    }

    #endregion
}
