using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Timers
{
	/// <summary>
	/// Set the mode for the timer
	/// </summary>
	[Serializable] // Required for ISerializable
    public class SetModeCommandNode : ProcessCommandNode, ISerializable
    {
        #region Private Members

        private int m_timer;
        private TimerMode m_mode;
        
        #endregion

        #region Construction

        /// <summary>
        /// Create a new instance of the command
        /// </summary>
        public SetModeCommandNode(CommandNode parent) : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        protected SetModeCommandNode(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // A failure on either field resets both, so the timer and mode always come from the
            // same save.
            try
            {
				m_timer = info.GetInt32("m_timer");
				m_mode = (TimerMode)info.GetValue("m_mode", typeof(TimerMode));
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
			// The default mode here is Continuous, though the attribute on Mode declares OneShot
			// as the default.
			m_mode = TimerMode.Continuous;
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
			info.AddValue("m_mode", m_mode);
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
            return new SetModeCommandNode(null)
            {
				Timer = this.Timer,
				Mode = this.Mode,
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

			builder.Append("SetTimerMode(");
			builder.Append(m_timer);
			builder.Append(",");
			switch(m_mode)
			{
				case TimerMode.Continuous:
					builder.Append("TimerContinuous");
					break;
				case TimerMode.DigoutOn:
					builder.Append("TimerDigoutON");
					break;
				case TimerMode.DigoutOff:
					builder.Append("TimerDigoutOFF");
					break;
				// Any value outside the named modes is written as TimerOneShot.
				case TimerMode.OneShot:
				default:
					builder.Append("TimerOneShot");
					break;
			}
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
				return Properties.Resources.TimersSetMode;
			}
		}
		
		/// <summary>
		/// Gets or sets the index of the timer to use.
		/// </summary>
		/// <value>Timer index: 1-32.</value>
		/// <remarks>Default is 1.</remarks>
		[DefaultValue(1), LocalizedDescription("SetModeCommandNode_Timer")]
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
		/// Gets or sets the mode of the timer.
		/// </summary>
		/// <value>An instance of <see cref="TimerMode"/>.</value>
		[DefaultValue(TimerMode.OneShot),LocalizedDescription("SetModeCommandNode_Mode")]
		public TimerMode Mode
		{
			get
			{
				return m_mode;
			}
			set
			{
				m_mode = value;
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
				return Properties.Resources.TimersSetModeExtendedDescription;
			}
		}

        #endregion
    }
}
