/*
 * Emits a script line that converts a date-time into a string in s1, reading the date from d1,
 * from storeddates at a fixed or i1 index, or from a literal date. The DataSource setter adjusts
 * m_value when the source changes, and the Value setter validates text against whichever source is
 * current, so the two properties must be set source first. Serialization saves both fields and
 * converts Static dates with ToSavedDate and FromSavedDate. Emit appends the emitted TrueNode
 * chain after its own line.
 */
using System;
using System.Text;
using System.ComponentModel;
using GarriVan.DataStructures;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Globalization;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace GarriVan.Commands.Conversion {
	[Serializable]
	public class DateTimeToStringCommandNode : DataOutputCommandNode, ISerializable {
		private DataSource m_dataSource;
		/// <summary>
		/// Either a date written in the installed UI culture or a decimal index, depending on
		/// m_dataSource.
		/// </summary>
		private string m_value;

		public DateTimeToStringCommandNode(CommandNode parent) : base(null, parent) {
			this.LoadDefaults();
		}
		/// <summary>
		/// Failure on either field resets both through LoadDefaults, so a partly read node falls
		/// back to a Static node holding the current time.
		/// </summary>
		protected DateTimeToStringCommandNode (SerializationInfo info, StreamingContext context) : base (info, context) {			
			try {				
				this.m_dataSource = (DataSource)info.GetValue( "m_dataSource", typeof(DataSource) );
				this.m_value = FromSavedDate( info.GetString( "m_value") );
			} catch( Exception ) {
				this.LoadDefaults();
			}
		}
		private void LoadDefaults() {
			this.m_dataSource = DataSource.Static;
			this.m_value = DateTime.Now.ToString (CultureInfo.InstalledUICulture);
		}
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]		
		public void GetObjectData (SerializationInfo info, StreamingContext context) {			
			info.AddValue( "m_dataSource", this.m_dataSource );
			// An index or other non-date text is saved unconverted, while a Static date passes
			// through ToSavedDate.
			info.AddValue( "m_value", this.m_dataSource == DataSource.Static ? ToSavedDate( this.m_value ) : this.m_value );
			base.GetObjectData( info, context );
		}
		public override object Clone() {
			// Copying Value after DataSource lets the new node's Value setter apply the copied
			// source's rule instead of the Static default's date check.
			DateTimeToStringCommandNode newcommand = new DateTimeToStringCommandNode(null);
			newcommand.DataSource = this.DataSource;
			newcommand.Value = this.Value;
			newcommand.Comments = this.Comments;
			return newcommand;
		}
		public override string Emit() {
			// For a Static source the literal is parsed again and rewritten as
			// StringToDateTime("HHmmMMddyy"), so 09:30 becomes a string starting "0930".
			StringBuilder text = new StringBuilder();
			text.Append ("s1 := DateTimeToString(");
			switch (m_dataSource) {
				case DataSource.Local:
					text.Append ("d1");
					break;
				case DataSource.StoredWithStaticIndex:
					text.Append ("storeddates[");
					text.Append (this.m_value);
					text.Append ("]");
					break;
				case DataSource.StoredWithLocalIndex:
					text.Append ("storeddates[i1]");
					break;
				case DataSource.Static:
				default:
					DateTime dt = DateTime.Parse (this.m_value, CultureInfo.InstalledUICulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite);
					text.Append ("StringToDateTime(\"");
					text.Append (dt.ToString ("HHmmMMddyy"));
					text.Append ("\")");
					break;
			}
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
				return Properties.Resources.ConvertDateTimeToString;
			}
		}
		// Autopopulate with default value
		[DefaultValue(DataSource.Static)]
		// Provide a localized description
		[LocalizedDescription("DateTimeToStringCommandNode_DataSource")]
		public DataSource DataSource {
			get {
				return this.m_dataSource;
			}
			set {
				// Change from non-static index to static index
				if( this.m_dataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex ) {
					int index;
					if( int.TryParse( this.m_value, out index ) ) {
						if( index <= 0 || index >= Generator.NUMBER_OF_DATES ) {
							this.m_value = "1";
						}
					} else {
						this.m_value = "1";
					}
				}
				// Change from non-static to static: keep Value only if it is a date
				if( this.m_dataSource != DataSource.Static && value == DataSource.Static ) {
					DateTime dt;
					if( !DateTime.TryParse( this.m_value, CultureInfo.InstalledUICulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite, out dt ) ) {
						this.m_value = DateTime.Now.ToString (CultureInfo.InstalledUICulture);
					}
				}
				// The old source is replaced only after both checks above, which compare against
				// it.
				this.m_dataSource = value;
				this.SetDirty();
			}
		}
		// Provide a localized description
		[LocalizedDescription("DateTimeToStringCommandNode_Value")]
		public string Value {
			get {
				return this.m_value;
			}
			set {
				// See if we have a static index
				if( this.m_dataSource == DataSource.StoredWithStaticIndex ) {
					// Verify that the string is an integer
					int index;
					// Accepts 1 to NUMBER_OF_DATES and saves the parsed number in invariant form,
					// so "007" is stored as "7"; non-numeric text throws ArgumentException.
					if( int.TryParse( value, out index ) ) {
						if( index <= 0 ) {
							throw new ArgumentOutOfRangeException( Properties.Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic );
						} else if( index > Generator.NUMBER_OF_DATES ) {
							throw new ArgumentOutOfRangeException( string.Format( Properties.Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_DATES ) );
						} else {
							// Verified
							this.m_value = index.ToString(CultureInfo.InvariantCulture);
							this.SetDirty();
						}
					} else {
						throw new ArgumentException( Properties.Resources.PropertyError_InvalidValueDataSourceStatic );
					}
				} else {
					// A static value must be in valid datetime format
					DateTime dt;
					// Local and StoredWithLocalIndex accept any text, since Emit never reads it
					// for those sources.
					if( this.m_dataSource == DataSource.Static && !DateTime.TryParse( value, CultureInfo.InstalledUICulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite, out dt ) ) {
						throw new ArgumentException( Properties.Resources.PropertyError_InvalidDateTime );
					} else {
						// Verified
						this.m_value = value;
						this.SetDirty();
					}
				}
			}
		}		
		[Browsable(false)]
		public override string ExtendedDescription {
			get {
				return Properties.Resources.ConvertDateTimeToStringExtendedDescription;
			}
		}
		#endregion
	}
}
