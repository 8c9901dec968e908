#region License

using System;
using System.Windows.Forms;

#endregion

namespace GarriVan.Updater.Elevated
{
    /// <summary>
    /// Busy dialog shown while App checks for updates; the check blocks the UI thread, so the
    /// dialog shows a marquee that needs no updates from it.
    /// </summary>
    public partial class CheckingForUpdatesDialog : Form
    {
        #region Constructor
        public CheckingForUpdatesDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Paints the dialog at once. Under Mono a shown window is mapped and painted through the
        /// message loop, which the check that follows blocks, so the waiting messages run here.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            Application.DoEvents();
        }
        #endregion
    }
}
