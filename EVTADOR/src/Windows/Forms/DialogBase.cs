/*
 * Base window for the fixed-size dialogs. It creates one close button and paints a diagonal
 * gradient background. The button's click goes through a virtual hook, so a subclass can set a
 * result before the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace EVTADOR.Windows.Forms{
  public class DialogBase : Form{
    protected ThemedButton closeButton;
    private System.ComponentModel.Container components = null;

    protected DialogBase(){
      InitializeComponent();
    }
    
    private void InitializeComponent() {
      this.closeButton = new ThemedButton();
      this.SuspendLayout();
      // 
      // closeButton
      // 
      this.closeButton.Location = new System.Drawing.Point(224, 232);
      this.closeButton.Name = "closeButton";
      this.closeButton.Size = new System.Drawing.Size(88, 32);
      this.closeButton.TabIndex = 0;
      this.closeButton.Text = "Close";
      this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
      // 
      // DialogBase
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.ClientSize = new System.Drawing.Size(330, 280);
      this.ControlBox = false;
      this.Controls.Add(this.closeButton);
      this.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DialogBase";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "DialogBase";
      this.ResumeLayout(false);
    }
    protected override void Dispose(bool disposing){
      if( disposing ){
        if(components != null){
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// Painting after the base fill lets the gradient cover the whole client area. Child controls
    /// then paint on top of it.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e){
      base.OnPaint(e);
      using(LinearGradientBrush brdr = new LinearGradientBrush(ClientRectangle,
                                                               SystemColors.ControlLight,
                                                               SystemColors.Control,
                                                               LinearGradientMode.ForwardDiagonal)){
        e.Graphics.FillRectangle(brdr, ClientRectangle);
      }
    }
    /// <summary>
    /// Subclasses override this to act before the close. Calling the base version then closes the
    /// form.
    /// </summary>
    protected virtual void OnCloseButtonClick(){
      this.Close();
    }
    private void closeButton_Click(object sender, EventArgs e){
      OnCloseButtonClick();
    }
  }
}
