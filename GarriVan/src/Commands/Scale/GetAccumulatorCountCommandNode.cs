/*
 * Represents a get-accumulator-count step as a decision node for scale 1 to 3, persisted under the
 * key "m_scaleNumber" and emitted as an if/else script block. The generated call passes the scale
 * number and the i1 variable and is compared with SysOK. Each branch emits its child node or, when
 * the child is absent, return;.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Scale
{
  [Serializable]
  public class GetAccumulatorCountCommandNode : DecisionCommandNode, ISerializable
  {
    #region Member Variables

    int m_scaleNumber;

    #endregion

    #region Constructors

    public GetAccumulatorCountCommandNode(CommandNode parent) : base(null, parent)
    {
      LoadDefaults();
    }

    // For loading.
    protected GetAccumulatorCountCommandNode(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      try
      {
        // Any failure reading the key, such as a stream saved without it, leaves the node on scale
        // 1.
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

    /// <summary>
    /// LinkDemand checks only the immediate caller for the SerializationFormatter permission.
    /// </summary>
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
      // Builds a new parentless node and gives it the scale number and comments through the
      // property setters, which revalidate the range; child branches are not copied.
      var ret = new GetAccumulatorCountCommandNode(null) 
      {
        ScaleNumber = ScaleNumber, 
        Comments = Comments
      };
      return ret;
    }

    public override String Emit()
    {
      var sb = new StringBuilder();
      // For scale 3 the first line is if GetAccumCount(3,i1) = SysOK then. The invariant culture
      // keeps the number free of culture-specific formatting.
      sb.Append("if GetAccumCount(");
      sb.Append(m_scaleNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
      sb.Append(",i1) = SysOK then\r\n");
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
        return Properties.Resources.ScalesGetAccumulatorCount;
      }
    }

    [DefaultValue(1)]
    [LocalizedDescription("GetAccumulatorCountCommandNode_ScaleNumber")]
    public int ScaleNumber
    {
      get { return m_scaleNumber; }
      set
      {
        // Only 1, 2 and 3 pass these two checks; anything else throws ArgumentOutOfRangeException
        // and leaves the stored value as it was.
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
      get { return Properties.Resources.ScalesGetAccumulatorCountExtendedDescription; }
    }

    #endregion
  }
}
