using System;
using System.Globalization;
using System.Text;

namespace GarriVan.Stubs
{
	/// <summary>
	/// Stand-in for the indicator's download format: the lines of the .cod file that the
	/// compiler stand-in writes and the indicator stand-in takes. Each line is one setup-mode
	/// command, plain ASCII:
	/// <code>
	/// PGMSTART name     a program follows; the indicator drops any program it was being sent
	/// PGMLINE text      one line of the source, escaped (below); an empty line is "PGMLINE "
	/// PGMEND count      the program is complete with count PGMLINE lines; the indicator keeps it
	/// </code>
	/// In the text of PGMLINE a backslash is written "\\" and every character outside the
	/// printable ASCII range (0x20 to 0x7E) as "\uXXXX", four hex digits of its UTF-16 code
	/// unit, so the decoded lines are the source lines exactly.
	/// </summary>
	public static class CodLine
	{
		public const string Start = "PGMSTART";
		public const string Line = "PGMLINE";
		public const string End = "PGMEND";

		/// <summary>
		/// Escapes one source line for PGMLINE.
		/// </summary>
		public static string Escape(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			foreach (char c in text)
			{
				if (c == '\\')
					sb.Append("\\\\");
				else if (c < ' ' || c > '~')
					sb.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:X4}", (int)c);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Gives back the source line PGMLINE carries, or null when the escapes are broken.
		/// </summary>
		public static string Unescape(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] != '\\')
				{
					sb.Append(text[i]);
				}
				else if (i + 1 < text.Length && text[i + 1] == '\\')
				{
					sb.Append('\\');
					i++;
				}
				else
				{
					int code;
					if (i + 6 > text.Length || text[i + 1] != 'u'
						|| !int.TryParse(text.Substring(i + 2, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
						return null;
					sb.Append((char)code);
					i += 5;
				}
			}
			return sb.ToString();
		}
	}
}
