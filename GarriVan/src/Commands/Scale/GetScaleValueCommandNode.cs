/*
 * Models one conditional scale-read step in a tree of command nodes and turns it into RL text. The
 * mode, units and scale number are held in three fields, set through validating properties, saved
 * by GetObjectData and restored by the deserialization constructor under the same keys. Emit
 * writes an if block whose call passes the mode as a digit, the units as a word, the scale number
 * and r1 as the last argument. It then nests the text of the true and false child nodes, writing
 * return; for any missing branch.
 */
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
    /// Represents the GetScaleValue command
    /// </summary>
    [Serializable]
    public class GetScaleValueCommandNode : DecisionCommandNode, ISerializable
    {
        #region Member Variables
        /// <summary>
        /// Mode chosen for the read; Emit maps it to 1, 2 or 3.
        /// </summary>
        private ScaleMode m_mode;
        private ScaleUnits m_units;
        private int m_scaleNumber;	
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public GetScaleValueCommandNode(CommandNode parent)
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
        protected GetScaleValueCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // If any of the three reads throws, LoadDefaults resets every field, so a stream
            // holding a mode but no scale number ends up as Gross, Primary, scale 1 rather than
            // half-restored.
            try
            {
                m_mode = (ScaleMode)info.GetValue("m_mode", typeof(ScaleMode));
                m_units = (ScaleUnits)info.GetValue("m_units", typeof(ScaleUnits));
                m_scaleNumber = info.GetInt32("m_scaleNumber");                
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

		/// <summary>
		/// Maps units to the word used in the emitted call; Primary and any value other than
		/// Secondary or Tertiary both give Primary.
		/// </summary>
		private static string GetUnitsStringFromScaleUnits(ScaleUnits scaleUnits)
		{
			switch ( scaleUnits )
			{
				case ScaleUnits.Secondary : return "Secondary";
				case ScaleUnits.Tertiary : return "Tertiary";
				default : return "Primary";
			}
		}

        /// <summary>
        /// Load default values for each member variable. Called by both the default constructor as well 
        /// as to set data if there is an error in deserialization
        /// </summary>
        private void LoadDefaults()
        {
            m_mode = ScaleMode.Gross;
            m_units = ScaleUnits.Primary;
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
            // Keys here must match those read in the deserialization constructor, or a round trip
            // falls back to the defaults.
            info.AddValue("m_mode", m_mode);
            info.AddValue("m_units", m_units);
            info.AddValue("m_scaleNumber", m_scaleNumber);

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
            // The copy has no parent, and values go through the properties, so the scale number is
            // checked again and the new node is marked dirty.
            GetScaleValueCommandNode newNode = 
                new GetScaleValueCommandNode(null);
            newNode.ScaleNumber = this.ScaleNumber;
            newNode.Mode = this.Mode;
            newNode.Units = this.Units;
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

			buffer.Append("if GetScaleValue(");

			// Gross shares its case with default, so any mode outside the three named ones is
			// emitted as 1.
			switch ( m_mode )
			{
				case ScaleMode.Gross: default: buffer.Append("1,");break;
				case ScaleMode.Net : buffer.Append("2,");break;
				case ScaleMode.Tare : buffer.Append("3,");break;
			}

			// For mode Net, units Secondary and scale 2 the header reads if
			// GetScaleValue(2,Secondary,2,r1) = 1 then.
			buffer.Append( GetUnitsStringFromScaleUnits (m_units) )
				.Append(",")
				.Append(m_scaleNumber.ToString(CultureInfo.InvariantCulture))
				.Append(",r1) = 1 then\r\n");

			// Child nodes emit recursively, so a whole subtree ends up nested inside this block.
			if (this.TrueNode != null)
			{
				buffer.Append(((CommandNode)this.TrueNode).Emit());
			}
			else
			{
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
                return Resources.ScalesGetValue;
            }
        }
        #endregion

        #region Properties

		/// <summary>
		/// Gets or sets the scale number.
		/// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("GetScaleValueCommandNode_ScaleNumber")]
        public int ScaleNumber
		{
			get
			{
				return m_scaleNumber;
			}

			set
			{
				// Only scale numbers 1 to 3 are accepted; 0 or 4 throws before the field or the
				// dirty flag changes.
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
        [LocalizedDescription("GetScaleValueCommandNode_Mode")]
        public ScaleMode Mode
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
        /// Gets or sets the Scale Units.
        /// </summary>
        [DefaultValue(ScaleUnits.Primary)]
        [LocalizedDescription("GetScaleValueCommandNode_Units")]
        public ScaleUnits Units
        {
            get
            {
                return m_units;
            }

            set
            {
                m_units = value;
                SetDirty();
            }
        }

		
		/// <summary>
		/// Gets the scale mode description
		/// </summary>
		[Browsable(false)]
		public override string ExtendedDescription
		{
			get
			{
				return Resources.ScalesGetValueExtendedDescription;
			}
		}
		#endregion
    }
}
