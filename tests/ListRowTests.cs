/*
 * Tests for the grid's list rows. The grid shows one value per row for all selected occurrences,
 * or a marker when they differ. The combo boxes offer values from the documents and the active
 * library. A committed value is written to every selected part or occurrence unless the row's
 * flags refuse it. Assembly builds two parts and selects both occurrences, and Set builds the
 * definitions read by ConfigFile before the grid opens. Choose and Type drive a row's combo box
 * the way a user would, and Part reads a file back to check what was written.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonTools;
using Inventor;
using IPropertyGrid;
using Xunit;
using static Tests.GridTests;

namespace Tests
{
    /// <summary>List rows of the grid (material, appearance, values, unique values) on documents of the Inventor stand-in.</summary>
    public class ListRowTests
    {
        /// <summary>A part and an assembly with two occurrences of it, and a library the host has active.</summary>
        private static AssemblyDocument Assembly(Host host, string materialOfB = "Alu")
        {
            // Part a has only the Alu material and a user-defined property Oberfläche set to roh,
            // the value the grid must show and later overwrite.
            host.Write("a.ipt", "Type=Part", "Material=Alu|Alu matt", "ActiveMaterial=Alu", "Property=Inventor User Defined Properties|Oberfläche|String|roh");
            // Part b knows both Alu and Stahl, and its active material comes from materialOfB, so
            // passing Stahl makes the two selected parts differ.
            host.Write("b.ipt", "Type=Part", "Material=Alu|Alu matt", "Material=Stahl|Stahl blank", "ActiveMaterial=" + materialOfB);
            // The same library serves as material and appearance library, so it adds Stahl to the
            // materials and Rot to the appearances.
            host.App.ActiveMaterialLibrary = host.App.ActiveAppearanceLibrary =
                AssetManager.LoadLibrary(host.App, host.Write("Lib.txt", "Type=Library", "Material=Stahl|Stahl blank", "Appearance=Rot"));
            var asm = host.Open<AssemblyDocument>("g.iam", "Type=Assembly", "Occurrence=a:1|a.ipt", "Occurrence=b:1|b.ipt");
            // Both occurrences are selected so that every row combines the values of two objects.
            foreach (ComponentOccurrence occ in asm.ComponentDefinition.Occurrences)
                asm.SelectSet.Select(occ);
            return asm;
        }

        /// <summary>Definitions: label, data type, values, Fix, from document, from occurrence, unique, read-only.</summary>
        private static DataTable Set(params (string Label, string Type, string Values, bool Fix, bool Doc, bool Occ, bool Unique, bool ReadOnly)[] rows)
        {
            // The column order must match the tuple order of Set, because rows are added by
            // position.
            var dt = new DataTable("Satz");
            dt.Columns.Add("EigenschaftName");
            dt.Columns.Add("Datentyp");
            dt.Columns.Add("Werte");
            foreach (var column in new[] { "Fix", "Datei", "Exemplar", "Eindeutig", "NurLesen", "IstSystem" })
                dt.Columns.Add(column, typeof(bool));
            foreach (var r in rows)
                dt.Rows.Add(r.Label, r.Type, r.Values, r.Fix, r.Doc, r.Occ, r.Unique, r.ReadOnly, false);
            return dt;
        }

        /// <summary>
        /// The editor sits in column 1 of tlpProps, one table row below its definition index. Find
        /// searches nested controls, so the combo box may sit inside a container.
        /// </summary>
        private static ComboBox Combo(Form1 grid, int row) => Modal.Find<ComboBox>(grid.tlpProps.GetControlFromPosition(1, row + 1));

        private static void Choose(Form1 grid, int row, string value)
        {
            var combo = Combo(grid, row);
            combo.SelectedItem = value;
            // Setting SelectedItem from code does not raise SelectionChangeCommitted, so the
            // protected handler is invoked to act as a user's commit.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { EventArgs.Empty });
        }

        private static void Type(Form1 grid, int row, string text)
        {
            var combo = Combo(grid, row);
            combo.Text = text;
            // A Return key-up is sent after the text changes, so the row handles the typed text as
            // confirmed input.
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { new KeyEventArgs(Keys.Return) });
        }

        /// <summary>
        /// The part is read back through the application, so the asserts see the state the grid
        /// wrote.
        /// </summary>
        private static PartDocument Part(Host host, string name) => (PartDocument)host.App.Documents.Open(host.Folder.File(name), false);

        // J5
        [Fact]
        public void Chosen_material_appearance_and_value_are_written_to_every_selected_object()
        {
            using var host = new Host();
            var asm = Assembly(host);
            using var config = new ConfigFile(Set(("Werkstoff", "MaterialProperty", null, true, true, false, false, false),
                ("Darstellung", "AppearanceProperty", null, true, true, true, false, false), ("Oberfläche", "TextProperty", "roh|lackiert", false, true, false, false, false)));
            using var grid = new Form1(host.App);
            grid.Show();
            // Both parts use Alu, so each row shows a single value, and the appearance row shows
            // Alu matt.
            Assert.Equal(new[] { "Werkstoff=Alu", "Darstellung=Alu matt", "Oberfläche=roh" }, Rows(grid));
            // The material list joins the materials of both parts with the library's Stahl, and
            // each name appears once.
            Assert.Equal(new[] { "Alu", "Stahl" }, Combo(grid, 0).Items.Cast<string>());
            // Appearances come from the documents' materials, followed by the library's Rot.
            Assert.Equal(new[] { "Alu matt", "Stahl blank", "Rot" }, Combo(grid, 1).Items.Cast<string>());

            Choose(grid, 0, "Stahl");
            Choose(grid, 1, "Rot");
            Choose(grid, 2, "lackiert");

            Assert.Equal(new[] { "Werkstoff=Stahl", "Darstellung=Rot", "Oberfläche=lackiert" }, Rows(grid));
            foreach (var file in new[] { "a.ipt", "b.ipt" })
            {
                var part = Part(host, file);
                // Every selected part gets Stahl, and the document row Oberfläche is written into
                // each part's user-defined set.
                Assert.Equal("Stahl", part.ActiveMaterial.DisplayName);
                Assert.Equal("lackiert", part.PropertySets["Inventor User Defined Properties"]["Oberfläche"].Value);
            }
            // Part a had no Stahl before, so the chosen material must be added to its own material
            // assets.
            Assert.Contains(Part(host, "a.ipt").MaterialAssets.Cast<Asset>(), m => m.DisplayName == "Stahl");
            // Darstellung also has the occurrence flag set, so the appearance lands on each
            // occurrence as well.
            Assert.All(asm.ComponentDefinition.Occurrences.Cast<ComponentOccurrence>(), o => Assert.Equal("Rot", o.Appearance.DisplayName));
        }

        [Fact]
        public void Different_values_are_marked_and_refused_values_are_not_written()
        {
            using var host = new Host();
            // With b on Stahl, the Werkstoff row has two different values.
            var asm = Assembly(host, materialOfB: "Stahl");
            var occurrences = asm.ComponentDefinition.Occurrences;
            // Occurrences are indexed from 1. Each gets its own property set with Position values
            // P1 and P2.
            for (var i = 1; i <= 2; i++)
            {
                occurrences[i].OccurrencePropertySetsEnabled = true;
                occurrences[i].OccurrencePropertySets["Inventor User Defined Properties"].Add("P" + i, "Position");
            }
            using var config = new ConfigFile(Set(("Werkstoff", "MaterialProperty", null, true, true, false, false, false),
                ("Position", "TextProperty", null, false, false, true, true, false), ("Oberfläche", "TextProperty", "roh", false, true, false, false, true)));
            using var grid = new Form1(host.App);
            grid.Show();
            // Rows whose selected objects disagree show the marker - Verschieden - instead of a
            // value.
            Assert.Equal(new[] { "Werkstoff=- Verschieden -", "Position=- Verschieden -", "Oberfläche=roh" }, Rows(grid));
            // Oberfläche is defined as read-only, so its combo box is disabled.
            Assert.False(Combo(grid, 2).Enabled);

            // A Fix row takes no typed text.
            Type(grid, 0, "Gold");
            // Typed text is ignored on the Fix row, so both parts keep their materials.
            Assert.Equal(new[] { "Alu", "Stahl" }, new[] { "a.ipt", "b.ipt" }.Select(f => Part(host, f).ActiveMaterial.DisplayName));

            // A unique row refuses a value used already, chosen or typed in another case.
            asm.SelectSet.Select(occurrences[1]);
            // The list of the unique row still holds the values of both occurrences.
            Assert.Equal(new[] { "P1", "P2" }, Combo(grid, 1).Items.Cast<string>());
            Choose(grid, 1, "P2");
            // Typing p2 is refused like choosing P2, so the check for values already in use
            // ignores case.
            Type(grid, 1, "p2");
            Assert.Equal("P1", occurrences[1].OccurrencePropertySets["Inventor User Defined Properties"]["Position"].Value);
            // P3 is used nowhere, so the unique row accepts it and writes it to the occurrence.
            Type(grid, 1, "P3");
            Assert.Equal("P3", occurrences[1].OccurrencePropertySets["Inventor User Defined Properties"]["Position"].Value);
        }
    }
}
