/*
 * Represents a get-accumulator-value step as a decision node holding a scale number from 1 to 3
 * and a ScaleUnits choice, both persisted by custom serialization. Emit turns the units into a
 * name with GetUnitsStringFromScaleUnits and writes an if/else block that calls GetAccum with the
 * scale, the unit name and the r1 variable. The result is compared with SysOK, and the true and
 * false child nodes are nested in the branches, or return; where a child is absent.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Scale
{
  [Serializable]
  public class GetAccumulatorValueCommandNode : DecisionCommandNode, ISerializable
  {
    #region Member Variables

    int         m_scaleNumber;
    ScaleUnits  m_units;

    #endregion

    #region Constructors

    public GetAccumulatorValueCommandNode(CommandNode parent) : base(null, parent)
    {
      LoadDefaults();
    }

    // For loading.
    protected GetAccumulatorValueCommandNode(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // Both values are read in one try, so if m_units is missing the catch also resets a
      // successfully read scale number back to 1.
      try
      {
        m_scaleNumber = info.GetInt32("m_scaleNumber");
        m_units = (ScaleUnits)info.GetValue("m_units", typeof(ScaleUnits));
      }
      catch (Exception)
      {
        LoadDefaults();
      }
    }

    void LoadDefaults()
    {
      m_scaleNumber = 1;
      m_units = ScaleUnits.Primary;
    }

    /// <summary>
    /// Only Secondary and Tertiary have their own names; Primary and any other value, including an
    /// undefined numeric cast, map to "Primary".
    /// </summary>
    static string GetUnitsStringFromScaleUnits(ScaleUnits scaleUnits)
    {
      switch (scaleUnits)
      {
        case ScaleUnits.Secondary:
          return "Secondary";

        case ScaleUnits.Tertiary:
          return "Tertiary";

        default:
          return "Primary";
      }
    }

    #endregion

    #region Functions

    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags =
      System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("m_scaleNumber", m_scaleNumber);
      // The enum is stored as an object under "m_units" and read back with GetValue and a cast in
      // the loading constructor.
      info.AddValue("m_units", m_units);
      base.GetObjectData(info, context);
    }

    #endregion

    #region From DesignTimeElement

    public override object Clone()
    {
      var ret = new GetAccumulatorValueCommandNode(null)
      {
        ScaleNumber = ScaleNumber,
        Units = Units,
        Comments = Comments
      };
      return ret;
    }

    public override String Emit()
    {
      var sb = new StringBuilder();

      // For example, scale 1 with Tertiary units gives if GetAccum(1,Tertiary,r1) = SysOK then.
      sb.Append("if GetAccum(");
      sb.Append(m_scaleNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
      sb.Append(",");
      sb.Append(GetUnitsStringFromScaleUnits(m_units));
      sb.Append(",r1) = SysOK then\r\n");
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
        return Properties.Resources.ScalesGetAccumulatorValue;
      }
    }

    [DefaultValue(1)]
    [LocalizedDescription("GetAccumulatorValueCommandNode_ScaleNumber")]
    public int ScaleNumber
    {
      get { return m_scaleNumber; }
      set
      {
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

    [DefaultValue(ScaleUnits.Primary)]
    [LocalizedDescription("GetAccumulatorValueCommandNode_Units")]
    public ScaleUnits Units
    {
      get { return m_units; }
      // Any ScaleUnits value is accepted without checks; the default case in
      // GetUnitsStringFromScaleUnits covers values without a named case.
      set
      {
        m_units = value;
        SetDirty();
      }
    }

    [Browsable(false)]
    public override String ExtendedDescription
    {
      get { return Properties.Resources.ScalesGetAccumulatorValueExtendedDescription; }
    }

    #endregion
  }
}
