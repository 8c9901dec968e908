/*
 * Dialog for creating or editing a task's description, due date and percent completed. Both
 * constructors start with today's date, and the Task overload then copies that task's values into
 * the controls. Every edit re-runs Validate, which enables Save only when the percent parses to
 * 0–100, the description is not empty and the due date is not before today. Save writes the
 * control values into the given task, or a new one when none was given, and sets DialogResult to
 * OK; the caller reads the outcome from Task.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

using EVTADOR.Windows.Forms;

namespace GarriVan.UI
{
	/// <summary>
	/// Dialog for editing a task.
	/// </summary>
	public class TaskEditorForm : DialogBase
	{
		private Task	m_task;

		private EVTADOR.Windows.Forms.ThemedLabel themedLabel1;
		private EVTADOR.Windows.Forms.ThemedLabel themedLabel2;
		private EVTADOR.Windows.Forms.ThemedLabel themedLabel3;
		private System.Windows.Forms.TextBox taskDescription;
		private System.Windows.Forms.DateTimePicker taskDueDate;
		private System.Windows.Forms.TextBox percentCompleted;
		private EVTADOR.Windows.Forms.ThemedButton saveButton;
		private System.ComponentModel.Container components;
	
		#region Windows Designer generated code

		#region Constructors

		public TaskEditorForm()
		{
			InitializeComponent();

			FormPosManager.GetInstance().RegisterForm(this);

			// Default the due date to today
			taskDueDate.Value = DateTime.Today;			
		}

		/// <summary>
		/// task must not be null, since LoadData reads its members straight away.
		/// </summary>
		public TaskEditorForm(Task task) : this()
		{
			m_task = task;

			LoadData();
		}
		#endregion Constructors

		private void InitializeComponent()
		{
			this.themedLabel1 = new EVTADOR.Windows.Forms.ThemedLabel();
			this.themedLabel2 = new EVTADOR.Windows.Forms.ThemedLabel();
			this.themedLabel3 = new EVTADOR.Windows.Forms.ThemedLabel();
			this.taskDescription = new System.Windows.Forms.TextBox();
			this.taskDueDate = new System.Windows.Forms.DateTimePicker();
			this.percentCompleted = new System.Windows.Forms.TextBox();
			this.saveButton = new EVTADOR.Windows.Forms.ThemedButton();
			this.SuspendLayout();
			// 
			// closeButton
			// 
			this.closeButton.Location = new System.Drawing.Point(344, 125);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(88, 24);
			this.closeButton.Text = "Cancel";
			// 
			// themedLabel1
			// 
			this.themedLabel1.BackColor = System.Drawing.Color.Transparent;
			this.themedLabel1.Location = new System.Drawing.Point(16, 16);
			this.themedLabel1.Name = "themedLabel1";
			this.themedLabel1.Size = new System.Drawing.Size(160, 16);
			this.themedLabel1.TabIndex = 1;
			this.themedLabel1.Text = "Description";
			// 
			// themedLabel2
			// 
			this.themedLabel2.BackColor = System.Drawing.Color.Transparent;
			this.themedLabel2.Location = new System.Drawing.Point(16, 64);
			this.themedLabel2.Name = "themedLabel2";
			this.themedLabel2.Size = new System.Drawing.Size(160, 16);
			this.themedLabel2.TabIndex = 2;
			this.themedLabel2.Text = "Due Date";
			// 
			// themedLabel3
			// 
			this.themedLabel3.BackColor = System.Drawing.Color.Transparent;
			this.themedLabel3.Location = new System.Drawing.Point(16, 112);
			this.themedLabel3.Name = "themedLabel3";
			this.themedLabel3.Size = new System.Drawing.Size(160, 16);
			this.themedLabel3.TabIndex = 3;
			this.themedLabel3.Text = "% Completed";
			// 
			// taskDescription
			// 
			this.taskDescription.Location = new System.Drawing.Point(16, 32);
			this.taskDescription.Name = "taskDescription";
			this.taskDescription.Size = new System.Drawing.Size(416, 21);
			this.taskDescription.TabIndex = 4;
			this.taskDescription.Text = "";
			this.taskDescription.TextChanged += new System.EventHandler(this.taskDescription_TextChanged);
			// 
			// taskDueDate
			// 
			this.taskDueDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.taskDueDate.Location = new System.Drawing.Point(16, 80);
			this.taskDueDate.Name = "taskDueDate";
			this.taskDueDate.Size = new System.Drawing.Size(160, 21);
			this.taskDueDate.TabIndex = 5;
			this.taskDueDate.ValueChanged += new System.EventHandler(this.taskDueDate_ValueChanged);
			// 
			// percentCompleted
			// 
			this.percentCompleted.Location = new System.Drawing.Point(16, 128);
			this.percentCompleted.Name = "percentCompleted";
			this.percentCompleted.Size = new System.Drawing.Size(160, 21);
			this.percentCompleted.TabIndex = 6;
			this.percentCompleted.Text = "";
			this.percentCompleted.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.percentCompleted_KeyPress);
			this.percentCompleted.TextChanged += new System.EventHandler(this.percentCompleted_TextChanged);
			// 
			// saveButton
			// 
			this.saveButton.Enabled = false;
			this.saveButton.Location = new System.Drawing.Point(248, 125);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(88, 24);
			this.saveButton.TabIndex = 7;
			this.saveButton.Text = "Save";
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// Task
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(450, 160);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.percentCompleted);
			this.Controls.Add(this.taskDueDate);
			this.Controls.Add(this.taskDescription);
			this.Controls.Add(this.themedLabel3);
			this.Controls.Add(this.themedLabel2);
			this.Controls.Add(this.themedLabel1);
			this.Name = "TaskEditorForm";
			this.Text = "Task Editor";
			this.Controls.SetChildIndex(this.themedLabel1, 0);
			this.Controls.SetChildIndex(this.closeButton, 0);
			this.Controls.SetChildIndex(this.themedLabel2, 0);
			this.Controls.SetChildIndex(this.themedLabel3, 0);
			this.Controls.SetChildIndex(this.taskDescription, 0);
			this.Controls.SetChildIndex(this.taskDueDate, 0);
			this.Controls.SetChildIndex(this.percentCompleted, 0);
			this.Controls.SetChildIndex(this.saveButton, 0);
			this.ResumeLayout(false);
		}
		#endregion Windows Designer generated code

		#region Overrides

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnCloseButtonClick()
		{
			base.OnCloseButtonClick ();
		}
		#endregion Overrides

		#region Methods

		private void LoadData()
		{
			taskDescription.Text = Task.Description;
			// A task with no due date (DateTime.MinValue, before the picker's first date) keeps the
			// default of today.
			if (Task.DueDate != DateTime.MinValue)
			{
				taskDueDate.Value = Task.DueDate;
			}
			// Formatted with the same culture that Validate and saveButton_Click use to parse it
			// back.
			percentCompleted.Text = Task.Completed.ToString(CultureInfo.InstalledUICulture);
		}

		private void Validate()
		{
			bool result = false;
			
			try
			{
				// Empty percent text leaves result false, and the later &= steps can only keep it
				// false.
				if (percentCompleted.Text.Length > 0)
				{
					int pc = int.Parse(percentCompleted.Text, CultureInfo.InstalledUICulture);
					// e.g. "100" passes, "150" fails.
					result = ((pc >= 0) && (pc <= 100));
				}
				
				// Description should NOT be empty
				result &= (taskDescription.Text.Length > 0);

				// Due date should NOT be before today.
				result &= (taskDueDate.Value >= DateTime.Today);
			}
			catch
			{
				// int.Parse can still throw, e.g. for a value too large for int such as
				// "99999999999", so Save is disabled.
				result = false;
			}
			finally
			{
				// Runs on every path, so the button always reflects the latest check.
				saveButton.Enabled = result;
			}
		}

		#endregion Methods

		#region Event Handlers


		private void saveButton_Click(object sender, EventArgs e)
		{
			if (m_task == null)
			{
				m_task = new Task();
			}

			Task.Description	= taskDescription.Text;
			Task.DueDate		= taskDueDate.Value;
			// Parse is expected to succeed here because Save is enabled only after Validate has
			// parsed this text.
			Task.Completed		= int.Parse(percentCompleted.Text, CultureInfo.InstalledUICulture);

			DialogResult		= DialogResult.OK;
		}

		private void percentCompleted_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only backspace and the digits 0–9 get through; characters such as "-" or "." are
			// swallowed by setting Handled.
			if (e.KeyChar == 8) // Backspace
			{
				e.Handled = false;
			}
			else if ((e.KeyChar >= '0') && (e.KeyChar <= '9'))
			{
				e.Handled = false;
			}
			else
			{
				e.Handled = true;
			}
		}

		private void percentCompleted_TextChanged(object sender, EventArgs e)
		{
			Validate();
		}

		private void taskDueDate_ValueChanged(object sender, EventArgs e)
		{
			Validate();
		}

		private void taskDescription_TextChanged(object sender, EventArgs e)
		{
			Validate();
		}
		#endregion Event Handlers

		#region Properties

		public Task Task
		{
			get 
			{
				return m_task;
			}
		}
		#endregion Properties

	}
}
