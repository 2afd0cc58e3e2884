/*
 * Tests for loading property chains from a workbook. Sheet fills a new worksheet from rows of
 * strings. The file is saved to a temp folder, imported with XlsxIO and passed to
 * ChainRepository.TryLoad, and the tests then check RejectedSheets, LastIssues and Find. Each
 * sheet has a header row of Kette and the property names, an Eingabe row of prompts, and then
 * value rows whose first cell is empty.
 */
using System.Linq;
using ClosedXML.Excel;
using CommonLib;
using IPropertyGrid.PropertyChain;
using Xunit;

namespace Tests
{
    public class PropertyChainTests
    {
        private static void Sheet(XLWorkbook workbook, string name, params string[][] rows)
        {
            var sheet = workbook.Worksheets.Add(name);
            // Worksheet cells are 1-based, so array entry [r][c] goes to cell (r+1, c+1).
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    sheet.Cell(r + 1, c + 1).Value = rows[r][c];
        }

        // J11: the ID of a chain is its first iProperty; IDs repeated across sheets reject every such sheet.
        [Fact]
        public void Chains_load_from_a_workbook_and_a_repeated_id_is_rejected()
        {
            using var tmp = new TempFolder();
            using (var workbook = new XLWorkbook())
            {
                // Kette1 and Kette3 both start with the property Kategorie, differing only in
                // case, so the test expects both sheets to be rejected.
                Sheet(workbook, "Kette1", new[] { "Kette", "Kategorie", "Typ" }, new[] { "Eingabe", "Kategorie wählen", "" },
                    new[] { "", "Welle", "glatt" }, new[] { "", "", "gestuft" }, new[] { "", "Flansch", "rund" });
                Sheet(workbook, "Kette2", new[] { "Kette", "Werkstoffgruppe" }, new[] { "Eingabe", "" }, new[] { "", "Stahl" });
                Sheet(workbook, "Kette3", new[] { "Kette", "kategorie" }, new[] { "Eingabe", "" }, new[] { "", "Blech" });
                workbook.SaveAs(tmp.File("ketten.xlsx"));
            }
            var repository = new ChainRepository();

            // TryLoad returns false because at least one sheet is rejected, yet the valid sheet
            // Kette2 still loads.
            Assert.False(repository.TryLoad(XlsxIO.ImportXlsx(tmp.File("ketten.xlsx"), false, true)));

            Assert.Equal(new[] { "Kette1", "Kette3" }, repository.RejectedSheets.OrderBy(s => s));
            Assert.All(repository.LastIssues, i => Assert.Equal(ChainIssueKind.DuplicateChainId, i.Kind));
            Assert.Null(repository.Find("Kategorie"));
            // Find matches the ID regardless of case.
            var chain = repository.Find("WERKSTOFFGRUPPE");
            Assert.Equal("Kette2", chain.SheetName);
            // The prompt cell is empty here, so the prompt falls back to the property name.
            Assert.Equal("Werkstoffgruppe", chain.Columns[0].Prompt);
            Assert.Equal("Stahl", chain.Paths.Single().Values[0]);
        }

        [Fact]
        public void Rows_inherit_leading_values_and_faulty_rows_reject_the_sheet()
        {
            using var tmp = new TempFolder();
            using (var workbook = new XLWorkbook())
            {
                // Empty leading cells take the value from the row above, so the second value row
                // becomes Welle|gestuft. An empty last cell stays empty and gives Flansch|.
                Sheet(workbook, "Gut", new[] { "Kette", "Kategorie", "Typ" }, new[] { "Eingabe", "Kategorie wählen", "" },
                    new[] { "", "Welle", "glatt" }, new[] { "", "", "gestuft" }, new[] { "", "Flansch", "" });
                // A row with a filled cell after an empty one has a gap, as in Rohr, empty, 20.
                Sheet(workbook, "Lücke", new[] { "Kette", "Art", "Form", "Maß" }, new[] { "Eingabe", "", "", "" }, new[] { "", "Rohr", "", "20" });
                // The gap here appears only after inheriting: the second row becomes Rohr, empty,
                // 20.
                Sheet(workbook, "Loch", new[] { "Kette", "Art", "Form", "Maß" }, new[] { "Eingabe", "", "", "" }, new[] { "", "Rohr", "", "" }, new[] { "", "", "", "20" });
                // The same property name twice in the header is a DuplicatePropertyName issue.
                Sheet(workbook, "Doppelt", new[] { "Kette", "Name", "Name" }, new[] { "Eingabe", "", "" }, new[] { "", "x", "y" });
                workbook.SaveAs(tmp.File("ketten.xlsx"));
            }
            var repository = new ChainRepository();
            repository.TryLoad(XlsxIO.ImportXlsx(tmp.File("ketten.xlsx"), false, true));

            var chain = repository.Find("Kategorie");
            Assert.Equal(new[] { "Welle|glatt", "Welle|gestuft", "Flansch|" }, chain.Paths.Select(p => string.Join("|", p.Values)));
            Assert.Equal("Kategorie wählen", chain.Columns[0].Prompt);
            // OrderBy sorts enum values by their numbers, so the expected order follows the
            // numbering of ChainIssueKind. Four issues are expected, although only three sheets
            // are rejected.
            Assert.Equal(new[] { ChainIssueKind.DuplicatePropertyName, ChainIssueKind.GapInRow, ChainIssueKind.GapInRow, ChainIssueKind.EmptySheet },
                repository.LastIssues.Select(i => i.Kind).OrderBy(k => k).ToArray());
            Assert.Equal(new[] { "Doppelt", "Loch", "Lücke" }, repository.RejectedSheets.OrderBy(s => s));
        }
    }
}
