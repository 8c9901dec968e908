using System;
using System.Runtime.Serialization;

namespace GarriVan.Commands.DigitalIO
{
    /// <summary>
    /// Represents a command acting upon digital IO, but making decisions
    /// </summary>
    [Serializable]
    public abstract class DigitalIODecisionCommandNode : DecisionCommandNode, ISerializable
    {
        /// <summary>
        /// MIN_BITS
        /// </summary>
        public const int MIN_BITS = 1;

        /// <summary>
        /// MAX_ONBOARD_BITS
        /// </summary>
        public const int MAX_ONBOARD_BITS = 8;

        /// <summary>
        /// MAX_CARD_BITS
        /// </summary>
        public const int MAX_CARD_BITS = 24;

        /// <summary>
        /// Onboard slot ordinal
        /// </summary>
        public const int ONBOARD_SLOT = 0;

        /// <summary>
        /// MIN_SLOT
        /// </summary>
        public const int MIN_SLOT = 0;

        /// <summary>
        /// MAX_SLOT
        /// </summary>
        public const int MAX_SLOT = 1;

        /// <summary>
        /// Which slot
        /// </summary>
        private DigitalIOSlots m_slot;

        /// <summary>
        /// Which bit
        /// </summary>
        private int m_bit;

        /// <summary>
        /// Initializes a new instance of the DigitalIODecisionCommandNode class.
        /// </summary>
        /// <param name="parent"></param>
        public DigitalIODecisionCommandNode(CommandNode parent) : base(null, parent)
        {
            // Defaults are the onboard slot and bit 1, which satisfy the onboard range of 1 to 8.
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the DigitalIODecisionCommandNode class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected DigitalIODecisionCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            try
            {
                // attempt to deserialize as new data type
                try
                {
                    // Newer saves store the slot as the enum type; if that read fails, the
                    // fallback below reads it as an int.
                    m_slot = (DigitalIOSlots)info.GetValue("m_slot", typeof(DigitalIOSlots));
                }
                    // attempt to deserialize as old type
                catch (Exception)
                {
                    // Older saves stored the slot as a plain int, which is cast straight to the
                    // enum without any range check.
                    int port = info.GetInt32("m_slot");
                    m_slot = (DigitalIOSlots)port;
                }

                // If the bit is missing, the outer catch resets both slot and bit to defaults,
                // including a slot already read.
                m_bit = info.GetInt32("m_bit");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        /// <summary>
        /// Converts a slot to its corresponding memory address used by Propeller
        /// </summary>
        /// <returns></returns>
        protected int GetSlotPosition()
        {
            // Unknown slot values map to position 0, the same as onboard.
            switch (m_slot)
            {
                default:
                case DigitalIOSlots.Onboard:
                    return 0;
                case DigitalIOSlots.SlotTwo:
                    return 2;
            }
        }

        /// <summary>
        /// Load default values
        /// </summary>
        private void LoadDefaults()
        {
            m_slot = DigitalIOSlots.Onboard;
            m_bit = 1;
        }

        #region Serialization

        /// <summary>
        /// GetObjectData
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.
            SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_slot", m_slot);
            info.AddValue("m_bit", m_bit);
            base.GetObjectData(info, context);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Which slot to use
        /// </summary>
        [System.ComponentModel.DefaultValue(DigitalIOSlots.Onboard)]
        [LocalizedDescription("DigitalIOCommandNode_Slot")]
        public virtual DigitalIOSlots Slot
        {
            get
            {
                return m_slot;
            }
            set
            {
                // The slot is assigned before the bit check, so the check below tests the new
                // slot.
                m_slot = value;

                // signal that this node is dirty
                SetDirty();

                // if the new slot is not 2, but the bit is too big for onboard slot, set back to 1
                if (m_slot == DigitalIOSlots.Onboard)
                {
                    // When moving to onboard, a card bit above 8 (for example 20) is reset to 1;
                    // bits from 1 to 8 are kept.
                    if (m_bit > MAX_ONBOARD_BITS)
                        m_bit = MIN_BITS;
                }
            }
        }

        /// <summary>
        /// Which bit to use
        /// </summary>
        [System.ComponentModel.DefaultValue(1)]
        [LocalizedDescription("DigitalIOCommandNode_Bit")]
        public virtual int Bit
        {
            get
            {
                return m_bit;
            }
            set
            {
                // make sure the bit is at least as high as the min
                if (value < MIN_BITS)
                    throw new ArgumentOutOfRangeException(string.Format(GarriVan.Properties.Resources.PropertyError_BitLow, MIN_BITS));

                // The upper limit depends on the current slot: 8 for onboard and 24 for any other
                // slot. The lower limit of 1 always applies.
                switch (m_slot)
                {
                    case DigitalIOSlots.Onboard:
                        if (value > MAX_ONBOARD_BITS)
                            throw new ArgumentOutOfRangeException(string.Format(GarriVan.Properties.Resources.PropertyError_BitHigh, MAX_ONBOARD_BITS));
                        break;
                    default:
                        if (value > MAX_CARD_BITS)
                            throw new ArgumentOutOfRangeException(string.Format(GarriVan.Properties.Resources.PropertyError_BitHigh, MAX_CARD_BITS));
                        break;
                }

                // The bit is stored only after every check has passed, so a rejected value leaves
                // the old bit in place.
                m_bit = value;

                // indicate that this node has been changed
                SetDirty();
            }
        }

        #endregion
    }
}
