using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GarriVan.UI;
using Infragistics.Win.UltraWinToolbars;
using NUnit.Framework;

namespace GarriVan.Tests
{
	/// <summary>
	/// Drives the IDE as a user does: starts the real MainForm (as App.Run does, without the
	/// splash), clicks tools through the menu and tool bar items the tool bars manager shows,
	/// answers modal dialogs and message boxes from a timer, finds controls and child forms, and
	/// closes the IDE without prompts. Settings, layouts and the recent list go to a fresh folder.
	/// Use it from [Apartment(ApartmentState.STA)] tests.
	/// </summary>
	public sealed class IdeDriver : IDisposable
	{
		public readonly MainForm Form;

		/// <summary>
		/// The folder that stands for the user's local and roaming application data, emptied at
		/// the start of each test run.
		/// </summary>
		public static readonly string Home = Path.Combine(TestContext.CurrentContext.TestDirectory, "IdeTests");

		static IdeDriver()
		{
			if (Directory.Exists(Home)) Directory.Delete(Home, true);
			Directory.CreateDirectory(Home);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
			// The event browser reads events.xml beside the running program, here the test runner.
			string events = Path.Combine(Application.StartupPath, "events.xml");
			if (!File.Exists(events)) File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "events.xml"), events);
		}

		public IdeDriver()
		{
			Form = new MainForm();
			Form.Show();
			Pump();
		}

		/// <summary>
		/// Mono raises Application.Idle only from a message loop, not from DoEvents; its Application
		/// has a RaiseIdle that the reference assemblies do not show.
		/// </summary>
		private static readonly MethodInfo RaiseIdle = typeof(Application).GetMethod("RaiseIdle", BindingFlags.Static | BindingFlags.Public);

		/// <summary>
		/// Handles the waiting messages and raises Idle for a while, so that paints, layouts,
		/// timers and Idle handlers run.
		/// </summary>
		public void Pump(int milliseconds = 100)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			do
			{
				Application.DoEvents();
				RaiseIdle.Invoke(null, new object[] { EventArgs.Empty });
				Thread.Sleep(10);
			}
			while (DateTime.Now < end);
		}

		/// <summary>
		/// Clicks the menu or tool bar item of the tool with the key, so the manager raises
		/// ToolClick; the tool must be enabled and shown. Submenus are opened to find it. The
		/// dialogs the click opens get the answers, as in Run.
		/// </summary>
		public void Click(string key, params Action<Form>[] answers)
		{
			Click(Form, key, answers);
		}

		/// <summary>
		/// Clicks a tool of the tool bars that belong to the form or user control (a chart window,
		/// a pane), as Item finds it.
		/// </summary>
		public void Click(Control owner, string key, params Action<Form>[] answers)
		{
			ToolStripItem item = Item(owner, key);
			Assert.IsNotNull(item, "No item for tool " + key);
			Assert.IsTrue(item.Enabled && item.Available, "Tool " + key + " cannot be clicked");
			// The menus opened to find the item give the focus back once they have closed.
			Pump();
			Run(item.PerformClick, answers);
			Pump();
		}

		/// <summary>
		/// The first menu or tool bar item that shows the tool with the key, or null: the IDE's
		/// own tool bars come first.
		/// </summary>
		public ToolStripItem Item(string key)
		{
			return Item(Form, key);
		}

		/// <summary>
		/// The first item with the key on the tool bars of the form or user control, else on those
		/// of the windows and panes inside it.
		/// </summary>
		public static ToolStripItem Item(Control owner, string key)
		{
			foreach (bool own in new bool[] { true, false })
			{
				foreach (Control control in Controls(owner))
				{
					ToolStrip strip = control as ToolStrip;
					Control container = control.Parent;
					while (!(container is Form || container is UserControl)) container = container.Parent;
					ToolStripItem item = strip != null && (container == owner || !own) ? FindItem(strip.Items, key) : null;
					if (item != null) return item;
				}
			}
			return null;
		}

		private static ToolStripItem FindItem(ToolStripItemCollection items, string key)
		{
			foreach (ToolStripItem item in items)
			{
				ToolBase tool = item.Tag as ToolBase;
				if (tool != null && tool.Key == key) return item;
				ToolStripDropDownItem menu = item as ToolStripDropDownItem;
				if (menu == null) continue;
				// Opening the menu builds its items as they are now.
				menu.ShowDropDown();
				ToolStripItem found = FindItem(menu.DropDownItems, key);
				menu.HideDropDown();
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>
		/// Runs an action that opens modal dialogs and gives each new dialog the next answer.
		/// </summary>
		public static void Run(Action action, params Action<Form>[] answers)
		{
			Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
			List<Form> seen = new List<Form>();
			List<string> unexpected = new List<string>();
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
					{
						if (seen.Contains(form) || !form.Visible || !form.Modal) continue;
						seen.Add(form);
						if (queue.Count > 0) queue.Dequeue()(form);
						else
						{
							unexpected.Add(form.Text);
							form.Close();
						}
						break;
					}
				};
				timer.Start();
				action();
			}
			CollectionAssert.IsEmpty(unexpected, "Unexpected dialogs.");
			Assert.AreEqual(0, queue.Count, "Not every expected dialog opened.");
		}

		/// <summary>
		/// Answers a message box (or any dialog) with the result.
		/// </summary>
		public static Action<Form> Answer(DialogResult result)
		{
			return delegate(Form box) { box.DialogResult = result; };
		}

		/// <summary>
		/// Answers an open or save file dialog with the file.
		/// </summary>
		public static Action<Form> AnswerFile(string path)
		{
			return delegate(Form dialog)
			{
				foreach (Control control in Controls(dialog))
				{
					if (control.GetType() == typeof(ComboBox) && ((ComboBox)control).DropDownStyle != ComboBoxStyle.DropDownList)
					{
						control.Text = path;
						break;
					}
				}
				dialog.AcceptButton.PerformClick();
			};
		}

		/// <summary>
		/// Lets the test work in the dialog (fill it in) and then presses the button with the text.
		/// </summary>
		public static Action<Form> Fill(Action<Form> fill, string button)
		{
			return delegate(Form dialog)
			{
				fill(dialog);
				foreach (Control control in Controls(dialog))
				{
					if (control is Button && control.Text.Replace("&", "") == button)
					{
						((Button)control).PerformClick();
						return;
					}
				}
				Assert.Fail("No button " + button + " in " + dialog.Text);
			};
		}

		/// <summary>
		/// Calls a control's protected On... method (OnMouseDown, OnLinkClicked, ...), as the
		/// user's input does.
		/// </summary>
		public static void Raise(Control control, string method, EventArgs e)
		{
			control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { e.GetType() }, null)
				.Invoke(control, new object[] { e });
		}

		/// <summary>
		/// The control with the name under the root.
		/// </summary>
		public static T Find<T>(Control root, string name) where T : Control
		{
			Control[] found = root.Controls.Find(name, true);
			Assert.AreEqual(1, found.Length, name);
			return (T)found[0];
		}

		/// <summary>
		/// The first MDI child of the type, or null.
		/// </summary>
		public T Child<T>() where T : Form
		{
			foreach (Form child in Form.MdiChildren)
			{
				if (child is T) return (T)child;
			}
			return null;
		}

		/// <summary>
		/// Every control under the root, depth first.
		/// </summary>
		public static IEnumerable<Control> Controls(Control root)
		{
			foreach (Control control in root.Controls)
			{
				yield return control;
				foreach (Control inner in Controls(control)) yield return inner;
			}
		}

		/// <summary>
		/// Closes the IDE, answering No to an unsaved-changes prompt, and unregisters the project.
		/// </summary>
		public void Dispose()
		{
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
					{
						if (form.Modal) { form.DialogResult = DialogResult.No; break; }
					}
				};
				timer.Start();
				if (!Form.IsDisposed) Form.Close();
			}
			if (Registry.Project != null) Registry.UnregisterProject();
			Form.Dispose();
		}
	}
}
