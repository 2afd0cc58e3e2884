/*
 * Loads shortcut-to-URL pairs from a spreadsheet in a per-language folder under the public
 * Documents directory, then opens the matching URL through the shell on request; OpenHelp does
 * nothing until ImportHelpLinks has loaded a table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using CommonLib;

namespace CommonTools {
    public static class ITHelpManager {
        private static Dictionary<string, string> helpLinks;
        private static string InventorLanguageCode { get; set; }

        public static void OpenHelp(string shortcut) {
            if (string.IsNullOrEmpty(shortcut)) {
                return;
            }

            // Empty shortcuts, unknown shortcuts and a table that was never loaded are all ignored
            // silently.
            if (helpLinks != null && helpLinks.ContainsKey(shortcut)) {
                var url = helpLinks[shortcut];
                // With UseShellExecute set, the system's default handler for the link opens it.
                var psi = new ProcessStartInfo { FileName = url, UseShellExecute = true };
                Process.Start(psi);
            }
        }

        public static void ImportHelpLinks(string inventorLanguageCode) {
            InventorLanguageCode = inventorLanguageCode;

            var filePath = Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("Public"), "Documents\\CalsaTor2025\\" + inventorLanguageCode), "ITHelpDictionary.xlsx");
            if (File.Exists(filePath)) {
                // A new table replaces the old one only when the file exists; otherwise the
                // earlier links stay.
                helpLinks = new Dictionary<string, string>();

                var data = XlsxIO.ImportXlsx(filePath, true, true);
                if (data?.Tables?.Count > 0) {
                    foreach (DataRow row in data.Tables[0].Rows) {
                        // Column 0 is the shortcut and column 1 the URL; rows missing either are
                        // skipped, and a repeated shortcut makes Add throw.
                        if (!(row[0] is DBNull) && !(row[1] is DBNull)) {
                            helpLinks.Add((string)row[0], (string)row[1]);
                        }
                    }
                }
            }
        }
    }
}
