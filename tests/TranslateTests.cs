/*
 * Tests for Translator. The first test writes a table of IDs with de_DE and en_US texts plus a
 * lang.inf file, initializes the translator on that folder, and checks lookup by ID, placeholders
 * and fallbacks. The second test scans source files for TR.Translate calls and checks the table
 * and CSV that result.
 */
using System.Data;
using System.IO;
using System.Linq;
using CommonLib;
using IT2023Translate;
using Xunit;

namespace Tests
{
    public class TranslateTests
    {
        // J27: the table is read once per process; lang.inf picks the language over the host's.
        [Fact]
        public void Translation_table_lang_inf_and_placeholders()
        {
            using var tmp = new TempFolder();
            var dt = new DataTable();
            dt.Columns.Add("ID"); dt.Columns.Add("de_DE"); dt.Columns.Add("en_US");
            dt.Rows.Add("10", "Datei {0} hat {1} Zeilen", "File {0} has {1} lines");
            // ID 11 has no English text.
            dt.Rows.Add("11", "Zeile\\r\\nzwei", null);
            // ID 12 appears twice, and the test expects the passed text to be used instead of
            // either row.
            dt.Rows.Add("12", "doppelt", "twice");
            dt.Rows.Add("12", "doppelt", "twice");
            Assert.True(XlsxIO.ExportDataTable(dt, tmp.File("Texte.xlsx"), true));
            File.WriteAllLines(tmp.File("lang.inf"), new[] { "en_US" });

            Translator.Initialize("de-DE", tmp.Path, "Texte");

            // The arguments fill {0} and {1} in the English text, as chosen by lang.inf.
            Assert.Equal("File a.ipt has 7 lines", Translator.Translate("x", 10, "a.ipt", "7"));
            // An empty argument leaves its placeholder unchanged.
            Assert.Equal("File {0} has 7 lines", Translator.Translate("x", 10, "", "7"));
            // Named placeholders without an ID are filled in order of appearance.
            Assert.Equal("3 of 12 files", Translator.Translate("{Anzahl} of {Gesamt} files", "3", "12"));
            Assert.Equal("Original {0}", Translator.Translate("Original {0}", 11));
            Assert.Equal("fallback", Translator.Translate("fallback", 12));
            Assert.Equal("Text ohne ID", Translator.Translate("Text ohne ID", 99));
            Assert.Equal("Ja", new SfControlsLocalizer().GetLocalizedString(null, "Yes", null));
        }

        [Fact]
        public void Texts_are_collected_from_sources_with_id_and_group()
        {
            using var tmp = new TempFolder();
            // The call inside a line comment must not be collected, and the third call also passes
            // an argument after its ID.
            File.WriteAllText(tmp.File("A.cs"), "// TR.Translate(\"skip\", 1)\r\nvar t = TR.Translate(\"Hallo Welt\", 1234);\r\nx = TR.Translate(\"Zwei\", 1301, a);\r\n");
            Directory.CreateDirectory(tmp.File("bin"));
            // The file under bin is not collected, which leaves two rows.
            File.WriteAllText(tmp.File("bin/B.cs"), "x = TR.Translate(\"Build\", 5);");

            var rows = Translator.GetAllTranslations(tmp.Path + Path.DirectorySeparatorChar).Rows.Cast<DataRow>().ToList();

            // ID 1234 falls in group 1200, its hundreds. Zeile is 1 although the call is on the
            // file's second line.
            Assert.Equal(new object[] { 1234, 1200, "Hallo Welt", 1 }, new[] { rows[0]["ID"], rows[0]["Gruppe"], rows[0]["de_DE"], rows[0]["Zeile"] });
            Assert.Equal(1301, rows[1]["ID"]);
            Assert.Equal(2, rows.Count);
            // The scan also writes test.csv into the scanned folder.
            Assert.Contains("Hallo Welt", File.ReadAllText(tmp.File("test.csv")));
        }
    }
}
