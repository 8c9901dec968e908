/*
 * Sends messages through the library's SmtpSender to the test SMTP server, which prints everything
 * it receives, then searches that printout. The quoted-printable codec is also checked directly,
 * on its own encoding and on round trips.
 */
using System;
using System.IO;
using System.Text;
using EVTADOR.Net.Mail;
using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// The library's own SMTP sender and MIME message, sent to the local SMTP server.
	/// </summary>
	[TestFixture]
	public class MailTests
	{
		[Test]
		public void SmtpSenderSendsAMessageWithItsAttachment()
		{
			string attachment = Path.GetFullPath( "evtador-attachment.txt" );
			// Written to the working folder and deleted in finally, even when an assertion fails.
			File.WriteAllText( attachment, "weights of the day" );
			try
			{
				MailMessage mail = new MailMessage();
				mail.From = "evtador@localhost";
				mail.To.Add( "operator@localhost" );
				mail.CC.Add( "audit@localhost" );
				mail.Subject = "Daily report";
				mail.Body = "Café = 3 kg";
				mail.AddAttachment( new SmtpAttachment( attachment ) );

				SmtpSender sender = new SmtpSender();
				sender.SmtpServer = "127.0.0.1";
				using ( SmtpTestServer smtp = new SmtpTestServer() )
				{
					Assert.IsTrue( sender.Send( mail ) );
					// The debugging server prints an END MESSAGE line after each message, so
					// waiting for it means the whole message has arrived.
					string received = smtp.WaitFor( "END MESSAGE" );
					StringAssert.Contains( "Subject: Daily report", received );
					// é goes out as the byte E9, and "=" as "=3D", because "=" starts every
					// escape.
					StringAssert.Contains( "Caf=E9 =3D 3 kg", received );
					// The attachment is expected as the Base64 of its ASCII bytes.
					StringAssert.Contains( Convert.ToBase64String( Encoding.ASCII.GetBytes( "weights of the day" ) ), received );
				}
			}
			finally
			{
				File.Delete( attachment );
			}
		}

		[Test]
		public void QuotedPrintableEncodesTheDeclaredCharsetAndDecodesBack()
		{
			// MailMessage declares iso-8859-1, so é is the single byte E9.
			Assert.AreEqual( "Caf=E9 =3D 3\r\n", QuotedPrintableCodec.Encode( "Café = 3\r\n" ) );
			Assert.AreEqual( "Café = 3\r\n", QuotedPrintableCodec.Decode( QuotedPrintableCodec.Encode( "Café = 3\r\n" ) ) );
		}

		[Test]
		public void QuotedPrintableBreaksLongLinesSoftlyAndDecodesThemBack()
		{
			string text = new string( 'a', 100 );
			// 100 characters are split into 75 plus a soft break "=\r\n", keeping the line at 76,
			// then the remaining 25; decoding removes the break.
			Assert.AreEqual( new string( 'a', 75 ) + "=\r\n" + new string( 'a', 25 ), QuotedPrintableCodec.Encode( text ) );
			Assert.AreEqual( text, QuotedPrintableCodec.Decode( QuotedPrintableCodec.Encode( text ) ) );
		}

		[Test]
		public void ABodyLineThatStartsWithADotArrivesWhole()
		{
			MailMessage mail = new MailMessage();
			mail.From = "evtador@localhost";
			mail.To.Add( "operator@localhost" );
			mail.Body = "Tare\r\n.5 kg";
			SmtpSender sender = new SmtpSender();
			sender.SmtpServer = "127.0.0.1";
			using ( SmtpTestServer smtp = new SmtpTestServer() )
			{
				Assert.IsTrue( sender.Send( mail ) );
				// The server prints each line in quotes, so "'.5 kg'" shows the line arrived with
				// its one leading dot, neither lost nor read as the end of the data.
				StringAssert.Contains( "'.5 kg'", smtp.WaitFor( "END MESSAGE" ) );
			}
		}
	}
}
