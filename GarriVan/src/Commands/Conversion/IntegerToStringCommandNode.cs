/*
 * Emits a script line that converts an integer to a string in s1, with a width argument. The
 * integer comes from i1, from storedintegers at a fixed or i1 index, or from a literal, and
 * m_value serves as either the literal or the fixed index. The DataSource setter pulls m_value
 * into index range when a static index is chosen, and Value checks that range only while that
 * source is active.
 */
using System;
using System.Text;
using System.ComponentModel;
using GarriVan.DataStructures;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace GarriVan.Commands.Conversion {
	[Serializable]
	public class IntegerToStringCommandNode : DataOutputCommandNode, ISerializable {
		private DataSource m_dataSource;
		/// <summary>
		/// A literal for Static, a 1-based storedintegers index for StoredWithStaticIndex, and
		/// unused by Emit for the other sources.
		/// </summary>
		private int m_value;
		private int m_width;

		public IntegerToStringCommandNode(CommandNode parent) : base(null, parent) {
			this.LoadDefaults();
		}
		/// <summary>
		/// If any of the three fields fails to load, all of them reset to Static, value 1 and width
		/// 1.
		/// </summary>
		protected IntegerToStringCommandNode (SerializationInfo info, StreamingContext context) : base (info, context) {			
			try {				
				this.m_dataSource = (DataSource)info.GetValue( "m_dataSource", typeof(DataSource) );
				this.m_value = info.GetInt32( "m_value" );
				this.m_width = info.GetInt32( "m_width" );
			} catch( Exception ) {
				this.LoadDefaults();
			}
		}
		private void LoadDefaults() {
			this.m_dataSource = DataSource.Static;
			this.m_value = 1;
			this.m_width = 1;
		}
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]		
		public void GetObjectData (SerializationInfo info, StreamingContext context) {			
			info.AddValue( "m_dataSource", this.m_dataSource );
			info.AddValue( "m_value", this.m_value );
			info.AddValue( "m_width", this.m_width );
			base.GetObjectData( info, context );
		}
		public override object Clone() {
			// Setting DataSource first means Value's range check runs against the copied source.
			IntegerToStringCommandNode newcommand = new IntegerToStringCommandNode(null);
			newcommand.DataSource = this.DataSource;
			newcommand.Value = this.Value;
			newcommand.Width = this.Width;
			newcommand.Comments = this.Comments;
			return newcommand;
		}
		public override string Emit() {
			// Produces "s1 := IntegerToString(arg,width);"; a Static value 42 with width 5 gives
			// "s1 := IntegerToString(42,5);", followed by the TrueNode chain and a blank line.
			StringBuilder text = new StringBuilder();
			text.Append ("s1 := IntegerToString(");
			switch (this.m_dataSource) {
				case DataSource.Local:
					text.Append ("i1");
					break;
				case DataSource.StoredWithStaticIndex:
					text.Append ("storedintegers[");
					text.Append (this.m_value);
					text.Append ("]");
					break;
				case DataSource.StoredWithLocalIndex:
					text.Append ("storedintegers[i1]");
					break;
				case DataSource.Static:
				default:
					text.Append (this.m_value);
					break;
			}
			text.Append (",");
			text.Append (this.m_width);
			text.Append (");\r\n");
			if (this.TrueNode != null) {
				text.Append (((CommandNode)this.TrueNode).Emit());
			}
			text.Append ("\r\n");
			return text.ToString();
		}
		#region Properties
		[Browsable(false)]
		public override string CommandName {
			get {
				return Properties.Resources.ConvertIntToString;
			}
		}
		// Autopopulate with default value
		[DefaultValue(DataSource.Static)]
		// Provide a localized description
		[LocalizedDescription("IntegerToStringCommandNode_DataSource")]
		public DataSource DataSource {
			get {
				return this.m_dataSource;
			}
			set {
				// Change from non-static index to static index
				if( this.m_dataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex ) {
					// A literal of 0, a negative number, or one at or above NUMBER_OF_INTEGERS
					// becomes index 1; for example -7 becomes 1.
					if( this.m_value <= 0 || this.m_value >= Generator.NUMBER_OF_INTEGERS ) {
						this.m_value = 1;
					}
				}
				this.m_dataSource = value;
				this.SetDirty();
			}
		}
		// Autopopulate with default value
		[DefaultValue(1)]
		// Provide a localized description
		[LocalizedDescription("IntegerToStringCommandNode_Value")]
		public int Value {
			get {
				return this.m_value;
			}
			set {
				// See if a static index is selected for data source
				if( this.m_dataSource == DataSource.StoredWithStaticIndex ) {
					// Check for valid index
					if( value <= 0 ) {
						throw new ArgumentOutOfRangeException( Properties.Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic );
					} else if( value > Generator.NUMBER_OF_INTEGERS ) {
						throw new ArgumentOutOfRangeException( string.Format( Properties.Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_INTEGERS ) );
					}
				}
				this.m_value = value;
				this.SetDirty();
			}
		}
		// Autopopulate with default value
		[DefaultValue(1)]
		// Provide a localized description
		[LocalizedDescription("IntegerToStringCommandNode_Width")]
		public int Width {
			get {
				return this.m_width;
			}
			set {
				// We need to be valid, force to 0 to 100
				if( value < 0 ) {
					value = 0;
				}
				if( value > 100 ) {
					value = 100;
				}
				this.m_width = value;
				this.SetDirty();
			}
		}
		[Browsable(false)]
		public override string ExtendedDescription {
			get {
				return Properties.Resources.ConvertIntegerToStringExtendedDescription;
			}
		}
		#endregion
	}
}
