/*
 * Part of the application's main window class. It holds the fields for the window's docking,
 * toolbar, tab, list and dialog controls and some connection and file state, and its constructor
 * prepares the window. The constructor builds the designer controls, registers the form for
 * position handling, switches communications logging off and saves all user settings, and only
 * then subscribes to the application's idle event.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Lassalle.PrnFlow;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Lassalle.Flow;

namespace GarriVan.UI
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Keeps the leading dot, the same form Path.GetExtension returns, so the two can be
        /// compared directly. It is the extension the project file dialogs' filter shows.
        /// </summary>
        private const string DEFAULT_FILE_EXTENSION = ".prj";
        /// <summary>
        /// Name of the compiled HTML Help (.chm) file.
        /// </summary>
        private const string HELP_FILE_NAME = "iRite_IDE_Help.chm";

        /// <summary>
        /// Both streams are created empty along with the form, and the constructor shown never
        /// writes to either of them.
        /// </summary>
        private MemoryStream m_designTimeToolbarState = new MemoryStream();
        private MemoryStream m_designTimeDockState = new MemoryStream();
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string m_currentUserFolder = string.Empty;
        /// <summary>
        /// Defaults to Point.Empty, which is (0, 0).
        /// </summary>
        private Point m_screenOffset;
        /// <summary>
        /// Left null by the constructor, which also turns the communications logging setting off.
        /// </summary>
        private StreamWriter m_commLogStream;
        /// <summary>
        /// Starts false, so the form begins with no file transfer marked as under way.
        /// </summary>
        private bool m_sendingFile = false;
        /// <summary>
        /// Null until something assigns it, because neither the field initializer nor the
        /// constructor creates one.
        /// </summary>
        private PrnFlow m_prnFlow;
        private Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager ultraTabbedMdiManager1;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Bottom;
        private Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager1;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaLeft;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaRight;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaTop;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaBottom;
        private Infragistics.Win.UltraWinDock.AutoHideControl _MainFormAutoHideControl;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar toolbox;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow2;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea3;
        private Infragistics.Win.UltraWinStatusBar.UltraStatusBar ultraStatusBar1;
        private ListView outputListView;
        private ListView taskListView;
        private ColumnHeader descriptionHeader;
        private ColumnHeader dueDateHeader;
        private ColumnHeader outputLineHeader;
        private System.Windows.Forms.ImageList toolboxImageList;
        private EventBrowser eventBrowser;
        private ImageList dockImageList;
        internal CustomProperties properties;
        private DockableWindow dockableWindow5;
        private WindowDockingArea windowDockingArea6;
        private DockableWindow dockableWindow4;
        private DockableWindow dockableWindow3;
        private WindowDockingArea windowDockingArea2;
        private WindowDockingArea windowDockingArea5;
        private ColumnHeader completedHeader;
        private ImageList taskListImageList;
        internal TextBox nodeComments;
        private DockableWindow dockableWindow6;
        private WindowDockingArea windowDockingArea7;
        private ProjectExplorer projectExplorer;
        private DockableWindow dockableWindow7;
        private WindowDockingArea windowDockingArea8;
        private PrintDialog printDialog;
        /// <summary>
        /// Designer container for the form's non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitializeComponent runs first, so every designer control already exists before the form
        /// is registered with the position manager and before any idle handler can run.
        /// </summary>
        public MainForm()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            // Register the form with the FormPosManager class.
            EVTADOR.Windows.Forms.FormPosManager.GetInstance().RegisterForm(this);
            // Turn communications logging off.
            Properties.Settings.Default.LogCommunications = false;
            // Mono 6.8's Save writes every user setting, and one not yet given a value (unread, or read as its default) as empty.
            foreach (System.Configuration.SettingsPropertyValue value in Properties.Settings.Default.PropertyValues)
                value.PropertyValue = value.PropertyValue;
            // Every value has just been assigned, so this save writes the real value of each
            // setting, the logging switch-off included, and not empty entries for the ones never
            // read.
            Properties.Settings.Default.Save();
            // Hook the Idle event.
            Application.Idle += new EventHandler(Application_Idle);
        }
    }
}
