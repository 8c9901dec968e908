using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO.Ports;
using System.Net.Sockets;
using System.Windows.Forms;

namespace GarriVan.Communications
{
	/// <summary>
	/// Decides when a reply is complete. Subclasses set ReceiveProcessStatus each time Receive
	/// runs.
	/// </summary>
	public abstract class ReceiveProcessor
	{
		protected static class NativeMethods
		{
			// Uses more precise timer than Environment.TickCount.
			[DllImport("winmm.dll")]
			public static extern int timeGetTime();
		}
		
		protected ReceiveProcessor()
		{
		}
			
		public abstract void Receive(StringBuilder inputBuffer, string outgoingCommand);
		
		public abstract ReceiveProcessStatus ReceiveProcessStatus { get; }
		
		#region Helper Methods
		
		/// <summary>
		/// Busy-waits and pumps window messages every 25th pass, so UI handlers can run while a
		/// receive is in progress. Returns the milliseconds actually elapsed, which can exceed the
		/// request.
		/// </summary>
		protected int Delay(int milliseconds)
		{
			int start = NativeMethods.timeGetTime();
			int now = start;

			// This is very important to the main app.  The end of the loop
			// just distrups the app, so only do it periodically.
			int appDoEventsCounter = 0;  

			while (unchecked(now - start) < milliseconds)
			{
				if (appDoEventsCounter % 25 == 0)
				{
					Application.DoEvents();
					appDoEventsCounter = 0;
				}

				appDoEventsCounter++;
				
				now = NativeMethods.timeGetTime();
			}
			
			return now - start;
		}
		
		#endregion
		
		#region Receiving Event

		public event ReceivingEventHandler Receiving;

		protected void OnReceiving(ReceivingEventArgs e)
		{
			if (Receiving != null)
			{
				Receiving(this, e);
			}
		}
		
		#endregion
	}
}
