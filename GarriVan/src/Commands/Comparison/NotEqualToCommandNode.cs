/*
 * Models a not-equal comparison node that compares two operands and chooses between two child
 * branches when the script runs. Each side has a DataSourceMath that decides whether its operand
 * string is emitted as a number, used as a stored-array index, or ignored in favour of I1 or R1.
 * The DataSource setters correct the operand when a side switches to a static index, and the
 * Operand setters check new text against the current source. Emit builds the if/else text and
 * recurses into the true and false children.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Properties;

namespace GarriVan.Commands.Comparison {
    #region NotEqualToCommandNode    

    /// <summary>
    /// Written like EqualToCommandNode: takes the true branch when the two values differ.
    /// </summary>
    [Serializable()]
    public class NotEqualToCommandNode : DecisionCommandNode, ISerializable {
        /// <summary>
        /// The source for each side decides how the operand string is used when Emit writes that
        /// side.
        /// </summary>
        private DataSourceMath m_dataSourceMathLeft;
        private DataSourceMath m_dataSourceMathRight;
        /// <summary>
        /// Operands are kept as text: a number for StaticReal, an index from 1 to 1000 for the
        /// static-index sources.
        /// </summary>
        private String m_operandLeft;
        private String m_operandRight;
        /// <summary>
        /// Starts at StaticReal with "0" on both sides.
        /// </summary>
        public NotEqualToCommandNode( CommandNode parent ) :
            base( null, parent ) {
            LoadDefaults( );
        }
        /// <summary>
        /// Keys m_dsLeft and m_dsRight must match the names read in the deserialization
        /// constructor.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context ) {
            info.AddValue( "m_dsLeft", m_dataSourceMathLeft );
            info.AddValue( "m_dsRight", m_dataSourceMathRight );
            info.AddValue( "m_operandLeft", m_operandLeft );
            info.AddValue( "m_operandRight", m_operandRight );
            base.GetObjectData( info, context );
        }
        /// <summary>
        /// Private because only the serializer calls it; the base class restores the node's shared
        /// state first.
        /// </summary>
        private NotEqualToCommandNode( SerializationInfo info, StreamingContext context ) :
            base( info, context ) {
            try {
                m_dataSourceMathLeft = (DataSourceMath) info.GetValue( "m_dsLeft", typeof( DataSourceMath ) );
                m_dataSourceMathRight = (DataSourceMath) info.GetValue( "m_dsRight", typeof( DataSourceMath ) );
                m_operandLeft = info.GetString( "m_operandLeft" );
                m_operandRight = info.GetString( "m_operandRight" );
            } catch( Exception ) {
                // A missing or mistyped key resets all four fields, including any that were
                // already read.
                LoadDefaults( );
            }
        }
        private void LoadDefaults( ) {
            m_dataSourceMathLeft = DataSourceMath.StaticReal;
            m_dataSourceMathRight = DataSourceMath.StaticReal;
            m_operandLeft = "0";
            m_operandRight = "0";
        }
        /// <summary>
        /// In the initializer the sources are copied before the operands, so each operand is
        /// checked against its copied source. For example, with StoredIntWithStaticIndex and "5",
        /// the source setter first turns the default "0" into "1", then OperandLeft accepts "5".
        /// </summary>
        public override object Clone( ) {
            return new NotEqualToCommandNode( null ) {
                DataSourceLeft = this.DataSourceLeft,
                DataSourceRight = this.DataSourceRight,
                OperandLeft = this.OperandLeft,
                OperandRight = this.OperandRight,
                Comments = this.Comments
            };
        }
        /// <summary>
        /// For example, a stored real at static index 2 against the local R1 gives
        /// "if(storedreals[2]<>R1)then".
        /// </summary>
        public override string Emit( ) {
            StringBuilder sb = new StringBuilder( );
            sb.Append( "if(" );
            // For example, LocalInt on the left gives "if(I1".
            switch( m_dataSourceMathLeft ) {
                case DataSourceMath.StoredRealWithStaticIndex:
                    sb.Append( "storedreals[" + m_operandLeft + "]");
                    break;
                // The local-index forms always index with I1, whatever the operand holds.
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
                // StaticReal and any unlisted source write the operand text exactly as stored.
                case DataSourceMath.StaticReal:
                default:
                    sb.Append( m_operandLeft );
                    break;
            }
            // The operator between the two sides.
            sb.Append( "<>" );
            // Each right-hand case also closes the condition with ")then".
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
            // The true branch runs when the two sides differ.
            if( this.TrueNode != null ) {
                sb.Append( ( (CommandNode) this.TrueNode ).Emit( ) );
            } else {
                // A missing child becomes a plain return in that branch.
                sb.Append( "return;\r\n" );
            }
            sb.Append( "else\r\n" );
            if( this.FalseNode != null ) {
                sb.Append( ( (CommandNode) this.FalseNode ).Emit( ) );
            } else {
                sb.Append( "return;\r\n" );
            }
            sb.Append( "end if;\r\n" );
            // A blank line separates this block from the next emitted command.
            sb.Append( "\r\n" );
            return sb.ToString( );
        }

        #region properties

        [Browsable( false )]
        public override string CommandName {
            get {
                return Resources.CompareNotEqualTo;
            }
        }
        [DefaultValue( DataSourceMath.StaticReal )]
        [LocalizedDescription( "NotEqualToCommandNode_DataSourceLeft" )]
        public DataSourceMath DataSourceLeft {
            get {
                return m_dataSourceMathLeft;
            }
            set {
                // The operand is corrected only when the source moves from a non-static-index
                // source to a static-index one. For example, "2.5" or "1500" becomes "1" and "7"
                // stays. A move between StoredIntWithStaticIndex and StoredRealWithStaticIndex
                // keeps the operand.
                if( m_dataSourceMathLeft != DataSourceMath.StoredIntWithStaticIndex &&
                    m_dataSourceMathLeft != DataSourceMath.StoredRealWithStaticIndex &&
                    ( value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex) ) {
                    int operand;
                    if( Int32.TryParse( m_operandLeft, out operand ) ) {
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
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription( "NotEqualToCommandNode_DataSourceRight" )]
        public DataSourceMath DataSourceRight {
            get {
                return m_dataSourceMathRight;
            }
            set {
                // Same rule as DataSourceLeft, applied to the right side.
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
        [DefaultValue( "0" )]
        [LocalizedDescription( "NotEqualToCommandNode_OperandLeft" )]
        public String OperandLeft {
            get {
                return m_operandLeft;
            }
            set {
                double v;
                // Null or text that is not a number in the invariant culture fails here and ends
                // in the ArgumentException below.
                if( double.TryParse( value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v ) ) {
                    if( m_dataSourceMathLeft == DataSourceMath.StoredIntWithStaticIndex ||
                        m_dataSourceMathLeft == DataSourceMath.StoredRealWithStaticIndex) {
                        int i;
                        // The second parse is an integer parse, so "1e3" or "2.0" passes the
                        // double check but fails here and throws.
                        if( Int32.TryParse( value, out i ) ) {
                            if( i <= 0 ) {
                                throw new ArgumentOutOfRangeException( GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource );
                            } else if( i > 1000 ) {
                                throw new ArgumentOutOfRangeException( string.Format( GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSource, 1000 ) );
                            } else {
                                // Stores the parsed index rather than the typed text, so "+07" is
                                // saved as "7".
                                m_operandLeft = i.ToString( System.Globalization.CultureInfo.InvariantCulture );
                            }
                        } else {
                            throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidValueDataSource );
                        }
                    } else {
                        // Any number is kept as typed for the other sources, so "2.50" stays
                        // "2.50".
                        m_operandLeft = value;
                    }
                    // Runs only after a successful store; any throw above leaves the operand and
                    // the dirty state unchanged.
                    this.SetDirty( );
                } else {
                    throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidNumber );
                }
            }
        }
        [DefaultValue( "0" )]
        [LocalizedDescription( "NotEqualToCommandNode_OperandRight" )]
        public String OperandRight {
            get {
                return m_operandRight;
            }
            set {
                double v;
                // Same checks as OperandLeft, using the right-hand source.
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
                                // Saves the normalized index text, as on the left side.
                                m_operandRight = i.ToString( System.Globalization.CultureInfo.InvariantCulture );
                            }
                        } else {
                            throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidValueDataSource );
                        }
                    } else {
                        // For the other sources, any invariant-culture number is stored as typed.
                        m_operandRight = value;
                    }
                    this.SetDirty( );
                } else {
                    throw new ArgumentException( GarriVan.Properties.Resources.PropertyError_InvalidNumber );
                }
            }
        }
        [Browsable( false )]
        public override string ExtendedDescription {
            get {
                return Resources.CompareNotEqualToExtendedDescription;
            }
        }

        #endregion
    }

    #endregion
}
