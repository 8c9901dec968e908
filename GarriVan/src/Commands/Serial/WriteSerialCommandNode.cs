/*
 * Represents a serial write step as a process node whose settings are a port number from 0 to 4, a
 * DataSource mode, a data string and a terminator flag. Emit picks the write argument by mode: a
 * quoted literal, the s1 variable, storedstrings indexed by the data string, or storedstrings
 * indexed by i1. The terminator flag chooses writeln or write, and the single follow-on TrueNode
 * is appended afterwards. The DataSource and Data setters together keep the data string a valid
 * stored-string index whenever the mode is StoredWithStaticIndex, so the order in which they are
 * assigned matters.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Serial
{
  [Serializable]
  public class WriteSerialCommandNode : ProcessCommandNode, ISerializable
  {
    #region Member Variables

    int         m_portNumber;
    DataSource  m_dataSource;
    String      m_data;
    bool        m_includeTerminator;

    #endregion

    #region Constructors

    public WriteSerialCommandNode(CommandNode parent)
      : base(null, parent)
    {
      LoadDefaults();
    }

    // For loading.
    protected WriteSerialCommandNode(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // The keys m_outputDataSource and m_outputData differ from the field names and must match
      // those in GetObjectData. The mode is stored as an int and cast back. A failure on any of
      // the four keys resets all of them to the defaults.
      try
      {
        m_portNumber = info.GetInt32("m_portNumber");
        m_dataSource = (DataSource)info.GetInt32("m_outputDataSource");
        m_data = info.GetString("m_outputData");
        m_includeTerminator = info.GetBoolean("m_includeTerminator");
      }
      catch (Exception)
      {
        LoadDefaults();
      }
    }

    void LoadDefaults()
    {
      m_portNumber = 1;
      m_dataSource = DataSource.Static;
      // The default mode is Static, so this text is emitted as a quoted literal.
      m_data = "Write Serial Output";
      m_includeTerminator = true;
    }

    #endregion

    #region Functions

    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags =
      System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("m_portNumber", PortNumber);
      info.AddValue("m_outputDataSource", (int)DataSource);
      info.AddValue("m_outputData", Data);
      info.AddValue("m_includeTerminator", IncludeTerminator);
      base.GetObjectData(info, context);
    }

    #endregion

    #region From DesignTimeElement

    public override object Clone()
    {
      // Initializer order matters here. DataSource is set before Data, so when copying a
      // StoredWithStaticIndex source the copy first switches mode, turning the default text into
      // "1". The Data setter then checks the copied index against the stored-string limits.
      var ret = new WriteSerialCommandNode(null)
      {
        PortNumber = PortNumber,
        DataSource = DataSource,
        Data = Data,
        IncludeTerminator = IncludeTerminator,
        Comments = Comments
      };
      return ret;
    }

    public override String Emit()
    {
      var sb = new StringBuilder();

      // A mode without a case below writes no statement; only the line breaks and the TrueNode
      // text follow.
      switch (m_dataSource)
      {
        case DataSource.Static:
          if (m_includeTerminator)
          {
            // For example, port 2, data Hello and terminator on give writeln(2,"Hello");, and with
            // the terminator off, write(2,"Hello");. The data is inserted between the quotes as
            // is.
            sb.Append("writeln(");
            sb.Append(m_portNumber);
            sb.Append(",");
            sb.Append('"');
            sb.Append(m_data);
            sb.Append('"');
            sb.Append(");");
          }
          else
          {
            sb.Append("write(");
            sb.Append(m_portNumber);
            sb.Append(",");
            sb.Append('"');
            sb.Append(m_data);
            sb.Append('"');
            sb.Append(");");
          }
          break;
        case DataSource.Local:
          if (m_includeTerminator)
          {
            sb.Append("writeln(");
            sb.Append(m_portNumber);
            sb.Append(",");
            sb.Append("s1");
            sb.Append(");");
          }
          else
          {
            sb.Append("write(");
            sb.Append(m_portNumber);
            sb.Append(",");
            sb.Append("s1");
            sb.Append(");");
          }
          break;
        case DataSource.StoredWithStaticIndex:
          if (m_includeTerminator)
          {
            sb.Append("writeln(");
            sb.Append(m_portNumber);
            sb.Append(",");
            // Here the data string is the index itself, so data 5 on port 1 gives
            // writeln(1,storedstrings[5]);.
            sb.Append("storedstrings[");
            sb.Append(m_data);
            sb.Append("]");
            sb.Append(");");
          }
          else
          {
            sb.Append("write(");
            sb.Append(m_portNumber);
            sb.Append(",");
            sb.Append("storedstrings[");
            sb.Append(m_data);
            sb.Append("]");
            sb.Append(");");
          }
          break;
        case DataSource.StoredWithLocalIndex:
          if (m_includeTerminator)
          {
            sb.Append("writeln(");
            sb.Append(m_portNumber);
            sb.Append(",");
            sb.Append("storedstrings[i1]);");
          }
          else
          {
            sb.Append("write(");
            sb.Append(m_portNumber);
            sb.Append(",");
            sb.Append("storedstrings[i1]);");
          }
          break;
      }

      sb.Append("\r\n");
      // Unlike the decision nodes there is no else branch: the next node's text follows directly,
      // and nothing is written for it when TrueNode is null.
      if (TrueNode != null)
      {
        sb.Append(((CommandNode)TrueNode).Emit());
      }
      sb.Append("\r\n");

      return sb.ToString();

    }

    #endregion

    #region Properties

    [Browsable(false)]
    public override String CommandName
    {
      get { 
        return Properties.Resources.SerialIOWriteSerial;
      }
    }

    [DefaultValue(1)]
    [LocalizedDescription("WriteSerialCommandNode_PortNumber")]
    public int PortNumber
    {
      get
      {
        return m_portNumber; 
      }
      set
      {
        if (value < 0)
        {
          throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_InvalidPortNumber, 4));
        }

        if (value > 4)
        {
          throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_InvalidPortNumber, 4));
        }

        m_portNumber = value;
        SetDirty();
      }
    }

    [DefaultValue(DataSource.Static)]
    [LocalizedDescription("WriteSerialCommandNode_DataSource")]
    public DataSource DataSource
    {
      get 
      { 
        return m_dataSource; 
      }
      set
      {
        // Runs only on entry into StoredWithStaticIndex, not when that mode is set again or left,
        // so the data string is untouched in those cases.
        if (m_dataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
        {
          // Coming into StoredWithStaticIndex, ensure that current value is already a number between 1 and 1000.
          int val;
          if (Int32.TryParse(m_data, out val))
          {
            // Values from 1 up to one less than Generator.NUMBER_OF_STRINGS are kept; for example
            // "0", "abc" or an empty string all become "1".
            if (val <= 0 || val >= Generator.NUMBER_OF_STRINGS)
            {
              // Bad value, just use 1.
              m_data = "1";
            }
          }
          else
          {
            // Not a number, just use 1.
            m_data = "1";
          }
        }

        m_dataSource = value;
        SetDirty();
      }
    }

    [DefaultValue("")]
    [LocalizedDescription("WriteSerialCommandNode_Data")]
    public String Data
    {
      get
      {
        return m_data;
      }
      set
      {
        // In StoredWithStaticIndex mode the value must parse as an Int32 from 1 up to
        // Generator.NUMBER_OF_STRINGS. It is stored in invariant form, so "007" is saved as "7". A
        // non-number throws ArgumentException and an out-of-range number
        // ArgumentOutOfRangeException; in both cases the old value stays.
        if (m_dataSource == DataSource.StoredWithStaticIndex)
        {
          int val;
          if (Int32.TryParse(value, out val))
          {
            // Valid number, but needs to be between 1 and 1000.
            if (val <= 0)
            {
              throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
            }
            if (val > Generator.NUMBER_OF_STRINGS)
            {
              throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_STRINGS));
            }
            m_data = val.ToString(System.Globalization.CultureInfo.InvariantCulture);
            SetDirty();
            return;
          }

          throw new ArgumentException(Properties.Resources.PropertyError_InvalidValueDataSourceStatic);
        }

        // Other modes store the value unchecked.
        m_data = value;
        SetDirty();
      }
    }

    [DefaultValue(true)]
    [LocalizedDescription("WriteSerialCommandNode_IncludeTerminator")]
    public bool IncludeTerminator
    {
      get { return m_includeTerminator; }
      set
      {
        m_includeTerminator = value;
        SetDirty();
      }
    }

    [Browsable(false)]
    public override String ExtendedDescription
    {
      get { return Properties.Resources.SerialIOWriteSerialExtendedDescription; }
    }

    #endregion
  }
}
