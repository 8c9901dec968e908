using System.Runtime.Serialization;
using System.Windows.Forms;
using GarriVan.Properties;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Resources=GarriVan.Properties.Resources;


namespace GarriVan.UI
{
  /// <summary>
  /// A node within the treeview.
  /// 
  /// Inherits from the UltraTreeNode.
  /// </summary>
  public class MethodTreeNode : UltraTreeNode
  {
    // The type of iRite Method.
    private IRiteMethod.MethodType m_methodType;

    /// <summary>
    /// Constructor. Creates a blank node.
    /// </summary>
    public MethodTreeNode()
    {
    }

    /// <summary>
    /// Constructor. Creates a blank node with a given key.
    /// </summary>
    /// <param name="key">The key for this node.</param>
    public MethodTreeNode(string key)
      : base(key)
    {
    }

    /// <summary>
    /// Constructor. Creates a named node with a given key.
    /// </summary>
    /// <param name="key">The key for this node.</param>
    /// <param name="text">The text for this node.</param>
    public MethodTreeNode(string key, string text)
      : base(key, text)
    {
    }

    /// <summary>
    /// Deserialization constructor. The "m_methodType" key must match the one written in
    /// GetObjectData, or saved nodes fail to load.
    /// </summary>
    protected MethodTreeNode(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      m_methodType = (IRiteMethod.MethodType)info.GetValue("m_methodType", typeof(IRiteMethod.MethodType));
    }

    protected override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // The method type is stored under its own key alongside the base node data. Renaming the key
      // breaks reading of previously serialized nodes.
      info.AddValue("m_methodType", m_methodType);
      base.GetObjectData(info, context);
    }

    #region Properties

    /// <summary>
    /// Gets / sets the type of method this node represents.
    /// </summary>
    public IRiteMethod.MethodType MethodType
    {
      get { return m_methodType; }
      set { m_methodType = value; }
    }

    #endregion
  }
}
