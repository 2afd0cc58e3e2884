/*
 * Tests how Umgebungsvariable resolves %...% placeholders against a document, its drawing sheets
 * and views, environment variables and ERSETZE(...) replacements, plus its context menu for
 * inserting placeholders. It also tests FindSimilarFilenames, which derives a key from a file name
 * by pattern and matches sibling files with an equal key and an allowed extension. Welle opens a
 * part with a part number, a custom Gewicht property, mass, two parameters and a model state that
 * the placeholder tests read.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonTools;
using Inventor;
using Xunit;
using Point = System.Drawing.Point;
using TextBox = System.Windows.Forms.TextBox;

namespace Tests
{
    public class CommonToolsPlaceholderTests
    {
        private static PartDocument Welle(Host host) => host.Open<PartDocument>("Welle-100.ipt", "Type=Part",
            "Property=Design Tracking Properties|Part Number|String|W/100", "Property=Inventor User Defined Properties|Gewicht|Double|2.5",
            "MassProperties=1.23456|0.5|0.25", "Parameter=Laenge|mm|2.5|25 mm", "Parameter=Text|ul|0|d1/2", "ModelState=Haupt");

        // J30
        [Fact]
        public void Placeholders_of_file_iproperty_date_and_ERSETZE_resolve()
        {
            using var host = new Host();
            // %ProjName% reads "Projekt" from this project file's name.
            host.App.FileLocations.FileLocationsFile = host.Folder.File("Projekt.ipj");
            var part = Welle(host);
            // The property id cache is filled before any ip: placeholder is resolved.
            PropertiesIO.InitializeIdCache(part);
            string R(string text) => Umgebungsvariable.Auflösen(text, host.App, part);

            // The spaces around the text are trimmed from the result.
            Assert.Equal("Welle-100.ipt", R(" %Dateiname%.%Endung% "));
            Assert.Equal(host.Folder.Path, R("%Pfad%"));
            Assert.Equal("Projekt", R("%ProjName%"));
            // The part number "W/100" loses its slash, and the double 2.5 is formatted by the
            // current culture.
            Assert.Equal("W100 " + 2.5, R("%ip:Bauteilnummer% %ip:Gewicht%"));
            Assert.Equal(DateTime.Now.ToString("yyyy"), R("%dt:yyyy%"));
            // ERSETZE replaces "-" with "_" in the resolved name.
            Assert.Equal("Welle_100", R("ERSETZE(%Dateiname%? - | _)"));
            // A mass of 1.23456 is rounded to 3 decimals.
            Assert.Equal(Math.Round(1.23456, 3).ToString(), R("%Masse%"));
            // fx: yields a parameter's expression, and "d1/2" also loses its slash, giving "d12".
            Assert.Equal("25 mm|d12", R("%fx:Laenge%|%fx:Text%"));

            var drawing = host.Open<DrawingDocument>("Welle-100.idw", "Type=Drawing", "Sheet=Blatt/1", "Sheet=Blatt/2", "View=V1|Welle-100.ipt|Kurz", "ActiveSheet=Blatt/2");
            // The sheet "Blatt/2" is active, so it gives Blatt2 and number 2; the model property
            // and the model state "Kurz" come from the view.
            Assert.Equal("Blatt2/2/W100/Kurz", Umgebungsvariable.Auflösen("%Blattname%/%Blattnr%/%ipModell:Bauteilnummer%/%Modellzustand%", host.App, drawing));
        }

        [Fact]
        public void Placeholder_ranges_fallbacks_and_errors()
        {
            using var host = new Host();
            var part = Welle(host);
            string R(string text) => Umgebungsvariable.Auflösen(text, host.App, part);
            Environment.SetEnvironmentVariable("IPB_TEST", "Wert");

            // (1,5) is a 1-based start with a length, and (-5) takes the last five characters.
            Assert.Equal("Welle|e-100|Welle-100|lle", R("%Dateiname(1,5)%|%Dateiname(-5)%|%Dateiname(3)%|%Dateiname(3,3)%"));
            // An unknown parameter and a part's model state both resolve to empty.
            Assert.Equal("Wert||", R("%IPB_TEST%|%fx:Fehlt%|%Modellzustand%"));
            Assert.Equal("", R(""));
            // ERSETZE text not in the find-and-replace form is left unchanged.
            Assert.Equal("ERSETZE(a?b? c | d)", R("ERSETZE(a?b? c | d)"));
            // Without a document the environment variable also resolves to empty.
            Assert.Equal("", Umgebungsvariable.Auflösen("%IPB_TEST%", host.App, null));
            Assert.Equal("-", Umgebungsvariable.Auflösen("%Dateiname%-%Blattname%", host.App, null));
            Assert.Equal("Wert", R("%fx:Fehlt%%IPB_TEST%"));
            var noViews = host.Open<DrawingDocument>("Leer.idw", "Type=Drawing", "Sheet=Blatt/1");
            Assert.Equal("-Blatt1", Umgebungsvariable.Auflösen("%ipModell:Bauteilnummer%-%Blattname%", host.App, noViews));

            host.Write("Welle_01.ipt", "Type=Part");
            host.Write("Welle_02.idw", "Type=Drawing");
            host.Write("Nabe_03.idw", "Type=Drawing");
            var model = host.App.Documents.Open(host.Folder.File("Welle_01.ipt"));
            string folder = host.Folder.Path + Path.DirectorySeparatorChar;
            // [x_?] keys on "Welle" and finds the sibling drawing Welle_02, while [?_x] keys on
            // the suffix and stays Welle_01.
            Assert.Equal(folder + "Welle_02", Umgebungsvariable.Auflösen(folder + "%Dateiname[x_?]%", host.App, model));
            Assert.Equal(folder + "Welle_01", Umgebungsvariable.Auflösen(folder + "%Dateiname[?_x]%", host.App, model));
            File.WriteAllText(host.Folder.File("Rad_02.dwg"), "");
            model = host.Open<PartDocument>("Rad_01.ipt", "Type=Part");
            // A .dwg sibling matches as well.
            Assert.Equal(folder + "Rad_02", Umgebungsvariable.Auflösen(folder + "%Dateiname[x_?]%", host.App, model));
        }

        [Fact]
        public void Context_menu_inserts_the_placeholder_at_the_cursor()
        {
            using var form = new Form();
            var box = new TextBox { Text = "ab" };
            form.Controls.Add(box);
            new Umgebungsvariable().InitializeContextMenu(box);
            form.Show();
            // The caret sits between "a" and "b", so the placeholder is inserted there.
            box.Select(1, 0);
            // What a right-click on the box does under Mono (Show alone leaves SourceControl empty there).
            typeof(ContextMenuStrip).GetMethod("SetSourceControl", BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(box.ContextMenuStrip, new object[] { box });
            box.ContextMenuStrip.Show(box, Point.Empty);
            var items = box.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(i => i.DropDownItems.OfType<ToolStripMenuItem>());
            items.First(i => i.Text == "%Pfad%").PerformClick();
            box.ContextMenuStrip.Close();
            Assert.Equal("a%Pfad%b", box.Text);
        }

        // J31
        [Fact]
        public void Similar_file_names_are_found_in_a_folder()
        {
            using var tmp = new TempFolder();
            const string model = "AntrZapfen-SN509-R67-R076, 1_01900360.110059011";
            foreach (var name in new[] { model + ".ipt", "AntrZapfen-SN509-R67-R076, 1_01900362.110059011.idw", "Endzapfen-SN509-R076_1_242754.110059012.idw" })
                File.WriteAllText(tmp.File(name), "");
            var files = Directory.GetFiles(tmp.Path).ToList();
            var drawing = new[] { "AntrZapfen-SN509-R67-R076, 1_01900362.110059011" };

            // Only the drawing of the same model is matched; the Endzapfen drawing is not.
            Assert.Equal(drawing, FindSimilarFilenames.FindBy(files, "x_?.x", ".idw", model));
            Assert.Equal(drawing, FindSimilarFilenames.FindBy(files, "0,25", ".idw", model));
            // A negative start counts from the end of the name.
            Assert.Equal(drawing, FindSimilarFilenames.FindBy(files, "-10, 255", ".idw", model));
            // Patterns joined by & are combined.
            Assert.Equal(drawing, FindSimilarFilenames.FindBy(files, "1,5 & -9,9", ".idw", model));
            // With two extensions listed, two files match.
            Assert.Equal(2, FindSimilarFilenames.FindBy(files, "x, 17", ".id|.ipt", model).Count);
            Assert.Empty(FindSimilarFilenames.FindBy(files, "x_?.x", ".ipn", model));
            // This combined pattern finds no file.
            Assert.Empty(FindSimilarFilenames.FindBy(files, "0,5 & 1,2 & 3,4", ".idw", model));
        }

        [Fact]
        public void File_name_keys_by_pattern()
        {
            string Key(string pattern, string name)
            {
                FindSimilarFilenames.Initialize(pattern);
                return FindSimilarFilenames.KeyFromFileName(name);
            }

            // x keeps its part and ? drops its part; "?_X" shows the letter is case-insensitive.
            Assert.Equal("Welle", Key("x_?", "Welle_01"));
            Assert.Equal("01", Key("?_X", "Welle_01"));
            // Without the separator, "x_?" yields empty, while "?_x" yields the whole name.
            Assert.Equal("", Key("x_?", "Welle01"));
            Assert.Equal("Welle01", Key("?_x", "Welle01"));
            Assert.Equal("AB", Key("x_?_x", "A_1_B"));
            Assert.Equal("", Key("x_?_x", "A_1"));
            Assert.Equal("", Key("x-?", "A_1"));
            Assert.Equal("", Key("x_?.x", "A.B_C"));
            // A start of 30 lies past "Kurz", so the key is empty.
            Assert.Equal("", Key("30,5", "Kurz"));
            Assert.Equal("", Key("-10, 255", "Kurz"));
            // The ranges 0,3 and −4,4 overlap on "ABCDEF", and the key is the full "ABCDEF".
            Assert.Equal("ABCDEF", Key("0,3 & -4,4", "ABCDEF"));
            FindSimilarFilenames.ParsePattern("-10, 255", out int start, out int length);
            Assert.Equal((-10, 255), (start, length));
            FindSimilarFilenames.ParsePattern("1-2", out start, out length);
            // "1-2" is not a valid pattern and parses to (0, 0).
            Assert.Equal((0, 0), (start, length));
        }
    }
}
