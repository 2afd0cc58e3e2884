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

		/// <summary>
		/// Splits only on CRLF, and never inside a quoted span, so a lone CR or LF stays in the
		/// line. Content ending in CRLF gives no trailing empty line, and empty content gives no
		/// lines.
		/// </summary>
		public static string[] ReadAllLines(string path, out Encoding encoding)
		{
			List<string> stringList = new List<string>();
			string str1 = string.Empty;
			bool flag = false;
			string content;
			ReadAllText(path, out content, out encoding);

			char ch1;
			// Stops one char early so content[index + 1] stays in range; the last char is appended
			// after the loop.
			for (int index = 0; index < content.Length - 1; ++index)
			{
				char ch2 = content[index];
				
				// A quote opens or closes a quoted span only if another quote follows before the
				// next CR; otherwise quoting ends.
				if (ch2 == '"')
				{
					int num = content.IndexOf('\r', index + 1);
					if (num > index && content.Substring(index + 1, num - index).Contains("\""))
						flag = !flag;
					else
						flag = false;
				}
				if (!flag)
				{
					if (ch2 == '\r' && content[index + 1] == '\n')
					{
						stringList.Add(str1);
						str1 = string.Empty;
						++index;
					}
					else
					{
						ch1 = ch2;
						str1 = string.Concat(str1, ch1);
					}
				}
				else 
				{
					ch1 = ch2;
					str1 = string.Concat(str1, ch1);
				}
			}
			if (content.Length > 0 && !content.EndsWith("\r\n"))
				stringList.Add(str1 + content[content.Length - 1]);
			return stringList.ToArray();
		}
	}
}
