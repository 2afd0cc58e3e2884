/*
 * Checks a server for a newer build of a named program by comparing dates parsed from version
 * strings. If the user agrees, it downloads the archive to the temp folder and starts an updater
 * executable from this assembly's folder. CheckForUpdate drives the flow: GetLastVersions reads
 * the server's list, the two date helpers turn both versions into DateTime values, and
 * DownloadToTemp writes the decoded bytes. Each server call first reinitializes WebApiClient and
 * then waits synchronously on its task, so the caller blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace LicenceApiClient
{
    public static class UpdateManager
    {
        public static void CheckForUpdate(
            Control parent,
            string software, // nom du logiciel
            string installedVersion, // version du logciel installé
            string dialogQuestion, // question du dialog
            string saveFileDialogTitle, // titre de la boîte de dialogue SaveFileDialog
            out string message,
            out bool isUpToDate // Retourne true si le logiciel est à jour
        )
        {
            message = string.Empty;

            isUpToDate = false;

            // Only the third '|' field of the matching entry is kept, here as latestVersionFile,
            // and the second field is discarded. message is set only when no entry matches.
            var succeeded = GetLastVersions(

                software,
                out _,
                out var latestVersionFile,
                out message
            );

            // On a failed lookup latestVersionFile is empty and parses to default(DateTime), but
            // the succeeded check then skips the comparison.
            var latestVersionDate = GetVersionDateFromFileName(latestVersionFile);
            var installedVersionDate = GetVersionDate(installedVersion);

            if (succeeded)
            {
                // Newer means strictly later, so equal dates, a failed lookup or an unparsable
                // latest version all fall through to isUpToDate = true.
                if (latestVersionDate > installedVersionDate)
                {
                    var response = MDialog.Ask(dialogQuestion, parent ?? new Form());
                    if (response == MDialog.MDialogResult.Yes)
                    {
                        // The listed name gets a .rar extension before download. If the download
                        // fails, target is an empty string and is still passed to the updater as
                        // its last argument.
                        var target = DownloadToTemp(Path.ChangeExtension(latestVersionFile, ".rar"));

                        Process.Start(
                            new ProcessStartInfo(
                                fileName: Path.Combine(
                                    path1: Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!,
                                    path2: ("LicenceUpdater.exe")
                                )
                            )
                            {
                                // Each argument is wrapped in double quotes with inner quotes
                                // backslash-escaped, so a"b is passed as "a\"b".
                                Arguments = string.Join(" ", new[] {latestVersionFile, saveFileDialogTitle, software, dialogQuestion, target}.Select(argument => "\"" + argument.Replace("\"", "\\\"") + "\""))
                            }
                        );
                    }
                    
                    // Returns with isUpToDate false whether or not the user accepted the update.
                    return;
                }
            }

            isUpToDate = true;
        }

        /// <summary>
        /// Takes the text after the last space of the name without extension, so "Tool
        /// 2024-08-26-5.rar" gives "2024-08-26-5". A name with no space is used whole, because
        /// LastIndexOf returns -1 and the substring starts at 0.
        /// </summary>
        private static DateTime GetVersionDateFromFileName(string fileName)
        {
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            return GetVersionDate(fileNameWithoutExtension.Substring(fileNameWithoutExtension.LastIndexOf(' ') + 1));
        }

        private static DateTime GetVersionDate(string version)
        {
            var value = version;
            var dateTime = default(DateTime);

            var strings = value.Split('-');

            // Example: "2024-08-26-5" splits into four parts, the last is padded to "05", and
            // value becomes "2024-08-26 05" followed by a lookup suffix. Other formats reach
            // TryParse unchanged.
            if (strings.Length == 4) // format year-mounth-day-version
            {
                if (strings.Last().Length == 1)
                    strings[3] = "0" + strings[3];

                value = $"{strings[0]}-{strings[1]}-{strings[2]} {strings[3]}{StringLookup.GetString(4368)}";
            }

            // An unparsable value leaves default(DateTime), the earliest possible date, so it can
            // never count as newer.
            DateTime.TryParse(value, out dateTime);

            return dateTime;
        }

        private static bool GetLastVersions(string software, out string fileNameEncoded, out string version, out string message)
        {
            string softwareEntry;
            string[] strings;

            fileNameEncoded = string.Empty;
            version = string.Empty;
            message = string.Empty;

            WebApiClient.Initialize(StringLookup.GetString(4521), StringLookup.GetString(4492), "v2025.12.04");
            var versions = WebApiClient.GetLastVersions().GetAwaiter().GetResult();

            // Quotes are removed and separator sequences rewritten so that splitting on the
            // characters of one lookup string yields separate entries, with empty pieces dropped.
            versions = versions.Replace(@"""", string.Empty).Replace(@" \", StringLookup.GetString(4603));
            versions = versions.Replace(StringLookup.GetString(4585), StringLookup.GetString(4582));

            // This is a prefix match and the first entry wins, so a shorter name can match the
            // entry of a longer one.
            softwareEntry = versions.Split(StringLookup.GetString(4582).ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                .FirstOrDefault(line => line.StartsWith(software));

            if (softwareEntry != null)
            {
                strings = softwareEntry.Split('|');
                fileNameEncoded = strings[1];
                version = strings[2];

                return true;
            }
            else
            { 
                // With no match, the whole cleaned response is returned as the message.
                message = versions;
                return false;
            }
        }

        // télécharger une version depuis le serveur
        public static string Download(string path, string target)
        {
            WebApiClient.Initialize(StringLookup.GetString(4297), StringLookup.GetString(4309), "v2024.08.26");

            // récupérer la dernière version du serveur
            var response = WebApiClient.GetLastVersion(path).GetAwaiter().GetResult();
            // The remaining text is treated as Base64. An empty response, bad Base64 or a write
            // error yields an empty string, and success yields a fixed lookup string.
            response = response.Replace(StringLookup.GetString(4303), "");

            if (response.Length > 0)
                try
                {
                    byte[] bytes = Convert.FromBase64String(response);

                    File.WriteAllBytes(target, bytes);

                    return StringLookup.GetString(4927);
                }
                catch (Exception)
                {
                    return "";
                }
            return "";
        }

        public static string DownloadToTemp(string path)
        {
            WebApiClient.Initialize(StringLookup.GetString(5059), StringLookup.GetString(4655), "v2024.08.26");

            var response = WebApiClient.GetLastVersion(path).GetAwaiter().GetResult();

            // Decodes the same way as Download, but returns the written temp path, or an empty
            // string on an empty response or any exception. An existing file with that name is
            // overwritten.
            response = response.Replace(StringLookup.GetString(5015), "");

            if (response.Length > 0)
                try
                {
                    byte[] bytes = Convert.FromBase64String(response);

                    // The archive is saved under its own name in the temp folder; the updater gets that file.
                    var target = Path.Combine(Path.GetTempPath(), Path.GetFileName(path));
                    File.WriteAllBytes(target, bytes);
                    return target;
                }
                catch (Exception)
                {
                    return "";
                }

            return "";
        }
    }
}
