using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Inventor;
using IPropertyGrid;
using IPropertyGrid.InputControls;
using IPropertyGrid.MISC;
using Xunit;
using Settings = IPropertyGrid.Properties.Settings;

namespace Tests
{
    /// <summary>What Form1 joins besides its rows: drawing sync, mass alert, central configuration, log, links, theme.</summary>
    public class GridJoinTests
    {
        private const string Tracking = "Property=Design Tracking Properties";
        private static readonly string LocalConfig = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), "HJK");

        // J10
        [Fact]
        public void Drawing_is_synchronised_by_hand_and_on_save()
        {
            using var host = new Host();
            host.Write("a.ipt", "Type=Part", Tracking + "|Part Number|String|A-1");
            var drawing = host.Open<DrawingDocument>("z.idw", "Type=Drawing", "Sheet=Blatt:1", "View=Ansicht1|a.ipt");
            using var config = new GridTests.ConfigFile(GridTests.Set("Satz", ("Bauteilnummer", "TextProperty", true)));
            using var grid = new Form1(host.App);
            grid.Show();
            // The template of the AutoSync table, as the installation supplies it beside the configuration.
            var template = new System.Data.DataTable("iPropAutoSync");
            foreach (var column in new[] { "ManuelleSync", "Name", "AutoSync", "Modell", "Zeichnung", "InternerName" })
                template.Columns.Add(column);
            template.Rows.Add("false", "Titel", "false", "", "", "Title");
            template.WriteXml(Path.Combine(LocalConfig, "de-DE", "iPropertyBrowser2026_AutoSync.xml_"));
            try
            {
                Modal.WhenShown(f =>
                {
                    Modal.Find<CheckBox>(f).Checked = true;
                    Modal.Find<Button>(f, b => b.Name == "btnSync").PerformClick();
                    var table = (System.Data.DataTable)Modal.Find<DataGridView>(f).DataSource;
                    table.Select("InternerName='Part Number'")[0]["AutoSync"] = true;
                    Modal.Find<Button>(f, b => b.Name == "btnSchliessen").PerformClick();
                }, f => f is frmIPropSync);
                Modal.Find<Button>(grid, b => b.Text == "Synchronisieren").PerformClick();
                Assert.Equal("A-1", drawing.PropertySets["Design Tracking Properties"]["Part Number"].Value);
                Assert.True(Settings.Default.AutoSync);

                var partNumber = host.App.Documents.Open(host.Folder.File("a.ipt"), false).PropertySets["Design Tracking Properties"]["Part Number"];
                partNumber.Value = "A-2";
                drawing.Save();
                Assert.Contains("Property=Design Tracking Properties|Part Number|String|A-2", File.ReadAllLines(host.Folder.File("z.idw")));
                Assert.False(SelectSetWatcher.SuppressUpdate);

                // A grid disabled for want of a licence synchronises nothing on save.
                grid.tlpProps.Enabled = false;
                partNumber.Value = "A-3";
                drawing.Save();
                Assert.Contains("Property=Design Tracking Properties|Part Number|String|A-2", File.ReadAllLines(host.Folder.File("z.idw")));
            }
            finally
            {
                Settings.Default.AutoSync = false;
                File.Delete(Path.Combine(LocalConfig, "de-DE", "iPropertyBrowser2026_AutoSync.xml"));
                File.Delete(Path.Combine(LocalConfig, "de-DE", "iPropertyBrowser2026_AutoSync.xml_"));
            }
        }

        // J12
        [Fact]
        public void An_assemblys_mass_is_computed_only_after_the_warning()
        {
            using var host = new Host();
            var asm = GridTests.Assembly(host);
            Settings.Default.MasseeigenschaftZuletztAN = true;
            Settings.Default.BeiMasseberechnungWarnenDateien = 1;
            try
            {
                Modal.WhenShown(f => f.DialogResult = DialogResult.Cancel, f => f.Text == "Zugriff auf Masseeigenschaften");
                using (var grid = new Form1(host.App))
                    Assert.DoesNotContain(GridTests.Rows(grid), r => r.StartsWith("Masse"));

                asm.ComponentDefinition.MassProperties.Mass = 3.5;
                Modal.WhenShown(f => f.DialogResult = DialogResult.OK, f => f.Text == "Zugriff auf Masseeigenschaften");
                using (var grid = new Form1(host.App))
                    Assert.Contains("Masse=3.5 kg", GridTests.Rows(grid));
            }
            finally
            {
                Settings.Default.MasseeigenschaftZuletztAN = false;
                Settings.Default.BeiMasseberechnungWarnenDateien = 500;
            }
        }

        // J13: Mono lists a folder's entries as "folder\/entry", so only files at the top of the central folder
        // reach the local one on Linux; subfolders keep their Windows-only path arithmetic.
        [Fact]
        public void A_central_configuration_is_copied_before_it_is_read()
        {
            using var host = new Host();
            GridTests.Assembly(host);
            var central = Directory.CreateDirectory(host.Folder.File("zentral")).FullName;
            File.WriteAllText(Path.Combine(central, "Stammdaten.xml"), "<zentral/>");
            File.WriteAllText(Path.Combine(central, "version.inf"), "1");
            Directory.CreateDirectory(LocalConfig);
            File.WriteAllLines(Path.Combine(LocalConfig, "umleitung.txt"), new[] { "# zentrale Konfiguration", central });
            try
            {
                using var grid = new Form1(host.App);
                Assert.Equal("<zentral/>", File.ReadAllText(Path.Combine(LocalConfig, "Stammdaten.xml")));
                Assert.False(File.Exists(Path.Combine(LocalConfig, "version.inf")));
            }
            finally
            {
                File.Delete(Path.Combine(LocalConfig, "umleitung.txt"));
                File.Delete(Path.Combine(LocalConfig, "Stammdaten.xml"));
            }
        }

        // J14
        [Fact]
        public void The_log_records_version_and_rebuilds_once_its_folder_exists()
        {
            using var host = new Host();
            var asm = GridTests.Assembly(host);
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ITiPropertyBrowser");
            Directory.CreateDirectory(folder);
            try
            {
                using var grid = new Form1(host.App) { Version = "2026-test" };
                asm.SelectSet.Select(asm.ComponentDefinition.Occurrences[1]);
                var log = File.ReadAllText(Directory.GetFiles(folder, "LOG_*.log").Single());
                Assert.Contains("Version 2026-test", log);
                Assert.Contains("UpdateGrid: OnChangeSelectSet [A]", log);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // J15: no file opener is installed here, so the click ends where the folder is handed to the shell.
        [Fact]
        public void A_click_on_a_path_row_opens_its_folder()
        {
            using var host = new Host();
            GridTests.Assembly(host);
            using var config = new GridTests.ConfigFile(GridTests.Set("Satz", ("Dateipfad", "", false)));
            using var grid = new Form1(host.App);
            var row = (UcValueInput)grid.tlpProps.GetControlFromPosition(1, 1);
            Assert.Equal(host.Folder.Path, row.LinkOnClick);
            var box = row.Controls.Find("textBox1", true)[0];
            var click = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            var error = Assert.Throws<TargetInvocationException>(() => click.Invoke(box, new object[] { EventArgs.Empty }));
            Assert.IsType<Win32Exception>(error.InnerException);
        }

        [Fact]
        public void The_grid_follows_the_hosts_dark_theme()
        {
            using var host = new Host();
            GridTests.Assembly(host);
            host.App.ThemeManager.ActiveTheme.Name = "DarkTheme";
            using (var grid = new Form1(host.App))
            {
                Assert.All(Modal.All(grid).OfType<ComboBox>(), c => Assert.IsType<DarkComboBox>(c));
                Assert.Equal(IPropertyGrid.UIAppearance.ControlColors.BackColor, grid.tlpProps.GetControlFromPosition(1, 1).BackColor);
                Assert.NotEqual(System.Drawing.SystemColors.Control, grid.BackColor);
            }
            host.App.ThemeManager.ActiveTheme.Name = "LightTheme";
            using var light = new Form1(host.App);
            Assert.All(Modal.All(light).OfType<ComboBox>(), c => Assert.IsNotType<DarkComboBox>(c));
        }
    }
}
