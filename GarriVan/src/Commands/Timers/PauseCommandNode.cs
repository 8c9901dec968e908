using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Timers
{
	/// <summary>
	/// Pause a running robot timer.
	/// </summary>
	[Serializable] // Required for ISerializable
    public class PauseCommandNode : ProcessCommandNode, ISerializable
    {
        #region Private Members

        private int m_timer;

        #endregion

        #region Construction

        /// <summary>
        /// Create a new instance of the command
        /// </summary>
        public PauseCommandNode(CommandNode parent) : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        protected PauseCommandNode(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // A missing or mistyped m_timer falls back to timer 1.
            try
            {
				m_timer = info.GetInt32("m_timer");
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
            // Assigning through Timer runs the 1-32 range check on the copied value.
            return new PauseCommandNode(null)
            {
				Timer = this.Timer,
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

			// Pausing is written as StopTimer; there is no separate pause call in the emitted
			// script.
			builder.Append("StopTimer(");
			builder.Append(m_timer);
			builder.Append(");\r\n");


            // Whatever follows in the chain is emitted right after this line.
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
				return Properties.Resources.TimersPauseTimer;
			}
		}
		
		/// <summary>
		/// Gets or sets the index of the timer to use.
		/// </summary>
		/// <value>Timer index: 1-32.</value>
		/// <remarks>Default is 1.</remarks>
		[DefaultValue(1), LocalizedDescription("PauseCommandNode_Timer")]
		public int Timer
		{
			get
			{
				return m_timer;
			}
			set
			{
				// Only timers 1 through 32 are valid; 0 and negative numbers throw too.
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
        /// Gets the extended description.
        /// </summary>
        /// <returns>Extended description</returns>
        [Browsable(false)]
        public override string ExtendedDescription
		{
			get
			{
				return Properties.Resources.TimersPauseTimerExtendedDescription;
			}
		}

        #endregion
    }
}
