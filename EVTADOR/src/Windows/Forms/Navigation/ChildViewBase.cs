/*
 * User control that the navigation views build on. It has a title label docked at the top, a
 * scrolling workspace panel filling the rest, and an error provider bound to this control for
 * subclasses to use.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Navigation{
  public class ChildViewBase : System.Windows.Forms.UserControl{
    protected EVTADOR.Windows.Forms.TileLabel childTitle;
    protected System.Windows.Forms.Panel panelWorkspace;
    protected System.Windows.Forms.ErrorProvider errorProvider;
    private System.ComponentModel.Container components = null;

    public ChildViewBase(){
      InitializeComponent();
    }
    
    protected override void Dispose( bool disposing ){
      if( disposing ){
        if(components != null){
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #region Component Designer generated code
    
    private void InitializeComponent(){
      this.childTitle = new EVTADOR.Windows.Forms.TileLabel();
      this.panelWorkspace = new System.Windows.Forms.Panel();
      this.errorProvider = new System.Windows.Forms.ErrorProvider();
      this.SuspendLayout();
      // 
      // childTitle
      // 
      this.childTitle.BackColor = System.Drawing.SystemColors.ControlDark;
      this.childTitle.BorderColor = System.Drawing.SystemColors.ActiveBorder;
      this.childTitle.Dock = System.Windows.Forms.DockStyle.Top;
      this.childTitle.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.childTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
      this.childTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.childTitle.LeftColor = System.Drawing.SystemColors.ActiveCaption;
      this.childTitle.Location = new System.Drawing.Point(0, 0);
      this.childTitle.Name = "childTitle";
      this.childTitle.RightColor = System.Drawing.SystemColors.ActiveBorder;
      this.childTitle.Size = new System.Drawing.Size(624, 32);
      this.childTitle.TabIndex = 0;
      this.childTitle.Text = "Title";
      this.childTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panelWorkspace
      // 
      this.panelWorkspace.AutoScroll = true;
      this.panelWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelWorkspace.Location = new System.Drawing.Point(0, 32);
      this.panelWorkspace.Name = "panelWorkspace";
      this.panelWorkspace.Size = new System.Drawing.Size(624, 464);
      this.panelWorkspace.TabIndex = 1;
      // 
      // errorProvider
      // 
      this.errorProvider.ContainerControl = this;
      // 
      // ChildViewBase
      // 
      this.Controls.Add(this.panelWorkspace);
      this.Controls.Add(this.childTitle);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.Name = "ChildViewBase";
      this.Size = new System.Drawing.Size(624, 496);
      this.ResumeLayout(false);
    }
    #endregion
    /// <summary>
    /// Refreshes the parent's parent when there is one, so the view's container and its
    /// surroundings repaint. Otherwise only the direct parent is refreshed.
    /// </summary>
    protected void GrandparentRefresh(){
      if ( this.Parent.Parent != null ){
        this.Parent.Parent.Refresh ();
      }else{
        this.Parent.Refresh ();
      }
    }
  }
}
