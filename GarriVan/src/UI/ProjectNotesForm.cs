/*
 * Lets the user edit a project's notes as rich text, keeps the toolbar in step with the text, and
 * writes every change back to the project. On Load the stored RTF goes into the text box. After
 * that, each text change, and each toolbar click or value change that alters the RTF, copies the
 * whole RTF back into ProjectNotes. Moving the selection pushes its font, style and alignment onto
 * the toolbar, with toolbar events switched off so those writes are not applied to the text again.
 * Each Application.Idle pass refreshes the dirty marker in the title and the enabled state of the
 * edit buttons. Printing goes through a print document bound to the same box, with margins taken
 * from the settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Infragistics.Win.UltraWinToolbars;
using GarriVan.Properties;

namespace GarriVan.UI
{
	/// <summary>
	/// Edits the project's rich-text notes, keeps the toolbar in step with the selection and
	/// supplies a print document for them.
	/// </summary>
	public class ProjectNotesForm : System.Windows.Forms.Form, ISupportPrint
	{
		/// <summary>
		/// True only for the span of ProjectNotesForm_Load; notes_TextChanged reads it.
		/// </summary>
		private bool m_isLoading;
		/// <summary>
		/// Source of the RTF at load, target of every write-back, and the IsDirty flag shown in the
		/// title.
		/// </summary>
		private Project m_project;
		private System.Windows.Forms.RichTextBox notes;
		private System.ComponentModel.IContainer components;

		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
		private UltraToolbarsDockArea _ProjectNotesForm_Toolbars_Dock_Area_Left;
		private UltraToolbarsDockArea _ProjectNotesForm_Toolbars_Dock_Area_Right;
		private UltraToolbarsDockArea _ProjectNotesForm_Toolbars_Dock_Area_Top;
		private UltraToolbarsDockArea _ProjectNotesForm_Toolbars_Dock_Area_Bottom;
		private System.Windows.Forms.FontDialog fontDialog1;
		/// <summary>
		/// Built in the constructor rather than in InitializeComponent, because it needs the notes
		/// box and the components container to exist first.
		/// </summary>
		private RichTextPrintDocument printDocument;

		/// <summary>
		/// InitializeComponent has to run first, because the lines below use notes and components.
		/// The project's text is not read here but in ProjectNotesForm_Load.
		/// </summary>
		public ProjectNotesForm(Project project)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_project = project;
			// Application.Idle is a static event that holds a reference to this form, so it is
			// removed again in ProjectNotesForm_FormClosing.
			System.Windows.Forms.Application.Idle += new EventHandler(Application_Idle);

			// Initialize print document
			this.printDocument = new RichTextPrintDocument(this.components);
			this.printDocument.RichTextBox = this.notes;
			this.printDocument.Footer.TextCenter = "Page #[Page #]";
			this.printDocument.QueryPageSettings += new System.Drawing.Printing.QueryPageSettingsEventHandler(OnQueryPrintPageSettings);
		}


		#region UpdateStates

		/// <summary>
		/// Runs on every idle pass. Cut and Copy are enabled only while the selection is not empty.
		/// </summary>
		private void UpdateToolbarState()
		{
			// Idle can still fire after the text box is disposed, so the box is checked before it
			// is read.
			if (!notes.IsDisposed)
			{
				this.ultraToolbarsManager1.Tools["Cut"].SharedProps.Enabled = notes.SelectedText.Length > 0;
				this.ultraToolbarsManager1.Tools["Copy"].SharedProps.Enabled = notes.SelectedText.Length > 0;
				// Paste is offered when the clipboard holds either RTF or plain text.
				this.ultraToolbarsManager1.Tools["Paste"].SharedProps.Enabled = notes.CanPaste(DataFormats.GetFormat(DataFormats.Rtf)) || notes.CanPaste(DataFormats.GetFormat(DataFormats.Text));
				this.ultraToolbarsManager1.Tools["Undo"].SharedProps.Enabled = notes.CanUndo;
			}
		}

		/// <summary>
		/// Runs on every idle pass, so the title also follows dirty changes made outside this form.
		/// </summary>
		private void UpdateDirtyState()
		{
			if (m_project.IsDirty)
				this.Text = "Project Notes *";
			else
				this.Text = "Project Notes";
		}


		#endregion


		/// <summary>
		/// Returns the one instance made in the constructor on every call.
		/// </summary>
		public System.Drawing.Printing.PrintDocument PrintDocument
		{
			get {return this.printDocument;}
		}

		private void OnQueryPrintPageSettings(object sender, System.Drawing.Printing.QueryPageSettingsEventArgs e)
		{
			// Margins are read from settings on every page query, so changed settings apply at the
			// next print.
			e.PageSettings.Margins.Left		= Settings.Default.PageMarginLeft;
			e.PageSettings.Margins.Right	= Settings.Default.PageMarginRight;
			e.PageSettings.Margins.Top		= Settings.Default.PageMarginTop;
			e.PageSettings.Margins.Bottom	= Settings.Default.PageMarginBottom;
		}


		#region Text Manipulation Methods

		/// <summary>
		/// Builds a font from the toolbar state: the style buttons, the font name and the size text
		/// parsed as a number.
		/// </summary>
		private Font GetCurrentFontInfo()
		{
			// Starts with no style flags and ORs in each checked button; for example, Bold and
			// Underline checked give Bold|Underline.
			FontStyle fontStyle = FontStyle.Regular;
			if (((StateButtonTool)this.ultraToolbarsManager1.Tools["Bold"]).Checked)
			{
				fontStyle = fontStyle | FontStyle.Bold;
			}
			if (((StateButtonTool)this.ultraToolbarsManager1.Tools["Italic"]).Checked)
			{
				fontStyle = fontStyle | FontStyle.Italic;
			}
			if (((StateButtonTool)this.ultraToolbarsManager1.Tools["Underline"]).Checked)
			{
				fontStyle = fontStyle | FontStyle.Underline;
			}
			FontListTool fontListTool = (FontListTool)this.ultraToolbarsManager1.Tools["FontList"];
			ComboBoxTool fontSizeTool = (ComboBoxTool)this.ultraToolbarsManager1.Tools["FontSize"];
			// The name comes from the font list and the size from the size text, so "12" gives a
			// 12-point font.
			return new Font(fontListTool.Text, float.Parse(fontSizeTool.Text), fontStyle);
		}

		private void ToggleBold(ToolClickEventArgs e)
		{
			// With mixed fonts in the selection there is no font to modify, so a whole font is
			// built from the current toolbar state instead.
			if (this.notes.SelectionFont == null)
			{
				notes.SelectionFont = this.GetCurrentFontInfo();
			}
			else
			{
				// Checked already holds the new state set by the click, so it tells whether to add
				// or remove the style.
				if (((StateButtonTool)e.Tool).Checked)
				{
					// new Font(prototype, style) keeps the family and size and swaps only the
					// style. OR adds Bold, and & ~Bold removes it, so Bold|Italic becomes Italic.
					notes.SelectionFont = new Font(notes.SelectionFont, notes.SelectionFont.Style | FontStyle.Bold);
				}
				else
				{
					notes.SelectionFont = new Font(notes.SelectionFont, notes.SelectionFont.Style & ~FontStyle.Bold);
				}
			}
		}
		/// <summary>
		/// Same pattern as ToggleBold, using the Italic flag.
		/// </summary>
		private void ToggleItalic(ToolClickEventArgs e)
		{
			if (this.notes.SelectionFont == null)
			{
				notes.SelectionFont = this.GetCurrentFontInfo();
			}
			else
			{
				if (((StateButtonTool)e.Tool).Checked)
				{
					notes.SelectionFont = new Font(notes.SelectionFont, notes.SelectionFont.Style | FontStyle.Italic);
				}
				else
				{
					notes.SelectionFont = new Font(notes.SelectionFont, notes.SelectionFont.Style & ~FontStyle.Italic);
				}
			}
		}

		/// <summary>
		/// Same pattern as ToggleBold, using the Underline flag.
		/// </summary>
		private void ToggleUnderline(ToolClickEventArgs e)
		{
			if (this.notes.SelectionFont == null)
			{
				notes.SelectionFont = this.GetCurrentFontInfo();
			}
			else
			{
				if (((StateButtonTool)e.Tool).Checked)
				{
					notes.SelectionFont = new Font(notes.SelectionFont, notes.SelectionFont.Style | FontStyle.Underline);
				}
				else
				{
					notes.SelectionFont = new Font(notes.SelectionFont, notes.SelectionFont.Style & ~FontStyle.Underline);
				}
			}
		}
		
		/// <summary>
		/// The bullet on the selected paragraphs follows the button's new Checked state.
		/// </summary>
		private void ToggleBullet(ToolClickEventArgs e)
		{
			StateButtonTool buttonTool = (StateButtonTool)e.Tool;
			notes.SelectionBullet = buttonTool.Checked;
		}

		private void ToggleNumberList(ToolClickEventArgs e)
		{
			StateButtonTool buttonTool = (StateButtonTool)e.Tool;
		}

		#endregion


		/// <summary>
		/// Makes the format toolbar match the font and alignment at the current selection.
		/// </summary>
		private void UpdateFormatToolbar()
		{
			// Nothing is read from a disposed box.
			if (this.notes.IsDisposed)
				return;

			StateButtonTool stateTool = null;

			// Setting Checked and Text below would otherwise raise ToolClick and ToolValueChanged,
			// which would reapply formatting to the selection. Both events are switched back on at
			// the end of this method.
			this.ultraToolbarsManager1.EventManager.SetEnabled( ToolbarEventIds.ToolValueChanged, false);
			this.ultraToolbarsManager1.EventManager.SetEnabled( ToolbarEventIds.ToolClick, false);

			// SelectionFont is null when the selection spans more than one font, so the font tools
			// keep their previous state.
			if (notes.SelectionFont != null)
			{
				stateTool = (StateButtonTool)this.ultraToolbarsManager1.Tools["Bold"];
				stateTool.Checked = notes.SelectionFont.Bold;

				stateTool = (StateButtonTool)this.ultraToolbarsManager1.Tools["Italic"];
				stateTool.Checked = notes.SelectionFont.Italic;

				stateTool = (StateButtonTool)this.ultraToolbarsManager1.Tools["Underline"];
				stateTool.Checked = notes.SelectionFont.Underline;
				
				FontListTool fontListTool = (FontListTool)this.ultraToolbarsManager1.Tools["FontList"];
				fontListTool.Text = notes.SelectionFont.Name;

				ComboBoxTool fontSizeTool = (ComboBoxTool)this.ultraToolbarsManager1.Tools["FontSize"];
				// The size box shows whole points only; Math.Round rounds half to even, so 10.5
				// shows as "10" and 11.5 as "12".
				fontSizeTool.Text = Math.Round(notes.SelectionFont.Size, 0).ToString();
			}

			// Picks the button that matches the alignment of the selection.
			switch (notes.SelectionAlignment)
			{
				case HorizontalAlignment.Left :
					stateTool = (StateButtonTool)this.ultraToolbarsManager1.Tools["LeftJustify"];
					break;
				case HorizontalAlignment.Right :
					stateTool = (StateButtonTool)this.ultraToolbarsManager1.Tools["RightJustify"];
					break;
				case HorizontalAlignment.Center :
					stateTool = (StateButtonTool)this.ultraToolbarsManager1.Tools["CenterJustify"];
					break;
			}
			// The Justify option set does not allow all buttons up, so checking one unchecks the
			// others.
			stateTool.Checked = true;
			
			// Refreshed here as well as on idle, so the Undo button changes as soon as the
			// selection does.
			this.ultraToolbarsManager1.Tools["Undo"].SharedProps.Enabled = notes.CanUndo;
			
			// Turned back on only after every tool has been set, so none of the writes above
			// reaches the click or value handlers.
			this.ultraToolbarsManager1.EventManager.SetEnabled( ToolbarEventIds.ToolValueChanged, true);
			this.ultraToolbarsManager1.EventManager.SetEnabled( ToolbarEventIds.ToolClick, true);
		}



		/// <summary>
		/// Every caret move or change of selection reloads the format toolbar from the text.
		/// </summary>
		private void notes_SelectionChanged(object sender, System.EventArgs e)
		{
			UpdateFormatToolbar();
		}

		private void ProjectNotesForm_Load(object sender, System.EventArgs e)
		{
			// While this flag is set, notes_TextChanged does not write the loaded RTF back to the
			// project.
			this.m_isLoading = true;

			// Assigning Rtf raises TextChanged, which the flag set above turns into a no-op.
			notes.Rtf = m_project.ProjectNotes;

			notes.BulletIndent = 15;

			// The toolbar widths are set at load, after the designer settings.
			this.ultraToolbarsManager1.Tools["FontList"].SharedProps.Width = 200;
			this.ultraToolbarsManager1.Tools["FontSize"].SharedProps.Width = 100;

			this.m_isLoading = false;

			// This runs after the flag is cleared, so the toolbar matches the loaded text.
			UpdateFormatToolbar(); // This initializes the ubars to be consistent with the text box.
		}

		/// <summary>
		/// A new delegate with the same target and method compares equal to the one added in the
		/// constructor, so this removes it.
		/// </summary>
		private void ProjectNotesForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			//Cleanup events

			Application.Idle -= new EventHandler(Application_Idle);
		}

		/// <summary>
		/// Updates the title first, then the edit buttons, on every idle pass.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			
			UpdateDirtyState();
			UpdateToolbarState();
		}

		private void notes_TextChanged(object sender, System.EventArgs e)
		{
			// Also reached through WriteFormatChange, so both checks guard format changes too.
			if (!m_isLoading && !notes.IsDisposed)
			{
				// Every edit copies the whole RTF into the project, and the project's IsDirty then
				// drives the title on the next idle pass.
				m_project.ProjectNotes = this.notes.Rtf;
			}
		}


		/// <summary>
		/// Dispatches on the tool key. Every case, including EditMenu and keys not listed, ends at
		/// WriteFormatChange.
		/// </summary>
		private void ultraToolbarsManager1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
			switch(e.Tool.Key)
			{
				// Opening the popup menu changes nothing in the text.
				case  "EditMenu":
				{
					break;
				}
				case "Undo":
				{
					if (this.notes.CanUndo)
						notes.Undo();
					// Mono's Undo repaints only the first line it ever changed, not always the line it undid.
					notes.Invalidate();
					break;
				}
				case "Cut":
				{					
					notes.Cut();
					break;
				}
				case "Copy":
				{					
					notes.Copy();
					break;
				}
				case  "Paste":
				{
					notes.Paste();
					break;
				}
				case "Bullet":
				{
					this.ToggleBullet(e);
					break;
				}
				case  "Bold":
				{
					this.ToggleBold(e);
					break;
				}
				case  "Italic":
				{
					this.ToggleItalic(e);
					break;
				}
				case  "Underline":
				{
					this.ToggleUnderline(e);
					break;
				}
				case  "TextColor":
				{
					// Applies the picker's current color, the same as the TextColor case in
					// ToolValueChanged.
					PopupColorPickerTool p = (PopupColorPickerTool)e.Tool;
					notes.SelectionColor = p.SelectedColor;
					break;
				}
				// Clicking the font name or size opens the font dialog; on cancel the selection
				// font is left unchanged.
				case  "FontList":
				case  "FontSize":
				{
					// Get From Dialog
					this.fontDialog1.Font = notes.SelectionFont;
					if (this.fontDialog1.ShowDialog() != DialogResult.OK)
					{
						break;
					}
					// On OK the dialog's font replaces the whole selection font: name, size and
					// style together.
					notes.SelectionFont = this.fontDialog1.Font;
					break;
				}
				case  "LeftJustify":
				{
					// RichTextBox applies SelectionAlignment to the paragraphs the selection
					// touches.
					notes.SelectionAlignment = HorizontalAlignment.Left;
					break;
				}
				case "CenterJustify":
				{
					notes.SelectionAlignment = HorizontalAlignment.Center;
					break;
				}
				case  "RightJustify":
				{
					notes.SelectionAlignment = HorizontalAlignment.Right;
					break;
				}
				case  "Deindent":
				{
					// Indent moves in steps of 20 and never goes below zero; an indent of 10 stays
					// at 10.
					if (notes.SelectionIndent - 20 >= 0)	
					{
						notes.SelectionIndent -= 20;
					}
					break;
				}
				case  "Indent":
				{
					// No upper bound here; each click adds 20, so 0 becomes 20 and then 40.
					notes.SelectionIndent += 20;
					break;
				}
			}
			// Runs after every click, because several of the cases change formatting only.
			WriteFormatChange();
		}

		/// <summary>
		/// Writes a change of format to the project: Mono raises no TextChanged for it.
		/// </summary>
		private void WriteFormatChange()
		{
			// Compares the whole RTF strings. Clicks that leave the RTF unchanged, such as Copy or
			// a cancelled dialog, write nothing.
			if (notes.Rtf != m_project.ProjectNotes)
			{
				// Goes through notes_TextChanged so that the loading and disposed checks apply
				// here as well.
				notes_TextChanged(notes, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raised when a tool's value changes, such as a name picked in the list or a size typed
		/// in. UpdateFormatToolbar switches it off while it writes to the tools.
		/// </summary>
		private void ultraToolbarsManager1_ToolValueChanged(object sender, ToolEventArgs e)
		{
			switch(e.Tool.Key)
			{
				case "TextColor":
				{
					PopupColorPickerTool popupColorPickerTool = (PopupColorPickerTool)e.Tool;
					notes.SelectionColor = popupColorPickerTool.SelectedColor;
					break;
				}
				case "FontList":
				{
					FontListTool fontListTool = (FontListTool)e.Tool;
					// Only the font name changes; the size and style of the selection are kept, or
					// those of the toolbar when the selection spans more than one font.
					Font baseFont = notes.SelectionFont ?? this.GetCurrentFontInfo();
					notes.SelectionFont = new Font(fontListTool.Text, baseFont.Size, baseFont.Style);
					break;
				}
				case "FontSize":
				{
					// When the selection spans several fonts, SelectionFont is null and reading
					// Name throws. The empty catch then leaves the text as it is.
					ComboBoxTool fontSizeTool = (ComboBoxTool)this.ultraToolbarsManager1.Tools["FontSize"];
					try
					{
						// Size text that cannot be parsed or used is ignored, and the current font
						// stays.
						notes.SelectionFont = new Font(notes.SelectionFont.Name, float.Parse(fontSizeTool.Text), notes.SelectionFont.Style);
					} 
					catch
					{
					}
					break;
				}
			}
			// Copies the changed RTF into the project, in the same way as after a click.
			WriteFormatChange();
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The toolbar manager was created with the components container, so it is disposed
			// together with it.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.UltraWinToolbars.OptionSet optionSet1 = new Infragistics.Win.UltraWinToolbars.OptionSet("Justify");
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("ImportedMainMenuBar");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("EditMenu");
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar2 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Edit Toolbar");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar3 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Format Toolbar");
			Infragistics.Win.UltraWinToolbars.FontListTool fontListTool1 = new Infragistics.Win.UltraWinToolbars.FontListTool("FontList");
			Infragistics.Win.UltraWinToolbars.ComboBoxTool comboBoxTool1 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("FontSize");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool5 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Bold", "");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool6 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Italic", "");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool7 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Underline", "");
			Infragistics.Win.UltraWinToolbars.PopupColorPickerTool popupColorPickerTool1 = new Infragistics.Win.UltraWinToolbars.PopupColorPickerTool("TextColor");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool8 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("LeftJustify", "Justify");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool9 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("CenterJustify", "Justify");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool10 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("RightJustify", "Justify");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool11 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Bullet", "");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Deindent");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Indent");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("EditMenu");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool12 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Bullet", "");
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool13 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Bold", "");
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool14 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Italic", "");
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool15 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Underline", "");
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.PopupColorPickerTool popupColorPickerTool2 = new Infragistics.Win.UltraWinToolbars.PopupColorPickerTool("TextColor");
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.FontListTool fontListTool2 = new Infragistics.Win.UltraWinToolbars.FontListTool("FontList");
			Infragistics.Win.UltraWinToolbars.ComboBoxTool comboBoxTool2 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("FontSize");
			Infragistics.Win.ValueList valueList1 = new Infragistics.Win.ValueList(0);
			Infragistics.Win.ValueListItem valueListItem12 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem13 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem14 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem15 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem16 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem17 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem18 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem19 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool16 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("LeftJustify", "Justify");
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool17 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("CenterJustify", "Justify");
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool18 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("RightJustify", "Justify");
			Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Deindent");
			Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Indent");
			Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectNotesForm));
			this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this.notes = new System.Windows.Forms.RichTextBox();
			this._ProjectNotesForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._ProjectNotesForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._ProjectNotesForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._ProjectNotesForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
			this.SuspendLayout();
			// 
			// ultraToolbarsManager1
			// 
			this.ultraToolbarsManager1.AlwaysShowMenusExpanded = Infragistics.Win.DefaultableBoolean.True;
			this.ultraToolbarsManager1.DesignerFlags = 1;
			this.ultraToolbarsManager1.DockWithinContainer = this;
			optionSet1.AllowAllUp = false;
			this.ultraToolbarsManager1.OptionSets.Add(optionSet1);
			this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
			this.ultraToolbarsManager1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
			ultraToolbar1.DockedColumn = 0;
			ultraToolbar1.DockedRow = 0;
			ultraToolbar1.IsMainMenuBar = true;
			ultraToolbar1.Text = "Standard Menu";
			ultraToolbar1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
																							  popupMenuTool1});
			ultraToolbar2.DockedColumn = 0;
			ultraToolbar2.DockedRow = 1;
			ultraToolbar2.Text = "Edit Toolbar";
			buttonTool9.InstanceProps.IsFirstInGroup = true;
			ultraToolbar2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
																							  buttonTool6,
																							  buttonTool7,
																							  buttonTool8,
																							  buttonTool9});
			ultraToolbar3.DockedColumn = 0;
			ultraToolbar3.DockedRow = 2;
			ultraToolbar3.Text = "Format Toolbar";
			stateButtonTool5.InstanceProps.IsFirstInGroup = true;
			popupColorPickerTool1.InstanceProps.IsFirstInGroup = true;
			stateButtonTool8.Checked = true;
			stateButtonTool8.InstanceProps.IsFirstInGroup = true;
			stateButtonTool11.InstanceProps.IsFirstInGroup = true;
			buttonTool10.InstanceProps.IsFirstInGroup = true;
			ultraToolbar3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
																							  fontListTool1,
																							  comboBoxTool1,
																							  stateButtonTool5,
																							  stateButtonTool6,
																							  stateButtonTool7,
																							  popupColorPickerTool1,
																							  stateButtonTool8,
																							  stateButtonTool9,
																							  stateButtonTool10,
																							  stateButtonTool11,
																							  buttonTool10,
																							  buttonTool11});
			this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
																												  ultraToolbar1,
																												  ultraToolbar2,
																												  ultraToolbar3});
			popupMenuTool2.SharedProps.Caption = "&Edit";
			popupMenuTool2.SharedProps.Category = "Standard Menu";
			popupMenuTool2.SharedProps.MergeOrder = 1;
			buttonTool13.InstanceProps.IsFirstInGroup = true;
			popupMenuTool2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
																							   buttonTool12,
																							   buttonTool13,
																							   buttonTool14,
																							   buttonTool15});
			appearance1.Image = ((object)(resources.GetObject("appearance1.Image")));
			buttonTool16.SharedProps.AppearancesLarge.Appearance = appearance1;
			appearance2.Image = ((object)(resources.GetObject("appearance2.Image")));
			buttonTool16.SharedProps.AppearancesSmall.Appearance = appearance2;
			buttonTool16.SharedProps.Caption = "&Undo";
			buttonTool16.SharedProps.Category = "Edit";
			buttonTool16.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
			buttonTool16.SharedProps.ToolTipText = "Undo";
			appearance3.Image = ((object)(resources.GetObject("appearance3.Image")));
			buttonTool17.SharedProps.AppearancesLarge.Appearance = appearance3;
			appearance4.Image = ((object)(resources.GetObject("appearance4.Image")));
			buttonTool17.SharedProps.AppearancesSmall.Appearance = appearance4;
			buttonTool17.SharedProps.Caption = "Cu&t";
			buttonTool17.SharedProps.Category = "Edit";
			buttonTool17.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			buttonTool17.SharedProps.ToolTipText = "Cut";
			appearance5.Image = ((object)(resources.GetObject("appearance5.Image")));
			buttonTool18.SharedProps.AppearancesLarge.Appearance = appearance5;
			appearance6.Image = ((object)(resources.GetObject("appearance6.Image")));
			buttonTool18.SharedProps.AppearancesSmall.Appearance = appearance6;
			buttonTool18.SharedProps.Caption = "&Copy";
			buttonTool18.SharedProps.Category = "Edit";
			buttonTool18.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			buttonTool18.SharedProps.ToolTipText = "Copy";
			appearance7.Image = ((object)(resources.GetObject("appearance7.Image")));
			buttonTool19.SharedProps.AppearancesLarge.Appearance = appearance7;
			appearance8.Image = ((object)(resources.GetObject("appearance8.Image")));
			buttonTool19.SharedProps.AppearancesSmall.Appearance = appearance8;
			buttonTool19.SharedProps.Caption = "&Paste";
			buttonTool19.SharedProps.Category = "Edit";
			buttonTool19.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			buttonTool19.SharedProps.ToolTipText = "Paste";
			appearance9.Image = ((object)(resources.GetObject("appearance9.Image")));
			stateButtonTool12.SharedProps.AppearancesSmall.Appearance = appearance9;
			stateButtonTool12.SharedProps.Caption = "Bullet";
			stateButtonTool12.SharedProps.Category = "Format";
			stateButtonTool12.SharedProps.ToolTipText = "Toggle Bullet List";
			appearance10.Image = ((object)(resources.GetObject("appearance10.Image")));
			stateButtonTool13.SharedProps.AppearancesSmall.Appearance = appearance10;
			stateButtonTool13.SharedProps.Caption = "Bold";
			stateButtonTool13.SharedProps.Category = "Format";
			stateButtonTool13.SharedProps.ToolTipText = "Bold";
			appearance11.Image = ((object)(resources.GetObject("appearance11.Image")));
			stateButtonTool14.SharedProps.AppearancesSmall.Appearance = appearance11;
			stateButtonTool14.SharedProps.Caption = "Italic";
			stateButtonTool14.SharedProps.Category = "Format";
			stateButtonTool14.SharedProps.ToolTipText = "Italic";
			appearance12.Image = ((object)(resources.GetObject("appearance12.Image")));
			stateButtonTool15.SharedProps.AppearancesSmall.Appearance = appearance12;
			stateButtonTool15.SharedProps.Caption = "Underline";
			stateButtonTool15.SharedProps.Category = "Format";
			stateButtonTool15.SharedProps.ToolTipText = "Underline";
			appearance13.Image = ((object)(resources.GetObject("appearance13.Image")));
			popupColorPickerTool2.SharedProps.AppearancesSmall.Appearance = appearance13;
			popupColorPickerTool2.SharedProps.Caption = "TextColor";
			popupColorPickerTool2.SharedProps.Category = "Format";
			popupColorPickerTool2.SharedProps.ToolTipText = "Text Color";
			fontListTool2.SharedProps.Caption = "FontList";
			fontListTool2.SharedProps.Category = "Format";
			fontListTool2.SharedProps.MinWidth = 120;
			fontListTool2.SharedProps.ToolTipText = "Font";
			comboBoxTool2.SharedProps.Caption = "FontSize";
			comboBoxTool2.SharedProps.Category = "Format";
			comboBoxTool2.SharedProps.MaxWidth = 50;
			comboBoxTool2.SharedProps.MinWidth = 50;
			comboBoxTool2.SharedProps.ToolTipText = "Font Size";
			valueListItem12.DataValue = "ValueListItem0";
			valueListItem12.DisplayText = "8";
			valueListItem13.DataValue = "ValueListItem7";
			valueListItem13.DisplayText = "9";
			valueListItem14.DataValue = "ValueListItem1";
			valueListItem14.DisplayText = "10";
			valueListItem15.DataValue = "ValueListItem2";
			valueListItem15.DisplayText = "12";
			valueListItem16.DataValue = "ValueListItem3";
			valueListItem16.DisplayText = "14";
			valueListItem17.DataValue = "ValueListItem4";
			valueListItem17.DisplayText = "18";
			valueListItem18.DataValue = "ValueListItem5";
			valueListItem18.DisplayText = "24";
			valueListItem19.DataValue = "ValueListItem6";
			valueListItem19.DisplayText = "32";
			valueList1.ValueListItems.Add(valueListItem12);
			valueList1.ValueListItems.Add(valueListItem13);
			valueList1.ValueListItems.Add(valueListItem14);
			valueList1.ValueListItems.Add(valueListItem15);
			valueList1.ValueListItems.Add(valueListItem16);
			valueList1.ValueListItems.Add(valueListItem17);
			valueList1.ValueListItems.Add(valueListItem18);
			valueList1.ValueListItems.Add(valueListItem19);
			comboBoxTool2.ValueList = valueList1;
			stateButtonTool16.Checked = true;
			stateButtonTool16.OptionSetKey = "Justify";
			appearance14.Image = ((object)(resources.GetObject("appearance14.Image")));
			stateButtonTool16.SharedProps.AppearancesSmall.Appearance = appearance14;
			stateButtonTool16.SharedProps.Caption = "LeftJustify";
			stateButtonTool16.SharedProps.Category = "Format";
			stateButtonTool16.SharedProps.ToolTipText = "Align Left";
			stateButtonTool17.OptionSetKey = "Justify";
			appearance15.Image = ((object)(resources.GetObject("appearance15.Image")));
			stateButtonTool17.SharedProps.AppearancesSmall.Appearance = appearance15;
			stateButtonTool17.SharedProps.Caption = "CenterJustify";
			stateButtonTool17.SharedProps.Category = "Format";
			stateButtonTool17.SharedProps.ToolTipText = "Align Center";
			stateButtonTool18.OptionSetKey = "Justify";
			appearance16.Image = ((object)(resources.GetObject("appearance16.Image")));
			stateButtonTool18.SharedProps.AppearancesSmall.Appearance = appearance16;
			stateButtonTool18.SharedProps.Caption = "RightJustify";
			stateButtonTool18.SharedProps.Category = "Format";
			stateButtonTool18.SharedProps.ToolTipText = "Align Right";
			appearance17.Image = ((object)(resources.GetObject("appearance17.Image")));
			buttonTool20.SharedProps.AppearancesSmall.Appearance = appearance17;
			buttonTool20.SharedProps.Caption = "Deindent";
			buttonTool20.SharedProps.Category = "Format";
			buttonTool20.SharedProps.ToolTipText = "Decrease Indent";
			appearance18.Image = ((object)(resources.GetObject("appearance18.Image")));
			buttonTool21.SharedProps.AppearancesSmall.Appearance = appearance18;
			buttonTool21.SharedProps.Caption = "Indent";
			buttonTool21.SharedProps.Category = "Format";
			buttonTool21.SharedProps.ToolTipText = "Increase Indent";
			this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
																										  popupMenuTool2,
																										  buttonTool16,
																										  buttonTool17,
																										  buttonTool18,
																										  buttonTool19,
																										  stateButtonTool12,
																										  stateButtonTool13,
																										  stateButtonTool14,
																										  stateButtonTool15,
																										  popupColorPickerTool2,
																										  fontListTool2,
																										  comboBoxTool2,
																										  stateButtonTool16,
																										  stateButtonTool17,
																										  stateButtonTool18,
																										  buttonTool20,
																										  buttonTool21});
			this.ultraToolbarsManager1.ToolValueChanged += new Infragistics.Win.UltraWinToolbars.ToolEventHandler(this.ultraToolbarsManager1_ToolValueChanged);
			this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
			this.ultraToolbarsManager1.SetContextMenuUltra(this.notes, "EditMenu");
			// 
			// notes
			// 
			this.notes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.notes.Location = new System.Drawing.Point(0, 77);
			this.notes.Name = "notes";
			this.notes.Size = new System.Drawing.Size(610, 294);
			this.notes.TabIndex = 4;
			this.notes.Text = "";
			this.notes.SelectionChanged += new System.EventHandler(this.notes_SelectionChanged);
			this.notes.TextChanged += new System.EventHandler(this.notes_TextChanged);
			// 
			// _ProjectNotesForm_Toolbars_Dock_Area_Left
			// 
			this._ProjectNotesForm_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ProjectNotesForm_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
			this._ProjectNotesForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._ProjectNotesForm_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ProjectNotesForm_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 77);
			this._ProjectNotesForm_Toolbars_Dock_Area_Left.Name = "_ProjectNotesForm_Toolbars_Dock_Area_Left";
			this._ProjectNotesForm_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 294);
			this._ProjectNotesForm_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _ProjectNotesForm_Toolbars_Dock_Area_Right
			// 
			this._ProjectNotesForm_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ProjectNotesForm_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
			this._ProjectNotesForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._ProjectNotesForm_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ProjectNotesForm_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(610, 77);
			this._ProjectNotesForm_Toolbars_Dock_Area_Right.Name = "_ProjectNotesForm_Toolbars_Dock_Area_Right";
			this._ProjectNotesForm_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 294);
			this._ProjectNotesForm_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _ProjectNotesForm_Toolbars_Dock_Area_Top
			// 
			this._ProjectNotesForm_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ProjectNotesForm_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
			this._ProjectNotesForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._ProjectNotesForm_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ProjectNotesForm_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._ProjectNotesForm_Toolbars_Dock_Area_Top.Name = "_ProjectNotesForm_Toolbars_Dock_Area_Top";
			this._ProjectNotesForm_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(610, 77);
			this._ProjectNotesForm_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _ProjectNotesForm_Toolbars_Dock_Area_Bottom
			// 
			this._ProjectNotesForm_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ProjectNotesForm_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
			this._ProjectNotesForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._ProjectNotesForm_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ProjectNotesForm_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 371);
			this._ProjectNotesForm_Toolbars_Dock_Area_Bottom.Name = "_ProjectNotesForm_Toolbars_Dock_Area_Bottom";
			this._ProjectNotesForm_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(610, 0);
			this._ProjectNotesForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// ProjectNotesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(610, 371);
			this.Controls.Add(this.notes);
			this.Controls.Add(this._ProjectNotesForm_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._ProjectNotesForm_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._ProjectNotesForm_Toolbars_Dock_Area_Top);
			this.Controls.Add(this._ProjectNotesForm_Toolbars_Dock_Area_Bottom);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ProjectNotesForm";
			this.Text = "Project Notes";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProjectNotesForm_FormClosing);
			this.Load += new System.EventHandler(this.ProjectNotesForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
