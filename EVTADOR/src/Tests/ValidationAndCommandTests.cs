/*
 * Checks the validation controls and the command manager on plain forms built in code. Add places
 * controls by tab index, and the first test relies on that: the summary is expected to list
 * failures in tab order, not in the order the controls were added. The command test raises
 * Application.Idle by hand to run update handlers, since no message loop goes idle during a test.
 */
using System;
using System.Windows.Forms;
using EVTADOR.Windows.Forms.CommandManagement;
using EVTADOR.Windows.Forms.Validation;
using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// Validation controls on a form, and command routing of menu items and toolbar buttons.
	/// </summary>
	[TestFixture]
	public class ValidationAndCommandTests
	{
		/// <summary>
		/// Creates a T at the given tab index and sets its top to 30 pixels per index step, so
		/// siblings with different indices do not overlap; index 2 lands at top 60.
		/// </summary>
		private static T Add<T>( Control parent, int tabIndex ) where T : Control, new()
		{
			T control = new T();
			control.TabIndex = tabIndex;
			control.Top = tabIndex * 30;
			parent.Controls.Add( control );
			return control;
		}

		/// <summary>
		/// Searches Application.OpenForms for a validation summary still shown; null when none is
		/// open, which the first test uses to check that the summary closed.
		/// </summary>
		private static ValidationSummaryForm OpenSummary()
		{
			foreach ( Form form in Application.OpenForms )
			{
				if ( form is ValidationSummaryForm ) return (ValidationSummaryForm)form;
			}
			return null;
		}

		[Test]
		public void FormValidatorKeepsTheDialogOpenAndListsTheFailuresInTabOrder()
		{
			using ( Form form = new Form() )
			{
				TextBox name = Add<TextBox>( form, 1 );
				// Added after the name box but given tab index 0, so its failure is expected first
				// in the summary.
				NumericTextBox quantity = Add<NumericTextBox>( form, 0 );
				RegularExpressionValidator nameValidator = new RegularExpressionValidator();
				nameValidator.ControlToValidate = name;
				nameValidator.ValidationExpression = "^[a-z]+$";
				nameValidator.ErrorMessage = "Enter a name in lower case.";
				Button ok = Add<Button>( form, 2 );
				ok.DialogResult = DialogResult.OK;
				form.AcceptButton = ok;

				FormValidator validator = new FormValidator();
				validator.HostingForm = form;
				ListValidationSummary summary = new ListValidationSummary();
				summary.SetErrorCaption( validator, "Check the entries" );
				summary.SetErrorMessage( validator, "These entries are not valid:" );
				validator.EndInit();

				// Both entries start invalid: a capital letter and a digit break ^[a-z]+$, and 1{2
				// is expected to fail the numeric box.
				name.Text = "Bob1";
				quantity.Text = "1{2";
				DialogResult result = DialogResult.None;
				string caption = null;
				System.Collections.ArrayList errors = null;
				// OK with invalid entries keeps the dialog open beside the summary; valid entries then close it.
				DialogDriver.Run( delegate { result = form.ShowDialog(); }, delegate { ok.PerformClick(); },
					delegate( Form shown )
					{
						caption = ((ValidationSummaryForm)shown).ErrorCaption;
						// Copies the summary's items before the entries are corrected, so the
						// assertions below see the failures as they were shown.
						errors = new System.Collections.ArrayList( ((ListBox)shown.Controls[0]).Items );
						name.Text = "bob";
						// Both entries now pass, so the second OK click can close the dialog.
						quantity.Text = "12";
						// With no window manager no form is active; as one does on a click, the dialog takes the X input focus.
						System.Diagnostics.Process.Start( "xdotool", "windowfocus " + form.Handle ).WaitForExit();
						ok.PerformClick();
					} );
				Assert.AreEqual( "Check the entries", caption );
				// The numeric message comes first because the quantity box has tab index 0.
				CollectionAssert.AreEqual( new object[] { "Entered data must be numeric.", "Enter a name in lower case." }, errors );
				Assert.IsTrue( validator.IsValid );
				Assert.AreEqual( DialogResult.OK, result );
				Assert.IsNull( OpenSummary() );
			}
		}

		[Test]
		public void NumericTextBoxAcceptsOnlyTheNumbersItsFlagsAllow()
		{
			using ( Form form = new Form() )
			{
				NumericTextBox box = Add<NumericTextBox>( form, 0 );
				box.ValidateOnChange = true;
				// With the default flags the box takes positive decimals only.
				string[] valid = { "12", "1.5" };
				// The box is a required field, so an empty one is invalid too.
				string[] invalid = { "", "-3", "1,2", "]]", "1{2" };
				foreach ( string text in valid ) { box.Text = text; Assert.IsTrue( box.IsValid, text ); }
				foreach ( string text in invalid ) { box.Text = text; Assert.IsFalse( box.IsValid, text ); }
				// Turning on negatives and integers-only flips both cases: -3 becomes valid and
				// 1.5 invalid.
				box.AllowNegative = true;
				box.IntegerOnly = true;
				box.Text = "-3";
				Assert.IsTrue( box.IsValid );
				box.Text = "1.5";
				Assert.IsFalse( box.IsValid );
			}
		}

		[Test]
		public void ContainerValidatorChecksTheValidatorsItsDepthReaches()
		{
			using ( Form form = new Form() )
			{
				Panel outer = Add<Panel>( form, 0 );
				Panel inner = Add<Panel>( outer, 0 );
				NumericTextBox direct = Add<NumericTextBox>( outer, 1 );
				NumericTextBox nested = Add<NumericTextBox>( inner, 0 );
				form.Show();
				direct.Text = "12";
				nested.Text = "x";

				ContainerValidator validator = new ContainerValidator();
				validator.HostingForm = form;
				validator.ContainerToValidate = outer;
				// ContainerOnly looks only at controls placed straight in outer, where 12 is
				// valid; All also reaches the nested box holding x, which fails.
				validator.ValidationDepth = ValidationDepth.ContainerOnly;
				validator.Validate();
				Assert.IsTrue( validator.IsValid );
				validator.ValidationDepth = ValidationDepth.All;
				validator.Validate();
				Assert.IsFalse( validator.IsValid );
			}
		}

		[Test]
		public void ContainerValidatorOnAFormWithoutValidatorsIsValid()
		{
			using ( Form form = new Form() )
			{
				ContainerValidator validator = new ContainerValidator();
				validator.HostingForm = form;
				validator.ContainerToValidate = form;
				validator.Validate();
				Assert.IsTrue( validator.IsValid );
			}
		}

		/// <summary>
		/// ToolBar raises ButtonClick only from its protected OnButtonClick, so this subclass
		/// exposes it to click a button from code.
		/// </summary>
		private class TestToolBar : ToolBar
		{
			public void Click( ToolBarButton button )
			{
				OnButtonClick( new ToolBarButtonClickEventArgs( button ) );
			}
		}

		[Test]
		public void CommandManagerRoutesClicksAndUpdatesEveryInstance()
		{
			using ( Form form = new Form() )
			{
				MenuItem menuItem = new MenuItem( "&Save" );
				form.Menu = new MainMenu( new MenuItem[] { new MenuItem( "&File", new MenuItem[] { menuItem } ) } );
				TestToolBar toolBar = new TestToolBar();
				ToolBarButton button = new ToolBarButton( "Save" );
				toolBar.Buttons.Add( button );
				form.Controls.Add( toolBar );

				int runs = 0;
				bool canSave = false;
				CommandManager manager = new CommandManager();
				manager.Commands.Add( new Command( "Save",
					delegate { runs++; },
					delegate( object sender, CommandUpdateEventArgs e ) { e.Command.Enabled = canSave; } ) );
				// The command must already be in manager.Commands, because adding instances
				// reaches their executors through the command's manager.
				manager.Commands["Save"].CommandInstances.Add( new object[] { menuItem, button } );
				form.Show();

				// The update handler sets Enabled to false, and that one setter disables both
				// instances.
				Application.RaiseIdle( EventArgs.Empty );
				Assert.IsFalse( menuItem.Enabled );
				Assert.IsFalse( button.Enabled );
				canSave = true;
				Application.RaiseIdle( EventArgs.Empty );
				Assert.IsTrue( menuItem.Enabled && button.Enabled );

				// One click through each instance runs the same execute handler, so runs reaches
				// 2.
				menuItem.PerformClick();
				toolBar.Click( button );
				Assert.AreEqual( 2, runs );

				// Dispose unhooks the manager from Application.Idle, so the idle pass below runs
				// no update handler and the item stays enabled even though canSave is now false.
				manager.Dispose();
				canSave = false;
				Application.RaiseIdle( EventArgs.Empty );
				Assert.IsTrue( menuItem.Enabled, "A disposed manager still updated its commands." );
			}
		}
	}
}
