using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace EVTADOR.Windows.Forms
{
	/// <summary>
	/// FormPosManager's store: each form's bounds and window state, kept by form name in
	/// FormPos.xml in the user's application data folder, so a form opens where it was closed.
	/// </summary>
	public sealed class FormPos
	{
		private static readonly object m_fileLock = new object();

		private FormPos() {}

		private static string StoreFile
		{
			get { return Path.Combine(Application.UserAppDataPath, "FormPos.xml"); }
		}

		/// <summary>
		/// Stores the form's normal bounds and whether it is maximized.
		/// </summary>
		public static void SaveForm(Form form)
		{
			Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
			lock (m_fileLock)
			{
				XmlDocument doc = Load();
				XmlElement node = Find(doc, form.Name);
				if (node == null)
				{
					node = doc.CreateElement("form");
					node.SetAttribute("name", form.Name);
					doc.DocumentElement.AppendChild(node);
				}
				node.SetAttribute("left", bounds.Left.ToString());
				node.SetAttribute("top", bounds.Top.ToString());
				node.SetAttribute("width", bounds.Width.ToString());
				node.SetAttribute("height", bounds.Height.ToString());
				node.SetAttribute("maximized", (form.WindowState == FormWindowState.Maximized).ToString());
				doc.Save(StoreFile);
			}
		}

		/// <summary>
		/// Puts the form back where it was saved; false when nothing is stored for it or the
		/// stored place is on no screen.
		/// </summary>
		public static bool RestoreForm(Form form)
		{
			XmlElement node;
			lock (m_fileLock)
			{
				node = Find(Load(), form.Name);
			}
			if (node == null)
			{
				return false;
			}
			Rectangle bounds = new Rectangle(
				Int32.Parse(node.GetAttribute("left")), Int32.Parse(node.GetAttribute("top")),
				Int32.Parse(node.GetAttribute("width")), Int32.Parse(node.GetAttribute("height")));
			if (!Screen.FromRectangle(bounds).WorkingArea.IntersectsWith(bounds))
			{
				return false;
			}
			form.Bounds = bounds;
			// Again once the form has loaded: loading scales a form to its font, and the stored size
			// is scaled already, so a dialog grew each time it opened.
			form.Load += delegate
			{
				if (form.WindowState == FormWindowState.Normal)
				{
					form.Bounds = bounds;
				}
			};
			if (Boolean.Parse(node.GetAttribute("maximized")))
			{
				form.WindowState = FormWindowState.Maximized;
			}
			return true;
		}

		/// <summary>
		/// Centres the form on its screen: in the working area, or in the whole screen when
		/// workingArea is false.
		/// </summary>
		public static void CenterForm(Form form, bool workingArea)
		{
			Screen screen = Screen.FromControl(form);
			Rectangle area = workingArea ? screen.WorkingArea : screen.Bounds;
			form.Location = new Point(area.Left + (area.Width - form.Width) / 2, area.Top + (area.Height - form.Height) / 2);
		}

		private static XmlDocument Load()
		{
			XmlDocument doc = new XmlDocument();
			if (File.Exists(StoreFile))
			{
				doc.Load(StoreFile);
			}
			else
			{
				doc.AppendChild(doc.CreateElement("forms"));
			}
			return doc;
		}

		private static XmlElement Find(XmlDocument doc, string name)
		{
			foreach (XmlElement node in doc.DocumentElement.ChildNodes)
			{
				if (node.GetAttribute("name") == name)
				{
					return node;
				}
			}
			return null;
		}
	}
}
