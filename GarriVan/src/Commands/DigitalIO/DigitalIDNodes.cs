/*
 * Defines the digital I/O command nodes, each addressing one bit on a slot and emitting a script
 * statement for it. The abstract process base keeps the slot and bit, saves them, and applies bit
 * limits that depend on the slot. Changing the slot can reset the bit, and a bit is checked
 * against the slot already set. The two get-state nodes derive from DigitalIODecisionCommandNode
 * and emit an if/else block with TrueNode and FalseNode branches. The set-state node adds an
 * on/off state and emits a single call followed by its TrueNode chain.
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

namespace GarriVan.Commands.DigitalIO {
	[Serializable]
	public abstract class DigitalIOProcessCommandNode : ProcessCommandNode, ISerializable {
		/// <summary>
		/// Bits are numbered from 1; the onboard slot allows 1 to 8 and any other slot allows 1 to
		/// 24.
		/// </summary>
		public const int MIN_BITS = 1;
		public const int MAX_ONBOARD_BITS = 8;
		public const int MAX_CARD_BITS = 24;
		public const int ONBOARD_SLOT = 0;
		public const int MIN_SLOT = 0;
		public const int MAX_SLOT = 1;
		private DigitalIOSlots m_slot;
		private int m_bit;
		public DigitalIOProcessCommandNode(CommandNode parentNode) : base(null, parentNode) {
			this.LoadDefaults();
		}
		/// <summary>
		/// m_slot is read first as the enum and, if that throws, as an Int32 cast to
		/// DigitalIOSlots; any further failure resets the slot to Onboard and the bit to 1.
		/// </summary>
		protected DigitalIOProcessCommandNode (SerializationInfo info, StreamingContext context) : base (info, context) {			
			try {				
				try {
					this.m_slot = (DigitalIOSlots)info.GetValue( "m_slot", typeof(DigitalIOSlots) );
				} catch( Exception ) {
					// Old binary after converting to a string?
					int slotAsInt = info.GetInt32( "m_slot" );
					this.m_slot = (DigitalIOSlots)slotAsInt;
				}
				this.m_bit = info.GetInt32( "m_bit" );
			} catch( Exception ) {
				this.LoadDefaults();
			}
		}
		/// <summary>
		/// SlotTwo maps to position 2, and every other slot, Onboard included, maps to 0 in the
		/// emitted call.
		/// </summary>
		protected int GetSlotPosition() {
			switch( this.m_slot ) {
				case DigitalIOSlots.SlotTwo:
					return 2;
				default:
					return 0;
			}
		}
		private void LoadDefaults() {
			this.m_slot = DigitalIOSlots.Onboard;
			this.m_bit = MIN_BITS;
		}
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]		
		public void GetObjectData (SerializationInfo info, StreamingContext context) {			
			info.AddValue( "m_slot", this.m_slot );
			info.AddValue( "m_bit", this.m_bit );
			base.GetObjectData( info, context );
		}
		[DefaultValue(DigitalIOSlots.Onboard)]
		[LocalizedDescription("DigitalIOCommandNode_Slot")]
		public virtual DigitalIOSlots Slot {
			get {
				return this.m_slot;
			}
			// Moving to Onboard with a bit above 8 resets the bit to 1, so bit 20 becomes 1;
			// leaving Onboard keeps the bit, since 1 to 8 is within the card range.
			set {
				this.m_slot = value;
				this.SetDirty();
				// If the user set slot to onboard see if bit is too high
				if( this.m_slot == DigitalIOSlots.Onboard && this.m_bit > MAX_ONBOARD_BITS ) {
					this.m_bit = MIN_BITS;
				}
			}
		}
		[DefaultValue(MIN_BITS)]
		[LocalizedDescription("DigitalIOCommandNode_Bit")]
		public virtual int Bit {
			get {
				return this.m_bit;
			}
			// The upper limit depends on the slot already set, and a rejected value throws and
			// leaves m_bit unchanged.
			set {
				// Test lower limit
				if( value < MIN_BITS ) {
					throw new ArgumentOutOfRangeException( string.Format( Properties.Resources.PropertyError_BitLow, MIN_BITS ) );
				}
				// Test upper limit
				if( this.m_slot == DigitalIOSlots.Onboard ) {
					if( value > MAX_ONBOARD_BITS ) {
						throw new ArgumentOutOfRangeException( string.Format( Properties.Resources.PropertyError_BitHigh, MAX_ONBOARD_BITS ) );
					}
				} else {
					if( value > MAX_CARD_BITS ) {
						throw new ArgumentOutOfRangeException( string.Format( Properties.Resources.PropertyError_BitHigh, MAX_CARD_BITS ) );
					}
				}
				// Store the value
				this.m_bit = value;
				this.SetDirty();
			}
		}

	}
	/// <summary>
	/// Reads a digital input in an if/else test, using slot and bit from its base class and no
	/// state of its own.
	/// </summary>
	[Serializable]
	public class GetDigitalInputStateCommandNode : DigitalIODecisionCommandNode, ISerializable {
		public GetDigitalInputStateCommandNode(CommandNode parent) : base(parent) {
		}
		private GetDigitalInputStateCommandNode ( SerializationInfo info, StreamingContext context ) : base( info, context ) {			
		}
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]		
		public void GetObjectData (SerializationInfo info, StreamingContext context) {			
			base.GetObjectData( info, context );
		}
		public override object Clone() {
			// Slot is copied before Bit because a fresh node starts Onboard, where a copied card
			// bit above 8 would throw.
			GetDigitalInputStateCommandNode newcommand = new GetDigitalInputStateCommandNode(null);
			newcommand.Slot = this.Slot;
			newcommand.Bit = this.Bit;
			newcommand.Comments = this.Comments;
			return newcommand;
		}
		public override string Emit() {
			// Onboard bit 5 yields "if GetDigitalInputState(0,5) = 1 then"; a missing TrueNode or
			// FalseNode branch emits "return;" in its place, and the block closes with "end if;".
			StringBuilder text = new StringBuilder();
			text.Append ("if GetDigitalInputState(");
			text.Append (this.GetSlotPosition().ToString (CultureInfo.InvariantCulture));
			text.Append (",");
			text.Append (this.Bit.ToString (CultureInfo.InvariantCulture));
			text.Append (") = 1 then\r\n");
			if (this.TrueNode != null) {
				text.Append (((CommandNode)this.TrueNode).Emit());
			}
			else {
				text.Append ("return;\r\n");
			}
			text.Append ("else\r\n");
			if ( this.FalseNode != null ) {
				text.Append (((CommandNode)this.FalseNode).Emit());
			} else  {
				text.Append ("return;\r\n");
			}
			text.Append ("end if;\r\n");
			text.Append ("\r\n");
			return text.ToString();
		}
		#region Properties
		[Browsable(false)]
		public override string CommandName {
			get {
				return Properties.Resources.DigitalInputGetState;
			}
		}
		// Autopopulate with default value
		[DefaultValue(DigitalIOSlots.Onboard)]
		// Provide a localized description
		[LocalizedDescription("DigitalIOCommandNode_Slot")]
		// Following properties are overloaded to add localized description
		public override DigitalIOSlots Slot { 
			get { return base.Slot; }
			set { base.Slot = value; }
		}
		[DefaultValue(MIN_BITS)]
		[LocalizedDescription("DigitalIOCommandNode_Bit")]
		public override int Bit { 
			get { return base.Bit; }
			set { base.Bit = value; }
		}
		[Browsable(false)]
		public override string ExtendedDescription {
			get {
				return Properties.Resources.DigitalInputGetStateExtendedDescription;
			}
		}
		#endregion
	}
	[Serializable]
	public class GetDigitalOutputStateCommandNode : DigitalIODecisionCommandNode, ISerializable {

		public GetDigitalOutputStateCommandNode(CommandNode parent) : base(parent) {
		}
		private GetDigitalOutputStateCommandNode ( SerializationInfo info, StreamingContext context ) : base( info, context ) {			
		}
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]		
		public void GetObjectData (SerializationInfo info, StreamingContext context) {			
			base.GetObjectData( info, context );
		}
		public override object Clone() {
			// Slot is set before Bit for the same reason as in the input node's Clone.
			GetDigitalOutputStateCommandNode newcommand = new GetDigitalOutputStateCommandNode(null);
			newcommand.Slot = this.Slot;
			newcommand.Bit = this.Bit;
			newcommand.Comments = this.Comments;
			return newcommand;
		}
		public override string Emit() {
			// SlotTwo bit 3 yields "if GetDigitalOutputState(2,3) = 1 then", with "return;"
			// standing in for an empty branch.
			StringBuilder text = new StringBuilder();
			text.Append ("if GetDigitalOutputState(");
			text.Append (this.GetSlotPosition().ToString (CultureInfo.InvariantCulture));
			text.Append (",");
			text.Append (this.Bit.ToString (CultureInfo.InvariantCulture));
			text.Append (") = 1 then\r\n");
			if (this.TrueNode != null) {
				text.Append (((CommandNode)this.TrueNode).Emit());
			}
			else {
				text.Append ("return;\r\n");
			}
			text.Append ("else\r\n");
			if ( this.FalseNode != null ) {
				text.Append (((CommandNode)this.FalseNode).Emit());
			} else  {
				text.Append ("return;\r\n");
			}
			text.Append ("end if;\r\n");
			text.Append ("\r\n");
			return text.ToString();
		}
		#region Properties
		[Browsable(false)]
		public override string CommandName {
			get {
				return Properties.Resources.DigitalOutputGetState;
			}
		}
		// Autopopulate with default value
		[DefaultValue(DigitalIOSlots.Onboard)]
		// Provide a localized description
		[LocalizedDescription("DigitalIOCommandNode_Slot")]
		// Following properties are overloaded to add localized description
		public override DigitalIOSlots Slot { 
			get { return base.Slot; }
			set { base.Slot = value; }
		}
		[DefaultValue(MIN_BITS)]
		[LocalizedDescription("DigitalIOCommandNode_Bit")]
		public override int Bit { 
			get { return base.Bit; }
			set { base.Bit = value; }
		}
		[Browsable(false)]
		public override string ExtendedDescription {
			get {
				return Properties.Resources.DigitalOutputGetStateExtendedDescription;
			}
		}
		#endregion
	}
	[Serializable]
	public class SetDigitalOutputStateCommandNode : DigitalIOProcessCommandNode, ISerializable {
		private DigitalIOState m_state;

		/// <summary>
		/// The base constructor has already set the slot and bit defaults; this call sets only the
		/// state, to Off.
		/// </summary>
		public SetDigitalOutputStateCommandNode(CommandNode parent) : base(parent) {
			this.LoadDefaults();
		}
		/// <summary>
		/// Slot and bit are restored by the base constructor, so a failure here resets only the
		/// state to Off.
		/// </summary>
		protected SetDigitalOutputStateCommandNode (SerializationInfo info, StreamingContext context) : base (info, context) {			
			try {				
				this.m_state = (DigitalIOState)info.GetValue( "m_state", typeof(DigitalIOState) );
			} catch( Exception ) {
				this.LoadDefaults();
			}
		}
		private void LoadDefaults() {
			this.m_state = DigitalIOState.Off;
		}
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]		
		public void GetObjectData (SerializationInfo info, StreamingContext context) {			
			info.AddValue( "m_state", this.m_state );
			base.GetObjectData( info, context );
		}
		public override object Clone() {
			SetDigitalOutputStateCommandNode newcommand = new SetDigitalOutputStateCommandNode(null);
			newcommand.Slot = this.Slot;
			newcommand.Bit = this.Bit;
			newcommand.State = this.State;
			newcommand.Comments = this.Comments;
			return newcommand;
		}
		public override string Emit() {
			// Produces "SetDigitalOutputState(slot,bit,n);" where n is 1 for On and 0 for Off or
			// any other value; SlotTwo bit 4 set On gives "SetDigitalOutputState(2,4,1);".
			StringBuilder text = new StringBuilder();
			text.Append ("SetDigitalOutputState(");
			text.Append (this.GetSlotPosition().ToString (CultureInfo.InvariantCulture));
			text.Append (",");
			text.Append (this.Bit.ToString (CultureInfo.InvariantCulture));
			text.Append (",");
			switch (this.State) {
				case DigitalIOState.On: 
					text.Append ("1");
					break;
				case DigitalIOState.Off:
				default: 
					text.Append ("0");
					break;
			}		
			text.Append (");");
			text.Append ("\r\n");
			// The commands that follow are emitted after this call, then a blank line.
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
				return Properties.Resources.DigitalOutputSetState;
			}
		}
		// Autopopulate with default value
		[DefaultValue(DigitalIOState.Off)]
		// Provide a localized description
		[LocalizedDescription("SetDigitalOutputCommandNode_State")]
		public DigitalIOState State {
			get {
				return this.m_state;
			}
			set {
				this.m_state = value;
				this.SetDirty();
			}
		}
		// Autopopulate with default value
		[DefaultValue(DigitalIOSlots.Onboard)]
		// Provide a localized description
		[LocalizedDescription("DigitalIOCommandNode_Slot")]
		// Following properties are overloaded to add localized description
		public override DigitalIOSlots Slot { 
			get { return base.Slot; }
			set { base.Slot = value; }
		}
		[DefaultValue(MIN_BITS)]
		[LocalizedDescription("DigitalIOCommandNode_Bit")]
		public override int Bit { 
			get { return base.Bit; }
			set { base.Bit = value; }
		}
		[Browsable(false)]
		public override string ExtendedDescription {
			get {
				return Properties.Resources.DigitalOutputSetStateExtendedDescription;
			}
		}
		#endregion
	}
}
