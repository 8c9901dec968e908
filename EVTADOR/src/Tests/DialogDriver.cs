using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// Runs a UI action that opens modal dialogs and answers each new dialog in turn, as a person
	/// would, from a timer on the UI thread. Also finds controls and menu items by name.
	/// </summary>
	public static class DialogDriver
	{
		public static void Run( Action action, params Action<Form>[] answers )
		{
			Queue<Action<Form>> queue = new Queue<Action<Form>>( answers );
			List<Form> seen = new List<Form>();
			List<string> unexpected = new List<string>();
			foreach ( Form form in Application.OpenForms ) seen.Add( form );
			using ( Timer timer = new Timer() )
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach ( Form form in Application.OpenForms )
					{
						if ( seen.Contains( form ) || !form.Visible ) continue;
						seen.Add( form );
						if ( queue.Count > 0 ) queue.Dequeue()( form );
						else
						{
							unexpected.Add( form.Text );
							form.Close();
						}
						break;
					}
				};
				timer.Start();
				action();
			}
			CollectionAssert.IsEmpty( unexpected, "Unexpected dialogs." );
			Assert.AreEqual( 0, queue.Count, "Not every expected dialog opened." );
		}

		/// <summary>
		/// Answers a message box with the given button.
		/// </summary>
		public static Action<Form> Answer( DialogResult result )
		{
			return delegate( Form box ) { box.DialogResult = result; };
		}

		public static T Find<T>( Control root, string name ) where T : Control
		{
			Control[] found = root.Controls.Find( name, true );
			Assert.AreEqual( 1, found.Length, name );
			return (T)found[0];
		}

		public static MenuItem FindMenu( Menu menu, string text )
		{
			foreach ( MenuItem item in menu.MenuItems )
			{
				if ( item.Text == text ) return item;
				MenuItem inner = item.MenuItems.Count > 0 ? FindMenu( item, text ) : null;
				if ( inner != null ) return inner;
			}
			return null;
		}
	}
}
