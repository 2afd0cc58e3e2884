using System;
using System.Collections.Generic;
using System.IO;

namespace MLOG
{
	/// <summary>
	/// Line log: one instance per file; lines are appended only while LogEnabled is set.
	/// </summary>
	public class Log
	{
		private static readonly Dictionary<string, Log> _instances = new Dictionary<string, Log>(StringComparer.OrdinalIgnoreCase);

		public static bool LogEnabled { get; set; }

		public string FilePath { get; }

		private Log(string filePath)
		{
			FilePath = filePath;
		}

		public static Log getInstance(string filePath)
		{
			lock (_instances)
			{
				if (!_instances.TryGetValue(filePath, out var log))
					_instances[filePath] = log = new Log(filePath);
				return log;
			}
		}

		/// <summary>
		/// Appends text as a new line, with the time in front when withTimestamp is set.
		/// </summary>
		public void NewLine(string text, bool withTimestamp)
		{
			if (!LogEnabled)
				return;
			var folder = Path.GetDirectoryName(FilePath);
			if (!string.IsNullOrEmpty(folder))
				Directory.CreateDirectory(folder);
			lock (this)
				File.AppendAllText(FilePath, (withTimestamp ? DateTime.Now.ToString("s") + " " : "") + text + Environment.NewLine);
		}
	}
}
