using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GarriVan.Stubs
{
	/// <summary>
	/// Stand-in for the indicator's compiler (compilers/820compiler/compile.exe and
	/// compilers/920compiler/compile.exe beside GarriVan.exe). Started as
	/// "compile.exe -V2.00 -I [-x -E] source.src" (the options are taken and not used; the rest
	/// of the command line is the source path), it reads the source, checks its structure
	/// (each program, handler, procedure, function, begin, if, loop and record closed, in order)
	/// and writes errors.txt beside the source: one line per error with its line number, or
	/// nothing. Without errors it writes source.cod beside it: the program as setup-mode
	/// commands, one a line (see <see cref="CodLine"/>). The exit code is the number of errors.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// One open block: its keyword, the name it carries, the line it opened on, and for a
		/// program, handler, procedure or function whether its begin was seen.
		/// </summary>
		private class Block
		{
			public string Kind;
			public string Name;
			public int Line;
			public bool Begun;
		}

		private static List<string> m_errors = new List<string>();

		public static int Main(string[] args)
		{
			// Options start with '-'; the rest is the source path, spaces included.
			List<string> rest = new List<string>();
			foreach (string arg in args)
			{
				if (rest.Count > 0 || !arg.StartsWith("-"))
					rest.Add(arg);
			}
			if (rest.Count == 0)
			{
				Console.Error.WriteLine("usage: compile.exe -V2.00 -I [-x -E] source.src");
				return 1;
			}

			string source = Path.GetFullPath(string.Join(" ", rest.ToArray()));
			string directory = Path.GetDirectoryName(source);
			string extension = Path.GetExtension(source);
			string cod = Path.ChangeExtension(source, extension == extension.ToUpperInvariant() && extension.Length > 1 ? ".COD" : ".cod");
			string[] lines = null;

			try
			{
				lines = File.ReadAllLines(source, Encoding.UTF8);
			}
			catch (Exception ex)
			{
				m_errors.Add(string.Format("Line 0: cannot read {0}: {1}", source, ex.Message));
			}

			if (lines != null)
				Check(lines);

			File.WriteAllText(Path.Combine(directory, "errors.txt"), m_errors.Count == 0 ? "" : string.Join(Environment.NewLine, m_errors.ToArray()) + Environment.NewLine);
			if (m_errors.Count > 0)
			{
				File.Delete(cod);
				return m_errors.Count;
			}

			List<string> commands = new List<string>();
			commands.Add(CodLine.Start + " " + m_programName);
			foreach (string line in lines)
				commands.Add(CodLine.Line + " " + CodLine.Escape(line));
			commands.Add(CodLine.End + " " + lines.Length);
			File.WriteAllLines(cod, commands.ToArray(), Encoding.ASCII);
			return 0;
		}

		private static string m_programName;

		/// <summary>
		/// Walks the words of the source (strings and "--" comments left out) and matches each
		/// block's opening word with its end.
		/// </summary>
		private static void Check(string[] lines)
		{
			Stack<Block> open = new Stack<Block>();
			bool ended = false;
			int lastLine = 1;
			List<KeyValuePair<int, string>> words = Words(lines);

			for (int i = 0; i < words.Count; i++)
			{
				int line = words[i].Key;
				string word = words[i].Value.ToLowerInvariant();
				string next = i + 1 < words.Count ? words[i + 1].Value : "";
				Block top = open.Count > 0 ? open.Peek() : null;
				lastLine = line;

				if (ended)
				{
					Error(line, "text after the end of the program");
					return;
				}
				if (m_programName == null)
				{
					if (word != "program" || !IsName(next))
					{
						Error(line, "program <name>; expected first");
						return;
					}
					m_programName = next;
					open.Push(new Block { Kind = word, Name = next, Line = line });
				}
				else if (word == "handler" || word == "procedure" || word == "function")
				{
					if (top.Kind != "program" || top.Begun)
						Error(line, string.Format("{0} {1} inside {2} {3} (line {4}), which is not closed", word, next, top.Kind, top.Name, top.Line));
					open.Push(new Block { Kind = word, Name = next, Line = line });
				}
				else if (word == "begin")
				{
					if (top.Begun || !(top.Kind == "program" || top.Kind == "handler" || top.Kind == "procedure" || top.Kind == "function"))
						Error(line, string.Format("begin inside {0} (line {1})", top.Kind, top.Line));
					top.Begun = true;
				}
				else if (word == "if" || word == "record" || word == "loop")
				{
					if (word != "record" && !top.Begun && top.Kind != "if" && top.Kind != "loop")
						Error(line, string.Format("{0} outside a begin ... end", word));
					open.Push(new Block { Kind = word, Line = line });
				}
				else if ((word == "else" || word == "elsif") && top.Kind != "if")
				{
					Error(line, word + " without if");
				}
				else if (word == "end")
				{
					string closes = next.ToLowerInvariant();
					if (closes != "if" && closes != "loop" && closes != "record")
						closes = null;
					string name = closes == null && IsName(next) ? next : null;
					Close(open, line, closes, name);
					ended = open.Count == 0;
					// The word after end and the ';' belong to it.
					if (closes != null || name != null)
						i++;
					if (i + 1 < words.Count && words[i + 1].Value == ";")
						i++;
				}
			}

			if (m_programName == null)
				Error(1, "program <name>; expected first");
			foreach (Block block in open)
				Error(lastLine, string.Format("{0}{1} (line {2}) is not closed", block.Kind, block.Name == null ? "" : " " + block.Name, block.Line));
		}

		/// <summary>
		/// Closes the innermost block of the kind given ("if", "loop", "record"), or with null the
		/// innermost program, handler, procedure or function, which must have begun. Blocks left
		/// open inside it are errors.
		/// </summary>
		private static void Close(Stack<Block> open, int line, string kind, string name)
		{
			foreach (Block block in open)
			{
				bool body = block.Kind != "if" && block.Kind != "loop" && block.Kind != "record";
				if (kind == null ? !body : block.Kind != kind)
					continue;

				while (open.Peek() != block)
				{
					Block inner = open.Pop();
					Error(line, string.Format("end{0} closes {1}{2} (line {3}), but {4} (line {5}) is not closed",
						kind == null ? "" : " " + kind, block.Kind, block.Name == null ? "" : " " + block.Name, block.Line, inner.Kind, inner.Line));
				}
				if (body && !block.Begun)
					Error(line, string.Format("end of {0} {1} (line {2}) without begin", block.Kind, block.Name, block.Line));
				if (name != null && !string.Equals(name, block.Name, StringComparison.OrdinalIgnoreCase))
					Error(line, string.Format("end {0} closes {1} {2} (line {3})", name, block.Kind, block.Name, block.Line));
				open.Pop();
				return;
			}
			Error(line, kind == null ? "end without begin" : string.Format("end {0} without {0}", kind));
		}

		/// <summary>
		/// The words of the source with their line numbers; a ';' counts as a word.
		/// </summary>
		private static List<KeyValuePair<int, string>> Words(string[] lines)
		{
			List<KeyValuePair<int, string>> words = new List<KeyValuePair<int, string>>();
			for (int n = 0; n < lines.Length; n++)
			{
				string text = lines[n];
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					if (c == '-' && i + 1 < text.Length && text[i + 1] == '-')
						break;
					if (c == '"')
					{
						int close = text.IndexOf('"', i + 1);
						if (close < 0)
						{
							Error(n + 1, "string not closed");
							break;
						}
						i = close;
					}
					else if (c == ';')
					{
						words.Add(new KeyValuePair<int, string>(n + 1, ";"));
					}
					else if (char.IsLetter(c) || c == '_')
					{
						int start = i;
						while (i + 1 < text.Length && (char.IsLetterOrDigit(text[i + 1]) || text[i + 1] == '_'))
							i++;
						words.Add(new KeyValuePair<int, string>(n + 1, text.Substring(start, i - start + 1)));
					}
				}
			}
			return words;
		}

		private static bool IsName(string word)
		{
			return word.Length > 0 && (char.IsLetter(word[0]) || word[0] == '_');
		}

		private static void Error(int line, string message)
		{
			m_errors.Add(string.Format("Line {0}: {1}", line, message));
		}
	}
}
