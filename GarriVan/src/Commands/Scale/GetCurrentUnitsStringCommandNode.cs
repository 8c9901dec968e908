/*
 * Represents a get-units-string step as a decision node for scale 1 to 3, stored under
 * "m_scaleNumber" by custom serialization. Emit writes an if/else script block that calls
 * GetCurrentUnitsString with the scale and the s1 variable. Unlike the accumulator nodes, it
 * compares the result with 1 rather than SysOK. Each branch holds its child's emitted text or
 * return;.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Scale
{
  [Serializable]
  public class GetCurrentUnitsStringCommandNode : DecisionCommandNode, ISerializable
  {
    #region Member Variables

    int m_scaleNumber;

    #endregion

    #region Constructors

    public GetCurrentUnitsStringCommandNode(CommandNode parent) : base(null, parent)
    {
      LoadDefaults();
    }

    // For loading.
    protected GetCurrentUnitsStringCommandNode(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      try
      {
        // A missing or unreadable value falls back to scale 1 through LoadDefaults.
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
      info.AddValue("m_scaleNumber", m_scaleNumber);
      base.GetObjectData(info, context);
    }

    #endregion

    #region From DesignTimeElement

    public override object Clone()
    {
      // The parent argument is null, so the copy starts unattached; scale and comments are copied
      // through their setters.
      var ret = new GetCurrentUnitsStringCommandNode(null) 
      {
        ScaleNumber = ScaleNumber, 
        Comments = Comments
      };
      return ret;
    }

    public override String Emit()
    {
      var sb = new StringBuilder();

      // For scale 1 the test line reads if GetCurrentUnitsString(1,s1) = 1 then.
      sb.Append("if GetCurrentUnitsString(");
      sb.Append(m_scaleNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
      sb.Append(",s1) = 1 then\r\n");
      if (TrueNode != null)
      {
        // Child output is nested without indentation, so the block text depends entirely on what
        // the child's Emit returns.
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
        return Properties.Resources.ScalesGetUnitsString;
      }
    }

    [DefaultValue(1)]
    [LocalizedDescription("GetCurrentUnitsStringCommandNode_ScaleNumber")]
    public int ScaleNumber
    {
      get { return m_scaleNumber; }
      set
      {
        // Rejects 0 and below and anything above 3, so a scale set through this property always
        // emits an argument between 1 and 3.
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
      get { return Properties.Resources.ScalesGetUnitsStringExtendedDescription; }
    }

    #endregion
  }
}
