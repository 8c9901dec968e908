/*
 * A fixed-size dialog asks which branch to keep when replacing a node that has a true path and a
 * false path. Each of the four buttons stores one ReplaceNodeMethod value and then sets
 * DialogResult to OK, which ends a ShowDialog call. The caller reads the ReplaceNodeMethod
 * property afterwards. The bool constructor chains to the default constructor, so the controls
 * exist before it enables or disables the "Both Paths" button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EVTADOR.Windows.Forms;

namespace GarriVan.UI
{
	/// <summary>
	/// Displays a dialog box to get the user's method of replacing a component at canvas level
	/// in the Analysis Workflow.
	/// </summary>
	public class ReplaceKeepPathDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Gets the method by which the user has chosen to replace the node.
		/// </summary>
		public GarriVan.DataStructures.ReplaceNodeMethod ReplaceNodeMethod
		{
			// This value means something only when the dialog returned OK. If the user closes the
			// window any other way, no button handler runs and the field keeps the enum's default
			// value.
			get {return m_replaceNodeMethod;}
		}

		/// <summary>
		/// Stores the way the user has chosen to replace the node.
		/// </summary>
		private GarriVan.DataStructures.ReplaceNodeMethod m_replaceNodeMethod;

		private System.Windows.Forms.PictureBox pictureBox1;
		private ThemedButton neitherPathButton;
		private ThemedButton falsePathButton;
		private ThemedButton truePathButton;
		protected System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button bothPathsButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		/// <summary>
		/// Constructor.
		/// </summary>
		public ReplaceKeepPathDialog()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enableBothPaths">Specifies whether the "Both Paths" button
        ///     should be enabled.
        /// </param>
        public ReplaceKeepPathDialog(bool enableBothPaths)
            : this()
        {
            // This line relies on this() having already run InitializeComponent. Without that
            // call, bothPathsButton would still be null here.
            bothPathsButton.Enabled = enableBothPaths;
        }


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplaceKeepPathDialog));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.neitherPathButton = new EVTADOR.Windows.Forms.ThemedButton();
            this.falsePathButton = new EVTADOR.Windows.Forms.ThemedButton();
            this.truePathButton = new EVTADOR.Windows.Forms.ThemedButton();
            this.label1 = new System.Windows.Forms.Label();
            this.bothPathsButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(16, 16);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            // 
            // neitherPathButton
            // 
            this.neitherPathButton.Location = new System.Drawing.Point(303, 80);
            this.neitherPathButton.Name = "neitherPathButton";
            this.neitherPathButton.Size = new System.Drawing.Size(104, 32);
            this.neitherPathButton.TabIndex = 8;
            this.neitherPathButton.Text = "Neither Path";
            this.neitherPathButton.Click += new System.EventHandler(this.neitherPathButton_Click);
            // 
            // falsePathButton
            // 
            this.falsePathButton.Location = new System.Drawing.Point(189, 80);
            this.falsePathButton.Name = "falsePathButton";
            this.falsePathButton.Size = new System.Drawing.Size(104, 32);
            this.falsePathButton.TabIndex = 7;
            this.falsePathButton.Text = "The False Path";
            this.falsePathButton.Click += new System.EventHandler(this.falsePathButton_Click);
            // 
            // truePathButton
            // 
            this.truePathButton.Location = new System.Drawing.Point(75, 80);
            this.truePathButton.Name = "truePathButton";
            this.truePathButton.Size = new System.Drawing.Size(104, 32);
            this.truePathButton.TabIndex = 6;
            this.truePathButton.Text = "The True Path";
            this.truePathButton.Click += new System.EventHandler(this.truePathButton_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(72, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(436, 48);
            this.label1.TabIndex = 5;
            this.label1.Text = "The node you are replacing has a true path and a false path. Which path would you" +
                " like to keep?";
            // 
            // bothPathsButton
            // 
            this.bothPathsButton.Location = new System.Drawing.Point(417, 80);
            this.bothPathsButton.Name = "bothPathsButton";
            this.bothPathsButton.Size = new System.Drawing.Size(104, 32);
            this.bothPathsButton.TabIndex = 10;
            this.bothPathsButton.Text = "Both Paths";
            this.bothPathsButton.UseVisualStyleBackColor = true;
            this.bothPathsButton.Click += new System.EventHandler(this.bothPathsButton_Click);
            // 
            // ReplaceKeepPathDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(535, 133);
            this.Controls.Add(this.bothPathsButton);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.neitherPathButton);
            this.Controls.Add(this.falsePathButton);
            this.Controls.Add(this.truePathButton);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReplaceKeepPathDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Keep Which Path?";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		private void truePathButton_Click(object sender, System.EventArgs e)
		{
			m_replaceNodeMethod = GarriVan.DataStructures.ReplaceNodeMethod.KeepTrueFlowPath;
			// Setting DialogResult is what dismisses the dialog, so the choice must be stored in
			// m_replaceNodeMethod before this line.
			DialogResult = DialogResult.OK;
		}

		private void falsePathButton_Click(object sender, System.EventArgs e)
		{
			m_replaceNodeMethod = GarriVan.DataStructures.ReplaceNodeMethod.KeepFalseFlowPath;
			DialogResult = DialogResult.OK;
		}

		private void neitherPathButton_Click(object sender, System.EventArgs e)
		{
			m_replaceNodeMethod = GarriVan.DataStructures.ReplaceNodeMethod.DeleteBothPaths;
			DialogResult = DialogResult.OK;
		}

        private void bothPathsButton_Click(object sender, EventArgs e)
        {
            m_replaceNodeMethod = GarriVan.DataStructures.ReplaceNodeMethod.KeepBothPaths;
            DialogResult = DialogResult.OK;
        }
	}
}
