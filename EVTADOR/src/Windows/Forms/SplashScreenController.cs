namespace EVTADOR.Windows.Forms
{
	using System;
	using System.Threading;
	using System.Windows.Forms;

	/// <summary>
	/// Static, so only one splash screen exists per process.
	/// </summary>
	public sealed class SplashScreenController  
	{
		//Create the controller behind our splashscreen
		private static Thread m_splashThread;
		private static SplashForm m_splashForm;
		private static int m_maxDisplayTime;

		// Make it so the class cannot be created    
		private SplashScreenController()  {}

		// Display the form as a modal dialog box.    
		private static void ShowForm()  
		{
			// ShowDialog runs on the splash thread, which owns the form's message loop. Hide clears
			// the field while ShowDialog runs, so the form is kept here.
			SplashForm splashForm = m_splashForm;
			if(!m_splashForm.InvokeRequired)
			{
				m_splashForm.MaximumDisplayTime = m_maxDisplayTime;
				m_splashForm.ShowDialog();
				splashForm.Refresh();
				for(int i=0; i<12; i++)
					Application.DoEvents(); // To allow the splash screen to paint itself
			}
			else
			{
				MethodInvoker  invtr = new MethodInvoker(ShowForm);
				m_splashForm.Invoke(invtr);
			}
		}

		public static void Show(SplashForm splashScreen, int maxDisplayTime)
		{
			if(m_splashThread != null)
			{                                  
				throw new InvalidOperationException("The splash screen is already visible.");
			}
                           
			m_splashThread = new Thread(new ThreadStart(ShowForm));
			// Windows Forms needs a single-threaded apartment for the thread that shows the form.
			m_splashThread.SetApartmentState(ApartmentState.STA);
			m_splashThread.Name = "SplashScreenWorker";
			// A background thread does not keep the process alive if the splash is never hidden.
			m_splashThread.IsBackground = true;
			// Fields are set before Start, so ShowForm never sees them unset.
			m_splashForm = splashScreen;
			m_maxDisplayTime = maxDisplayTime;
			m_splashThread.Start();
		}  
  
		// Hide the Splash Screen    
		public static void Hide()  
		{ 
			HideSplashInvoker  invtr = new HideSplashInvoker(m_splashForm.HideSplashScreen);

			try
			{
				// Invoke marshals the hide call onto the splash thread; any failure there is
				// swallowed.
				m_splashForm.Invoke(invtr);
			}
			catch{}
			// After this, SetStatusMessage does nothing.
			m_splashForm = null;
		}

		public static void SetStatusMessage(string message)
		{
			if(m_splashForm != null)
				m_splashForm.SetStatus(message);
		}
	}
}
