/*
 * Dialog that collects a user name and a password typed twice. Save sets DialogResult to OK only
 * when validation passes, which ends a modal display. Cancel sets Cancel and closes through the
 * base hook. Callers read UserName and Password after an OK result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Security{
  public class XMLAddUserForm : EVTADOR.Windows.Forms.DialogBase{
    private EVTADOR.Windows.Forms.ThemedButton saveButton;
    private System.Windows.Forms.TextBox userName;
    private EVTADOR.Windows.Forms.ThemedLabel themedLabel1;
    private System.Windows.Forms.TextBox confirmPassword;
    private EVTADOR.Windows.Forms.ThemedLabel themedLabel2;
    private System.Windows.Forms.TextBox newPassword;
    private EVTADOR.Windows.Forms.ThemedLabel themedLabel3;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.ComponentModel.Container components = null;

    public XMLAddUserForm(){
      InitializeComponent();
    }
    private void InitializeComponent() {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(XMLAddUserForm));
      this.saveButton = new EVTADOR.Windows.Forms.ThemedButton();
      this.userName = new System.Windows.Forms.TextBox();
      this.themedLabel1 = new EVTADOR.Windows.Forms.ThemedLabel();
      this.confirmPassword = new System.Windows.Forms.TextBox();
      this.themedLabel2 = new EVTADOR.Windows.Forms.ThemedLabel();
      this.newPassword = new System.Windows.Forms.TextBox();
      this.themedLabel3 = new EVTADOR.Windows.Forms.ThemedLabel();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.SuspendLayout();
      // 
      // closeButton
      // 
      this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.closeButton.Location = new System.Drawing.Point(256, 48);
      this.closeButton.Name = "closeButton";
      this.closeButton.Size = new System.Drawing.Size(88, 34);
      this.closeButton.TabIndex = 7;
      this.closeButton.Text = "Cancel";
      // 
      // saveButton
      // 
      this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.saveButton.Location = new System.Drawing.Point(256, 8);
      this.saveButton.Name = "saveButton";
      this.saveButton.Size = new System.Drawing.Size(88, 34);
      this.saveButton.TabIndex = 6;
      this.saveButton.Text = "Save";
      this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
      // 
      // userName
      // 
      this.userName.Location = new System.Drawing.Point(56, 32);
      this.userName.Name = "userName";
      this.userName.Size = new System.Drawing.Size(168, 21);
      this.userName.TabIndex = 1;
      this.userName.Text = "";
      // 
      // themedLabel1
      // 
      this.themedLabel1.BackColor = System.Drawing.Color.Transparent;
      this.themedLabel1.Location = new System.Drawing.Point(56, 16);
      this.themedLabel1.Name = "themedLabel1";
      this.themedLabel1.Size = new System.Drawing.Size(136, 16);
      this.themedLabel1.TabIndex = 0;
      this.themedLabel1.Text = "User Name";
      // 
      // confirmPassword
      // 
      this.confirmPassword.Location = new System.Drawing.Point(56, 144);
      this.confirmPassword.Name = "confirmPassword";
      this.confirmPassword.PasswordChar = '*';
      this.confirmPassword.Size = new System.Drawing.Size(168, 21);
      this.confirmPassword.TabIndex = 5;
      this.confirmPassword.Text = "";
      // 
      // themedLabel2
      // 
      this.themedLabel2.BackColor = System.Drawing.Color.Transparent;
      this.themedLabel2.Location = new System.Drawing.Point(56, 128);
      this.themedLabel2.Name = "themedLabel2";
      this.themedLabel2.Size = new System.Drawing.Size(152, 16);
      this.themedLabel2.TabIndex = 4;
      this.themedLabel2.Text = "Confirm Password";
      // 
      // newPassword
      // 
      this.newPassword.Location = new System.Drawing.Point(56, 88);
      this.newPassword.Name = "newPassword";
      this.newPassword.PasswordChar = '*';
      this.newPassword.Size = new System.Drawing.Size(168, 21);
      this.newPassword.TabIndex = 3;
      this.newPassword.Text = "";
      // 
      // themedLabel3
      // 
      this.themedLabel3.BackColor = System.Drawing.Color.Transparent;
      this.themedLabel3.Location = new System.Drawing.Point(56, 72);
      this.themedLabel3.Name = "themedLabel3";
      this.themedLabel3.Size = new System.Drawing.Size(136, 16);
      this.themedLabel3.TabIndex = 2;
      this.themedLabel3.Text = "New Password";
      // 
      // pictureBox1
      // 
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(16, 16);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(24, 24);
      this.pictureBox1.TabIndex = 8;
      this.pictureBox1.TabStop = false;
      // 
      // XMLAddUserForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.ClientSize = new System.Drawing.Size(354, 184);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.confirmPassword);
      this.Controls.Add(this.themedLabel2);
      this.Controls.Add(this.newPassword);
      this.Controls.Add(this.themedLabel3);
      this.Controls.Add(this.userName);
      this.Controls.Add(this.themedLabel1);
      this.Controls.Add(this.saveButton);
      this.Name = "XMLAddUserForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Add User";
      this.Controls.SetChildIndex(this.saveButton, 0);
      this.Controls.SetChildIndex(this.closeButton, 0);
      this.Controls.SetChildIndex(this.themedLabel1, 0);
      this.Controls.SetChildIndex(this.userName, 0);
      this.Controls.SetChildIndex(this.themedLabel3, 0);
      this.Controls.SetChildIndex(this.newPassword, 0);
      this.Controls.SetChildIndex(this.themedLabel2, 0);
      this.Controls.SetChildIndex(this.confirmPassword, 0);
      this.Controls.SetChildIndex(this.pictureBox1, 0);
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
    /// Setting Cancel before closing lets a caller of ShowDialog tell this apart from a save.
    /// </summary>
    protected override void OnCloseButtonClick(){
      this.DialogResult = DialogResult.Cancel;
      base.OnCloseButtonClick ();
    }

    /// <summary>
    /// Rejects a blank or whitespace-only name. It then compares the passwords case-sensitively
    /// under the installed UI culture, so two empty passwords match and pass.
    /// </summary>
    private bool ValidateData(){
      if ( userName.Text.Trim().Length == 0 ){
        MessageBox.Show(this, "Enter a user name.", "Invalid Entry", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
      }
      if ( string.Compare(newPassword.Text, confirmPassword.Text, false, System.Globalization.CultureInfo.InstalledUICulture) != 0 ){
        MessageBox.Show(this, "The passwords do no match. Verify that you have entered the desired password.", 
                        "Invalid Entry", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
      }
      return true;
    }
    /// <summary>
    /// On failure DialogResult stays unchanged, so the dialog remains open for correction.
    /// </summary>
    private void saveButton_Click(object sender, System.EventArgs e){
      if ( ValidateData() ){
        this.DialogResult = DialogResult.OK;
      }
    }
    /// <summary>
    /// Trimmed, matching the check in ValidateData.
    /// </summary>
    public string UserName{
      get{ return userName.Text.Trim(); }
    }
    public string Password{
      get{ return newPassword.Text; }
    }
  }
}
