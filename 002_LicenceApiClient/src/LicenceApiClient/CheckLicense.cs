/*
 * Licence check-out, expiry reminders and check-in for a named software, built on LicenceManager
 * and LicencePropertyStore. The three CheckOut overloads form a chain. The first adds the local
 * machine name, the second looks up the licence ID from the software's configuration and may ask
 * the user for it, and the third calls LicenceManager.CheckForLicence and acts on its result and
 * message. A successful check-out stores the licence, records the time of access and runs
 * CheckExpiry. When the server cannot be reached, the stored last valid access decides whether
 * offline use may go on. All overloads log to one file whose path the static constructor sets
 * once.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MLOG;

namespace LicenceApiClient
{
    /// <summary>
    /// Prüft die Software. Ruft den Server ab und ggf. den Lizenz-Microsoft-Access-Server
    /// </summary>
    public static class CheckLicense
    {

        /// <summary>
        /// These three log path fields are set once in the static constructor and shared by every
        /// CheckOut overload.
        /// </summary>
        private static  string _logDirectory;
        private static  string _logFileNameExtension;
        private static  string _logFilePath;

        static CheckLicense()
        {
             _logDirectory = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "LicenceApiClient");
            // The timestamp gives each type initialisation its own log file. Colons are not
            // allowed in Windows file names, so a start at 14:05:09 gives a name ending
            // "14_05_09.log".
            _logFileNameExtension = "Application_" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Replace(':', '_') + ".log";
             _logFilePath = System.IO.Path.Combine(_logDirectory, _logFileNameExtension);

        }


        /// <summary>
        /// Prüft die Lizenzdatei
        /// </summary>
        /// <param name="messageBoxParent"></param>
        /// <param name="software"></param>
        /// <param name="updateLicence">Ob die Lizenz aktualisiert werden soll. Wenn der Server-Check erfolgreich war, wird die Datei auf dem Server aktualisiert, d.h. die Anzahl der Nutzer-Computer in der Server-Lizenzdatei inkrementiert.</param>
        /// <returns></returns>
        public static bool CheckOut(Control messageBoxParent, string software, string user, bool updateLicence, out string message)
        {
            MLOG.Log log = MLOG.Log.getInstance(_logFilePath);
            // Each overload turns logging on itself, so logging works whichever overload a caller
            // enters through.
            MLOG.Log.LogEnabled = true;

            var machineName = System.Environment.MachineName;
            return CheckOut(messageBoxParent, software, machineName, user, updateLicence, out message);
        }


        public static bool CheckOut(Control messageBoxParent, string software, string machineName, string user, bool updateLicence, out string message)
        {
            MLOG.Log log = MLOG.Log.getInstance(_logFilePath);
            MLOG.Log.LogEnabled = true;

            // The licence ID and the config path it came from are both looked up by software name;
            // the path is logged with an empty-text fallback.
            string licenceID = LicencePropertyStore.GetLicenceIDFromSoftware(software, out string configFilePath);
            log.NewLine(configFilePath ?? "", false);
            log.NewLine("Software: " + software, false);
            log.NewLine("Licence ID: " + licenceID, false);

            // Because of ToUpper, the match on "CLONED" or "FBB" ignores letter case. A match
            // makes the user type the licence ID, which replaces the one looked up.
            if (configFilePath.ToUpper().Contains("CLONED") || configFilePath.ToUpper().Contains("FBB"))
            {
                InputTextBox ib = new InputTextBox();
                ib.Title = "IP-Adresse oder PC-Name des Lizenzlied-Servers";
                ib.Message = $"Die Lizenz-ID für die Anwendung {software}, die IP-Adresse oder PC-Name des Lizenzlied-Servers eingeben (immer 'FBB' vorangestellt)";
                // Any result other than OK ends the check-out with false and the message below,
                // and no server call is made.
                if (System.Windows.Forms.DialogResult.OK != ib.ShowDialog(messageBoxParent))
                {
                    //Nutzer klickt "Abbrechen"
                    message = "Die Konfigurationsdatei existiert nicht (und Sie klicken auf 'Abbrechen'). Stellen Sie die Konfiguration bereit, oder kopieren Sie sie vom Lizenz-Client aus %LocalAppData%\\Macro\\.";
                    return false;
                }
                // The typed text is used as the licence ID as it stands.
                licenceID = ib.InputText;
            }
            return CheckOut(messageBoxParent, licenceID, software, machineName, user, updateLicence, out message);

        }
        public static bool CheckOut(Control messageBoxParent, string licenceID, string software, string machineName, string user, bool updateLicence, out string message)
        {
            MLOG.Log log = MLOG.Log.getInstance(_logFilePath);
            MLOG.Log.LogEnabled = true;
            string str;
            // The returned request decides success below, while str carries the text that came
            // back with it.
            LicenceRequest licence = LicenceManager.CheckForLicence(messageBoxParent, software, licenceID, machineName, user, true, updateLicence, out str);
            message = str;
            log.NewLine("str: " + str, false);
            // Message boxes appear only when str is non-empty. Otherwise control goes straight to
            // the licence test below.
            if (str != null && str.Length > 0)
            {
                if (licence == null)
                {
                    // "Keine Verbindung" means the server was not reached, so the time since the
                    // last stored valid access decides. Example: 10.5 days truncate to 10, and the
                    // box says 20 days remain. At 31 or more days the call returns false once the
                    // box is closed.
                    if (str.Contains("Keine Verbindung"))
                    {
                        //Kein Netzwerk: den letzten erfolgreichen Zugriff nachprüfen
                        DateTime lastValidAccess = LicencePropertyStore.ReadLastValidAccess();
                        TimeSpan sinceLastAccess = DateTime.Now - lastValidAccess;
                        int daysOffline = (int)sinceLastAccess.TotalDays;
                        System.Windows.Forms.MessageBox.Show(messageBoxParent,
                            "Der Lizenzserver ist nicht erreichbar. " +
                            $"Sie können {software} ohne Verbindung zum Lizenzserver noch {30 - daysOffline} Tage nutzen." +
                            " Bitte prüfen Sie die Netzwerkverbindung.", "Lizenzprüfung", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        if (daysOffline >= 31)
                        {
                            return false;
                        }
                        // Offline use still gets the expiry reminder. It stores neither a licence
                        // nor a new access time, so it does not move the start of the offline
                        // period.
                        CheckExpiry(messageBoxParent, software);
                        return true;
                    }
                    // Literal "\n" sequences in the text become line breaks. With licence null,
                    // control then falls through to return false.
                    System.Windows.Forms.MessageBox.Show(messageBoxParent, str.Replace("\\n", "\n"), "Fehler Lizenzprüfung", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (str != true.ToString() && !Guid.TryParse(str, out Guid guid))
                {
                    System.Windows.Forms.MessageBox.Show(messageBoxParent, str, "Fehler Lizenzprüfung", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            // Only a successful result is saved. StoreLastValidAccess then resets the base that
            // the offline period is measured from.
            if (licence != null)
            {
                //Wenn es geklappt hat (erst dann Lizenz speichern im Benutzerverzeichnis)
                LicencePropertyStore.Update(licence);
                LicencePropertyStore.StoreLastValidAccess();
                CheckExpiry(messageBoxParent, software);
                log.NewLine("return true", false);
                return true;

            }
            else
            {
                log.NewLine("No licence", false);
                return false;
            }
        }

        /// <summary>
        /// Reminds the user at most once per calendar day during the last 30 days before the expiry
        /// date read for the software's licence ID.
        /// </summary>
        public static void CheckExpiry(Control messageBoxParent, string software)
        {
            var serverName = LicencePropertyStore.GetLicenceIDFromSoftware(software, out string configFilePath);
            var datum = frmLicenseRequest.GetExpiryDate(serverName).Value;

            var span = datum - System.DateTime.Now;
            // The days are truncated toward zero. An expiry 12.7 days ahead gives 12, and one that
            // passed 0.5 days ago gives 0, which still counts as inside the window.
            int dayCount = (int)span.TotalDays;

            // When the stored expiry date changes, the confirmation level goes back to 0 and is
            // saved.
            if(Properties.Settings.Default.Ablaufdatum != datum)
            {
                Properties.Settings.Default.Ablaufdatum = datum;
                Properties.Settings.Default.AblaufhinweisBestätigungsLevel = 0;
                Properties.Settings.Default.Save();
            }

            // A licence that expired a full day or more ago gets no dialog here.
            if (dayCount < 0)
            {
                return;
            }
            else if (dayCount <= 30)
            {
                // AblaufdatumAngezeigtAm holds the day the reminder last appeared. It is saved
                // only after the dialog closes.
                if (DateTime.Now.Date != Properties.Settings.Default.AblaufdatumAngezeigtAm.Date)
                {
                    using (frmLizenzende frm = new frmLizenzende("Die Lizenz für das Programm läuft in Kürze ab. Bitte benachrichtigen Sie Ihren Lizenzbetreuer der Musterfirma rechtzeitig, um eine Verlängerung zu beantragen.", dayCount, software, serverName))
                    {
                        frm.ShowDialog(messageBoxParent);
                        Properties.Settings.Default.AblaufdatumAngezeigtAm = DateTime.Now.Date;
                        Properties.Settings.Default.Save();
                    }
                    
                }
            }
        }


        /// <summary>
        /// CHeckin mit Lesen der serverNamens aus dem Konfignamen
        /// </summary>
        /// <param name="software"></param>
        /// <param name="user"></param>
        /// <param name="mess"></param>
        /// <returns></returns>
        public static bool CheckIn(string software, string user, string machineName, out string mess)
        {
            // The config path is not used. Both CheckIn overloads pass their arguments on in the
            // order software, licence ID, machine name, user.
            string licenceID = LicencePropertyStore.GetLicenceIDFromSoftware(software, out string configFilePath);

            return LicenceManager.CheckIn(software, licenceID, machineName, user, out mess);

        }

        /// <summary>
        /// Uses the given licence ID directly, skipping the config lookup and the prompt that
        /// CheckOut may show.
        /// </summary>
        public static bool CheckIn(string software, string user, string machineName, string licenceID, out string mess)
        {
            return LicenceManager.CheckIn(software, licenceID, machineName, user, out mess);

        }
    }
}
