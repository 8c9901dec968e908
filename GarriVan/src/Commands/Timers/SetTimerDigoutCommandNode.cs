using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Timers
{
	/// <summary>
	/// Set the timer that will be checked for expiration to trigger the digout and 
	/// automatically reset to zero after it has been triggered, or to zero immediately upon the RESET command.
	/// </summary>
	[Serializable] // Required for ISerializable
    public class SetTimerDigoutCommandNode : ProcessCommandNode, ISerializable
    {
        #region Private Members

        private int m_slot;
        private int m_bit;
        private int m_timer;
        
        #endregion

        #region Construction

        /// <summary>
        /// Create a new instance of the command
        /// </summary>
        public SetTimerDigoutCommandNode(CommandNode parent) : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        protected SetTimerDigoutCommandNode(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // A failure on any field resets all three to defaults, so timer, slot and bit always
            // come from the same save.
            try
            {
                m_timer = info.GetInt32("m_timer");
				m_slot = info.GetInt32("m_slot");
				m_bit = info.GetInt32("m_bit");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        /// <summary>
        /// Load defaults for the object.
        /// </summary>
        private void LoadDefaults()
        {
            m_timer = 1;
			m_slot = 0;
			m_bit = 1;
        }

        #endregion

		#region Serialization

        /// <summary>
        /// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"></see>) for this serialization.</param>
        /// <exception cref="T:System.Security.Permissions.SecurityPermission">
        /// 	<PermissionSet class="System.Security.Permissions.SecurityPermission" version="1"><IPermission class="System.Security.Permissions.SecurityPermission" version="1" Flags="SerializationFormatter" /></PermissionSet>
        /// </exception>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
			info.AddValue("m_timer", m_timer);
			info.AddValue("m_slot", m_slot);
			info.AddValue("m_bit", m_bit);
            base.GetObjectData(info, context);
        }

        #endregion

		#region CommandNode Members

        /// <summary>
        /// Create a copy of the command.
        /// </summary>
        /// <returns>Copy of the command</returns>
        public override object Clone()
        {
            // Slot is assigned before Bit, so a bit above 8 is checked against the copied slot 1
            // rather than the default slot 0.
            return new SetTimerDigoutCommandNode(null)
            {
				Timer = this.Timer,
				Slot = this.Slot,
				Bit = this.Bit,
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Emit the contents of this command.
        /// </summary>
        /// <returns>String - emitted code for this item</returns>
        public override string Emit()
        {
            StringBuilder builder = new StringBuilder();

			builder.Append("SetTimerDigout(");
			builder.Append(m_timer);
			builder.Append(",");
			// Invariant formatting keeps the digits free of culture-specific characters in the
			// script.
			builder.Append(Slot.ToString(CultureInfo.InvariantCulture));
			builder.Append(",");
			builder.Append(Bit.ToString(CultureInfo.InvariantCulture));
			builder.Append(");\r\n");


            if (TrueNode != null)
            {
                builder.Append(((CommandNode)TrueNode).Emit());
            }

            builder.Append("\r\n");

            return builder.ToString();

        }

        #endregion

		#region Public Properties

        /// <summary>
        /// Get the base name of the clas.
        /// </summary>
        /// <value>Class name</value>
        [Browsable(false)]
        public override string CommandName
		{
			get
			{
				return Properties.Resources.TimersSetTimerDigout;
			}
		}
		
		/// <summary>
		/// Gets or sets the index of the timer to use.
		/// </summary>
		/// <value>Timer index: 1-32.</value>
		/// <remarks>Default is 1.</remarks>
		[DefaultValue(1), LocalizedDescription("SetTimerDigoutCommandNode_Timer")]
		public int Timer
		{
			get
			{
				return m_timer;
			}
			set
			{
				// Only timers 1 through 32 are valid.
				if(value <= 0 || value > 32)
				{
					throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_InvalidTimerNumber,
						32));
				}
				m_timer = value;
				SetDirty();
			}
		}


		/// <summary>
		/// Gets or sets the hardware slot number.
		/// </summary>
		/// <value>0, or 1 for EXT</value>
		/// <remarks>Default is 0</remarks>
		[DefaultValue(0), LocalizedDescription("SetTimerDigoutCommandNode_Slot")]
		public int Slot
		{
			get
			{
				return m_slot;
			}
			set
			{
				if(value < 0)
				{
					throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_SlotLow,
						0));
				}
				else if(value > 1)
				{
					throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_SlotHigh,
						1));
				}
				// The slot is stored before the bit is corrected, so a bit valid for slot 1 is
				// never checked against slot 0.
				m_slot = value;
				SetDirty();
				if(m_slot == 0)
				{
					// Going back to slot 0 with a bit above 8 resets the bit to 1. For example,
					// slot 1 bit 20 becomes slot 0 bit 1.
					if(m_bit > 8)
					{
						m_bit = 1;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the Bit number used for the digout.
		/// </summary>
		/// <value>Between 1 and 8, or 1-24 with EXT</value>
		/// <remarks>Default is 1</remarks>
		[DefaultValue(1),LocalizedDescription("SetTimerDigoutCommandNode_Bit")]
		public int Bit
		{
			get
			{
				return m_bit;
			}
			set
			{
				if(value < 1)
				{
					throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_BitLow,
						1));
				}
				// The bit limit depends on the current slot: 1-8 for slot 0 and 1-24 for slot 1.
				// The slot must therefore be set first.
				if(m_slot == 0)
				{
					if(value > 8)
					{
						throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_BitHigh,
							8));
					}
				}
				else
				{
					if(value > 24)
					{
						throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_BitHigh,
							24));
					}
				}
				m_bit = value;
				SetDirty();
			}
		}

        /// <summary>
        /// Gets the extended description.
        /// </summary>
        /// <returns>Extended description</returns>
        [Browsable(false)]
        public override string ExtendedDescription
		{
			get
			{
				return Properties.Resources.TimersSetTimerDigoutExtendedDescription;
			}
		}

        #endregion
    }
}
