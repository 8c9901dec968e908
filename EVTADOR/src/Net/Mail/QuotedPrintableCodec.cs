using System;
using System.Text;

namespace EVTADOR.Net.Mail
{
	/// <summary>
	/// Quoted Printable encoding and decoding class.
	/// </summary>
	public sealed class QuotedPrintableCodec
	{
		private QuotedPrintableCodec() {}

		/// <summary>
		/// Bytes below 32 (other than CRLF line breaks), above 126, and '=' itself become "=XX" in
		/// uppercase hex, and soft line breaks keep lines within 76 characters. For example,
		/// '=' becomes "=3D" and byte 233 becomes "=E9".
		/// </summary>
		static private string QPEncode(byte[] chars)
		{
			StringBuilder buf = new StringBuilder();					
			int lineLen = 0;
			for( int i=0; i < chars.Length; i++)
			{
				if (chars[i] == 13 && i + 1 < chars.Length && chars[i+1] == 10)
				{
					buf.Append("\r\n");
					lineLen = 0;
					i++;
					continue;
				}
				string token;
				if (chars[i] < 32 || chars[i] == 61 || chars[i] > 126)
				{
					token = "=" + chars[i].ToString("X2");
				}
				else
				{
					token = Convert.ToChar(chars[i]).ToString();
				}
				if (lineLen + token.Length > 75)
				{
					buf.Append("=\r\n");
					lineLen = 0;
				}
				buf.Append(token);
				lineLen += token.Length;
			}
			return(buf.ToString() );
		}


		/// <summary>
		/// Each "=XX" becomes the char whose code is that byte value (0–255), and the index skips
		/// the two hex digits.
		/// </summary>
		static private string QPDecode( byte[] chars)
		{
			StringBuilder buf = new StringBuilder();					
			for( int i=0; i < chars.Length; i++)
			{
				if (chars[i] == 61) 
				{
					if (i + 2 < chars.Length && chars[i+1] == 13 && chars[i+2] == 10)
					{
						i += 2;
					}
					else if (i + 1 < chars.Length && chars[i+1] == 10)
					{
						i += 1;
					}
					else if (i + 2 < chars.Length && Uri.IsHexDigit((char)chars[i+1]) && Uri.IsHexDigit((char)chars[i+2]))
					{
						string hex = Convert.ToChar(chars[i+1]).ToString() + Convert.ToChar(chars[i+2]).ToString();
						int iHex = Convert.ToInt32 (hex, 16);
						buf.Append(Convert.ToChar(iHex));
						i += 2;
					}
					else
					{
						buf.Append('=');
					}
				}
				else
				{
					buf.Append(Convert.ToChar(chars[i]));
				}
			}
			return(buf.ToString());
		}


		/// <summary>
		/// Text is taken as ISO-8859-1, the charset MailMessage declares and the one Decode reads
		/// back (each byte is one char).
		/// </summary>
		static public string Encode(string buffer)
		{
			return( QPEncode(Latin1.GetBytes( buffer) ));
		}

		static public string Decode(string buffer)
		{
			return( QPDecode(Latin1.GetBytes(buffer)));
		}

		private static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");
	
	}
}
