using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GarriVan.Commands.UI;
using GarriVan.DataStructures;
using GarriVan.UI;
using Infragistics.Win.UltraWinTree;
using NUnit.Framework;

namespace GarriVan.Tests
{
	/// <summary>
	/// The task list, the project notes and printing, driven in the IDE as a user does.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class NotesTasksPrintTests
	{
		[Test]
		public void TaskAddedEditedAndRemovedShowsInTheListAndTheProject()
		{
			using (IdeDriver ide = new IdeDriver())
			{
				ide.Click("NewProject");
				ListView list = IdeDriver.Find<ListView>(ide.Form, "taskListView");
				ide.Click("Add Task", EditTask("Check the tare", "40"));
				Assert.AreEqual("Check the tare", Registry.Project.Tasks[0].Description);
				Assert.AreEqual("40%", list.Items[0].SubItems[2].Text);

				list.Items[0].Selected = true;
				ide.Pump();
				Assert.AreEqual(1, list.Items[0].ImageIndex, "the selected task's image");
				ide.Click("Edit Task", EditTask("Check the tare twice", "80"));
				Assert.AreEqual(80, Registry.Project.Tasks[0].Completed);
				Assert.AreEqual("Check the tare twice", list.Items[0].Text);

				list.Items[0].Selected = true;
				ide.Pump();
				ide.Click("Remove Task");
				Assert.IsEmpty(Registry.Project.Tasks);
				Assert.IsEmpty(list.Items);
			}
		}

		[Test]
		public void TaskWithNoDueDateOpensInTheEditor()
		{
			using (TaskEditorForm editor = new TaskEditorForm(new Task { Description = "Someday" }))
			{
				Assert.AreEqual(DateTime.Today, IdeDriver.Find<DateTimePicker>(editor, "taskDueDate").Value);
			}
		}

		[Test]
		public void TaskEditorOpensAtTheSizeItWasClosedAt()
		{
			using (IdeDriver ide = new IdeDriver())
			{
				ide.Click("NewProject");
				int first = 0, second = 0;
				ide.Click("Add Task", IdeDriver.Fill(dialog => first = dialog.Width, "Cancel"));
				ide.Click("Add Task", IdeDriver.Fill(dialog => second = dialog.Width, "Cancel"));
				Assert.AreEqual(first, second);
			}
		}

		[Test]
		public void NotesFormattedFromTheToolBarAreWrittenToTheProject()
		{
			using (IdeDriver ide = new IdeDriver())
			{
				ide.Click("NewProject");
				ide.Click("Project Notes");
				RichTextBox notes = IdeDriver.Find<RichTextBox>(ide.Child<ProjectNotesForm>(), "notes");
				notes.Text = "Weigh twice";
				notes.SelectAll();
				ide.Click("Bold");
				StringAssert.Contains("Weigh twice", Registry.Project.ProjectNotes);
				StringAssert.Contains(@"\b", Registry.Project.ProjectNotes);
			}
		}

		/// <summary>
		/// A second preview opens a new dialog on the same document; it shows the pages again.
		/// </summary>
		[Test]
		public void NotesPrintPreviewEndsWithThePagesOfTheText()
		{
			using (IdeDriver ide = new IdeDriver())
			{
				ide.Click("NewProject");
				ide.Click("Project Notes");
				IdeDriver.Find<RichTextBox>(ide.Child<ProjectNotesForm>(), "notes").Text = string.Join("\n", new string[200]).Replace("\n", "A line of the notes\n");
				int first = 0, second = 0;
				ide.Click("Print Preview", dialog => first = PreviewPages(dialog));
				ide.Click("Print Preview", dialog => second = PreviewPages(dialog));
				Assert.Greater(first, 1);
				Assert.AreEqual(first, second);
			}
		}

		/// <summary>
		/// Twenty blocks under one another are taller than a page: in landscape with a top margin of
		/// 40 mm the chart goes on three pages. A job ends with the settings it began with made portrait:
		/// Mono hands their orientation to CUPS, which would turn each page after the first. The next
		/// job is landscape again. Each page is a landscape sheet within the margins set, though Mono
		/// takes the margins off the paper before turning it.
		/// </summary>
		[Test]
		public void ChartPrintPreviewEndsWithThePagesOfTheChart()
		{
			using (IdeDriver ide = new IdeDriver())
			{
				OpenLongChart(ide);
				ide.Click("Page Setup", IdeDriver.Fill(dialog =>
				{
					IdeDriver.Find<Control>(dialog, "textbox_top").Text = "40";
					IdeDriver.Find<RadioButton>(dialog, "radio_landscape").Checked = true;
				}, "OK"));
				object prnFlow = typeof(MainForm).GetField("m_prnFlow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ide.Form);
				PrintDocument document = (PrintDocument)prnFlow.GetType().GetField("printDoc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(prnFlow);
				PageSettings job = null;
				document.BeginPrint += delegate { job = document.DefaultPageSettings; };
				Rectangle sheet = Rectangle.Empty, margins = Rectangle.Empty;
				document.PrintPage += delegate(object sender, PrintPageEventArgs e) { sheet = e.PageBounds; margins = e.MarginBounds; };
				int pages = 0;
				ide.Click("Print Preview", dialog => pages = PreviewPages(dialog));
				Assert.AreEqual(3, pages);
				Assert.Greater(sheet.Width, sheet.Height, "a landscape sheet");
				Margins set = job.Margins;
				Assert.AreEqual(new Rectangle(set.Left, set.Top, sheet.Width - set.Left - set.Right, sheet.Height - set.Top - set.Bottom), margins);
				Assert.IsFalse(job.Landscape, "the settings the job ended with");
				Assert.IsTrue(document.DefaultPageSettings.Landscape, "the settings of the next job");
			}
		}

		/// <summary>
		/// The preview after the print shows the pages and prints nothing, though Mono's print dialog
		/// leaves its print controller in the document.
		/// </summary>
		[Test]
		public void PrintingFromPageTwoPrintsNoBlankPageBeforeItAndThePreviewAfterItPrintsNothing()
		{
			using (IdeDriver ide = new IdeDriver())
			{
				OpenLongChart(ide);
				object prnFlow = typeof(MainForm).GetField("m_prnFlow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ide.Form);
				PrintDocument document = (PrintDocument)prnFlow.GetType().GetField("printDoc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(prnFlow);
				document.PrintController = new PreviewPrintController();
				int pages = 0;
				document.PrintPage += delegate { pages++; };
				ide.Click("Print", IdeDriver.Fill(dialog =>
				{
					foreach (Control control in IdeDriver.Controls(dialog))
					{
						if (control is RadioButton && control.Text == "Pa&ges") ((RadioButton)control).Checked = true;
						if (control.GetType() == typeof(TextBox)) control.Text = "2";
					}
				}, "OK"));
				Assert.AreEqual(1, pages);
				ide.Click("Print Preview", dialog => pages = PreviewPages(dialog));
				Assert.AreEqual(2, pages, "the pages of the preview");
			}
		}

		[Test]
		public void PageSetupKeepsTheMarginsItWasGiven()
		{
			using (IdeDriver ide = new IdeDriver())
			{
				string first = null, second = null;
				ide.Click("Page Setup", IdeDriver.Fill(dialog => first = IdeDriver.Find<Control>(dialog, "textbox_left").Text, "OK"));
				ide.Click("Page Setup", IdeDriver.Fill(dialog => second = IdeDriver.Find<Control>(dialog, "textbox_left").Text, "OK"));
				Assert.AreEqual(first, second);
			}
		}

		private static Action<Form> EditTask(string description, string percent)
		{
			return IdeDriver.Fill(dialog =>
			{
				IdeDriver.Find<TextBox>(dialog, "taskDescription").Text = description;
				IdeDriver.Find<TextBox>(dialog, "percentCompleted").Text = percent;
			}, "Save");
		}

		/// <summary>
		/// A new project whose Startup has twenty message blocks, opened from the event explorer.
		/// </summary>
		private static void OpenLongChart(IdeDriver ide)
		{
			ide.Click("NewProject");
			IRiteMethod startup = Registry.Project.GetProcedure("Startup");
			string key = startup.AddCommandNode(new DisplayMessageCommandNode(null));
			for (int i = 1; i < 20; i++)
			{
				DisplayMessageCommandNode node = new DisplayMessageCommandNode(null);
				startup.AddCommandNode(node, key, FlowPath.TruePath);
				key = node.Key;
			}
			UltraTree tree = IdeDriver.Find<UltraTree>(IdeDriver.Find<EventBrowser>(ide.Form, "eventBrowser"), "ultraTree");
			tree.GetNodeByKey("Startup").Selected = true;
			IdeDriver.Raise(tree, "OnDoubleClick", EventArgs.Empty);
			ide.Pump();
		}

		/// <summary>
		/// The pages the preview dialog shows (Mono's preview control keeps them in page_infos);
		/// then it is closed.
		/// </summary>
		private static int PreviewPages(Form dialog)
		{
			PrintPreviewControl preview = ((PrintPreviewDialog)dialog).PrintPreviewControl;
			try
			{
				// Drawing the pages opens no dialog: Mono's preview shows its errors in a message box.
				IdeDriver.Run(preview.Refresh);
				return ((PreviewPageInfo[])typeof(PrintPreviewControl).GetField("page_infos", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preview)).Length;
			}
			finally
			{
				dialog.Close();
			}
		}
	}
}
