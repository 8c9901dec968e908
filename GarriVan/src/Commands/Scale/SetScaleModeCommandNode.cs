using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.ComponentModel;
using System.Globalization;

using GarriVan.DataStructures;
using GarriVan.Properties;

namespace GarriVan.Commands.Scale
{
	/// <summary>
	/// Represents the SetScaleMode command
	/// </summary>
	[Serializable]
	public class SetScaleModeCommandNode : DecisionCommandNode, ISerializable
	{   
        #region Member Variables
		/// <summary>
		/// Valid range is 1 to 3, enforced by the ScaleNumber setter.
		/// </summary>
		private int m_scaleNumber;	
        private ScaleMode m_mode;
		#endregion

		
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SetScaleModeCommandNode(CommandNode parent) 
            :
			base(null, parent)
        {
            LoadDefaults();
        }

        #endregion

        #region Serialization
        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected SetScaleModeCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Mode is read first; if either field fails, both reset to Gross and scale 1.
            try
            {                
                // The value is cast without going through the Mode setter, so a saved Tare value
                // is kept and is then emitted as 1.
                m_mode = (ScaleMode )info.GetValue("m_mode", typeof(ScaleMode ));
                m_scaleNumber = info.GetInt32("m_scaleNumber");                
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }


        /// <summary>
        /// Load default values for each member variable. Called by both the default constructor as well 
        /// as to set data if there is an error in deserialization
        /// </summary>
        private void LoadDefaults()
        {
            m_mode = ScaleMode.Gross;
            m_scaleNumber = 1;            
        }


		/// <summary>
		/// Serialize this object.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_mode", m_mode);
            info.AddValue("m_scaleNumber", m_scaleNumber);
            
            // The base class adds its own fields after this class's mode and scale number.
            base.GetObjectData(info, context);
        }
	    #endregion

		#region ICloneable
		/// <summary>
		/// Implements ICloneable.Clone
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{			
			SetScaleModeCommandNode newNode = 
				new SetScaleModeCommandNode(null);
			newNode.ScaleNumber = this.ScaleNumber;
			// Goes through the setter, which only throws for Tare, so a deserialized Tare mode
			// makes Clone throw.
			newNode.Mode = this.Mode;
			newNode.Comments = this.Comments; // Added for version 1.1
			
			return newNode;
		}
		#endregion 

        
        #region Emit
        /// <summary>
        /// Emits the RL code for this command
        /// </summary>
        /// <returns>RL code as a string</returns>
        public override string Emit()
        {
            StringBuilder buffer = new StringBuilder();

			buffer.Append("if SetScaleMode(")
				.Append(m_scaleNumber.ToString(CultureInfo.InvariantCulture))
				.Append(",");

			// Only Net emits 2; Gross and any other value, including Tare, emit 1.
			switch ( m_mode )
			{
				case ScaleMode.Gross: default: buffer.Append("1");break;
				case ScaleMode.Net : buffer.Append("2");break;
			}

			buffer.Append(") = 1 then\r\n");

			if (this.TrueNode != null)
			{
				buffer.Append(((CommandNode)this.TrueNode).Emit());
			}
			else
			{
				// With no node connected, the branch emits a return so the if block is never
				// empty.
				buffer.Append("return;\r\n");
			}

			buffer.Append("else\r\n");

			if (this.FalseNode != null)
			{
				buffer.Append( ((CommandNode )this.FalseNode).Emit() );
			}
			else
			{
				buffer.Append("return;\r\n");
			}

			buffer.Append ("end if;\r\n\r\n");

			return buffer.ToString();
        }
        #endregion


        #region CommandNode Implementation

        /// <summary>
        /// Gets the command name.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                return Resources.ScalesSetMode;
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the scale number.
        /// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("SetScaleModeCommandNode_ScaleNumber")]
        public int ScaleNumber
		{
			get
			{
				return m_scaleNumber;
			}

			set
			{
				// Scale numbers must be 1 to 3; values outside that range throw and leave the
				// field unchanged.
				if ( value <= 0 )
				{
					throw new ArgumentOutOfRangeException (Resources.PropertyError_ScaleNumberLow);
				}

				if (value > 3)
				{
					throw new ArgumentOutOfRangeException(Resources.PropertyError_ScaleNumberHigh);
				}

				m_scaleNumber = value;

                SetDirty();
			}
		}

        /// <summary>
        /// Gets or sets the scale mode.
        /// </summary>
        [DefaultValue( ScaleMode.Gross )]
        [LocalizedDescription("SetScaleModeCommandNode_Mode")]
        public ScaleMode Mode
        {
            get
            {
                return m_mode;
            }

            set
            {
                // Rejecting Tare here keeps the property grid from offering a mode that Emit
                // cannot express.
                if ( value == ScaleMode.Tare ) // No RL support for Tare mode
                {
                    throw new ArgumentException(Resources.PropertyError_TareModeNotValid);
                }

                m_mode = value;
                SetDirty();
            }
        }

		
		/// <summary>
		/// Gets the SetMode scale mode description
		/// </summary>
		[Browsable(false)]
		public override string ExtendedDescription
		{
			get
			{
				return Resources.ScalesSetModeExtendedDescription;
			}
		}
		#endregion
    }
}
