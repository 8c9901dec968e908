/*
 * Represents a clear-accumulator step as a decision node that holds a scale number from 1 to 3. It
 * saves and restores that number through custom serialization and writes it out as an if/else
 * script block. Emit tests the call against SysOK and recursively emits the true and false
 * children, writing return; for a missing branch.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Scale
{
  [Serializable]
  public class ClearAccumulatorCommandNode : DecisionCommandNode, ISerializable
  {
    #region Member Variables

    int m_scaleNumber;

    #endregion

    #region Constructors

    public ClearAccumulatorCommandNode(CommandNode parent) : base(null, parent)
    {
      LoadDefaults();
    }

    // For loading.
    protected ClearAccumulatorCommandNode(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // If the key is missing or unreadable, the catch falls back to scale 1. The loaded value
      // goes straight to the field, so the ScaleNumber range check is not applied.
      try
      {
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
      // The key must match the one read in the loading constructor.
      info.AddValue("m_scaleNumber", m_scaleNumber);
      base.GetObjectData(info, context);
    }

    #endregion

    #region From DesignTimeElement

    public override object Clone()
    {
      // Copies only the scale number and comments, through the properties; the true and false
      // nodes are not set on the copy.
      return new ClearAccumulatorCommandNode(null) { ScaleNumber = ScaleNumber, Comments = Comments };
    }

    public override String Emit()
    {
      var sb = new StringBuilder();

      // For scale 2 with no children this yields if ClearAccum(2) = SysOK then, return;, else,
      // return;, end if; and a blank line, each ending in CR LF.
      sb.Append("if ClearAccum(");
      sb.Append(m_scaleNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
      sb.Append(") = SysOK then\r\n");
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
        return Properties.Resources.ScalesClearAccumulator;
      }
    }

    [DefaultValue(1)]
    [LocalizedDescription("ClearAccumulatorCommandNode_ScaleNumber")]
    public int ScaleNumber
    {
      get { return m_scaleNumber; }
      set
      {
        // The accepted range is 1 to 3; 0 or 4 throws before the field changes or SetDirty runs.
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
      get { return Properties.Resources.ScalesClearAccumulatorExtendedDescription; }
    }
    #endregion
  }
}
