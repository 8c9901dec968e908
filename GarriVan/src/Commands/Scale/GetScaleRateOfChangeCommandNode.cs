/*
 * Represents a rate-of-change query as a decision node for scale 1 to 3, saved and restored
 * through custom serialization. Emit produces an if/else script block that calls
 * GetScaleRateOfChange with the scale and the r1 variable and tests the result against 1. Each
 * branch holds its child's output or a return; statement.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Scale
{
  [Serializable]
  public class GetScaleRateOfChangeCommandNode : DecisionCommandNode, ISerializable
  {
    #region Member Variables

    int m_scaleNumber;

    #endregion

    #region Constructors

    public GetScaleRateOfChangeCommandNode(CommandNode parent)
      : base(null, parent)
    {
      LoadDefaults();
    }

    // For loading.
    protected GetScaleRateOfChangeCommandNode(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      try
      {
        // On any read failure the node keeps the default scale 1 instead of failing the load.
        m_scaleNumber = info.GetInt32("m_scaleNumber");
      }
      catch (Exception)
      {
        LoadDefaults();
      }
    }

    void LoadDefaults()
    {
      m_scaleNumber = 1;
    }

    #endregion

    #region Functions

    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags =
      System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Saves this node's field first, then lets the base class add its own values.
      info.AddValue("m_scaleNumber", m_scaleNumber);
      base.GetObjectData(info, context);
    }

    #endregion

    #region From DesignTimeElement

    public override object Clone()
    {
      // The copy gets only the scale number and comments; its true and false nodes are not
      // assigned here.
      var ret = new GetScaleRateOfChangeCommandNode(null) 
      {
        ScaleNumber = ScaleNumber,
        Comments = Comments
      };
      return ret;
    }

    public override String Emit()
    {
      var sb = new StringBuilder();

      // For scale 3 with only a true child, the block is the test line, the child's text, else,
      // return;, end if; and a trailing blank line.
      sb.Append("if GetScaleRateOfChange(");
      sb.Append(m_scaleNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
      sb.Append(",r1) = 1 then\r\n");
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
        return Properties.Resources.ScaleGetRateOfChange;
      }
    }

    [DefaultValue(1)]
    [LocalizedDescription("GetScaleValueCommandNode_ScaleNumber")]
    public int ScaleNumber
    {
      get { return m_scaleNumber; }
      set
      {
        // Values 1 to 3 are stored; any other value throws and the previous scale is kept.
        if (value <= 0)
        {
          throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ScaleNumberLow);
        }
        if (value > 3)
        {
          throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ScaleNumberHigh);
        }

        m_scaleNumber = value;
        SetDirty();
      }
    }

    [Browsable(false)]
    public override String ExtendedDescription
    {
      get { return Properties.Resources.ScaleGetRateOfChangeExtendedDescription; }
    }
    #endregion
  }
}
