/*
 * Runs the licence client against a local licence server started for the tests, which refuses the
 * requests made here. Checking out and in, the request form, licence and expiry lookups, the
 * update check and the administration calls each come back with its refusal text or a result built
 * from it. An xUnit collection fixture shares one server instance among the classes in the
 * collection. The redirect test reads ConfigLocations.txt in a separate application domain.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using LicenceApiClient;
using Xunit;

namespace Tests
{
    /// <summary>The licence server stand-in on an address of the tests' own, which the client's setting names.</summary>
    public sealed class RefusingLicenceServer : IDisposable
    {
        /// <summary>
        /// Starts the listener when the fixture is created; Dispose stops it after the collection's
        /// tests have run.
        /// </summary>
        private readonly HttpListener _server = LicenceServer.Program.Start("http://localhost:5081/");
        /// <summary>
        /// Points the client's setting at the listener's licence path, so the client's calls go
        /// there.
        /// </summary>
        public RefusingLicenceServer() => LicenceApiClient.Properties.Settings.Default.LicenceServerUrl = "http://localhost:5081/licence/";
        public void Dispose() => _server.Stop();
    }

    /// <summary>One stand-in for every class that talks to it, as the client keeps its connections for the whole run.</summary>
    [CollectionDefinition(nameof(RefusingLicenceServer))]
    public class LicenceServerCollection : ICollectionFixture<RefusingLicenceServer> { }

    /// <summary>
    /// Joining the collection makes xUnit create the fixture once and keeps these tests from
    /// running in parallel with the collection's other tests.
    /// </summary>
    [Collection(nameof(RefusingLicenceServer))]
    public class LicenceTests
    {
        private const string Software = "iPropertyBrowser2026";

        // J16
        [Fact]
        public void Check_out_is_refused_with_the_servers_text()
        {
            string box = null;
            // The refusal is also shown in a message box; the handler records its title and closes
            // it so CheckOut can return.
            Modal.WhenShown(f => { box = f.Text; f.Close(); });
            Assert.False(CheckLicense.CheckOut(null, Software, "tester", false, out var message));
            Assert.Equal(LicenceServer.Program.Refusal, message);
            Assert.Equal("Fehler Lizenzprüfung", box);

            // The licence-ID box takes a preset ID as it stands.
            bool presetTaken = false;
            Modal.WhenShown(f => { presetTaken = Modal.Find<Syncfusion.WinForms.Controls.SfButton>(f, b => b.Text == "&OK").Enabled; f.Close(); });
            // A preset InputText, with no typing, must leave the OK button enabled.
            new InputTextBox { InputText = "FBB-PC-1" }.ShowDialog();
            Assert.True(presetTaken);
        }

        // J17
        [Fact]
        public void Check_in_is_refused()
        {
            Assert.False(CheckLicense.CheckIn(Software, "tester", Environment.MachineName, out var message));
            Assert.Equal(LicenceServer.Program.Refusal, message);
            // Empty user and machine arguments are rejected with an ArgumentException.
            Assert.Throws<ArgumentException>(() => LicenceManager.CheckIn(Software, "", "", "", out _));
        }

        // J18: the form's request reaches the stand-in, whose refusal it keeps.
        [Fact]
        public void Request_form_OK_grants_nothing()
        {
            string answer = null;
            Modal.WhenShown(f =>
            {
                // The result is read when the form closes, after the OK click has sent the
                // request.
                f.FormClosed += (s, e) => answer = ((frmLicenseRequest)f).Result;
                ((RadioButton)f.Controls.Find("rdbTestlizenz", true)[0]).Checked = true;
                f.Controls.Find("txbLicenseKey", true)[0].Text = "EBCB4E5C-A46D-4659-96CA-B11EB604B4E4";
                Modal.Find<Button>(f, b => b.Text == "OK").PerformClick();
            });
            // The queued handler fills in the form and confirms it, yet no licence is granted and
            // the message reports a cancellation.
            var granted = LicenceManager.CheckForLicence(null, Software, "", Environment.MachineName, "tester", true, true, out var message);
            Assert.Null(granted);
            Assert.Equal("License activation cancled by User.", message);
            // The form keeps the refusal text without its first four characters.
            Assert.Equal(LicenceServer.Program.Refusal.Substring(4), answer);
        }

        // J19: the expiry date is looked up on the stand-in, which gives none.
        [Fact]
        public void Licence_table_and_expiry_lookup_get_the_refusal()
        {
            // The licence table's first column is named after the refusal text, and the expiry
            // lookup finds no date.
            Assert.Equal(LicenceServer.Program.Refusal, frmLicenseRequest.GetFullLicenceInfo(TEST.licID).Columns[0].ColumnName);
            Assert.Null(frmLicenseRequest.GetExpiryDate(TEST.licID));
        }

        // J20: the stand-in's refusal names no newer version, so the add-in counts as up to date.
        [Fact]
        public void Update_check_finds_no_newer_version()
        {
            // Only the upToDate output is checked.
            UpdateManager.CheckForUpdate(null, Software, "2026-01-01-1", "Jetzt herunterladen?", "Speichern", out _, out var upToDate);
            Assert.True(upToDate);
        }

        // J21: a fresh application domain reads ConfigLocations.txt beside the assembly.
        [Fact]
        public void Redirect_follows_a_line_to_an_existing_folder_and_ignores_a_missing_one()
        {
            using var tmp = new TempFolder();
            var cfg = Path.Combine(Path.GetDirectoryName(typeof(RedirectConfig).Assembly.Location), "ConfigLocations.txt");
            File.WriteAllLines(cfg, new[] { "# Kommentar", $"IPropertyBrowserConfiguration # {tmp.Path}", $"LicenceInformation # {tmp.File("fehlt")}", $"Unbekannt # {tmp.Path}" });
            // A new AppDomain with the same setup loads RedirectConfig afresh, so it reads the
            // file written just above.
            var domain = AppDomain.CreateDomain("redirect", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // ReadRedirects runs inside the new domain and stores each purpose's folder as
                // domain data, which is read back here by name.
                domain.DoCallBack(ReadRedirects);
                Assert.Equal(tmp.Path, domain.GetData(nameof(Purpose.IPropertyBrowserConfiguration)));
                var licenceFolder = (string)domain.GetData(nameof(Purpose.LicenceInformation));
                Assert.StartsWith(Environment.GetEnvironmentVariable("LocalAppData"), licenceFolder);
                // The line naming a missing folder is ignored, and the folder falls back to a path
                // under LocalAppData ending in Macro\.
                Assert.EndsWith(@"Macro\", licenceFolder);
            }
            finally
            {
                // The domain is unloaded and the file deleted, so later runs find no redirects.
                AppDomain.Unload(domain);
                File.Delete(cfg);
            }
        }

        /// <summary>
        /// Static, so DoCallBack can run it in the other domain; it writes one SetData entry per
        /// Purpose value.
        /// </summary>
        private static void ReadRedirects()
        {
            foreach (Purpose purpose in Enum.GetValues(typeof(Purpose)))
                AppDomain.CurrentDomain.SetData(purpose.ToString(), RedirectConfig.GetDirectory(purpose));
        }

        // J22
        [Fact]
        public void Administration_calls_come_back_refused()
        {
            // Each administration call returns a text report, which is checked for the refusal.
            var checkIn = TEST.CheckIn("PC-1", "tester");
            Assert.Contains("CheckLicence: False", checkIn);
            Assert.Contains(LicenceServer.Program.Refusal, checkIn);

            // CheckOut shows a box, and this handler closes it so the call returns.
            Modal.WhenShown(f => f.Close());
            Assert.Contains("CheckLicence: False", TEST.CheckOut("PC-1", "tester"));
            Assert.EndsWith(LicenceServer.Program.Refusal + Environment.NewLine, TEST.CreateLicence());
            Assert.Contains(LicenceServer.Program.Refusal, TEST.UpdateLicence());
            Assert.Contains("False", TEST.DeleteLicence());
        }
    }
}
