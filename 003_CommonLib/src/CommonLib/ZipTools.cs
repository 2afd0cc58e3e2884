namespace CommonLib
{
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;

    /// <summary>
    /// Zip helpers that build every archive in the system temp folder first and only then copy the
    /// finished file over the target path.
    /// </summary>
    public class ZipTools
    {
        private void test()
        {
            // test for zip
            string startpath = @"C:\Testdaten\Migrationstest";
            List<string> filenames = new List<string>
            {
                @"C:\Testdaten\Migrationstest\11-ZB5-1_PL1-120-80.ipt",
                @"C:\Testdaten\Migrationstest\11-ZB5-1_PL1-80-80.ipt",
                @"C:\Testdaten\Migrationstest\11-ZB5-1_PL2-75-35.ipt",
                @"C:\Testdaten\Migrationstest\11-ZB5-1_PR40-40-300-45.ipt",
                @"C:\Testdaten\Migrationstest\11-ZB5-1_PR80-40-1200.ipt",
                @"C:\Testdaten\Migrationstest\11-ZB5-1_PR80-40-700.ipt",
                @"C:\Testdaten\Migrationstest\11-ZB5-1_PR80-40-1800.ipt__",
            };
            string rootfoldertest = "Komplettes_Verzeichnis";
            string zippath = $@"C:\Testdaten\Migrationstest\{rootfoldertest}(true).zip";
            CreateFromDirectory(startpath, zippath, CompressionLevel.Optimal, true);
            zippath = $@"C:\Testdaten\Migrationstest\{rootfoldertest}(false).zip";
            CreateFromDirectory(startpath, zippath, CompressionLevel.Optimal, false);
            rootfoldertest = "Einzelne_gezippte_Dateien";
            zippath = $@"C:\Testdaten\Migrationstest\{rootfoldertest}(true).zip";
            CreateFromDirectory(filenames.ToArray(), zippath, CompressionLevel.Optimal, rootfoldertest);
            zippath = $@"C:\Testdaten\Migrationstest\{rootfoldertest}(false).zip";
            CreateFromDirectory(filenames.ToArray(), zippath, CompressionLevel.Optimal);
        }
        public static ZipArchive? Archive { get; set; }

        public static void CreateFromDirectory(string startPath, string zipPath, CompressionLevel compressionLevel, bool includeStartPath)
        {
            // Only a random path in the temp folder is needed here, as a zip name; no directory is made.
            string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string tempFile = Path.ChangeExtension(tempPath, "zip");
            // Building the zip outside the source tree keeps the archive from picking itself up
            // when zipPath lies inside startPath.
            ZipFile.CreateFromDirectory(startPath, tempFile, compressionLevel, includeStartPath);
            // Overwrites an existing zip at zipPath; the target is only touched once the archive
            // is complete.
            File.Copy(tempFile, zipPath, true);
            File.Delete(tempFile);
        }

        /// <summary>
        /// kopierte Dateien in den TempSubDir und führt dann in einen tempFile ein ZipFile.CreateFromDirectory(tempFolder... durch
        /// löscht dann den TempSubDir und kopiert den tempFile ins Ziel
        /// </summary>
        /// <param name="files"></param>
        /// <param name="zipPath"></param>
        /// <param name="compressionLevel"></param>
        public static void CreateFromDirectory(string[] files, string zipPath, CompressionLevel compressionLevel, string? rootFolderNameInZip = null)
        {
            string tempFolder;
            // Without a root name the temp folder gets a random name, and the dot is removed so it
            // reads as a plain folder name.
            if (rootFolderNameInZip == null)
            {
                tempFolder = GetTempSubDir(Path.GetRandomFileName().Replace(".", string.Empty));      // neuer subdirectory im temp-Dir
            }
            else
            {
                // A given root name becomes the temp folder name, so with includeBaseDirectory
                // true it shows as the top folder inside the zip.
                tempFolder = GetTempSubDir(rootFolderNameInZip);      // neuer subdirectory im temp-Dir
            }

            string tempFile = null;
            try
            {
                // Files are flattened by file name; two sources with the same name in different
                // folders keep only the last one copied.
                foreach (string sourceFile in files)
                {
                    string target = Path.Combine(tempFolder, Path.GetFileName(sourceFile));
                    File.Copy(sourceFile, target, true);                            // Dateien sind nun im TempFolder
                }

                // Only the path matters here, ChangeExtension turns it into a sibling file name ending
                // in .zip.
                tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());      //  Erstellen Sie den temporären Dateinamen NUR für den temporären Zip-Namen.
                tempFile = Path.ChangeExtension(tempFile, "zip");

                if (rootFolderNameInZip == null)
                {
                    ZipFile.CreateFromDirectory(tempFolder, tempFile, compressionLevel, false);
                }
                else
                {
                    ZipFile.CreateFromDirectory(tempFolder, tempFile, compressionLevel, true);
                }

                // The finished zip is copied over the target and only then are the temp zip and the
                // temp folder removed, as they are when a step fails.
                File.Copy(tempFile, zipPath, true);
            }
            finally
            {
                if (tempFile != null)
                    File.Delete(tempFile);                                      // Löschen sie erst das ZipFile im Tempdir
                Directory.Delete(tempFolder, true);                             // dann den Ordner im Tempdir (mit rekursiv = damit auch die Dateien proaktiv gelöscht werden.
            }
        }

        /// <summary>
        /// Kommentar zum Zip hinzufügen (muss geschlossen (disposed) werden
        /// </summary>
        /// <param name="zipPath"></param>
        /// <param name="comment"></param>
        public static void AddComment(string zipPath, string comment)
        {
            // Open the .zip file for editing
            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(zipPath))
            {
                zip.BeginUpdate();
                zip.SetComment(comment);
                // The comment is written when the update is committed.
                zip.CommitUpdate();
            }
        }

        /// <summary>
        /// Returns a fresh, empty folder under the temp path; an existing folder of that name is
        /// deleted recursively with all its content.
        /// </summary>
        private static string GetTempSubDir(string subFolderName)
        {
            string tempSubFolder = Path.Combine(Path.GetTempPath(), subFolderName);

            // Falls der tempFolder-Name schon existiert, wird er gelöscht (muss leer sein.)
            if (Directory.Exists(tempSubFolder))
            {
                Directory.Delete(tempSubFolder, true);
            }

            Directory.CreateDirectory(tempSubFolder);                   // lege den Ordner im temp-Dir an.
            return tempSubFolder;
        }
    }
}
