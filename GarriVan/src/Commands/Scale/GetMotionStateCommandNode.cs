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
	/// Represents the GetMotionState command
	/// </summary>
	[Serializable]
	public class GetMotionStateCommandNode : DecisionCommandNode, ISerializable
	{   
        #region Member Variables
		/// <summary>
		/// Valid range is 1 to 3, enforced by the ScaleNumber setter.
		/// </summary>
		private int m_scaleNumber;	
		#endregion

		
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public GetMotionStateCommandNode(CommandNode parent) 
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
        protected GetMotionStateCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // If the field cannot be read, the scale number falls back to 1 and the base class
            // data is kept.
            try
            {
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
            info.AddValue("m_scaleNumber", m_scaleNumber);
            
            // The base class adds its own fields after this class's scale number.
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
			GetMotionStateCommandNode newNode = 
				new GetMotionStateCommandNode(null);
			// The clone gets no branch nodes and has a null parent.
			newNode.ScaleNumber = this.ScaleNumber;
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

			// The true branch runs only when GetMotionState returns 1; any other value goes to the
			// else branch.
			buffer.Append("if GetMotionState(")
				.Append(m_scaleNumber.ToString(CultureInfo.InvariantCulture))
				.Append(") = 1 then\r\n");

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
                return Resources.ScalesGetMotionState;
            }
        }
        #endregion

        #region Properties

		/// <summary>
		/// Gets or sets the scale number.
		/// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("GetMotionStateCommandNode_ScaleNumber")]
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
		/// Gets the underlying GetMotionState description
		/// </summary>
		[Browsable(false)]
		public override string ExtendedDescription
		{
			get
			{
				return Resources.ScalesGetMotionStateExtendedDescription;
			}
		}
		#endregion
    }
}
