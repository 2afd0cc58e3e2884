/*
 * Round-trips the CommonLib and CommonTools file helpers: XLSX export and import, text reading
 * with encoding detection and quote-aware line splitting, zip creation with an archive comment,
 * CSV export, word wrapping and the MLOG log. Each test that touches disk writes into a TempFolder
 * that is disposed when its using scope ends, so files never outlive the test. Parts() supplies
 * the shared sample table, and each test checks exactly what comes back from the files it wrote.
 */
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using CommonLib;
using CommonTools;
using Xunit;

namespace Tests
{
    public class CommonLibTests
    {
        /// <summary>
        /// The first row has embedded quotes to test escaping, and the third has a null Name to
        /// test empty-cell handling; Menge is typed int so type loss on import shows.
        /// </summary>
        private static DataTable Parts()
        {
            var dt = new DataTable("Parts");
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Menge", typeof(int));
            dt.Rows.Add("Welle \"A\"", 2);
            dt.Rows.Add("Flansch", 12);
            dt.Rows.Add(null, 3);
            return dt;
        }

        // J23
        [Fact]
        public void Xlsx_written_by_ExportDataTable_reads_back_by_each_import()
        {
            using var tmp = new TempFolder();
            var file = tmp.File("parts.xlsx");
            Assert.True(XlsxIO.ExportDataTable(Parts(), file, true));

            // All three import overloads (sheet index 0, sheet name "Sheet1", and the whole
            // workbook's first table) must yield the same table, so the exported sheet is found by
            // each lookup.
            foreach (var dt in new[] { XlsxIO.ImportXlsx(file, 0), XlsxIO.ImportXlsx(file, "Sheet1"), XlsxIO.ImportXlsx(file).Tables[0] })
            {
                Assert.Equal(new[] { "Name", "Menge" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Equal(3, dt.Rows.Count);
                Assert.Equal("Welle \"A\"", dt.Rows[0]["Name"]);
                // Cells come back as strings, so the int 12 reads as "12", not as an int.
                Assert.Equal("12", dt.Rows[1]["Menge"]);
                // An empty cell imports as DBNull rather than as an empty string.
                Assert.IsType<System.DBNull>(dt.Rows[2]["Name"]);
            }
        }

        [Fact]
        public void Xlsx_without_header_names_columns_by_letter_and_stops_at_first_empty_row()
        {
            using var tmp = new TempFolder();
            var file = tmp.File("raw.xlsx");
            var dt = new DataTable();
            dt.Columns.Add("a"); dt.Columns.Add("b");
            dt.Rows.Add("x1", "y1");
            dt.Rows.Add(null, null);
            dt.Rows.Add("x3", "y3");
            // Without a header row, the imported columns come out named C and D, so the numeric
            // arguments here place the data to the right of the first two columns.
            Assert.True(XlsxIO.ExportDataTable(dt, file, false, 2, 3));

            // The last argument true ends reading at the first empty row, so the blank middle row
            // cuts off x3/y3 and only the x1/y1 row remains.
            var untilEmpty = XlsxIO.ImportXlsx(file, false, true).Tables[0];
            Assert.Equal(new[] { "C", "D" }, untilEmpty.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Single(untilEmpty.Rows);
            Assert.Equal("y1", untilEmpty.Rows[0]["D"]);

            // With false, every row is kept, including the empty one, so x3 lands at index 2.
            var all = XlsxIO.ImportXlsx(file, false, false).Tables[0];
            Assert.Equal(3, all.Rows.Count);
            Assert.Equal("x3", all.Rows[2]["C"]);
        }

        [Fact]
        public void Column_letters_and_cell_coordinates_convert_both_ways()
        {
            // Letters are case-insensitive and 1-based: "ab" gives A=1, B=2, so 1*26+2 = 28; 26
            // maps back to "Z" without carrying into a second letter.
            Assert.Equal(28, XlsxIO.ColumnLetterToColumnIndex("ab"));
            Assert.Equal("AB", XlsxIO.ColumnIndexToColumnLetter(28));
            Assert.Equal("Z", XlsxIO.ColumnIndexToColumnLetter(26));
            // A coordinate splits into its column letters and row number: "AA17" gives ("AA", 17).
            XlsxIO.ParseCellCoordinate("AA17", out var col, out var row);
            Assert.Equal(("AA", 17), (col, row));
        }

        // J24
        [Fact]
        public void Text_files_are_read_with_bom_without_bom_and_with_a_non_utf8_byte()
        {
            using var tmp = new TempFolder();
            var withBom = tmp.File("bom.txt");
            File.WriteAllText(withBom, "Maß\r\nzwei", new UTF8Encoding(true));
            var noBom = tmp.File("nobom.txt");
            File.WriteAllText(noBom, "Maß\r\nzwei", new UTF8Encoding(false));
            var ansi = tmp.File("ansi.txt");
            // 0xDF is not valid as a lone UTF-8 byte, so the reader must fall back to code page
            // 1252, where that byte is ß.
            File.WriteAllBytes(ansi, new byte[] { (byte)'M', (byte)'a', 0xDF, 13, 10, (byte)'z' });

            Assert.Equal(new[] { "Maß", "zwei" }, TextFileIO.ReadAllLines(withBom, out var enc1));
            Assert.Equal(new[] { "Maß", "zwei" }, TextFileIO.ReadAllLines(noBom, out var enc2));
            // Content without a BOM that decodes as valid UTF-8 is reported as UTF8Encoding.
            Assert.IsType<UTF8Encoding>(enc2);
            var lines = TextFileIO.ReadAllLines(ansi, out var enc3);
            Assert.Equal(2, lines.Length);
            Assert.Equal("z", lines[1]);
            Assert.Equal("Maß", lines[0]);
            Assert.Equal(1252, enc3.CodePage);
            // A character split between the reader's buffers is still UTF-8.
            File.WriteAllText(noBom, new string('a', 4095) + "ö", new UTF8Encoding(false));
            Assert.EndsWith("aö", TextFileIO.ReadAllText(noBom));
        }

        [Fact]
        public void Text_lines_split_only_on_crlf_outside_quotes()
        {
            using var tmp = new TempFolder();
            var file = tmp.File("q.txt");
            // A lone \n stays inside its line, and only \r\n splits. The quoted "x" keeps its
            // quotes, and the final "end" has no terminator but is still returned.
            File.WriteAllText(file, "a\nb\r\n\"x\"\r\nlast\r\nend");
            Assert.Equal(new[] { "a\nb", "\"x\"", "last", "end" }, TextFileIO.ReadAllLines(file, out _));
        }

        // J25
        [Fact]
        public void Zip_is_made_from_files_and_keeps_its_comment()
        {
            using var tmp = new TempFolder();
            var src = Directory.CreateDirectory(tmp.File("src")).FullName;
            File.WriteAllText(Path.Combine(src, "a.txt"), "A");
            File.WriteAllText(Path.Combine(src, "b.txt"), "B");
            var zip = tmp.File("out.zip");
            // Every entry is placed under the "Wurzel" root. The assertion replaces backslashes so
            // the check holds whichever separator the entry names use.
            ZipTools.CreateFromDirectory(Directory.GetFiles(src), zip, CompressionLevel.Optimal, "Wurzel");
            // The comment is added after the archive exists; reading it back through SharpZipLib
            // shows it is stored in the zip itself.
            ZipTools.AddComment(zip, "Stand 12/2026");

            using (var archive = ZipFile.OpenRead(zip))
                Assert.Equal(new[] { "Wurzel/a.txt", "Wurzel/b.txt" }, archive.Entries.Select(e => e.FullName.Replace('\\', '/')).OrderBy(n => n));
            using (var read = new ICSharpCode.SharpZipLib.Zip.ZipFile(zip))
                Assert.Equal("Stand 12/2026", read.ZipFileComment);
        }

        // J26
        [Fact]
        public void Csv_word_wrap_and_mlog_log()
        {
            // Strings are quoted with inner quotes doubled, ints stay bare, a null cell becomes
            // empty, and every row ends with Environment.NewLine.
            var csv = Parts().ToCsv(';', true, true);
            Assert.Equal("\"Name\";\"Menge\"\r\n\"Welle \"\"A\"\"\";2\r\n\"Flansch\";12\r\n;3\r\n".Replace("\r\n", System.Environment.NewLine), csv);
            // A table with no columns yields null, not an empty string.
            Assert.Null(new DataTable().ToCsv(',', false, false));
            // An id and numeric text keep all their digits.
            var ids = new DataTable();
            ids.Columns.Add("Id", typeof(long));
            ids.Columns.Add("Nr", typeof(string));
            ids.Rows.Add(12345678901234567L, "007");
            // 12345678901234567 has 17 digits, more than a double holds exactly, yet it stays
            // intact; "007" is a string, so it is quoted and keeps its leading zeros.
            Assert.Equal("12345678901234567,\"007\"" + System.Environment.NewLine, ids.ToCsv(',', true, false));

            // Thirty 4-letter words joined by spaces make 149 characters, which must wrap into
            // lines of 1 to 64 characters after trimming.
            var wrapped = WordWrapper.AddNewLines(string.Join(" ", Enumerable.Repeat("wort", 30)));
            Assert.All(wrapped.Split('\n'), l => Assert.InRange(l.Trim().Length, 1, 64));

            using var tmp = new TempFolder();
            // LogEnabled is switched on after getInstance but before the first NewLine. A second
            // getInstance with the same path returns the same object, so both lines go to one file
            // in order.
            var log = MLOG.Log.getInstance(tmp.File("sub/m.log"));
            MLOG.Log.LogEnabled = true;
            log.NewLine("eins", false);
            Assert.Same(log, MLOG.Log.getInstance(tmp.File("sub/m.log")));
            log.NewLine("zwei", false);
            Assert.Equal(new[] { "eins", "zwei" }, File.ReadAllLines(tmp.File("sub/m.log")));
        }
    }
}
