using System.Linq;
using System.Windows.Forms;
using Inventor;
using IPropertyGrid;
using ITiPropertyBrowser2026_AddIn;
using Syncfusion.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>The add-in as the host starts it, with the licence server stand-in refusing.</summary>
    [Collection(nameof(RefusingLicenceServer))]
    public class AddInTests
    {
        /// <summary>
        /// The handler is registered before the add-in is activated, because the licence error box
        /// is shown modally while Activate runs. Its title is read back through box once Activate
        /// returns.
        /// </summary>
        private static Form1 Activate(StandardAddInServer addIn, Host host, out string licenceBox)
        {
            string box = null;
            // Closing the box inside the handler lets Activate return. Only a form titled "Fehler
            // Lizenzprüfung" is caught, so any other dialog is left alone.
            Modal.WhenShown(f => { box = f.Text; f.Close(); }, f => f.Text == "Fehler Lizenzprüfung");
            addIn.Activate(new ApplicationAddInSite(host.App), true);
            licenceBox = box;
            // Exactly one Form1 must sit among the controls of dockable window 1; Single throws if
            // there is none or more than one.
            return Modal.All(host.App.UserInterfaceManager.DockableWindows[1]).OfType<Form1>().Single();
        }

        // J1
        [Fact]
        public void The_grid_shows_in_a_dockable_window_and_stays_disabled_without_a_licence()
        {
            using var host = new Host();
            var asm = GridTests.Assembly(host);
            var addIn = new StandardAddInServer();

            var grid = Activate(addIn, host, out var licenceBox);

            Assert.Equal("Fehler Lizenzprüfung", licenceBox);
            Assert.True(host.App.UserInterfaceManager.DockableWindows[1].Visible);
            // Without a licence no control of the grid may be enabled, yet the next assertion
            // shows the grid still filling its rows.
            Assert.DoesNotContain(Modal.All(grid), c => c.Enabled);
            asm.SelectSet.Select(asm.ComponentDefinition.Occurrences[1]);
            Assert.Equal("Bauteilnummer=A-1", GridTests.Rows(grid)[0]);

            addIn.Deactivate();
            host.App.UserInterfaceManager.DockableWindows[1].Dispose();
        }

        // J2
        [Fact]
        public void Automation_rebuilds_the_grid_and_holds_updates()
        {
            using var host = new Host();
            var asm = GridTests.Assembly(host);
            var addIn = new StandardAddInServer();
            var grid = Activate(addIn, host, out _);
            var automation = (StandardAddInServer)addIn.Automation;
            Assert.Same(addIn, automation);

            asm.PropertySets["Design Tracking Properties"]["Part Number"].Value = "G-2";
            // Writing the iProperty alone does not redraw the grid, which still shows G-0 until
            // Update is called.
            Assert.Equal("Bauteilnummer=G-0", GridTests.Rows(grid)[0]);
            automation.Update();
            Assert.Equal("Bauteilnummer=G-2", GridTests.Rows(grid)[0]);

            automation.SuppressUpdate(true);
            asm.SelectSet.Select(asm.ComponentDefinition.Occurrences[1]);
            // While updates are suppressed, a selection change leaves the grid at G-2.
            Assert.Equal("Bauteilnummer=G-2", GridTests.Rows(grid)[0]);
            automation.SuppressUpdate(false);
            asm.SelectSet.Select(asm.ComponentDefinition.Occurrences[2]);
            // After SuppressUpdate(false) the next selection redraws the grid, and the part number
            // row shows "- Verschieden -".
            Assert.Equal("Bauteilnummer=- Verschieden -", GridTests.Rows(grid)[0]);

            addIn.Deactivate();
            host.App.UserInterfaceManager.DockableWindows[1].Dispose();
        }

        // J27
        [Fact]
        public void Dialog_buttons_are_translated_once_the_add_in_is_started()
        {
            using var host = new Host();
            var addIn = new StandardAddInServer();
            Activate(addIn, host, out _);
            string[] buttons = null;
            Modal.WhenShown(f => { buttons = Modal.All(f).OfType<Button>().Select(b => b.Text).ToArray(); f.Close(); });
            MessageBoxAdv.Show(null, "Weiter?", "T", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Without the provider that the started add-in registers, the stub would fall back to
            // the enum names "Yes" and "No".
            Assert.Equal(new[] { "Ja", "Nein" }, buttons);

            addIn.Deactivate();
            host.App.UserInterfaceManager.DockableWindows[1].Dispose();
        }
    }
}
