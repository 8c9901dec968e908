using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Timers
{
	/// <summary>
	/// Set the duration used by the digout timers.
	/// </summary>
	[Serializable] // Required for ISerializable
    public class SetDurationCommandNode : ProcessCommandNode, ISerializable
    {
        #region Private Members

        private int m_timer;
        private int m_duration;
        private DataSource m_dataSource;
        
        #endregion

        #region Construction

        /// <summary>
        /// Create a new instance of the command
        /// </summary>
        public SetDurationCommandNode(CommandNode parent) : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        protected SetDurationCommandNode(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // A failure on any field resets all three to defaults, so the duration and source
            // always come from the same save.
            try
            {
				m_timer = info.GetInt32("m_timer");
				m_duration = info.GetInt32("m_duration");
                m_dataSource = (DataSource)info.GetValue("m_dataSource", typeof(DataSource));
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
			m_duration = 100;
			m_dataSource = DataSource.Static;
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
			info.AddValue("m_duration", m_duration);
            info.AddValue("m_dataSource", m_dataSource);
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
            // DataSource is assigned after Duration, so Duration is checked against the default
            // Static rule (0 or more). Setting DataSource afterwards then clamps it for
            // StoredWithStaticIndex.
            return new SetDurationCommandNode(null)
            {
				Timer = this.Timer,
				Duration = this.Duration,
                Comments = this.Comments,
                DataSource = this.DataSource
            };
        }

        /// <summary>
        /// Emit the contents of this command.
        /// </summary>
        /// <returns>String - emitted code for this item</returns>
        public override string Emit()
        {
            StringBuilder builder = new StringBuilder();

			builder.Append("SetTimer(");
			builder.Append(m_timer);
			builder.Append(",");
            // m_duration is either milliseconds (Static) or a storedintegers index
            // (StoredWithStaticIndex). Local and StoredWithLocalIndex use i1 instead.
            switch (m_dataSource)
            {
                case DataSource.Static:
                    builder.Append(m_duration); 
                    break;
                case DataSource.Local:
                    builder.Append("i1");
                    break;
                case DataSource.StoredWithStaticIndex:
                    builder.AppendFormat("storedintegers[{0}]", m_duration);
                    break;
                case DataSource.StoredWithLocalIndex:
                    builder.Append("storedintegers[i1]");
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
				return Properties.Resources.TimersSetDuration;
			}
		}
		
		/// <summary>
		/// Gets or sets the index of the timer to use.
		/// </summary>
		/// <value>Timer index: 1-32.</value>
		/// <remarks>Default is 1.</remarks>
		[DefaultValue(1), LocalizedDescription("SetDurationCommandNode_Timer")]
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
		/// Gets or sets the duration in milliseconds.
		/// </summary>
		/// <value>0 or higher</value>
		/// <remarks>Default is 100.</remarks>
		[DefaultValue(100),LocalizedDescription("SetDurationCommandNode_Duration")]
		public int Duration
		{
			get
			{
				return m_duration;
			}
			set
			{
                // As a stored index the value must be 1-1000. As a literal duration any value of 0
                // or more is allowed.
                if (m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    if (value <= 0)
                    {
                        throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource);
                    }
                    else if (value > Generator.NUMBER_OF_INTEGERS)
                    {
                        throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_ValueTooLargeDataSource,
                            Generator.NUMBER_OF_INTEGERS));
                    }
                }
                else if (value < 0)
				{
					throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_TimerDurationLow);
				}
				m_duration = value;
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
				return Properties.Resources.TimersSetDurationExtendedDescription;
			}
		}
		
		/// <summary>
		/// Gets or sets the data source for this command.
		/// </summary>
		/// <value>An instance of <see cref="DataSource"/>.</value>
		/// <remarks>Default is <see cref="DataSource.Static"/>.</remarks>
		[DefaultValue(DataSource.Static), LocalizedDescription("SetDurationCommandNode_DataSource")]
		public DataSource DataSource
		{
			get
			{
				return m_dataSource;
			}
			set
			{
				// Unlike the message commands, this clamps rather than resets, and it does so on
				// every assignment. For example, 0 becomes 1 and 5000 becomes 1000.
				if(value == DataSource.StoredWithStaticIndex)
				{
					if(m_duration <= 0)
					{
						m_duration = 1;
					}
					if(m_duration > Generator.NUMBER_OF_INTEGERS)
					{
						m_duration = Generator.NUMBER_OF_INTEGERS;
					}
				}
                m_dataSource = value;
				SetDirty();
			}
		}

        #endregion
    }
}
