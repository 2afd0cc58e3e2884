/*
 * Tests Form1, the property grid window, and provides the helpers the other test classes reuse.
 * Documents are written and opened through Host, and a configuration file is built from DataTables
 * and removed again on Dispose. Form1 is then created on the host's application. Each test changes
 * the selection, the active document, the chosen file or set, or types into a row, and compares
 * the row labels and texts or the documents' stored properties with the expected values. Combo box
 * choices from code are committed through reflection, because setting SelectedIndex alone does not
 * raise the commit event.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Inventor;
using IPropertyGrid;
using IPropertyGrid.InputControls;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace Tests
{
    /// <summary>The grid's main window on documents of the Inventor stand-in.</summary>
    public class GridTests
    {
        /// <summary>
        /// Line prefixes for a property in the design-tracking set and in the user-defined set; the
        /// rest of the line is name|type|value.
        /// </summary>
        private const string Tracking = "Property=Design Tracking Properties";
        private const string User = "Property=Inventor User Defined Properties";

        /// <summary>
        /// Writes a.ipt and b.ipt with part numbers and masses 1.5 and 2, and only a.ipt gets a
        /// user-defined property. It then opens g.iam with part number G-0 and one occurrence of
        /// each part; in the tests, Occurrences[1] shows a.ipt's values and Occurrences[2] b.ipt's.
        /// </summary>
        internal static AssemblyDocument Assembly(Host host)
        {
            host.Write("a.ipt", "Type=Part", Tracking + "|Part Number|String|A-1", User + "|Prüfer|String|Anna", "MassProperties=1.5|0|0");
            host.Write("b.ipt", "Type=Part", Tracking + "|Part Number|String|B-2", "MassProperties=2|0|0");
            return host.Open<AssemblyDocument>("g.iam", "Type=Assembly", Tracking + "|Part Number|String|G-0", "Occurrence=a:1|a.ipt", "Occurrence=b:1|b.ipt");
        }

        /// <summary>Label and text of each row.</summary>
        internal static string[] Rows(Form1 grid) => Enumerable.Range(1, grid.tlpProps.RowCount - 2)
            .Select(r => grid.tlpProps.GetControlFromPosition(0, r).Text + "=" + TextOf(grid.tlpProps.GetControlFromPosition(1, r))).ToArray();

        /// <summary>
        /// A UcValueInput keeps its visible text in a nested textBox1, so that text is read; any
        /// other input reports its own Text.
        /// </summary>
        private static string TextOf(Control input) => input is UcValueInput ? input.Controls.Find("textBox1", true)[0].Text : input.Text;

        /// <summary>
        /// The row index is zero-based over data rows and sits at layout row row+1, matching Rows,
        /// which also starts at layout row 1. Clicking btnOK commits the typed text, and that
        /// commit is what writes it to the documents.
        /// </summary>
        internal static void Type(Form1 grid, int row, string text)
        {
            var input = grid.tlpProps.GetControlFromPosition(1, row + 1);
            input.Controls.Find("textBox1", true)[0].Text = text;
            ((Button)input.Controls.Find("btnOK", true)[0]).PerformClick();
        }

        /// <summary>The grid's configuration file, written with the given sets; it and its backups are removed by Dispose.</summary>
        internal sealed class ConfigFile : IDisposable
        {
            /// <summary>
            /// Fixed per-user path of the de-DE configuration file; every ConfigFile instance
            /// targets this same file.
            /// </summary>
            public readonly string Path = System.IO.Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), "HJK", "de-DE", "iPropertyBrowser2026.xml");
            public string Folder => System.IO.Path.GetDirectoryName(Path);

            /// <summary>
            /// Writes the schema together with the data, so bool and int columns keep their types
            /// when the file is read back.
            /// </summary>
            public ConfigFile(params DataTable[] sets) : this(XmlWriteMode.WriteSchema, sets)
            {
            }

            public ConfigFile(XmlWriteMode mode, params DataTable[] sets)
            {
                Directory.CreateDirectory(Folder);
                // Deletes the configuration and backup files left by an earlier test first, so
                // with no sets the grid finds no file at all.
                Dispose();
                if (sets.Length == 0)
                    return;
                var ds = new DataSet();
                foreach (var set in sets)
                    ds.Tables.Add(set);
                // All sets go into one DataSet, one table each, and are written to a single file.
                ds.WriteXml(Path, mode);
            }

            /// <summary>
            /// Backup file names only, sorted, so tests can compare them as a stable list.
            /// </summary>
            public string[] Backups => Directory.GetFiles(Folder, "iPropertyBrowser2026.*.bak.xml").Select(System.IO.Path.GetFileName).OrderBy(f => f).ToArray();

            public DataSet Read()
            {
                var ds = new DataSet();
                ds.ReadXml(Path);
                return ds;
            }

            public void Dispose()
            {
                // The pattern iPropertyBrowser2026*.xml also matches the .bak.xml backups, so
                // Dispose removes those too.
                foreach (var file in Directory.GetFiles(Folder, "iPropertyBrowser2026*.xml"))
                    File.Delete(file);
            }
        }

        /// <summary>A set of document definitions: label, data type, system property (white rows).</summary>
        internal static DataTable Set(string name, params (string Label, string Type, bool System)[] rows)
        {
            // Each row becomes a document-level definition (Datei true, Exemplar false) with Farbe
            // -1, and IstSystem takes the tuple's System flag.
            var dt = new DataTable(name);
            dt.Columns.Add("EigenschaftName");
            dt.Columns.Add("Datentyp");
            dt.Columns.Add("Datei", typeof(bool));
            dt.Columns.Add("Exemplar", typeof(bool));
            dt.Columns.Add("IstSystem", typeof(bool));
            dt.Columns.Add("Farbe", typeof(int));
            foreach (var row in rows)
                dt.Rows.Add(row.Label, row.Type, true, false, row.System, -1);
            return dt;
        }

        /// <summary>
        /// Searches every control of the grid through Modal.All; First throws if no combo box
        /// matches.
        /// </summary>
        internal static ComboBox Combo(Form1 grid, Func<ComboBox, bool> match) => Modal.All(grid).OfType<ComboBox>().First(match);

        private static void Choose(ComboBox combo, int index)
        {
            // Setting SelectedIndex from code does not raise SelectionChangeCommitted, so the
            // protected OnSelectionChangeCommitted is invoked by reflection, as a user's choice
            // would raise it.
            combo.SelectedIndex = index;
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { EventArgs.Empty });
        }

        // J3
        [Fact]
        public void Window_opens_without_a_host()
        {
            // Without a host application the grid still opens, with one control in its panel and
            // no property rows.
            using var grid = new Form1();
            grid.Show();
            Application.DoEvents();
            Assert.True(grid.Visible);
            Assert.Single(grid.tlpProps.Controls);
        }

        // J4
        [Fact]
        public void Rows_follow_the_selection()
        {
            using var host = new Host();
            var asm = Assembly(host);
            using var grid = new Form1(host.App);
            grid.Show();
            // With nothing selected, the rows show the assembly's own values.
            Assert.Contains("Bauteilnummer=G-0", Rows(grid));

            asm.SelectSet.Select(asm.ComponentDefinition.Occurrences[1]);
            Assert.Equal(new[] { "Bauteilnummer=A-1", "Masse=1.5 kg" }, Rows(grid).Take(2));

            // Select adds to the selection, so both parts are now selected, and any value that
            // differs between them shows - Verschieden -.
            asm.SelectSet.Select(asm.ComponentDefinition.Occurrences[2]);
            Assert.Equal(new[] { "Bauteilnummer=- Verschieden -", "Masse=- Verschieden -" }, Rows(grid).Take(2));

            var drawing = host.Open<DrawingDocument>("z.idw", "Type=Drawing", "Sheet=Blatt:1", "View=Ansicht1|a.ipt", "View=Ansicht2|b.ipt");
            Assert.Equal("Bauteilnummer=- Verschieden -", Rows(grid)[0]);
            // Selecting the drawing's second view shows the values of the part in that view,
            // b.ipt.
            drawing.SelectSet.Select(drawing.ActiveSheet.DrawingViews[2]);
            Assert.Equal(new[] { "Bauteilnummer=B-2", "Masse=2 kg" }, Rows(grid).Take(2));

            // Once a.ipt is opened, the rows show its values.
            host.App.Documents.Open(host.Folder.File("a.ipt"));
            Assert.Equal(new[] { "Bauteilnummer=A-1", "Masse=1.5 kg" }, Rows(grid).Take(2));
        }
    
        // J5
        [Fact]
        public void Edits_are_written_to_every_selected_document()
        {
            using var host = new Host();
            var asm = Assembly(host);
            // Three rows: a system text row, a user text row and a user number row.
            using var config = new ConfigFile(Set("Satz", ("Bauteilnummer", "TextProperty", true), ("Prüfer", "TextProperty", false), ("Gewicht", "NumProperty", false)));
            using var grid = new Form1(host.App);
            grid.Show();
            foreach (ComponentOccurrence occ in asm.ComponentDefinition.Occurrences)
                asm.SelectSet.Select(occ);
            // Only a.ipt holds Prüfer, and the row shows its value rather than a difference; no
            // part has Gewicht, shown as - n.V. -.
            Assert.Equal(new[] { "Bauteilnummer=- Verschieden -", "Prüfer=Anna", "Gewicht=- n.V. -" }, Rows(grid));

            Type(grid, 0, "X-9");
            Type(grid, 1, "Bert");
            Assert.Equal(new[] { "Bauteilnummer=X-9", "Prüfer=Bert", "Gewicht=- n.V. -" }, Rows(grid));
            // Text that is not a number is not written, so no Gewicht property appears on the
            // first part.
            Type(grid, 2, "abc");
            Assert.DoesNotContain(asm.ComponentDefinition.Occurrences[1].Definition.Document is PartDocument a ? a.PropertySets["Inventor User Defined Properties"].Cast<Property>() : null, p => p.Name == "Gewicht");
            // A numeric entry is written as the double 12.0 to both parts, which the loop below
            // checks.
            Type(grid, 2, "12");

            // Each part file is opened without being shown and must hold all three edited values.
            foreach (var file in new[] { "a.ipt", "b.ipt" })
            {
                var sets = host.App.Documents.Open(host.Folder.File(file), false).PropertySets;
                Assert.Equal("X-9", sets["Design Tracking Properties"]["Part Number"].Value);
                Assert.Equal("Bert", sets["Inventor User Defined Properties"]["Prüfer"].Value);
                Assert.Equal(12.0, sets["Inventor User Defined Properties"]["Gewicht"].Value);
            }
        }

        // J6
        [Fact]
        public void One_file_of_the_selection_is_edited_alone()
        {
            using var host = new Host();
            var asm = Assembly(host);
            using var config = new ConfigFile(Set("Satz", ("Bauteilnummer", "TextProperty", true)));
            using var grid = new Form1(host.App);
            grid.Show();
            foreach (ComponentOccurrence occ in asm.ComponentDefinition.Occurrences)
                asm.SelectSet.Select(occ);
            var files = Combo(grid, c => c.Items.Contains("Gesamte Auswahl"));
            // Three entries: Gesamte Auswahl and one per selected file.
            Assert.Equal(3, files.Items.Count);

            // Index 2 picks the second file, b.ipt, and the grid then shows and edits only that
            // file.
            Choose(files, 2);
            Assert.Equal(new[] { "Bauteilnummer=B-2" }, Rows(grid));
            Assert.Contains("NUR Datei: ", Modal.All(grid).OfType<Label>().Select(l => l.Text).First(t => t.StartsWith("NUR")));
            Type(grid, 0, "B-3");

            Assert.Equal(new[] { "Bauteilnummer=B-3" }, Rows(grid));
            // The other part keeps A-1, so the edit reached only the chosen file.
            Assert.Equal("A-1", host.App.Documents.Open(host.Folder.File("a.ipt"), false).PropertySets["Design Tracking Properties"]["Part Number"].Value);
        }

        // J7
        [Fact]
        public void The_chosen_configuration_set_is_kept()
        {
            using var host = new Host();
            Assembly(host);
            using var config = new ConfigFile(Set("Satz A", ("Bauteilnummer", "TextProperty", true)), Set("Satz B", ("Prüfer", "TextProperty", false)));
            using (var grid = new Form1(host.App))
            {
                var sets = Combo(grid, c => c.Items.Contains("Satz A"));
                // Changing the set stores its name in the iPropConfig setting at once, before the
                // grid is disposed.
                sets.SelectedIndex = 1;
                Assert.Equal("Satz B", IPropertyGrid.Properties.Settings.Default.iPropConfig);
            }
            // A new grid restores Satz B with its only row; the assembly has no Prüfer property,
            // so the row reads - n.V. -.
            using var again = new Form1(host.App);
            Assert.Equal("Satz B", Combo(again, c => c.Items.Contains("Satz A")).SelectedItem);
            Assert.Equal(new[] { "Prüfer=- n.V. -" }, Rows(again));
        }
    
        // J4, J5: a part, and an occurrence without an appearance of its own, show the part's appearance.
        [Fact]
        public void The_appearance_row_shows_the_parts_appearance()
        {
            using var host = new Host();
            host.Write("w.ipt", "Type=Part", "Material=Stahl|Blank", "ActiveMaterial=Stahl");
            var asm = host.Open<AssemblyDocument>("g.iam", "Type=Assembly", "Occurrence=w:1|w.ipt");
            // No sets are written, so the grid uses its default configuration, which yields a
            // Farbe row.
            using var config = new ConfigFile();
            using var grid = new Form1(host.App);
            asm.SelectSet.Select(asm.ComponentDefinition.Occurrences[1]);
            Assert.Contains("Farbe=Blank", Rows(grid));
            // The row shows the same value when the part itself is the open document.
            host.App.Documents.Open(host.Folder.File("w.ipt"));
            Assert.Contains("Farbe=Blank", Rows(grid));
        }

        // J5: a number is shown as the user's culture parses it back.
        [Fact]
        public void A_number_is_shown_in_the_users_notation()
        {
            using var host = new Host();
            host.Open<PartDocument>("w.ipt", "Type=Part", User + "|Gewicht|Double|12.5");
            using var config = new ConfigFile(Set("Satz", ("Gewicht", "NumProperty", false)));
            // The thread's culture is saved and restored in the finally block, because it affects
            // other tests run on this thread.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using var grid = new Form1(host.App);
                // Under de-DE the stored 12.5 is shown with a decimal comma.
                Assert.Equal(new[] { "Gewicht=12,5" }, Rows(grid));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // J4, J5: a date row without a date shows an unchecked picker, which still writes an edit.
        [Fact]
        public void A_date_row_without_a_date_is_unchecked_and_written()
        {
            using var host = new Host();
            // The stored date is one the grid treats as no date, so the picker below starts
            // unchecked.
            var part = host.Open<PartDocument>("w.ipt", "Type=Part", User + "|Termin|DateTime|1601-01-01");
            using var config = new ConfigFile(Set("Satz", ("Termin", "DateProperty", false)));
            using var grid = new Form1(host.App);
            grid.Show();
            var picker = Modal.All(grid).OfType<DateTimePicker>().Single();
            Assert.False(picker.Checked);
            // Setting a value on the unchecked picker writes it straight to the part's property,
            // with no OK click.
            picker.Value = new DateTime(2026, 12, 1);
            Assert.Equal(new DateTime(2026, 12, 1), part.PropertySets["Inventor User Defined Properties"]["Termin"].Value);
        }

        // J4: a part with two model states shows its rows, with the model-state indicator.
        [Fact]
        public void A_part_with_model_states_shows_the_model_state_indicator()
        {
            using var host = new Host();
            // Two model states, with a Part Number column holding a value for each state.
            host.Open<PartDocument>("w.ipt", "Type=Part", Tracking + "|Part Number|String|W-1", "ModelState=Haupt", "ModelState=Kurz",
                "ModelStateColumn=Part Number [Project]|W-1|W-2");
            using var config = new ConfigFile(Set("Satz", ("Bauteilnummer", "TextProperty", true)));
            using var grid = new Form1(host.App);
            grid.Show();
            Assert.Equal(new[] { "Bauteilnummer=W-1" }, Rows(grid));
            // The indicator picture sits inside the first row's input control and must be visible.
            Assert.True(grid.tlpProps.GetControlFromPosition(1, 1).Controls.Find("pbModelStatesIndicator", true)[0].Visible);
        }

        /// <summary>
        /// Import maps each definition row's type name to a data type, splits the Werte list on |,
        /// and reads the colour and the IPT and Exemplar flags; the test then checks which
        /// documents and occurrences a definition applies to.
        /// </summary>
        [Fact]
        public void Definitions_read_types_values_and_colours_and_apply_to_their_objects()
        {
            var dt = new DataTable();
            dt.Columns.Add("EigenschaftName");
            dt.Columns.Add("Datentyp");
            dt.Columns.Add("Werte");
            dt.Columns.Add("IPT", typeof(bool));
            dt.Columns.Add("Exemplar", typeof(bool));
            dt.Columns.Add("Farbe", typeof(int));
            dt.Rows.Add("Gewicht", "Anzahl", "1|2", false, false, System.Drawing.Color.Blue.ToArgb());
            dt.Rows.Add("Masse", "", null, true, true, null);
            dt.Rows.Add("Bauteilnummer", "Unsinn", null, true, false, null);
            // A row without a name; the three-entry result checked below shows that Import drops
            // it.
            dt.Rows.Add(null, "TextProperty", null, true, true, null);

            var defs = IPropertyGrid.ITPropertyDef.ITPropertyDisplayDef.Import(dt);

            // Anzahl maps to NumProperty, the empty type on Masse to MassProperty, and the unknown
            // Unsinn to TextProperty.
            Assert.Equal(new[] { "NumProperty", "MassProperty", "TextProperty" }, defs.Select(d => d.DataType.ToString()));
            Assert.Equal(new[] { "1", "2" }, defs[0].DefaultValues);
            Assert.Equal(System.Drawing.Color.Blue.ToArgb(), defs[0].Farbe.ToArgb());
            // IPT false makes the definition invalid for parts but still valid for assemblies.
            Assert.False(defs[0].IsValidDocType(DocumentTypeEnum.kPartDocumentObject));
            Assert.True(defs[0].IsValidDocType(DocumentTypeEnum.kAssemblyDocumentObject));

            using var host = new Host();
            var asm = Assembly(host);
            var occurrence = asm.ComponentDefinition.Occurrences[1];
            // FromDocument false limits the definition to occurrences.
            var occurrenceOnly = new IPropertyGrid.ITPropertyDef.ITPropertyDisplayDef("Prüfer") { FromDocument = false };
            Assert.False(occurrenceOnly.IsMatchingDocOrOccObject(asm));
            Assert.True(occurrenceOnly.IsMatchingDocOrOccObject(occurrence));
            // defs[2] is Bauteilnummer, since the nameless row was dropped; with Exemplar false it
            // matches the assembly but not an occurrence.
            Assert.False(defs[2].IsMatchingDocOrOccObject(occurrence));
            Assert.True(defs[2].IsMatchingDocOrOccObject(asm));
        }
    }
}
