/*
 * Assembles an email as raw text: ToString joins the header lines from GetHeader with the MIME
 * body from GetBody. The body holds one text part plus one base64 part for each attachment file
 * found on disk. The settable fields are read only when ToString runs, so the Date header and the
 * file contents are taken at that moment.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Text;

namespace EVTADOR.Net.Mail
{
	public class MailMessage
	{
		private StringCollection m_to = new StringCollection();
		private StringCollection m_cc = new StringCollection();

		private string m_from = "";
		private string m_subject = "";
		private string m_body = "";
		private MailFormat m_format = MailFormat.PlainText;

		private List<SmtpAttachment> m_attachments = new List<SmtpAttachment>();

		public MailMessage()
		{
		}

		/// <summary>
		/// Every header line ends in CRLF, and no blank line is added here, because GetBody begins
		/// with further header lines and writes the blank line that ends the header section.
		/// </summary>
		private string GetHeader()
		{
			StringBuilder sb = new StringBuilder();

			// build from 
			sb.AppendFormat ("From: \"{0}\" <{0}>\r\n", m_from);

			// build To: List
			sb.Append ("To: ");
			// A comma goes before every address but the first, so addresses a and b give "To:
			// a,b".
			for (int i=0; i<m_to.Count; i++)
			{
				sb.Append (i > 0 ? "," : "");
				sb.Append (m_to[i]);
			}
			sb.Append ("\r\n");

			if (m_cc.Count > 0)
			{
				// build CC: list if any people are CC'ed
				sb.Append ("Cc: ");
				for (int i=0; i<m_cc.Count; i++)
				{
					sb.Append (i > 0 ? "," : "");
                    sb.Append (m_cc[i]);
				}
				sb.Append("\r\n");
			}

			// build date and subject
			sb.Append ("Date: ");
			// Day and month names follow the current culture, since no format provider is passed.
			sb.Append (DateTime.Now.ToString("ddd, dd MMM yyyy HH:mm:ss zzzz"));
			sb.Append ("\r\n");
			sb.Append ("Subject: ");
			sb.Append (m_subject);
			sb.Append ("\r\n");

			sb.Append ("X-Mailer: ");
			sb.Append ("EVTADOR Smtp Mail Component");
			sb.Append ("\r\n");
		
			return sb.ToString();
		}

		private string GetBody()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append ("MIME-Version: 1.0\r\n");
			sb.Append ("Content-Type: multipart/mixed; boundary=unique-boundary-1\r\n");
			sb.Append ("\r\n"); // empty line to divide headers from body, see RFC5322 
			sb.Append ("This is a multi-part message in MIME format.\r\n");

			sb.Append ("--unique-boundary-1\r\n");

			if (m_format == MailFormat.PlainText)
			{
				sb.Append ("Content-Type: text/plain; charset=iso-8859-1\r\n");
			}
			else
			{
				sb.Append ("Content-Type: text/html; charset=iso-8859-1\r\n");
			}
			sb.Append ("Content-Transfer-Encoding: quoted-printable\r\n");
			sb.Append ("\r\n");
			sb.Append(QuotedPrintableCodec.Encode(m_body));
			sb.Append ("\r\n");
			sb.Append ("\r\n");

			foreach (SmtpAttachment attachment in m_attachments)
			{
				// A missing file is reported on standard error and skipped, and the message is
				// still built without it.
				if (File.Exists (attachment.Filename))
				{
					AddAttachment (attachment, sb);
				}
				else
				{
					Console.Error.WriteLine ("File doesn't exist: " + attachment.Filename);
				}
			}

			// The boundary with two trailing dashes closes the multipart, and it is written even
			// when there are no attachments.
			sb.Append ("--unique-boundary-1--\r\n");

			return sb.ToString ();
		}

		/// <summary>
		/// Writes one attachment part: the Content-Type from MimeType, or application/octet-stream
		/// when MimeType is blank after trimming, then the file name without its directory, a blank
		/// line, and the whole file as base64.
		/// </summary>
		private void AddAttachment (SmtpAttachment attachment, StringBuilder sb)
		{
			FileInfo fInfo = new FileInfo (attachment.Filename);

			sb.Append ("--unique-boundary-1\r\n");
			sb.Append ("Content-Type: ");
			if (attachment.MimeType.Trim().Length > 0)
				sb.Append (attachment.MimeType);
			else
				sb.Append ("application/octet-stream");
			sb.Append (";file=");
			sb.Append (fInfo.Name);
			sb.Append("\r\n");

			sb.Append ("Content-Transfer-Encoding: ");
			// Every attachment is sent base64-encoded, whatever its Encoding value.
			sb.Append("base64\r\n");
			
			
			sb.Append ("Content-Disposition: attachment; filename=");
			sb.Append(fInfo.Name);
			sb.Append("\r\n");

			// take care of empty line to divide header and body
			sb.Append ("\r\n"); // necessity of this 'new line' is not stated neither in SMTP-RFC, nor in RFC-822,
								// but problems may occur at the receiving end without it!!! 

			// read the attachment
			byte[] bytes;
			FileStream fs = fInfo.OpenRead ();
			try
			{
				bytes = new byte[fs.Length];
				fs.Read (bytes, 0, (int)fs.Length);
			}
			finally
			{
				fs.Close ();
			}
			
			string baseStr = Convert.ToBase64String (bytes, 0, bytes.Length);


			// Cuts the base64 text into CRLF-ended lines of 100 characters with a shorter last
			// one; a 150-byte file gives 200 characters, so two lines of 100, and an empty file
			// writes no data lines.
			int cnt = 0;
			while (cnt < baseStr.Length)
			{
				int length = 100;
				if (baseStr.Length - (cnt+length) < 0)
				{
					// any rest
					length = baseStr.Length - cnt;
				}
				sb.Append (baseStr.Substring (cnt, length));
				sb.Append ("\r\n");
				cnt += length;
			}
			sb.Append("\r\n");
		}



		/// <summary>
		/// Contains decides what counts as a duplicate, so adding the same attachment twice keeps
		/// one entry, and RemoveAttachment ignores one that is not listed.
		/// </summary>
		public void AddAttachment (SmtpAttachment attachment)
		{
			if (m_attachments.Contains(attachment) == false)
			{
				m_attachments.Add (attachment);
			}
		}

		public void RemoveAttachment (SmtpAttachment attachment)
		{
			if (m_attachments.Contains (attachment) == true)
			{
				m_attachments.Remove (attachment);
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append (GetHeader());
			sb.Append (GetBody());
			sb.Append ("\r\n");

			return sb.ToString ();
		}


		/// <summary>
		/// The setter replaces the collection itself, and the value must not be null because
		/// GetHeader reads its Count.
		/// </summary>
		public StringCollection To
		{
			get
			{
				return m_to;
			}
			set
			{
				m_to = value;
			}
		}

		public StringCollection CC
		{
			get
			{
				return m_cc;
			}
			set
			{
				m_cc = value;
			}
		}

		public string From
		{
			get
			{
				return m_from;
			}
			set
			{
				m_from = value;
			}
		}

		public string	Subject
		{
			get
			{
				return m_subject;
			}
			set
			{
				m_subject = value;
			}
		}

		public string	Body
		{
			get
			{
				return m_body;
			}
			set
			{
				m_body = value;
			}
		}

		public MailFormat	Format
		{
			get
			{
				return m_format;
			}
			set
			{
				m_format = value;
			}
		}


		#region Nested Classes

		/// <summary>
		/// Only picks the body part's Content-Type, and any value other than PlainText is sent as
		/// text/html.
		/// </summary>
		public enum MailFormat
		{
			PlainText = 0,
			HTML = 1
		}

		#endregion
	}

}
