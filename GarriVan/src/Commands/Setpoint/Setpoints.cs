using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Globalization;

using GarriVan.Commands;
using GarriVan.DataStructures;
using GarriVan.Properties;

namespace GarriVan.Commands.Setpoint
{
    #region GetPreactValueCommandNode

    /// <summary>
    /// GetPreactValue Command - See GarriVan Language Reference.pdf for details
    /// </summary>
    [Serializable]
    public class GetPreactValueCommandNode : DecisionCommandNode, ISerializable
    {
        private DataSource	m_dataSource;
        private int			m_setpointNumber;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public GetPreactValueCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        protected GetPreactValueCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // If either field is missing or cannot be read, both fields fall back to defaults,
            // even one that was already read. The base part has already been restored by this
            // point.
            try
            {
                m_dataSource		= (DataSource) info.GetValue("m_dataSource", typeof(DataSource));
                m_setpointNumber	= info.GetInt32("m_setpointNumber");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_setpointNumber	= 1;
            m_dataSource		= DataSource.Static;
        }

        // ISerializable Interface

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) 
        {
            // These key names must match the ones read by the deserialization constructor, or
            // loading falls back to defaults.
            info.AddValue("m_setpointNumber",   m_setpointNumber);
            info.AddValue("m_dataSource",       m_dataSource);
            
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Create a deep copy of all data for this command and return it as a new object
        /// </summary>
        /// <returns>A deep copy of all data for this command</returns>
        public override object Clone()
        {
            // DataSource is assigned before SetpointNumber so the number is checked against the
            // copied source's range. In the other order a stored index such as 500 would fail the
            // static 1..100 check and throw.
            return new GetPreactValueCommandNode(null) 
            { 
                DataSource = this.DataSource,
                SetpointNumber = this.SetpointNumber,
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Produce the GarriVan emission text
        /// </summary>
        public override string Emit()
        {
            StringBuilder text = new StringBuilder();
            text.Append("if GetSPPreact(");
			switch (m_dataSource)
			{
				case DataSource.Local:
					text.Append("i1");
					break;
				case DataSource.StoredWithStaticIndex:
					text.Append("storedintegers[");
					text.Append(m_setpointNumber);
					text.Append("]");
					break;
				case DataSource.StoredWithLocalIndex:
					text.Append("storedintegers[i1]");
					break;
				// Any unrecognised source is emitted as a literal setpoint number, the same as
				// Static.
				default:
				case DataSource.Static:
					text.Append(m_setpointNumber);
					break;
			}
			// r1 is passed as the second argument and receives the value that was read.
			text.Append(",r1");
            text.Append(") = SysOk then\r\n");

            // An unconnected branch emits "return;", so both arms of the if always hold a
            // statement.
            if (TrueNode != null)
            {
                // Child nodes are emitted recursively, so the whole subtree's text is nested
                // inside this arm.
                text.Append(((CommandNode) TrueNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("else\r\n");

            if (FalseNode != null)
            {
                text.Append(((CommandNode) FalseNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("end if;\r\n");
            // The blank line separates this block from the text of whatever is emitted next.
            text.Append("\r\n");
            return text.ToString();
        }

        // "Properties" region - functions and properties used by the property grid property browser
        #region Properties

        /// <summary>
        /// Command Name - returns the Command Name, maintains an appropriate size and case as specified by
        /// PLC Command.  This will be displayed as the text on a Command Panel
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get { return Resources.SetpointsGetPreactValue; }
        }

		[DefaultValue(1)]
		[LocalizedDescription("GetPreactValueCommandNode_SetpointNumber")]
        public int SetpointNumber
		{
			get { return m_setpointNumber; }
			set
			{
				// The number is a stored-integer index under stored-with-static-index (1..1000)
				// and a setpoint number under Static (1..100). Local and StoredWithLocalIndex
				// accept any value, because Emit does not use the number for them.
				if (m_dataSource == DataSource.StoredWithStaticIndex)
				{
					if (value <= 0)
					{
						throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
					}
					else if (value > Generator.NUMBER_OF_INTEGERS)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_INTEGERS));
					}
				}
				else if (m_dataSource == DataSource.Static)
				{
					if (value < 1)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_SetpointNumberLow, 1));
					}
					else if (value > 100)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_SetpointNumberHigh, 100));
					}
				}

				m_setpointNumber = value;
				SetDirty();
			}
		}

        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("GetPreactValueCommandNode_DataSource")]
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set
            {
				// Keeps the number valid for whichever source is selected. Entering
				// stored-with-static-index allows 1..1000, and leaving it or entering Static requires 1..100.
				// Out-of-range values become 1, so 500 under a stored index becomes 1 on switching
				// to Static.
				if (m_dataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
				{
					if (m_setpointNumber <= 0 || m_setpointNumber > Generator.NUMBER_OF_INTEGERS)
					{
						m_setpointNumber = 1;
					}
				}
				else if (value == DataSource.Static || (m_dataSource == DataSource.StoredWithStaticIndex && value != DataSource.StoredWithStaticIndex))
				{
					if (m_setpointNumber < 1 || m_setpointNumber > 100)
					{
						m_setpointNumber = 1;
					}
				}

                m_dataSource = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Extended Description property - Returns an expanded help string
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.SetpointsGetPreactValueExtendedDescription; }
        }

        #endregion // Properties
    }

    #endregion // GetPreactValueCommandNode



    #region GetTripBandValueCommandNode

    /// <summary>
    /// GetTripBandValue Command - See GarriVan Language Reference.pdf for details
    /// </summary>
    [Serializable]
    public class GetTripBandValueCommandNode : DecisionCommandNode, ISerializable
    {
        private DataSource	m_dataSource;
        private int			m_setpointNumber;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public GetTripBandValueCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        protected GetTripBandValueCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // If either field is missing or cannot be read, both fields fall back to defaults,
            // even one that was already read.
            try
            {
                m_dataSource        = (DataSource) info.GetValue("m_dataSource", typeof(DataSource));
                m_setpointNumber    = info.GetInt32("m_setpointNumber");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_setpointNumber    = 1;
            m_dataSource        = DataSource.Static;
        }

        // ISerializable Interface

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) 
        {
            info.AddValue("m_setpointNumber",   m_setpointNumber);
            info.AddValue("m_dataSource",       m_dataSource);
            
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Create a deep copy of all data for this command and return it as a new object
        /// </summary>
        /// <returns>A deep copy of all data for this command</returns>
        public override object Clone()
        {
            // DataSource is assigned before SetpointNumber so the number is validated against the
            // copied source's range and not against the Static default.
            return new GetTripBandValueCommandNode(null) 
            { 
                DataSource = this.DataSource,
                SetpointNumber = this.SetpointNumber,
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Will produce the GarriVan emission text
        /// </summary>
        public override string Emit()
        {
            StringBuilder text = new StringBuilder();
            text.Append("if GetSPBand(");
			switch (m_dataSource)
			{
				case DataSource.Local:
					text.Append("i1");
					break;
				case DataSource.StoredWithStaticIndex:
					text.Append("storedintegers[");
					text.Append(m_setpointNumber);
					text.Append("]");
					break;
				case DataSource.StoredWithLocalIndex:
					text.Append("storedintegers[i1]");
					break;
				// Any unrecognised source is emitted as a literal setpoint number, the same as
				// Static.
				default:
				case DataSource.Static:
					text.Append(m_setpointNumber);
					break;
			}
			// r1 is passed as the second argument and receives the value that was read.
			text.Append(",r1");
			text.Append(") = SysOk then\r\n");

            // An unconnected branch emits "return;", so both arms of the if always hold a
            // statement.
            if (TrueNode != null)
            {
                text.Append(((CommandNode) TrueNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("else\r\n");

            if (FalseNode != null)
            {
                text.Append(((CommandNode) FalseNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("end if;\r\n");
            text.Append("\r\n");
            return text.ToString();
        }

        // "Properties" region - functions and properties used by the property grid property browser
        #region Properties

        /// <summary>
        /// Command Name - returns the Command Name, maintains an appropriate size and case as specified by
        /// PLC Command.  This will be displayed as the text on a Command Panel
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
			get { return Resources.SetpointsGetTripBandvalue; }
        }

		[DefaultValue(1)]
		[LocalizedDescription("GetTripBandValueCommandNode_SetpointNumber")]
		public int SetpointNumber
		{
			get { return m_setpointNumber; }
			set
			{
				// The number is a stored-integer index under stored-with-static-index (1..1000)
				// and a setpoint number under Static (1..100). Other sources accept any value,
				// because Emit ignores it for them.
				if (m_dataSource == DataSource.StoredWithStaticIndex)
				{
					if (value <= 0)
					{
						throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
					}
					else if (value > Generator.NUMBER_OF_INTEGERS)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_INTEGERS));
					}
				}
				else if (m_dataSource == DataSource.Static)
				{
					if (value < 1)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_SetpointNumberLow, 1));
					}
					else if (value > 100)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_SetpointNumberHigh, 100));
					}
				}

				m_setpointNumber = value;
				SetDirty();
			}
		}

        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("GetTripBandValueCommandNode_DataSource")]
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set
            {
                // Keeps the number valid for whichever source is selected. Entering
                // stored-with-static-index allows 1..1000, and leaving it or entering Static requires 1..100.
                // Out-of-range values become 1.
                if (m_dataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
                {
                    if (m_setpointNumber <= 0 || m_setpointNumber > Generator.NUMBER_OF_INTEGERS)
                    {
                        m_setpointNumber = 1;
                    }
                }
                else if (value == DataSource.Static || (m_dataSource == DataSource.StoredWithStaticIndex && value != DataSource.StoredWithStaticIndex))
                {
                    if (m_setpointNumber < 1 || m_setpointNumber > 100)
                    {
                        m_setpointNumber = 1;
                    }
                }

                m_dataSource = value;
                SetDirty();
            }
        }

		/// <summary>
		/// Extended Description property - Returns an expanded help string
		/// </summary>
		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.SetpointsGetTripBandvalueExtendedDescription; }
		}

        #endregion // Properties
    }

    #endregion // GetTripBandValueCommandNode



    #region GetValueCommandNode

    /// <summary>
    /// GetValue Command - See GarriVan Language Reference.pdf for details
    /// </summary>
    [Serializable]
    public class GetValueCommandNode : DecisionCommandNode, ISerializable
    {
        private DataSource	m_dataSource;
        private int			m_setpointNumber;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public GetValueCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        protected GetValueCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // If either field is missing or cannot be read, both fields fall back to defaults,
            // even one that was already read.
            try
            {
                m_dataSource		= (DataSource) info.GetValue("m_dataSource", typeof(DataSource));
                m_setpointNumber	= info.GetInt32("m_setpointNumber");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_setpointNumber          = 1;
            m_dataSource              = DataSource.Static;
        }

        // ISerializable Interface

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) 
        {
            info.AddValue("m_setpointNumber",   m_setpointNumber);
            info.AddValue("m_dataSource",       m_dataSource);
            
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Create a deep copy of all data for this command and return it as a new object
        /// </summary>
        /// <returns>A deep copy of all data for this command</returns>
        public override object Clone()
        {
            // DataSource is assigned before SetpointNumber so the number is validated against the
            // copied source's range and not against the Static default.
            return new GetValueCommandNode(null) 
            { 
                DataSource = this.DataSource,
                SetpointNumber = this.SetpointNumber,
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Produce the GarriVan emission text
        /// </summary>
        public override string Emit()
        {
            StringBuilder text = new StringBuilder();
            text.Append("if GetSPValue(");
			switch (m_dataSource)
			{
				case DataSource.Local:
					text.Append("i1");
					break;
				case DataSource.StoredWithStaticIndex:
					text.Append("storedintegers[");
					text.Append(m_setpointNumber);
					text.Append("]");
					break;
				case DataSource.StoredWithLocalIndex:
					text.Append("storedintegers[i1]");
					break;
				// Any unrecognised source is emitted as a literal setpoint number, the same as
				// Static.
				default:
				case DataSource.Static:
					text.Append(m_setpointNumber);
					break;
			}
			// r1 is passed as the second argument and receives the value that was read.
			text.Append(",r1");
            text.Append(") = SysOk then\r\n");

            // An unconnected branch emits "return;", so both arms of the if always hold a
            // statement.
            if (TrueNode != null)
            {
                text.Append(((CommandNode) TrueNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("else\r\n");

            if (FalseNode != null)
            {
                text.Append(((CommandNode) FalseNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("end if;\r\n");
            text.Append("\r\n");
            return text.ToString();
        }

        // "Properties" region - functions and properties used by the property grid property browser
        #region Properties

        /// <summary>
        /// Command Name - returns the Command Name, maintains an appropriate size and case as specified by
        /// PLC Command.  This will be displayed as the text on a Command Panel
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
			get { return Resources.SetpointsGetValue; }
        }

		[DefaultValue(1)]
		[LocalizedDescription("GetValueCommandNode_SetpointNumber")]
		public int SetpointNumber
		{
			get { return m_setpointNumber; }
			set
			{
				// The number is a stored-integer index under stored-with-static-index (1..1000)
				// and a setpoint number under Static (1..100). Other sources accept any value,
				// because Emit ignores it for them.
				if (m_dataSource == DataSource.StoredWithStaticIndex)
				{
					if (value <= 0)
					{
						throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
					}
					else if (value > Generator.NUMBER_OF_INTEGERS)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_INTEGERS));
					}
				}
				else if (m_dataSource == DataSource.Static)
				{
					if (value < 1)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_SetpointNumberLow, 1));
					}
					else if (value > 100)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_SetpointNumberHigh, 100));
					}
				}

				m_setpointNumber = value;
				SetDirty();
			}
		}

        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("GetValueCommandNode_DataSource")]
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set
            {
                // Keeps the number valid for whichever source is selected. Entering
                // stored-with-static-index allows 1..1000, and leaving it or entering Static requires 1..100.
                // Out-of-range values become 1.
                if (m_dataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
                {
                    if (m_setpointNumber <= 0 || m_setpointNumber > Generator.NUMBER_OF_INTEGERS)
                    {
                        m_setpointNumber = 1;
                    }
                }
                else if (value == DataSource.Static || (m_dataSource == DataSource.StoredWithStaticIndex && value != DataSource.StoredWithStaticIndex))
                {
                    if (m_setpointNumber < 1 || m_setpointNumber > 100)
                    {
                        m_setpointNumber = 1;
                    }
                }

                m_dataSource = value;
                SetDirty();
            }
        }

		/// <summary>
		/// Extended Description property - Returns an expanded help string
		/// </summary>
		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.SetpointsGetValueExtendedDescription; }
		}

        #endregion // Properties
    }
    #endregion // GetValueCommandNode

    #region PauseBatchCommandNode

    /// <summary>
    /// PauseBatch Command - See GarriVan Language Reference.pdf for details
    /// </summary>
    [Serializable]
    public class PauseBatchCommandNode : DecisionCommandNode, ISerializable
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public PauseBatchCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        protected PauseBatchCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        private void LoadDefaults()
        {
        }

        // ISerializable Interface

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) 
        {
            // There is no state of its own, so only the base data is written.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Create a deep copy of all data for this command and return it as a new object
        /// </summary>
        /// <returns>A deep copy of all data for this command</returns>
        public override object Clone()
        {
            // This command has no fields of its own, so only Comments needs copying.
            return new PauseBatchCommandNode(null) 
            { 
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Produce the GarriVan emission text
        /// </summary>
        public override string Emit()
        {
            StringBuilder text = new StringBuilder();
            text.Append("if PauseBatch = SysOK then\r\n");

            // An unconnected branch emits "return;", so both arms of the if always hold a
            // statement.
            if (TrueNode != null)
            {
                text.Append(((CommandNode) TrueNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("else\r\n");

            if (FalseNode != null)
            {
                text.Append(((CommandNode) FalseNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("end if;\r\n");
            text.Append("\r\n");
            return text.ToString();
        }

        // "Properties" region - functions and properties used by the property grid property browser
        #region Properties

        /// <summary>
        /// Command Name - returns the Command Name, maintains an appropriate size and case as specified by
        /// PLC Command.  This will be displayed as the text on a Command Panel
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
			get { return Resources.SetpointsPauseBatch; }
        }

		/// <summary>
		/// Extended Description property - Returns an expanded help string
		/// </summary>
		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.SetpointsPauseBatchExtendedDescription; }
		}

        #endregion // Properties
    }
    #endregion // PauseBatchCommandNode

    #region ResetBatchCommandNode

    /// <summary>
    /// ResetBatch Command - See GarriVan Language Reference.pdf for details
    /// </summary>
    [Serializable]
    public class ResetBatchCommandNode : DecisionCommandNode, ISerializable
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ResetBatchCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        protected ResetBatchCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        private void LoadDefaults()
        {
        }

        // ISerializable Interface

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) 
        {
            // There is no state of its own, so only the base data is written.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Create a deep copy of all data for this command and return it as a new object
        /// </summary>
        /// <returns>A deep copy of all data for this command</returns>
        public override object Clone()
        {
            // This command has no fields of its own, so only Comments needs copying.
            return new ResetBatchCommandNode(null) 
            { 
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Produce the GarriVan emission text
        /// </summary>
        public override string Emit()
        {
            StringBuilder text = new StringBuilder();
            text.Append("if ResetBatch = SysOK then\r\n");

            // An unconnected branch emits "return;", so both arms of the if always hold a
            // statement.
            if (TrueNode != null)
            {
                text.Append(((CommandNode) TrueNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("else\r\n");

            if (FalseNode != null)
            {
                text.Append(((CommandNode) FalseNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("end if;\r\n");
            text.Append("\r\n");
            return text.ToString();
        }

        // "Properties" region - functions and properties used by the property grid property browser
        #region Properties

        /// <summary>
        /// Command Name - returns the Command Name, maintains an appropriate size and case as specified by
        /// PLC Command.  This will be displayed as the text on a Command Panel
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
			get { return Resources.SetpointsResetBatch; }
        }

		/// <summary>
		/// Extended Description property - Returns an expanded help string
		/// </summary>
		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.SetpointsResetBatchExtendedDescription; }
		}

        #endregion // Properties
    }
    #endregion // ResetBatchCommandNode

    #region SetHysteresisValueCommandNode

    /// <summary>
    /// SetHysteresisValue Command - See GarriVan Language Reference.pdf for details
    /// </summary>
    [Serializable]
    public class SetHysteresisValueCommandNode : DecisionCommandNode, ISerializable
    {
        private DataSource	m_spNumberDataSource;
        private int			m_setpointNumber;
        private DataSource	m_valueDataSource;
        private double		m_value;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SetHysteresisValueCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        protected SetHysteresisValueCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // A failure on any of the four fields resets all four to defaults, so a stream lacking
            // only m_value also loses the setpoint number and both sources.
            try
            {
                m_spNumberDataSource	= (DataSource) info.GetValue("m_spNumberDataSource", typeof(DataSource));
                m_setpointNumber		= info.GetInt32("m_setpointNumber");
                m_valueDataSource		= (DataSource)info.GetValue("m_valueDataSource", typeof(DataSource));
				m_value					= info.GetDouble("m_value");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_setpointNumber		= 1;
            m_spNumberDataSource	= DataSource.Static;

			m_valueDataSource		= DataSource.Static;
			// The default of 1 is also a valid stored index, so switching the value source to
			// stored-with-static-index keeps it.
			m_value					= 1;        
		}

        // ISerializable Interface

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) 
        {
            // These key names must match the ones read by the deserialization constructor, or
            // loading falls back to all defaults.
            info.AddValue("m_setpointNumber",		m_setpointNumber);
            info.AddValue("m_spNumberDataSource",	m_spNumberDataSource);
			info.AddValue("m_valueDataSource",		m_valueDataSource);
			info.AddValue("m_value",				m_value);

            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Create a deep copy of all data for this command and return it as a new object
        /// </summary>
        /// <returns>A deep copy of all data for this command</returns>
        public override object Clone()
        {
            // Each property is set through its setter, so the copy is checked again against the
            // new node's defaults. SetpointNumberDataSource must come before SetpointNumber, or a
            // stored index such as 500 would be checked against the static limit of 100 and throw.
            return new SetHysteresisValueCommandNode(null) 
			{ 
				SetpointNumberDataSource = this.SetpointNumberDataSource,
                SetpointNumber = this.SetpointNumber,
				Value = this.Value,
				ValueDataSource = this.ValueDataSource,
				
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Produce the GarriVan emission text
        /// </summary>
        public override string Emit()
        {
            StringBuilder text = new StringBuilder();
            text.Append("if SetSPHyster(");
			switch (m_spNumberDataSource)
			{
				case DataSource.Local:
					text.Append("i1");
					break;
				case DataSource.StoredWithStaticIndex:
					text.Append("storedintegers[");
					text.Append(m_setpointNumber);
					text.Append("]");
					break;
				case DataSource.StoredWithLocalIndex:
					text.Append("storedintegers[i1]");
					break;
				// Any unrecognised source is emitted as a literal setpoint number, the same as
				// Static.
				default:
				case DataSource.Static:
					text.Append(m_setpointNumber);
					break;
			}

			text.Append(",");

			switch (m_valueDataSource)
			{
				case DataSource.Local:
					// The hysteresis argument comes from r1, which is the register the Get*
					// setpoint commands write their result into.
					text.Append("r1");
					break;
				case DataSource.StoredWithStaticIndex:
					text.Append("storedreals[");
					// The value has already been truncated to a whole number here, so the
					// invariant text has no decimal part. For example 7.0 prints as "7".
					text.Append(m_value.ToString(CultureInfo.InvariantCulture));
					text.Append("]");
					break;
				case DataSource.StoredWithLocalIndex:
					text.Append("storedreals[i1]");
					break;
				// Any unrecognised value source is emitted as a literal number, the same as
				// Static.
				default:
				case DataSource.Static:
					// InvariantCulture keeps the decimal point fixed in the script whatever the
					// editor's locale is. For example 1.5 is written as "1.5" and never as "1,5".
					text.Append(m_value.ToString(CultureInfo.InvariantCulture));
					break;
			}
			text.Append(") = SysOk then\r\n");

            // An unconnected branch emits "return;", so both arms of the if always hold a
            // statement.
            if (TrueNode != null)
            {
                text.Append(((CommandNode) TrueNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("else\r\n");

            if (FalseNode != null)
            {
                text.Append(((CommandNode) FalseNode).Emit());
            }
            else
            {
                text.Append("return;\r\n");
            }

            text.Append("end if;\r\n");
            text.Append("\r\n");
            return text.ToString();
        }

        // "Properties" region - functions and properties used by the property grid property browser
        #region Properties

        /// <summary>
        /// Command Name - returns the Command Name, maintains an appropriate size and case as specified by
        /// PLC Command.  This will be displayed as the text on a Command Panel
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
			get { return Resources.SetpointsSetHysteresisValue; }
        }

		[DefaultValue(1)]
		[LocalizedDescription("SetHysteresisValueCommandNode_SetpointNumber")]
		public int SetpointNumber
		{
			get { return m_setpointNumber; }
			set
			{
				// The number is a stored-integer index under stored-with-static-index (1..1000)
				// and a setpoint number under Static (1..100). Other sources accept any value,
				// because Emit ignores it for them.
				if (m_spNumberDataSource == DataSource.StoredWithStaticIndex)
				{
					if (value <= 0)
					{
						throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
					}
					else if (value > Generator.NUMBER_OF_INTEGERS)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_INTEGERS));
					}
				}
				else if (m_spNumberDataSource == DataSource.Static)
				{
					if (value < 1)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_SetpointNumberLow, 1));
					}
					else if (value > 100)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_SetpointNumberHigh, 100));
					}
				}

				m_setpointNumber = value;
				SetDirty();
			}
		}

        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("SetHysteresisValueCommandNode_SetpointNumberDataSource")]
        public DataSource SetpointNumberDataSource
        {
            get { return m_spNumberDataSource; }
            set
            {
                // Keeps the setpoint number valid for whichever source is selected. Entering
                // stored-with-static-index allows 1..1000, and leaving it or entering Static requires 1..100.
                // Out-of-range values become 1.
                if (m_spNumberDataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
                {
                    if (m_setpointNumber <= 0 || m_setpointNumber > Generator.NUMBER_OF_INTEGERS)
                    {
                        m_setpointNumber = 1;
                    }
                }
                else if (value == DataSource.Static || (m_spNumberDataSource == DataSource.StoredWithStaticIndex && value != DataSource.StoredWithStaticIndex))
                {
                    if (m_setpointNumber < 1 || m_setpointNumber > 100)
                    {
                        m_setpointNumber = 1;
                    }
                }

                m_spNumberDataSource = value;
                SetDirty();
            }
        }

        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("SetHysteresisValueCommandNode_ValueDataSource")]
        public DataSource ValueDataSource
        {
            get { return m_valueDataSource; }
            set
            {
                // On entering stored-with-static-index, a value outside [1, 1000] is reset to 1. A
                // fractional value inside the range is truncated to a whole index. Leaving that
                // source does no adjustment.
                if (m_valueDataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
                {
                    if (m_value < 1 || m_value > Generator.NUMBER_OF_REALS)
                    {
                        m_value = 1;
                    }
                    else
                    {
                        m_value = (int) m_value;
                    }
                }

                m_valueDataSource = value;
                SetDirty();
            }
        }

		[DefaultValue(1)]
		[LocalizedDescription("SetHysteresisValueCommandNode_Value")]
		public double Value
		{
			get { return m_value; }
			set
			{
				// Only the stored-with-static-index source limits Value, to the range [1, 1000].
				// Static, Local and StoredWithLocalIndex accept any double, including zero and
				// negative values.
				if (m_valueDataSource == DataSource.StoredWithStaticIndex)
				{
					if (value < 1)
					{
						throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
					}
					else if (value > Generator.NUMBER_OF_REALS)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_REALS));
					}

					// So typecast it
					m_value = (int) value;
				}
				else
				{
					m_value = value;
				}

				SetDirty();
			}
		}
        /// <summary>
        /// Extended Description property - Returns an expanded help string
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.SetpointsSetHysteresisValueExtendedDescription; }
        }

        #endregion // Properties
    }
    #endregion // SetHysteresisValueCommandNode
}
