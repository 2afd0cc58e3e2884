/*
 * Tests the configuration editor (frmKonfiguration), which is opened with the "Konfiguration"
 * button on the grid window Form1. ConfigFile writes the named iProperty sets to the settings
 * file, and the tests check what is saved, the backups and what the grid shows afterwards. Edit
 * registers a handler for the modal editor before clicking the button, because the click blocks
 * until the editor closes. Click raises a grid-cell click through reflection.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IPropertyGrid;
using Xunit;
using Settings = IPropertyGrid.Properties.Settings;
using static Tests.GridTests;

namespace Tests
{
    /// <summary>The configuration editor opened from the grid's main window.</summary>
    public class ConfigEditorTests
    {
        /// <summary>Opens the editor from the grid, runs edit on it (its set combo and grid) and clicks the button named last.</summary>
        private static void Edit(Form1 grid, Action<Form, ComboBox, DataGridView> edit, string close = "Speichern")
        {
            // Registered before the click because ShowDialog blocks. The predicate keeps nested
            // dialogs, such as the colour picker, from taking this handler.
            Modal.WhenShown(f =>
            {
                edit(f, Modal.Find<ComboBox>(f), Modal.Find<DataGridView>(f));
                Modal.Find<Button>(f, b => b.Text == close).PerformClick();
            }, f => f is frmKonfiguration);
            Modal.Find<Button>(grid, b => b.Text == "Konfiguration").PerformClick();
        }

        /// <summary>
        /// OnCellClick is protected, so reflection raises the click on the cell in the named column
        /// and row.
        /// </summary>
        private static void Click(DataGridView dgv, string column, int row) =>
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(dgv, new object[] { new DataGridViewCellEventArgs(dgv.Columns[column].Index, row) });

        // J8
        [Fact]
        public void An_edited_set_is_saved_with_a_backup_and_shown_in_the_grid()
        {
            using var host = new Host();
            GridTests.Assembly(host);
            // Two sets are written; iPropConfig chooses "Satz A", so the grid shows its one row
            // with the assembly's value "G-0".
            using var config = new ConfigFile(XmlWriteMode.WriteSchema, Set("Satz A", ("Bauteilnummer", "TextProperty", true)), Set("Satz B", ("Prüfer", "TextProperty", false)));
            Settings.Default.iPropConfig = "Satz A";
            using var grid = new Form1(host.App);
            grid.Show();
            Assert.Equal(new[] { "Bauteilnummer=G-0" }, GridTests.Rows(grid));

            var red = System.Drawing.Color.Empty;
            Edit(grid, (editor, sets, dgv) =>
            {
                // The editor lists "Vorgabe" before the file's sets; choosing index 2 loads Satz
                // B's rows.
                Assert.Equal(new[] { "Vorgabe", "Satz A", "Satz B" }, sets.Items.Cast<string>());
                Assert.Equal("Bauteilnummer", dgv.Rows[0].Cells[0].Value);
                sets.SelectedIndex = 2;
                Assert.Equal("Prüfer", dgv.Rows[0].Cells[0].Value);
                Assert.False(dgv.Columns["IstSystem"].Visible);
                dgv.Rows[0].Cells[0].Value = "Gewicht";

                // Clicking a Farbe cell opens a picker owned by the editor; its 18th button is
                // clicked, and that colour is recorded for row 0.
                Modal.WhenShown(picker =>
                {
                    var button = picker.Controls.OfType<Button>().ElementAt(17);
                    red = button.BackColor;
                    button.PerformClick();
                }, f => f.Owner == editor);
                Click(dgv, "Farbe", 0);
                Assert.Equal(red, Configuration.GetRowColor(0));
            });

            // Saving keeps one backup. The colour is stored as an ARGB int, and the grid switches
            // to "Satz B", showing "- n.V. -" because the assembly has no "Gewicht".
            Assert.Single(config.Backups);
            var saved = config.Read().Tables["Satz B"].Rows[0];
            Assert.Equal("Gewicht", saved["EigenschaftName"]);
            Assert.Equal(red.ToArgb(), saved["Farbe"]);
            Assert.Equal("Satz B", Modal.All(grid).OfType<ComboBox>().First().SelectedItem);
            Assert.Equal(new[] { "Gewicht=- n.V. -" }, GridTests.Rows(grid));
        }

        // J9
        [Fact]
        public void A_user_defined_iProperty_is_added_to_a_new_default_set()
        {
            using var host = new Host();
            GridTests.Assembly(host);
            using var config = new ConfigFile(XmlWriteMode.WriteSchema);
            using var grid = new Form1(host.App);
            grid.Show();

            Edit(grid, (editor, sets, dgv) =>
            {
                // An empty file offers only "Vorgabe", with no rows apart from the new-row line.
                Assert.Equal(new[] { "Vorgabe" }, sets.Items.Cast<string>());
                Assert.Equal(0, dgv.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
                string refused = null;
                Modal.WhenShown(dialog =>
                {
                    // A system iProperty's name is refused, and the dialog stays open.
                    Modal.Find<TextBox>(dialog).Text = "Bauteilnummer";
                    Modal.Find<ComboBox>(dialog).SelectedIndex = 3;
                    // A system name shows a box captioned "iProperty-Browser", and the dialog
                    // stays open, so the second OK click with "Gewicht" is accepted.
                    Modal.WhenShown(box => { refused = box.Text; box.Close(); });
                    Modal.Find<Button>(dialog, b => b.Text == "OK").PerformClick();
                    Modal.Find<TextBox>(dialog).Text = "Gewicht";
                    Modal.Find<Button>(dialog, b => b.Text == "OK").PerformClick();
                }, f => f is frmBenDefIpropDefinieren);
                Modal.Find<Button>(editor, b => b.Text.StartsWith("Ben.-def.")).PerformClick();
                Assert.Equal("iProperty-Browser", refused);
                Assert.Equal("Gewicht", dgv.Rows[0].Cells[0].Value);
            });

            // Unlike the first test, no backup is made here; the set has one row that imports as a
            // document-only, non-system property.
            Assert.Empty(config.Backups);
            Assert.Equal(1, config.Read().Tables["Vorgabe"].Rows.Count);
            var def = Configuration.Import("Vorgabe").Single();
            Assert.Equal(("Gewicht", IPropertyGrid.ITPropertyDef.DataTypeEnum.NumProperty, false, true, false),
                (def.DialogLabelName, def.DataType, def.IsSystemProp, def.FromDocument, def.FromOccurrence));
            Assert.Equal(new[] { "Gewicht=- n.V. -" }, GridTests.Rows(grid));
        }

        [Fact]
        public void An_old_file_is_migrated_and_saved_under_the_default_name()
        {
            // An old table named after the file version, with only a name and a "Text" type,
            // written without a schema.
            var old = new DataTable("iPropertyBrowser2025");
            old.Columns.Add("EigenschaftName");
            old.Columns.Add("Datentyp");
            old.Rows.Add("Bauteilnummer", "Text");
            using var config = new ConfigFile(XmlWriteMode.IgnoreSchema, old);
            using var grid = new Form1();
            grid.Show();

            Edit(grid, (editor, sets, dgv) =>
            {
                Assert.Equal("Vorgabe", sets.SelectedItem);
                var row = ((DataRowView)dgv.Rows[0].DataBoundItem).Row;
                // Migration sets IPT, IAM and IDWDWG to true and Farbe to -1 on the old row.
                Assert.Equal(new object[] { true, true, true, -1 }, new[] { "IPT", "IAM", "IDWDWG", "Farbe" }.Select(c => row[c]));
                Assert.False(dgv.Columns["IstSystem"].Visible);
            });

            var saved = config.Read();
            // The saved data set keeps its old name, and the single table is renamed "Vorgabe".
            Assert.Equal(("iPropertyBrowser2025", "Vorgabe"), (saved.DataSetName, saved.Tables.Cast<DataTable>().Single().TableName));
            Assert.Equal("-1", saved.Tables[0].Rows[0]["Farbe"].ToString());
        }

        [Fact]
        public void Only_the_three_newest_backups_are_kept()
        {
            using var config = new ConfigFile(XmlWriteMode.WriteSchema, Set("Satz A", ("Bauteilnummer", "TextProperty", true)), Set("Satz B"));
            // Three dated backups already exist; the file name's second dot-separated part is the
            // timestamp.
            var older = new[] { "20200101_000000", "20210101_000000", "20220101_000000" };
            foreach (var stamp in older)
                File.Copy(config.Path, Path.Combine(config.Folder, "iPropertyBrowser2026." + stamp + ".bak.xml"));
            using var grid = new Form1();
            grid.Show();

            Edit(grid, (editor, sets, dgv) => { });

            Assert.Equal(3, config.Backups.Length);
            // After one save, three backups remain: the oldest (2020) is gone, and the 2021 and
            // 2022 ones come first.
            Assert.Equal(older.Skip(1), config.Backups.Take(2).Select(f => f.Split('.')[1]));
        }
    }
}
