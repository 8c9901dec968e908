using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Progress
{
    public class ProgressBarForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label percentCompleteLabel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public ProgressBarForm()
        {
            //
            // Because we have no Title bar, we have to fake it.
            // Hey, it's better than "Form1" for the Alt+Tab box...
            // Mono keeps the window's size when the text adds a caption, so it goes before the form is sized.
            //
            this.Text = "   ";
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.percentCompleteLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(8, 32);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(248, 16);
            this.progressBar.TabIndex = 0;
            // 
            // percentCompleteLabel
            // 
            this.percentCompleteLabel.Location = new System.Drawing.Point(72, 8);
            this.percentCompleteLabel.Name = "percentCompleteLabel";
            this.percentCompleteLabel.Size = new System.Drawing.Size(120, 16);
            this.percentCompleteLabel.TabIndex = 1;
            this.percentCompleteLabel.Text = "% Complete";
            this.percentCompleteLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ProgressBarForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(264, 56);
            this.ControlBox = false;
            this.Controls.Add(this.percentCompleteLabel);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressBarForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public float Percent
        {
            get
            {
                // Reads the 0..100 bar value back as a fraction, e.g. 42 gives 0.42.
                return (float)progressBar.Value/100;
            }
            set
            {
                // Only fractions from 0 to 1 are accepted, not percentages; 50 would throw here.
                if (value < 0 || value> 1)
                {
                    throw new ApplicationException("Value out of range.");
                }
                // Truncates rather than rounds: 0.429 sets the bar to 42, while the label below
                // shows 43%.
                progressBar.Value = (int)(value * 100);
                // Repaints at once so progress shows even while the UI thread is busy with the
                // work being reported.
                progressBar.Refresh();
                percentCompleteLabel.Text = string.Format(System.Globalization.CultureInfo.InstalledUICulture, "{0:P0} Complete", value);
                percentCompleteLabel.Refresh();
            }
        }
    } 
}
