/*
 * Drives the library's Windows Forms controls on a real display: a splash screen's timing across
 * threads, form positions saved when a form closes and restored on registration, painting of the
 * themed controls, the configuration form's panel switching and guarded save, navigation view
 * layout and the progress bar. Paint and Colours turn a control's drawing into a count of distinct
 * colours. OnScreen maps bounds to screen coordinates so controls in different parents can be
 * compared. DialogDriver.Find fetches named child controls and fails unless exactly one matches.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EVTADOR.Windows.Forms;
using EVTADOR.Windows.Forms.Navigation;
using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// The library's Windows Forms parts under Xvfb.
	/// </summary>
	[TestFixture]
	public class FormsTests
	{
		[Test]
		public void SplashScreenTakesStatusFromAnotherThreadAndClosesItselfAfterItsTime()
		{
			SplashForm splash = new SplashForm();
			splash.BackgroundPicture = new Bitmap( 360, 320 );
			splash.Copyright = "Copyright";
			splash.CopyrightLocation = new Rectangle( 25, 280, 320, 24 );
			splash.StatusLocation = new Rectangle( 25, 300, 320, 24 );
			splash.RoundedCorners = true;

			Stopwatch watch = Stopwatch.StartNew();
			// The splash shows and closes on its own, so the test polls Visible. The 5 and 10
			// second caps end a failing test instead of hanging it.
			SplashScreenController.Show( splash, 1 );
			while ( !splash.Visible && watch.ElapsedMilliseconds < 5000 ) Thread.Sleep( 20 );
			Assert.IsTrue( splash.Visible, "The splash screen did not show." );
			// Sent from the test thread while the splash is showing; the test only checks that
			// this does not keep it from closing.
			SplashScreenController.SetStatusMessage( "Loading the main module" );
			while ( splash.Visible && watch.ElapsedMilliseconds < 10000 ) Thread.Sleep( 20 );
			Assert.IsFalse( splash.Visible, "The splash screen did not close itself." );
			// Asked to stay 1 second; 900 ms leaves 100 ms of slack for timer resolution.
			Assert.GreaterOrEqual( watch.ElapsedMilliseconds, 900 );
		}

		[Test]
		public void FormPosManagerRestoresAFormWhereItWasClosed()
		{
			// Without the position file nothing is stored for "NeverSaved", so the form is
			// expected centred in the working area: for 1024x768 at (0,0), a 200x100 form lands at
			// (412, 334).
			File.Delete( Path.Combine( Application.UserAppDataPath, "FormPos.xml" ) );
			using ( Form unsaved = new Form() )
			{
				unsaved.Name = "NeverSaved";
				unsaved.Size = new Size( 200, 100 );
				FormPosManager.GetInstance().RegisterForm( unsaved );
				Rectangle area = Screen.PrimaryScreen.WorkingArea;
				Assert.AreEqual( new Point( area.Left + ( area.Width - 200 ) / 2, area.Top + ( area.Height - 100 ) / 2 ), unsaved.Location );
			}

			Form first = new Form();
			first.Name = "PositionedForm";
			FormPosManager.GetInstance().RegisterForm( first );
			first.Show();
			// The bounds are set after Show, so Close stores them under the form's Name. A later
			// form with the same Name must get exactly these bounds back.
			first.Bounds = new Rectangle( 100, 120, 300, 200 );
			first.Close();

			using ( Form next = new Form() )
			{
				next.Name = "PositionedForm";
				FormPosManager.GetInstance().RegisterForm( next );
				Assert.AreEqual( new Rectangle( 100, 120, 300, 200 ), next.Bounds );
			}
		}

		private static Bitmap Paint( Control control )
		{
			Bitmap bitmap = new Bitmap( control.Width, control.Height );
			control.DrawToBitmap( bitmap, new Rectangle( Point.Empty, control.Size ) );
			return bitmap;
		}

		/// <summary>
		/// Counts distinct ARGB values; one colour means the control drew nothing over its
		/// background.
		/// </summary>
		private static int Colours( Bitmap bitmap )
		{
			System.Collections.Generic.HashSet<int> colours = new System.Collections.Generic.HashSet<int>();
			for ( int x = 0; x < bitmap.Width; x++ )
				for ( int y = 0; y < bitmap.Height; y++ )
					colours.Add( bitmap.GetPixel( x, y ).ToArgb() );
			return colours.Count;
		}

		[Test]
		public void ThemedControlsPaintWithoutThemes()
		{
			// Themes are off here, so every control below takes its non-themed drawing path.
			Assert.IsFalse( XPThemeManager.RenderWithThemes );
			TileLabel tile = new TileLabel();
			tile.EnableGradient = true;
			tile.EnableColorBorder = true;
			GradientLabel gradient = new GradientLabel();
			gradient.EnableGradient = true;
			CaptionedPanel captioned = new CaptionedPanel();
			captioned.CaptionText = "Caption";
			captioned.EnableGradient = true;
			ThemedCheckBox check = new ThemedCheckBox();
			check.Checked = true;
			ThemedRadioButton radio = new ThemedRadioButton();
			radio.Checked = true;
			// Each of these is expected to draw text or a shape. They are stacked at x = 200 in
			// 44-pixel steps, 40 pixels high, so none overlaps another.
			Control[] drawn = { new ThemedButton(), check, radio, new ThemedGroupBox(), new ThemedLabel(), tile, gradient, new SeparatorLine() };
			// Each of these paints its back colour; the captioned panel's caption is a TileLabel.
			Control[] plain = { new ThemedPanel(), new ThemedUserControl(), new ThemedTabPage(), captioned };

			using ( Form form = new Form() )
			{
				form.ClientSize = new Size( 600, 600 );
				TabControl tabs = new TabControl();
				// The themed tab page can only be placed inside a TabControl.
				tabs.TabPages.Add( (TabPage)plain[2] );
				form.Controls.Add( tabs );
				int y = 0;
				foreach ( Control control in drawn )
				{
					control.Text = "Text";
					control.SetBounds( 200, y, 120, 40 );
					form.Controls.Add( control );
					y += 44;
				}
				form.Controls.Add( plain[0] );
				form.Controls.Add( plain[1] );
				form.Controls.Add( plain[3] );
				form.Show();
				Application.DoEvents();

				foreach ( Control control in drawn )
				{
					Assert.Greater( Colours( Paint( control ) ), 1, control.GetType().Name + " painted nothing." );
				}
				foreach ( Control control in plain )
				{
					// Set after the form is shown; the pixel at (5,5) must already be the new
					// colour when the control is drawn again.
					control.BackColor = Color.LightGreen;
					Assert.AreEqual( Color.LightGreen.ToArgb(), Paint( control ).GetPixel( 5, 5 ).ToArgb(), control.GetType().Name );
				}
			}
		}

		/// <summary>
		/// Lets the test choose what validation returns and count how often saving runs.
		/// </summary>
		private class TestConfigurationForm : ConfigurationFormBase
		{
			public bool Valid;
			public int Saves;

			protected override bool ValidateSettings()
			{
				return Valid;
			}

			protected override void SaveSettings()
			{
				Saves++;
			}
		}

		[Test]
		public void ConfigurationFormShowsTheSelectedItemsPanelAndSavesOnlyValidSettings()
		{
			using ( TestConfigurationForm form = new TestConfigurationForm() )
			{
				TreeNode category = form.AddCategoryNode( "Scale" );
				CaptionedPanel units = new CaptionedPanel();
				form.Controls.Add( units );
				TreeNode item = form.AddConfigurationItemNode( category, "Units", units );
				System.Collections.Generic.List<TreeNode> clicked = new System.Collections.Generic.List<TreeNode>();
				// Records every node the form reports as clicked; the last entry is the one
				// checked.
				form.ConfigurationNodeClicked += delegate( object sender, ConfigurationNodeClickedEventArgs e ) { clicked.Add( e.ConfigurationNode ); };
				form.Show();

				// Expected to select the first item node, raise the event, caption the item's
				// panel with the node text, enable it and bring it to the front (child index 0).
				form.ShowFirstConfigurationItem();
				Assert.AreEqual( item, clicked[clicked.Count - 1] );
				Assert.AreEqual( "Units", units.CaptionText );
				Assert.IsTrue( units.Enabled );
				Assert.AreEqual( 0, form.Controls.GetChildIndex( units ) );

				// A category node has no panel, so selecting it disables the item's panel and
				// sends it back from the front.
				DialogDriver.Find<TreeView>( form, "configurationItems" ).SelectedNode = category;
				Assert.IsFalse( units.Enabled );
				Assert.AreNotEqual( 0, form.Controls.GetChildIndex( units ) );

				Button save = DialogDriver.Find<Button>( form, "saveButton" );
				// With Valid false, saving must neither call SaveSettings nor close the dialog;
				// with Valid true it saves once and sets DialogResult.OK.
				save.PerformClick();
				Assert.AreEqual( 0, form.Saves );
				Assert.AreEqual( DialogResult.None, form.DialogResult );
				form.Valid = true;
				save.PerformClick();
				Assert.AreEqual( 1, form.Saves );
				Assert.AreEqual( DialogResult.OK, form.DialogResult );
			}
		}

		/// <summary>
		/// Bounds are relative to the parent, so converting through the parent gives screen
		/// coordinates for controls in different containers.
		/// </summary>
		private static Rectangle OnScreen( Control control )
		{
			return control.Parent.RectangleToScreen( control.Bounds );
		}

		[Test]
		public void NavigationViewsLayOutTitleListAndData()
		{
			// Both view kinds must lay out the same: title at the top of the view, list below it,
			// data to the list's right and as tall as the list.
			ChildViewBase[] views = { new ChildListViewBase(), new ChildCheckedListBoxBase() };
			foreach ( ChildViewBase view in views )
			{
				using ( Form form = new Form() )
				{
					view.Dock = DockStyle.Fill;
					form.Controls.Add( view );
					form.ClientSize = new Size( 640, 480 );
					form.Show();
					Rectangle title = OnScreen( DialogDriver.Find<Control>( view, "childTitle" ) );
					Rectangle list = OnScreen( DialogDriver.Find<Control>( view, "itemsList" ) );
					Rectangle data = OnScreen( DialogDriver.Find<Control>( view, "panelData" ) );
					Assert.AreEqual( view.RectangleToScreen( view.ClientRectangle ).Top, title.Top );
					Assert.GreaterOrEqual( list.Top, title.Bottom );
					Assert.Greater( data.Left, list.Right );
					Assert.AreEqual( list.Height, data.Height );
				}
			}

			// Moving the list's splitter fits its one column to the new width.
			using ( Form form = new Form() )
			{
				ChildListViewBase view = new ChildListViewBase();
				form.Controls.Add( view );
				form.Show();
				Splitter splitter = DialogDriver.Find<Splitter>( view, "splitter" );
				ListView list = DialogDriver.Find<ListView>( view, "itemsList" );
				splitter.SplitPosition = 220;
				// DoEvents lets the resize handling run before the check. The column must be 30
				// pixels narrower than the list, so a 220-pixel list holds a 190-pixel column.
				Application.DoEvents();
				Assert.AreEqual( list.Width - 30, list.Columns[0].Width );
			}
		}

		[Test]
		public void ProgressBarFormShowsAFractionAsPercent()
		{
			using ( EVTADOR.Windows.Forms.Progress.ProgressBarForm form = new EVTADOR.Windows.Forms.Progress.ProgressBarForm() )
			{
				form.Show();
				// The fraction 0.42 becomes a bar value of 42 and reads back within 0.001, as
				// floats are not exact. A fraction above 1 must throw.
				form.Percent = 0.42f;
				ProgressBar bar = DialogDriver.Find<ProgressBar>( form, "progressBar" );
				Assert.AreEqual( 42, bar.Value );
				// The whole bar must fit inside the form's client area.
				Assert.IsTrue( form.ClientRectangle.Contains( bar.Bounds ), bar.Bounds + " lies outside " + form.ClientRectangle );
				Assert.AreEqual( 0.42f, form.Percent, 0.001f );
				Assert.Throws<ApplicationException>( delegate { form.Percent = 1.5f; } );
			}
		}
	}
}
