using System;

namespace GarriVan.Communications
{
	/// <summary>
	/// EventArgs class that is used in the ReceiveProcessor.Receiving event.  Event handlers
	/// can use the Cancel property to order the cancellation of the data reception.
	/// </summary>
	public class ReceivingEventArgs
	{
		private int m_bytesReceived;
		private bool m_cancel;
		
		/// <summary>
		/// bytesReceived is the length of the whole input buffer so far, counted in characters
		/// after linefeed stripping. It is not the size of the last read.
		/// </summary>
		public ReceivingEventArgs(int bytesReceived, bool cancel)
		{
			m_bytesReceived = bytesReceived;
			m_cancel = cancel;
		}

		public int BytesReceived
		{
			get { return m_bytesReceived; }
		}
		
		/// <summary>
		/// Setting this to true ends Receive with status Cancelled.
		/// </summary>
		public bool Cancel
		{
			get { return m_cancel; }
			set { m_cancel = value; }
		}
	}
}
