/*
 * Describes a file to attach to a mail message by its path, transfer encoding and MIME type; the
 * values are only stored here.
 */
namespace EVTADOR.Net.Mail
{
	public class SmtpAttachment
	{
		/// <summary>
		/// Defaults to Base64 encoding and the generic binary type application/octet-stream.
		/// </summary>
		public SmtpAttachment ( string filename )
			: this ( filename , MailEncoding.Base64 , "application/octet-stream" )
		{ }

		public SmtpAttachment ( string filename , MailEncoding encoding , string mimeType )
		{
			m_filename = filename;
			m_encoding = encoding;
			m_mimeType = mimeType;
		}

		/// <summary>
		/// Base64 is the only encoding defined.
		/// </summary>
		public enum MailEncoding
		{
			Base64 = 0
		};

		public string Filename
		{
			get
			{
				return ( m_filename );
			}
			set
			{
				m_filename = value;
			}
		}

		public MailEncoding Encoding
		{
			get
			{
				return ( m_encoding );
			}
			set
			{
				m_encoding = value;
			}
		}

		public string MimeType
		{
			get
			{
				return ( m_mimeType );
			}
			set
			{
				m_mimeType = value;
			}
		}


		private string m_filename;
		private MailEncoding m_encoding;
		private string m_mimeType;
	}
}
