using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using GarriVan.DataStructures;
using GarriVan.Properties;

namespace GarriVan.Commands.Conversion
{
    /// <summary>
    /// Converts a float into a string, with additional output specifications.
    /// </summary>
    [Serializable]
    public class RealToStringCommandNode : DataOutputCommandNode, ISerializable
    {
        /// <summary>
        /// The constructor used by all methodologies.
        /// </summary>
        /// <param name="parent">The parent node of this node.</param>
        public RealToStringCommandNode(CommandNode parent) : base(null, parent)
        {
            // Sets every field, so a node just added in the editor emits a complete call before
            // any property is edited.
            LoadDefaults();
        }

        /// <summary>
        /// Serialization constructor for when the nodes are loaded.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/> passed to the constructor.
        /// </param>
        /// <param name="context">
        /// The <see cref="StreamingContext"/> passed to the constructor.
        /// </param>
        protected RealToStringCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads each field back under the key that GetObjectData wrote. If any key is missing
            // or has the wrong type, all four fields fall back to defaults, so the node never
            // keeps a partial mix of loaded and unset values.
            try
            {
                m_dataSource = (DataSource)(info.GetValue("m_dataSource", typeof(DataSource)));
                m_value = info.GetDouble("m_value");
                m_width = info.GetInt32("m_width");
                m_precision = info.GetInt32("m_precision");
            }
            catch (Exception)
            {
                // A failed read of this node's own fields does not stop the load; the fields
                // inherited from the base class are already restored by that point.
                LoadDefaults();
            }
        }

        /// <summary>
        /// With these defaults Emit produces "s1 := RealToString(1,1,1);". A value of 1 is also a
        /// valid index if the source is later switched to StoredWithStaticIndex.
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSource = DataSource.Static;
            m_value = 1;
            m_width = 1;
            m_precision = 1;
        }

        #region Interface Implementation

        /// <summary>
        /// Populates the specified <see cref="SerializationInfo"/> instance with
        /// all the data required to serialize this instance.
        /// </summary>
        /// <param name="info">
        /// Holds the persisted data used to reconstruct this instance.
        /// </param>
        /// <param name="context">
        /// The <see cref="StreamingContext"/>
        /// </param>
        [SecurityPermission(SecurityAction.LinkDemand,
            Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the names read in the serialization constructor. Renaming one
            // makes existing saved nodes load with defaults.
            info.AddValue("m_dataSource", m_dataSource);
            info.AddValue("m_value", m_value);
            info.AddValue("m_width", m_width);
            info.AddValue("m_precision", m_precision);
            // The base class adds its own data after this node's fields.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Creates a clone of this command node.
        /// </summary>
        /// <returns>Another CommandNode of the same type and properties.</returns>
        public override object Clone()
        {
            // The clone has no parent. Its properties go through the setters in the order listed,
            // so DataSource is assigned before Value. The Value setter therefore validates against
            // the copied source: with StoredWithStaticIndex it requires 0 < value <= 1000.
            return new RealToStringCommandNode(null)
            {
                DataSource = DataSource,
                Value = Value,
                Width = Width,
                Precision = Precision,
                Comments = Comments
            };
        }

        #endregion

        #region Overrides from CommandNode

        /// <summary>
        /// Emits the script code that this command node actually represents.
        /// </summary>
        /// <returns>A string with the code emitted for this node.</returns>
        public override string Emit()
        {
            StringBuilder buffer = new StringBuilder();

            // Example: a Static source with value 2.5, width 8 and precision 3 emits "s1 :=
            // RealToString(2.5,8,3);". The code of any following node comes after it.
            buffer.Append("s1 := RealToString(");

            switch (m_dataSource)
            {
                // Local reads the register r1. The two stored sources index storedreals, either
                // with the value itself or with the register i1.
                case DataSource.Local:
                    buffer.Append("r1");
                    break;
                case DataSource.StoredWithStaticIndex:
                    buffer.Append("storedreals[");
                    buffer.Append(m_value.ToString(CultureInfo.InvariantCulture));
                    buffer.Append("]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    buffer.Append("storedreals[i1]");
                    break;
                // Any enum value not listed above is emitted as a static literal.
                case DataSource.Static:
                default:
                    buffer.Append(m_value.ToString(CultureInfo.InvariantCulture));
                    break;
            }

            buffer.Append(",");
            buffer.Append(m_width);
            buffer.Append(",");
            buffer.Append(m_precision);
            buffer.Append(");\r\n");

            // The next node in the chain is emitted inline, so one call returns the code for the
            // whole chain. The trailing blank line separates blocks.
            if (TrueNode != null)
            {
                buffer.Append((TrueNode as CommandNode).Emit());
            }

            buffer.Append("\r\n");

            return buffer.ToString();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The command's identifying string for identification, like in
        /// the node tree.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                return Resources.ConvertRealToString;
            }
        }

        /// <summary>
        /// The original value in which to convert.
        /// </summary>
        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("RealToStringCommandNode_DataSource")]
        public DataSource DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // Only when switching into StoredWithStaticIndex, a value that cannot serve as an
                // index is reset to 1. The check is done on the double: 2.5 is kept, while 0, -3
                // and 1000 become 1.
                if (m_dataSource != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex)
                {
                    if (!(m_value > 0 && m_value < Generator.NUMBER_OF_REALS))
                    {
                        m_value = 1;
                    }
                }
                m_dataSource = value;
                SetDirty();
            }
        }

        /// <summary>
        /// The the original value in which to convert.
        /// </summary>
        [DefaultValue(1.0)]
        [LocalizedDescription("RealToStringCommandNode_Value")]
        public double Value
        {
            get
            {
                return m_value;
            }
            set
            {
                // In StoredWithStaticIndex mode the value is an index and must lie in 0 < value <=
                // 1000. If not, the setter throws and the old value is kept. Other modes accept
                // any double.
                if (m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    if (value <= 0)
                    {
                        throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
                    }
                    else
                    {
                        if (value > Generator.NUMBER_OF_REALS)
                        {
                            throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_REALS));
                        }
                    }
                }

                m_value = value;
                SetDirty();
            }
        }

        /// <summary>
        /// The width of the final string, where -1 will align all rows for a fixed
        /// width display suitable for columns.
        /// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("RealToStringCommandNode_Width")]
        public int Width
        {
            get
            {
                return m_width;
            }
            set
            {
                // Width is clamped rather than rejected: -1 is stored as 0 and 250 as 100.
                if (value < 0)
                {
                    value = 0;
                }

                if (value > 100)
                {
                    value = 100;
                }

                m_width = value;
                SetDirty();
            }
        }

        /// <summary>
        /// The number of decimal digits after a decimal separator to include in the final
        /// string.
        /// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("RealToStringCommandNode_Precision")]
        public int Precision
        {
            get
            {
                return m_precision;
            }
            set
            {
                // Precision is clamped to 0..20. For example, 25 is stored as 20 and -2 as 0.
                if (value < 0)
                {
                    value = 0;
                }

                if (value > 20)
                {
                    value = 20;
                }

                m_precision = value;
                SetDirty();
            }
        }

        /// <summary>
        /// The extended description of the command itself.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                return Resources.ConvertRealToStringExtendedDescription;
            }
        }

        #endregion

        #region Member Fields

        private DataSource m_dataSource;
        private double m_value;
        private int m_width;
        private int m_precision;

        #endregion
    }
}
