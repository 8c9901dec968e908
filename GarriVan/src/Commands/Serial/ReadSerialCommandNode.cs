/*
 * Represents a serial read step as a decision node holding a port number, persisted under the key
 * "m_portNumber". Emit writes an if/else script block that calls ReadSerial with the port and the
 * s1 variable and tests for 1. The true and false children's emitted text is nested in the
 * branches, with return; where a child is missing.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Serial
{
  [Serializable]
  public class ReadSerialCommandNode : DecisionCommandNode, ISerializable
  {
    #region Member Variables

    int   m_portNumber;

    #endregion

    #region Constructors

    public ReadSerialCommandNode(CommandNode parent) : base(null, parent)
    {
      LoadDefaults();
    }

    // For loading.
    protected ReadSerialCommandNode(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      try
      {
        // If the key cannot be read, the port falls back to 1. The value is assigned directly,
        // bypassing the 0 to 4 check in PortNumber.
        m_portNumber = info.GetInt32("m_portNumber");
      }
      catch (Exception)
      {
        LoadDefaults();
      }

    }

    void LoadDefaults()
    {
      m_portNumber           = 1;
    }

    #endregion

    #region Functions

    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags =
      System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("m_portNumber", m_portNumber);
      base.GetObjectData(info, context);
    }

    #endregion

    #region From DesignTimeElement

    public override object Clone()
    {
      // Copies the port number and comments through the setters, so the copy's port is checked
      // against 0 to 4 again.
      var ret = new ReadSerialCommandNode(null)
      {
        PortNumber = PortNumber, 
        Comments = Comments
      };
      return ret;
    }

    public override String Emit()
    {
      var sb = new StringBuilder();
      // For port 2 the first line is if ReadSerial(2,s1) = 1 then.
      sb.Append("if ReadSerial(");
      sb.Append(m_portNumber);
      sb.Append(",s1");
      sb.Append(") = 1 then\r\n");
      if (TrueNode != null)
      {
        sb.Append(((CommandNode)TrueNode).Emit());
      }
      else
      {
        sb.Append("return;\r\n");
      }
      sb.Append("else\r\n");
      if (FalseNode != null)
      {
        sb.Append(((CommandNode)FalseNode).Emit());
      }
      else
      {
        sb.Append("return;\r\n");
      }
      sb.Append("end if;\r\n");
      sb.Append("\r\n");

      return sb.ToString();

    }

    #endregion

    #region Properties

    [Browsable(false)]
    public override String CommandName
    {
      get { 
        return Properties.Resources.SerialIOReadSerial;
      }
    }

    [DefaultValue(1)]
    [LocalizedDescription("ReadSerialCommandNode_PortNumber")]
    public int PortNumber
    {
      get { return m_portNumber; }
      set
      {
        // The accepted range is 0 to 4 inclusive; both out-of-range cases format the same message
        // with the upper limit 4.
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

    [Browsable(false)]
    public override String ExtendedDescription
    {
      get { return Properties.Resources.SerialIOReadSerialExtendedDescription; }
    }

    #endregion
  }
}
