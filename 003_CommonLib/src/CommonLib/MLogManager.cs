/*
 * Opens a log file named with the sortable start time, colons replaced for file-name use, under
 * local application data, and enables logging.
 */
using MLOG;
using System;
using System.IO;

namespace CommonLib
{
	public static class MLogManager
	{
		public static Log Initialize()
		{
			var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CalsaTor2025");
			var fileName = "CalsaTor2025_" + DateTime.Now.ToString("s").Replace(':', '_') + ".log";
			var log = Log.getInstance(Path.Combine(folder, fileName));
			Log.LogEnabled = true;
			return log;
		}
	}
}
