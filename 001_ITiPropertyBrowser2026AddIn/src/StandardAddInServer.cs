using Inventor;
using ITiPropertyBrowser2026_AddIn.Properties;
using IPropertyGrid.MISC;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ITiPropertyBrowser2026_AddIn
{
    [GuidAttribute("341A21E2-A1D3-4B40-BC46-890589C71BD3")]
    public class StandardAddInServer : Inventor.ApplicationAddInServer
    {
        // Inventor application object.
        Inventor.Application _invApp;
        private string _inventorUser;
        DockableWindow dockWindow;
        IPropertyGrid.Form1 frm;

        private string AddInVersion => BuildInfo.Version;

        public void Activate(ApplicationAddInSite addInSiteObject, bool firstTime)
        {
            // The host hands its application over through the site.
            _invApp = addInSiteObject.Application;
            _inventorUser = _invApp.GeneralOptions.UserName;
            // Removed again in Deactivate.
            System.Windows.Forms.Application.ThreadException += OnThreadException;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            IT2023Translate.Translator.Initialize(_invApp.LanguageCode, "iPropertyBrowser2026");
            Syncfusion.Windows.Forms.LocalizationProvider.Provider = new IT2023Translate.SfControlsLocalizer();
            CreateDockableWindow();
        }

        private void CreateDockableWindow()
        {
            // The dockable window is keyed by the class GUID in braces, so Inventor can remember
            // its layout across sessions under the same identity.
            var AppGuid = "{" + ((GuidAttribute)System.Attribute.GetCustomAttribute(typeof(StandardAddInServer), typeof(GuidAttribute))).Value + "}";
            frm = new IPropertyGrid.Form1(_invApp);
            frm.FormBorderStyle = FormBorderStyle.None;
            frm.Version = AddInVersion;
            UserInterfaceManager userInterfaceManager = _invApp.UserInterfaceManager;

            // Create the dockable window using the GUID we constructed earlier
            dockWindow = userInterfaceManager.DockableWindows.Add(AppGuid, "iProperty-Browser 2026", "iProperty Browser 2026");

            // The form must be created and its handle available before it is parented into the
            // dockable window; reading Handle forces handle creation.
            dockWindow.AddChild(frm.Handle);

            // Configure our dockable window
            if (!(dockWindow.IsCustomized))
            {
                // Initial float position and size apply only when the user has not customised the
                // window, so a saved layout is never overwritten.
                dockWindow.DockingState = DockingStateEnum.kFloat;
                dockWindow.Move(50, 50, 480, 320);
            }
            dockWindow.DisabledDockingStates = DockingStateEnum.kDockBottom | DockingStateEnum.kDockTop;
            dockWindow.SetMinimumSize(250, 310);
            dockWindow.Visible = true;
            frm.Show();

            // The Inventor main frame serves as the owner control for any licence dialog.
            Control ctrl = Control.FromHandle((IntPtr)_invApp.MainFrameHWND);

            // Check Out
            frm.tlpProps.Enabled = LicenceApiClient.CheckLicense.CheckOut(ctrl, "iPropertyBrowser2026", _inventorUser, false, out string message);
        }

        /// <summary>
        /// Fordert eine Aktualisierung des Grids an.
        /// </summary>
        public void Update()
        {
            // The string is passed as the reason for the refresh.
            frm.UpdateGrid("StandardAddInServer Automation Update");
        }

        public void SuppressUpdate(bool suppress)
        {
            // Suppression is tracked per reason, so this only toggles the User reason and leaves
            // other reasons in effect.
            SelectSetWatcher.SetSuppressUpdate(SelectSetWatcher.SuppressReason.User, suppress, "StandardAddInServer Automation Update");
        }

        public void Deactivate()
        {
            // Overrides the Deactivate method
            // Unintialize the add-in
            // globale Exception-Handler direkt wieder abmelden
            // Removal works only if the delegate equals one previously added; a static method
            // group builds an equal delegate each time.
            System.Windows.Forms.Application.ThreadException -= OnThreadException;
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;

            // Check In
            LicenceApiClient.CheckLicense.CheckIn("iPropertyBrowser2026", _inventorUser, System.Environment.MachineName, out string message);

            if (IPropertyGrid.Properties.Settings.Default.AutoCheckForUpdates)
            {
                // Both texts go through translation with the same number; the German source
                // strings act as lookup keys.
                var caption = IT2023Translate.Translator.Translate("Für \"iProperty-Browser 2026\" ist ein Update verfügbar. Jetzt herunterladen?", 1037, null, null);
                var description = IT2023Translate.Translator.Translate("Verfügbares Update für CalsaTor iProperty-Browser 2025 herunterladen.", 1037, null, null);

                var application = "iPropertyBrowser2026";

                // Runs only when automatic update checks are enabled in the grid's settings, and
                // after licence check-in, so a slow or failing update check cannot hold the
                // licence.
                LicenceApiClient.UpdateManager.CheckForUpdate(null, application, AddInVersion, caption, description, out string updateMessage, out bool downloaded);
            }

            if (_invApp != null && Marshal.IsComObject(_invApp))
            {
                // Releases this runtime wrapper's reference to the Inventor application; the field
                // is cleared afterwards so no later call touches the released object.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(_invApp);
            }

            _invApp = null;

            // Collects first, then runs the finalizers that collection found, so COM wrappers
            // held only by garbage are released before Inventor unloads the add-in.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public void ExecuteCommand(int commandID)
        {
            // Note:this method is now obsolete, you should use the 
            // ControlDefinition functionality for implementing commands.
        }

        public object Automation
        {
            // This property is provided to allow the AddIn to expose an API 
            // of its own to other programs. Typically, this  would be done by
            // implementing the AddIn's API interface in a class and returning 
            // that class object through this property.

            get
            {
                // Returns the add-in itself, so other programs can call Update and SuppressUpdate.
                return this;
            }
        }

        public StandardAddInServer()
        {

        }

        /// <summary>
        /// Globaler Thread-Ausnahme-Handler. Protokolliert die Ausnahme.
        /// </summary>
        private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            LogException(e.Exception, "Application OnThreadException (abgefangen im iProperty-Browser.StandardAddInServer)");
        }

        /// <summary>
        /// Letztes Auffangnetz für nicht behandelte Ausnahmen der AppDomain.
        /// Protokolliert, verhindert den Absturz aber nicht.
        /// </summary>
        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogException(e.ExceptionObject as Exception, $"AppDomain.UnhandledException (IsTerminating={e.IsTerminating}, abgefangen im iProperty-Browser.StandardAddInServer)");
        }

        /// <summary>
        /// Schreibt eine Ausnahme in eine Logdatei im AddIn-Datenverzeichnis, sofern dieses existiert.
        /// Das Logging selbst darf keine Ausnahme erzeugen, deshalb durchgehend in einem eigenen try/catch.
        /// </summary>
        private static void LogException(Exception exception, string context)
        {
            // Event args may carry a non-Exception object; the cast then yields null and nothing
            // is logged.
            if (exception == null) return;
            string logDir = System.IO.Path.Combine(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                "ITiPropertyBrowser"
            );
            // Logging happens only when the folder already exists; it is never created here, so
            // logging is opt-in by creating the folder.
            if (!Directory.Exists(logDir)) return;

            try
            {
                var sb = new StringBuilder();
                sb.AppendLine($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] {context}");
                sb.AppendLine($"Typ: {exception.GetType().FullName}");
                sb.AppendLine($"Message: {exception.Message}");
                sb.AppendLine($"Source: {exception.Source}");
                sb.AppendLine($"TargetSite: {exception.TargetSite}");
                sb.AppendLine($"StackTrace: {exception.StackTrace}");
                for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
                {
                    sb.AppendLine($"--- InnerException: {inner.GetType().FullName}: {inner.Message}");
                    sb.AppendLine(inner.StackTrace);
                }
                try
                {
                    // Aktuelles Monitor-Layout mitschreiben.
                    sb.AppendLine("Screens: " + string.Join(" | ",
                        Screen.AllScreens.Select(s => $"{s.DeviceName} {s.Bounds} Primary={s.Primary}")));
                }
                catch
                {
                    // Bildschirmliste ist rein diagnostisch - nicht abbrechen.
                }

                // The name uses the sortable timestamp with colons replaced, since colons are
                // invalid in Windows file names, e.g.
                // Global_Exception_Tracker_2026-01-05T14-03-07.log; exceptions within the same
                // second append to one file.
                string logFile = System.IO.Path.Combine(
                    logDir,
                    "Global_Exception_Tracker_" + DateTime.Now.ToString("s").Replace(':', '-') + ".log"
                );
                System.IO.File.AppendAllText(logFile, sb.ToString() + System.Environment.NewLine);
            }
            catch
            {
                // Keine weitere Behandlung - Logging darf nie zum Abbruch führen.
            }
        }
    }
}
