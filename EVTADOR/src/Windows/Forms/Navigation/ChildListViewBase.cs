/*
 * Navigation view with a single-column, header-less list on the left, a splitter and a scrolling
 * data panel. Dragging the splitter resizes the column to fit the list.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Navigation{
  public class ChildListViewBase : ChildViewBase{
    protected System.Windows.Forms.ListView itemsList;
    protected System.Windows.Forms.ColumnHeader columnHeader;
    protected System.Windows.Forms.Splitter splitter;
    protected EVTADOR.Windows.Forms.ThemedPanel panelData;
    private System.ComponentModel.IContainer components = null;

    public ChildListViewBase(){
      InitializeComponent();
    }
    #region Component Designer generated code
    
    private void InitializeComponent() {
			this.itemsList = new System.Windows.Forms.ListView();
			this.columnHeader = new System.Windows.Forms.ColumnHeader();
			this.splitter = new System.Windows.Forms.Splitter();
			this.panelData = new EVTADOR.Windows.Forms.ThemedPanel();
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
			this.itemsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader});
			this.itemsList.Dock = System.Windows.Forms.DockStyle.Left;
			this.itemsList.FullRowSelect = true;
			this.itemsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.itemsList.HideSelection = false;
			this.itemsList.Location = new System.Drawing.Point(4, 4);
			this.itemsList.MultiSelect = false;
			this.itemsList.Name = "itemsList";
			this.itemsList.Size = new System.Drawing.Size(132, 452);
			this.itemsList.TabIndex = 1;
			this.itemsList.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader
			// 
			this.columnHeader.Width = 120;
			// 
			// splitter
			// 
			this.splitter.Location = new System.Drawing.Point(136, 4);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(6, 452);
			this.splitter.TabIndex = 2;
			this.splitter.TabStop = false;
			this.splitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter_SplitterMoved);
			// 
			// panelData
			// 
			this.panelData.AutoScroll = true;
			this.panelData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelData.Location = new System.Drawing.Point(142, 4);
			this.panelData.Name = "panelData";
			this.panelData.Size = new System.Drawing.Size(478, 452);
			this.panelData.TabIndex = 3;
			// 
			// ChildListViewBase
			// 
			this.Name = "ChildListViewBase";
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

    #region Methods
    /// <summary>
    /// The lone column is kept 30 pixels narrower than the list, so a 132-pixel list gives a
    /// 102-pixel column. Any exception thrown here is discarded.
    /// </summary>
    protected virtual void AdjustListColumnWidth(){
      try{
        columnHeader.Width = itemsList.Width - 30;
      }catch{}
    }
    #endregion

    #region Event Handlers
		/// <summary>
		/// Runs after the splitter is dragged, when itemsList already has its new width.
		/// </summary>
		private void splitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e) {
			AdjustListColumnWidth();
		}
		#endregion
	}
}
