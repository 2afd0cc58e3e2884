/*
 * Exercises what Form1 does beyond showing rows, using documents written through Host: it copies
 * properties into a drawing by hand and on save, warns before computing an assembly's mass, copies
 * a central configuration into the local folder, installs a supplied template, writes a log, opens
 * a file's folder and follows the host's theme. Each test prepares files or settings, builds Form1
 * and drives it or its dialogs through Modal and reflection. Global state such as
 * Settings.Default, PATH or local configuration files outlives a test, so each test restores it in
 * a finally block.
 */
using System;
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
        /// <summary>
        /// Prefix of a document line that stores a property in the design-tracking set; the rest of
        /// the line is name|type|value.
        /// </summary>
        private const string Tracking = "Property=Design Tracking Properties";
        /// <summary>
        /// Local configuration root shared by several tests; files left here would affect later
        /// runs, hence the deletions in finally blocks.
        /// </summary>
        private static readonly string LocalConfig = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), "HJK");

        // J10
        [Fact]
        public void Drawing_is_synchronised_by_hand_and_on_save()
        {
            using var host = new Host();
            host.Write("a.ipt", "Type=Part", Tracking + "|Part Number|String|A-1");
            var drawing = host.Open<DrawingDocument>("z.idw", "Type=Drawing", "Sheet=Blatt:1", "View=Ansicht1|a.ipt");
            // One configuration set with a single system row, so the grid has a row to show.
            using var config = new GridTests.ConfigFile(GridTests.Set("Satz", ("Bauteilnummer", "TextProperty", true)));
            using var grid = new Form1(host.App);
            grid.Show();
            // The template of the AutoSync table, as the installation supplies it beside the configuration.
            var template = new System.Data.DataTable("iPropAutoSync");
            foreach (var column in new[] { "ManuelleSync", "Name", "AutoSync", "Modell", "Zeichnung", "InternerName" })
                template.Columns.Add(column);
            template.Rows.Add("false", "Titel", "false", "", "", "Title");
            // Both this .xml_ file and a .xml file of the same name are deleted in the finally
            // block, so neither reaches other tests.
            template.WriteXml(Path.Combine(LocalConfig, "de-DE", "iPropertyBrowser2026_AutoSync.xml_"));
            try
            {
                object titleTicked = null;
                Exception sortError = null;
                // The predicate limits this handler to the sync dialog, so it runs when the
                // Synchronisieren click below opens that dialog.
                Modal.WhenShown(f =>
                {
                    Modal.Find<CheckBox>(f).Checked = true;
                    var dgv = Modal.Find<DataGridView>(f);
                    // An edited model value in the first row (the title) ticks that row.
                    dgv.Rows[0].Cells[3].Value = "Welle";
                    titleTicked = ((System.Data.DataTable)dgv.DataSource).Rows[0]["ManuellSync"];
                    // Sorting by the model column, with a model value cleared.
                    dgv.Rows[1].Cells[3].Value = DBNull.Value;
                    // Invokes the private click handler with row index -1, the column-header row,
                    // for column 3, so the sort runs over a DBNull cell. An exception thrown
                    // inside arrives wrapped in TargetInvocationException, and its inner exception
                    // is kept for the assertion.
                    try { typeof(frmIPropSync).GetMethod("dataGridView1_CellClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { dgv, new DataGridViewCellEventArgs(3, -1) }); }
                    catch (TargetInvocationException e) { sortError = e.InnerException; }
                    Modal.Find<Button>(f, b => b.Name == "btnSync").PerformClick();
                    var table = (System.Data.DataTable)Modal.Find<DataGridView>(f).DataSource;
                    // Ticks AutoSync for the Part Number row before closing; the save checks
                    // further down depend on this tick.
                    table.Select("InternerName='Part Number'")[0]["AutoSync"] = true;
                    Modal.Find<Button>(f, b => b.Name == "btnSchliessen").PerformClick();
                }, f => f is frmIPropSync);
                Modal.Find<Button>(grid, b => b.Text == "Synchronisieren").PerformClick();
                Assert.Equal(true, titleTicked);
                Assert.Null(sortError);
                // The manual sync copied both the part's number and the edited title into the
                // drawing.
                Assert.Equal("A-1", drawing.PropertySets["Design Tracking Properties"]["Part Number"].Value);
                Assert.Equal("Welle", drawing.PropertySets["Inventor Summary Information"]["Title"].Value);
                Assert.True(Settings.Default.AutoSync);

                // Opens the referenced part without showing it (second argument false) and changes
                // it, so the next save shows whether the drawing picks up A-2.
                var partNumber = host.App.Documents.Open(host.Folder.File("a.ipt"), false).PropertySets["Design Tracking Properties"]["Part Number"];
                partNumber.Value = "A-2";
                drawing.Save();
                Assert.Contains("Property=Design Tracking Properties|Part Number|String|A-2", File.ReadAllLines(host.Folder.File("z.idw")));
                // SelectSetWatcher.SuppressUpdate must be false again once the save-time sync has
                // finished.
                Assert.False(SelectSetWatcher.SuppressUpdate);

                // A grid disabled for want of a licence synchronises nothing on save.
                grid.tlpProps.Enabled = false;
                partNumber.Value = "A-3";
                drawing.Save();
                // Still A-2: with the property panel disabled, the save did not copy A-3.
                Assert.Contains("Property=Design Tracking Properties|Part Number|String|A-2", File.ReadAllLines(host.Folder.File("z.idw")));
            }
            finally
            {
                // Settings.Default is process-wide, so AutoSync is reset for the other tests.
                Settings.Default.AutoSync = false;
                File.Delete(Path.Combine(LocalConfig, "de-DE", "iPropertyBrowser2026_AutoSync.xml"));
                File.Delete(Path.Combine(LocalConfig, "de-DE", "iPropertyBrowser2026_AutoSync.xml_"));
            }
        }

        // J10: a drawing without views syncs nothing by hand and is saved with AutoSync on.
        [Fact]
        public void A_drawing_without_views_syncs_nothing_and_is_saved()
        {
            using var host = new Host();
            var drawing = host.Open<DrawingDocument>("z.idw", "Type=Drawing", "Sheet=Blatt:1");
            using var grid = new Form1(host.App);
            grid.Show();
            // AutoSync is switched on before the click, so the test can check that a drawing
            // without views leaves it on.
            Settings.Default.AutoSync = true;
            try
            {
                Modal.Find<Button>(grid, b => b.Text == "Synchronisieren").PerformClick();
                Assert.True(Settings.Default.AutoSync);
                drawing.PropertySets["Design Tracking Properties"]["Part Number"].Value = "Z-1";
                drawing.Save();
                // The value set on the drawing itself reaches its file, so the save went through
                // normally.
                Assert.Contains(Tracking + "|Part Number|String|Z-1", File.ReadAllLines(host.Folder.File("z.idw")));
            }
            finally
            {
                Settings.Default.AutoSync = false;
            }
        }

        // J12
        [Fact]
        public void An_assemblys_mass_is_computed_only_after_the_warning()
        {
            using var host = new Host();
            host.Write("a.ipt", "Type=Part");
            host.Write("u.iam", "Type=Assembly", "Occurrence=a:1|a.ipt");
            var asm = host.Open<AssemblyDocument>("g.iam", "Type=Assembly", "Occurrence=a:1|a.ipt", "Occurrence=u:1|u.iam");
            // Both settings are reset in the finally block, to false and to 500.
            Settings.Default.MasseeigenschaftZuletztAN = true;
            Settings.Default.BeiMasseberechnungWarnenDateien = 2;
            try
            {
                // Two files (a.ipt referenced twice) are not past 2: no warning; the handler takes the next one.
                Modal.WhenShown(f => f.DialogResult = DialogResult.Cancel, f => f.Text == "Zugriff auf Masseeigenschaften");
                using (var grid = new Form1(host.App))
                    Assert.Contains(GridTests.Rows(grid), r => r.StartsWith("Masse"));
                // With a limit of 1 the two files exceed it: the warning appears, the still-queued
                // Cancel handler answers it, and the mass row is left out.
                Settings.Default.BeiMasseberechnungWarnenDateien = 1;
                using (var grid = new Form1(host.App))
                    Assert.DoesNotContain(GridTests.Rows(grid), r => r.StartsWith("Masse"));

                asm.ComponentDefinition.MassProperties.Mass = 3.5;
                // Confirming the warning lets the grid read the mass set on the assembly, which is
                // shown in kg.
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
            // The central folder holds a data file and version.inf, and only the data file must
            // arrive locally.
            var central = Directory.CreateDirectory(host.Folder.File("zentral")).FullName;
            File.WriteAllText(Path.Combine(central, "Stammdaten.xml"), "<zentral/>");
            File.WriteAllText(Path.Combine(central, "version.inf"), "1");
            Directory.CreateDirectory(LocalConfig);
            // The redirect file names the central folder on its second line; its first line starts
            // with #.
            File.WriteAllLines(Path.Combine(LocalConfig, "umleitung.txt"), new[] { "# zentrale Konfiguration", central });
            try
            {
                using var grid = new Form1(host.App);
                // Constructing Form1 is enough to trigger the copy; the window is never shown.
                Assert.Equal("<zentral/>", File.ReadAllText(Path.Combine(LocalConfig, "Stammdaten.xml")));
                Assert.False(File.Exists(Path.Combine(LocalConfig, "version.inf")));
            }
            finally
            {
                // Removes the redirect and the copied file, so later Form1 instances read the
                // ordinary local configuration.
                File.Delete(Path.Combine(LocalConfig, "umleitung.txt"));
                File.Delete(Path.Combine(LocalConfig, "Stammdaten.xml"));
            }
        }

        // J3, J7, J8: a template supplied under %Public% becomes the local configuration file, read again as it is.
        [Fact]
        public void A_supplied_configuration_template_becomes_the_local_file()
        {
            using var config = new GridTests.ConfigFile();
            // Template location under the Public Documents folder, in a per-language subfolder,
            // with a trailing underscore.
            var template = Path.Combine(Environment.GetEnvironmentVariable("Public"), "Documents", "CalsaTor2026", "de-DE", "iPropertyBrowser2026.xml_");
            Directory.CreateDirectory(Path.GetDirectoryName(template));
            File.WriteAllText(template, "<Vorlage/>");
            try
            {
                // Each read of CfgPathLocalized runs its getter; afterwards the local
                // configuration file must hold the template's text unchanged.
                Assert.Equal(Configuration.CfgPathLocalized, Configuration.CfgPathLocalized);
                Assert.Equal("<Vorlage/>", File.ReadAllText(config.Path));
            }
            finally
            {
                File.Delete(template);
            }
        }

        // J14
        [Fact]
        public void The_log_records_version_and_rebuilds_once_its_folder_exists()
        {
            using var host = new Host();
            var asm = GridTests.Assembly(host);
            // The log folder is created before Form1, because the log is written only once the
            // folder exists; it is deleted with its contents afterwards.
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ITiPropertyBrowser");
            Directory.CreateDirectory(folder);
            try
            {
                using var grid = new Form1(host.App) { Version = "2026-test" };
                asm.SelectSet.Select(asm.ComponentDefinition.Occurrences[1]);
                // Single() requires exactly one LOG_*.log file, so a second log file in the folder
                // fails the test.
                var log = File.ReadAllText(Directory.GetFiles(folder, "LOG_*.log").Single());
                Assert.Contains("Version 2026-test", log);
                // The selection change is logged with the handler's name and the selected part in
                // brackets, A here.
                Assert.Contains("UpdateGrid: OnChangeSelectSet [A]", log);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // J15: a file row starts explorer.exe with /select and the file; an opener of the test's own on PATH records it.
        [Fact]
        public void A_click_on_a_path_row_opens_its_folder()
        {
            using var host = new Host();
            GridTests.Assembly(host);
            // One row, Dateiname, whose text box is the one clicked below.
            using var config = new GridTests.ConfigFile(GridTests.Set("Satz", ("Dateiname", "", false)));
            var record = host.Folder.File("geöffnet");
            // Writes a shell script named explorer.exe and makes it executable. The script writes
            // its arguments to a .tmp file and then renames it, so the polling loop never reads a
            // half-written record.
            System.Diagnostics.Process.Start("chmod", "+x " + host.Write("explorer.exe", "#!/bin/sh", $"echo \"$*\" > '{record}.tmp' && mv '{record}.tmp' '{record}'")).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            // Prepends the host folder with the Unix separator ':' so this script is found first;
            // the previous PATH is restored in the finally block.
            Environment.SetEnvironmentVariable("PATH", host.Folder.Path + ":" + path);
            try
            {
                using var grid = new Form1(host.App);
                var box = grid.tlpProps.GetControlFromPosition(1, 1).Controls.Find("textBox1", true)[0];
                // Calls the protected OnClick through reflection to raise Click on the text box
                // without a mouse.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
                // Polls up to 100 times at 50 ms, about 5 seconds, for the started process to
                // write its record.
                for (int i = 0; i < 100 && !File.Exists(record); i++)
                    System.Threading.Thread.Sleep(50);
                // The arguments must be /e, /select, followed by the assembly's full path.
                Assert.Equal("/e, /select, " + host.Folder.File("g.iam"), File.ReadAllText(record).Trim());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        /// <summary>
        /// With DarkTheme active every combo box is the dark subclass and the panel and form
        /// colours change; with LightTheme no combo box is the dark subclass.
        /// </summary>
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
