/*
 * Navigation view with a checked list on the left of the workspace, a draggable splitter beside it
 * and a scrolling data panel filling the rest.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Navigation{
  public class ChildCheckedListBoxBase : ChildViewBase{
    protected System.Windows.Forms.CheckedListBox itemsList;
    protected EVTADOR.Windows.Forms.ThemedPanel panelData;
    protected System.Windows.Forms.Splitter splitter;
    private System.ComponentModel.IContainer components = null;

    public ChildCheckedListBoxBase(){
      InitializeComponent();
    }
    #region Component Designer generated code
    
    /// <summary>
    /// Docking runs from the last-added control. The list therefore docks left first, the splitter
    /// takes its default left dock beside it, and panelData fills what remains.
    /// </summary>
    private void InitializeComponent() {
			this.itemsList = new System.Windows.Forms.CheckedListBox();
			this.panelData = new EVTADOR.Windows.Forms.ThemedPanel();
			this.splitter = new System.Windows.Forms.Splitter();
			this.panelWorkspace.SuspendLayout();
			// 
			// childTitle
			// 
			this.childTitle.Name = "childTitle";
			this.childTitle.Size = new System.Drawing.Size(624, 32);
			// 
			// panelWorkspace
			// 
			this.panelWorkspace.Controls.Add(this.panelData);
			this.panelWorkspace.Controls.Add(this.splitter);
			this.panelWorkspace.Controls.Add(this.itemsList);
			this.panelWorkspace.DockPadding.All = 4;
			this.panelWorkspace.Location = new System.Drawing.Point(0, 36);
			this.panelWorkspace.Name = "panelWorkspace";
			this.panelWorkspace.Size = new System.Drawing.Size(624, 460);
			// 
			// itemsList
			// 
			this.itemsList.CheckOnClick = true;
			this.itemsList.Dock = System.Windows.Forms.DockStyle.Left;
			this.itemsList.IntegralHeight = false;
			this.itemsList.Location = new System.Drawing.Point(4, 4);
			this.itemsList.Name = "itemsList";
			this.itemsList.Size = new System.Drawing.Size(124, 452);
			this.itemsList.TabIndex = 0;
			// 
			// panelData
			// 
			this.panelData.AutoScroll = true;
			this.panelData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelData.Location = new System.Drawing.Point(134, 4);
			this.panelData.Name = "panelData";
			this.panelData.Size = new System.Drawing.Size(486, 452);
			this.panelData.TabIndex = 7;
			// 
			// splitter
			// 
			this.splitter.Location = new System.Drawing.Point(128, 4);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(6, 452);
			this.splitter.TabIndex = 6;
			this.splitter.TabStop = false;
			// 
			// ChildCheckedListBoxBase
			// 
			this.Name = "ChildCheckedListBoxBase";
			this.panelWorkspace.ResumeLayout(false);
		}
		#endregion
    protected override void Dispose(bool disposing){
      if( disposing ){
        if(components != null){
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
	}
}
