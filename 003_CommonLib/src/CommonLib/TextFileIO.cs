/*
 * Reads text through FlexiStreamReader, so strict UTF-8 with a switch to code page 1252, returning
 * the encoding in effect at the end; ReadAllLines splits on CRLF except inside quoted spans.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

namespace CommonLib
{
	public static class TextFileIO
	{
		public static string ReadAllText(string path)
		{
			using (FlexiStreamReader flexiStreamReader = new FlexiStreamReader(path))
				return flexiStreamReader.ReadToEnd();
		}

		public static void ReadAllText(string path, out string content, out Encoding encoding)
		{
			using (FlexiStreamReader flexiStreamReader = new FlexiStreamReader(path))
			{
				content = flexiStreamReader.ReadToEnd();
				encoding = flexiStreamReader.CurrentEncoding;
			}
		}

		public static string[] ReadAllLines(string path, out Encoding encoding)
		{
			List<string> lines = new List<string>();
			string line = string.Empty;
			bool inQuotes = false;
			string content;
			ReadAllText(path, out content, out encoding);

			// Stopping one short keeps content[index + 1] in range; the last character is appended
			// after the loop unless the text ends in CRLF.
			for (int index = 0; index < content.Length - 1; ++index)
			{
				char ch = content[index];
				
				if (ch == '"')
				{
					// A quote opens or closes a quoted span only if another quote follows before
					// the next CR; otherwise, including when no CR follows, the span ends.
					int nextCr = content.IndexOf('\r', index + 1);
					if (nextCr > index && content.Substring(index + 1, nextCr - index).Contains("\""))
						inQuotes = !inQuotes;
					else
						inQuotes = false;
				}
				if (!inQuotes)
				{
					if (ch == '\r' && content[index + 1] == '\n')
					{
						lines.Add(line);
						line = string.Empty;
						++index;
					}
					else
					{
						line = string.Concat(line, ch);
					}
				}
				else 
				{
					line = string.Concat(line, ch);
				}
			}
			if (content.Length > 0 && !content.EndsWith("\r\n"))
				lines.Add(line + content[content.Length - 1]);
			return lines.ToArray();
		}
	}
}
