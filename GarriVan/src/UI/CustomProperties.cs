/*
 * Shows a PropertyGrid under an Infragistics toolbar with two state buttons that switch how the
 * grid sorts. Both buttons share the "style" option set with AllowAllUp off, so exactly one stays
 * checked. A click raises ToolClick, and the handler maps the tool key onto the grid's
 * PropertySort. The grid's own toolbar is hidden, so these buttons take its place. Callers reach
 * the grid through Properties.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

namespace GarriVan.UI {
    /// <summary>
    /// An alphabetically sortable window of object properties.
    /// </summary>
    /// <remarks>
    /// The Infragistics Ultra Toolbar surrounds a PropertyGrid.
    /// </remarks>
    public class CustomProperties : System.Windows.Forms.UserControl {
        /// <summary>
        /// Owns the toolbars manager created in InitializeComponent, and is disposed with it in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
        private System.Windows.Forms.Panel CustomProperties_Fill_Panel;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _CustomProperties_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _CustomProperties_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _CustomProperties_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _CustomProperties_Toolbars_Dock_Area_Bottom;
        private System.Windows.Forms.PropertyGrid propertyGrid;

        /// <summary>
        /// Initializes the properties window.
        /// </summary>
        public CustomProperties() {
            InitializeComponent();
        }

        private void ultraToolbarsManager1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e) {
            // The keys must match those given to the StateButtonTools in InitializeComponent; any
            // other key leaves the sort unchanged.
            switch(e.Tool.Key) {
            case "Categorized":
                // Groups properties by category, then sorts them alphabetically within each group.
                propertyGrid.PropertySort = PropertySort.CategorizedAlphabetical;
                break;
            case "Alphabetical":
                propertyGrid.PropertySort = PropertySort.Alphabetical;
                break;
            }
        }

        /// <summary>
        /// Returns the grid with object properties.
        /// </summary>
        public PropertyGrid Properties {
            // Returns the grid itself, so changes such as setting SelectedObject show at once.
            get { return propertyGrid; }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.OptionSet optionSet2 = new Infragistics.Win.UltraWinToolbars.OptionSet("style");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar2 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("PropertiesToolbar");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool4 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Categorized", "style");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool5 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Alphabetical", "style");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Categorized", "style");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomProperties));
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool2 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Alphabetical", "style");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this.CustomProperties_Fill_Panel = new System.Windows.Forms.Panel();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this._CustomProperties_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._CustomProperties_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._CustomProperties_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._CustomProperties_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.CustomProperties_Fill_Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraToolbarsManager1
            // 
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            optionSet2.AllowAllUp = false;
            this.ultraToolbarsManager1.OptionSets.Add(optionSet2);
            this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
            this.ultraToolbarsManager1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
            ultraToolbar2.DockedColumn = 0;
            ultraToolbar2.DockedRow = 0;
            ultraToolbar2.FloatingLocation = new System.Drawing.Point(424, 323);
            ultraToolbar2.FloatingSize = new System.Drawing.Size(102, 44);
            ultraToolbar2.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar2.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar2.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar2.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar2.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.True;
            ultraToolbar2.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar2.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar2.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            ultraToolbar2.Settings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.None;
            ultraToolbar2.Text = "PropertiesToolbar";
            stateButtonTool4.Checked = true;
            ultraToolbar2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            stateButtonTool4,
            stateButtonTool5});
            this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar2});
            stateButtonTool1.Checked = true;
            stateButtonTool1.OptionSetKey = "style";
            appearance1.Image = resources.GetObject("appearance1.Image");
            stateButtonTool1.SharedProps.AppearancesSmall.Appearance = appearance1;
            stateButtonTool1.SharedProps.Caption = "Categorized";
            stateButtonTool2.OptionSetKey = "style";
            appearance2.Image = resources.GetObject("appearance2.Image");
            stateButtonTool2.SharedProps.AppearancesSmall.Appearance = appearance2;
            stateButtonTool2.SharedProps.Caption = "Alphabetical";
            this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            stateButtonTool1,
            stateButtonTool2});
            this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
            // 
            // CustomProperties_Fill_Panel
            // 
            this.CustomProperties_Fill_Panel.Controls.Add(this.propertyGrid);
            this.CustomProperties_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.CustomProperties_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CustomProperties_Fill_Panel.Location = new System.Drawing.Point(0, 27);
            this.CustomProperties_Fill_Panel.Name = "CustomProperties_Fill_Panel";
            this.CustomProperties_Fill_Panel.Size = new System.Drawing.Size(429, 412);
            this.CustomProperties_Fill_Panel.TabIndex = 0;
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(429, 412);
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // _CustomProperties_Toolbars_Dock_Area_Left
            // 
            this._CustomProperties_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._CustomProperties_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._CustomProperties_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._CustomProperties_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._CustomProperties_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 27);
            this._CustomProperties_Toolbars_Dock_Area_Left.Name = "_CustomProperties_Toolbars_Dock_Area_Left";
            this._CustomProperties_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 412);
            this._CustomProperties_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _CustomProperties_Toolbars_Dock_Area_Right
            // 
            this._CustomProperties_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._CustomProperties_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._CustomProperties_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._CustomProperties_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._CustomProperties_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(429, 27);
            this._CustomProperties_Toolbars_Dock_Area_Right.Name = "_CustomProperties_Toolbars_Dock_Area_Right";
            this._CustomProperties_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 412);
            this._CustomProperties_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _CustomProperties_Toolbars_Dock_Area_Top
            // 
            this._CustomProperties_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._CustomProperties_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._CustomProperties_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._CustomProperties_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._CustomProperties_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._CustomProperties_Toolbars_Dock_Area_Top.Name = "_CustomProperties_Toolbars_Dock_Area_Top";
            this._CustomProperties_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(429, 27);
            this._CustomProperties_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _CustomProperties_Toolbars_Dock_Area_Bottom
            // 
            this._CustomProperties_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._CustomProperties_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._CustomProperties_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._CustomProperties_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._CustomProperties_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 439);
            this._CustomProperties_Toolbars_Dock_Area_Bottom.Name = "_CustomProperties_Toolbars_Dock_Area_Bottom";
            this._CustomProperties_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(429, 0);
            this._CustomProperties_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // CustomProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CustomProperties_Fill_Panel);
            this.Controls.Add(this._CustomProperties_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._CustomProperties_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._CustomProperties_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._CustomProperties_Toolbars_Dock_Area_Bottom);
            this.Name = "CustomProperties";
            this.Size = new System.Drawing.Size(429, 439);
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.CustomProperties_Fill_Panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
