using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace IPropertyGrid
{
    /// <summary>
    /// Mit der Datei <code>umleitung.txt</code> kann man die Konfiguration aus einem beliebigen, für alle Arbeitsplätze erreichbaren Pfad beziehen;
    /// die Datei muss im lokalen Konfigurations-Pfad liegen und in ihrer letzten Zeile die gewünschte Zielangabe enthalten.
    /// </summary>
    public static class KonfigUmleitung
    {
        /// <summary>
        /// Kopiert die über die Datei <code>umleitung.txt</code> angegebenen Konfigurationsdateien in den lokalen Konfigurations-Pfad.
        /// </summary>
        public static void KopiereZentraleKonfigNachLokal() 
        {
            string pfadLokalRoot = Configuration.CfgPathBase;
            
            if (UmleitungIstAktiv(pfadLokalRoot + "\\" + "umleitung.txt", out string pfadZentral))
            {
                // The central root is passed twice: once as the fixed prefix to strip, once as the
                // starting folder of the recursion.
                KonfigVerzeichnisseKopieren(pfadZentral, pfadZentral, pfadLokalRoot);
            }
        }

        /// <summary>
        /// Gibt <code>true</code> zurück, wenn die Datei im lokalen Root-Konfigurationspfad existiert 
        /// und ein gültiges Zielverzeichnis enthält. Der Zielpfad wird an diese Methode rausgereicht.
        /// </summary>
        private static bool UmleitungIstAktiv(string pfadDerUmleitungstextdatei, out string pfadZentral) 
        {
            pfadZentral = "";     // Rückgabewert ggf. ergänzen

            if (System.IO.File.Exists(pfadDerUmleitungstextdatei))
            {
                string? zeile;
                StreamReader sr = new StreamReader(pfadDerUmleitungstextdatei);
                // Only the last line counts, so an empty last line disables the redirect even if
                // earlier lines name a path.
                while ((zeile = sr.ReadLine()) != null) // es wird nur die letzte Zeile verwendet
                {
                    pfadZentral = zeile;
                }
                sr.Close();
                if (pfadZentral.Length > 0)  // Umleitungen sind nur gültig, wenn ein Ziel angegeben ist
                {
                    // A trailing backslash is needed for the prefix removal when building relative
                    // paths.
                    if (!pfadZentral.EndsWith("\\")) pfadZentral += "\\";
                    if (System.IO.Directory.Exists(pfadZentral))
                    {
                        return true;
                    }
                    else
                    {
                        MessageBox.Show("Umleitung der CalsaTor-Konfiguration:"
                        + "\r\nAuf den Pfad " + pfadZentral + " konnte nicht zugegriffen werden!"
                        + "\r\n\r\nEs wird stattdessen die lokale Konfiguration verwendet.",
                        "CalsaTor-Konfiguration",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rekursiv alle Konfigurationsdateien im angegebenen Verzeichnis bzw. dessen Unterverzeichnissen in den lokalen Konfigurationspfad kopieren.
        /// </summary>
        private static void KonfigVerzeichnisseKopieren(string pfadZentral, string sPath, string pfadLokal)
        {
            // Builds the local mirror path by cutting the central root out of sPath; for central
            // "\\srv\cfg\" and sPath "\\srv\cfg\sub", the result is pfadLokal combined with "sub".
            // This relies on pfadZentral ending in a backslash, so the remainder never starts with
            // one and Combine does not treat it as rooted.
            string pfadLokalTest = System.IO.Path.Combine(pfadLokal, sPath.Replace(pfadZentral, ""));
            if (!System.IO.Directory.Exists(pfadLokalTest))
            {
                System.IO.Directory.CreateDirectory(pfadLokalTest);
            }
            foreach (string sDateiPfad in System.IO.Directory.GetFiles(sPath))
            {
                KonfigDateiKopieren(sDateiPfad, pfadLokalTest);
            }
            foreach (string sDirPfad in System.IO.Directory.GetDirectories(sPath))
            {
                KonfigVerzeichnisseKopieren(pfadZentral, sDirPfad, pfadLokal);
            }
        }

        /// <summary>
        /// Eine Konfigurationsdatei zum Ziel kopieren, sofern keine lokale Datei vorhanden ist oder sich die Änderungszeiten unterscheiden
        /// </summary>
        private static void KonfigDateiKopieren(string path, string sTargetPath)
        {
            // Any path containing "version.inf" anywhere, including in a folder name, is never
            // copied, so the local file of that name is left as it is.
            if (path.Contains("version.inf"))
            {
                return;
            }

            string destFile = sTargetPath + "\\" + System.IO.Path.GetFileName(path);

            bool bKopieren = true;
            if (System.IO.File.Exists(destFile))              // Datei im Ziel allready vorhanden
            {
                FileInfo fiQuelle = new FileInfo(path);       // so let's check
                FileInfo fiZiel = new FileInfo(destFile);

                // Copy file only if the write times differ by at least two seconds.
                bKopieren = Math.Abs((fiQuelle.LastWriteTime - fiZiel.LastWriteTime).TotalSeconds) >= 2;
            }

            if (bKopieren)
            {
                try
                {
                    System.IO.File.Copy(path, destFile, true);

                    FileAttributes attributes = System.IO.File.GetAttributes(destFile);
                    if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        // Clears the read-only flag taken over from the source, so that a later
                        // copy with overwrite onto this file is not blocked.
                        System.IO.File.SetAttributes(destFile, System.IO.File.GetAttributes(destFile) & ~FileAttributes.ReadOnly);
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLine($"KonfigUmleitung: {destFile} nicht kopiert ({ex.Message})");
                }
            }
        }

    }
}
