using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IPropertyGrid.PropertyChain
{
    /// <summary>
    /// Liest ein Excel-Blatt zeilenweise ein und erstellt daraus eine ChainDefinition.
    /// Reine Datenverarbeitung ohne UI-Referenzen.
    /// </summary>
    public sealed class ChainSheetParser
    {
        private const int HeaderRowIndex = 0;
        private const int PromptRowIndex = 1;
        private const int FirstDataRowIndex = 2;
        private const int FirstDataColumn = 1;

        /// <summary>
        /// Parst ein einzelnes Tabellenblatt.
        /// </summary>
        /// <returns>Die Ketten-Definition oder null, wenn das Blatt inkonsistente Nutzdaten enthält.</returns>
        public ChainDefinition Parse(DataTable table, ICollection<ChainIssue> issues)
        {
            // A sheet is rejected if any issue was added during its own parse. Issues already in
            // the shared list from earlier sheets do not count against it.
            int issuesBefore = issues.Count;

            List<ChainColumn> columns = ReadColumns(table, issues);
            // A header duplicate has already been reported at this point. A blank cell in B1 also
            // yields no columns, but that case is rejected without adding an issue.
            if (columns.Count == 0)
                return null;

            List<ChainPath> paths = ReadPaths(table, columns.Count, issues, table.TableName);
            if (paths.Count == 0)
                issues.Add(new ChainIssue(ChainIssueKind.EmptySheet, table.TableName, HeaderRowIndex, 0,
                    "Blatt enthält keine gültigen Datenzeilen."));

            // A sheet with no valid data rows is rejected as well, because the EmptySheet issue
            // raises the count.
            return issues.Count > issuesBefore ? null : new ChainDefinition(table.TableName, columns, paths);
        }

        /// <summary>Liest die Kopfzeile (iProperty-Namen) ab Spalte B bis zur ersten leeren Zelle.</summary>
        private static List<ChainColumn> ReadColumns(DataTable table, ICollection<ChainIssue> issues)
        {
            var columns = new List<ChainColumn>();
            var names = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);

            for (int c = FirstDataColumn; c < table.Columns.Count; c++)
            {
                // Reading stops at the first blank header cell. Any columns to its right are
                // ignored, even if they are filled.
                string propertyName = Normalize(table.Rows[HeaderRowIndex][c]);
                if (propertyName.Length == 0)
                    break;

                if (names.TryGetValue(propertyName, out int firstColumn))
                {
                    issues.Add(new ChainIssue(ChainIssueKind.DuplicatePropertyName, table.TableName,
                        FirstDataRowIndex - 1, c + 1,
                        $"iProperty '{propertyName}' bereits in Spalte {CommonLib.XlsxIO.ColumnIndexToColumnLetter(firstColumn + 1)} vergeben."));
                    // The first duplicate name discards every column read so far, so the whole
                    // sheet is rejected.
                    return new List<ChainColumn>();
                }
                names[propertyName] = c;

                // The prompt row is optional. When it is missing or its cell is blank, the
                // property name is used as the prompt.
                string prompt = table.Rows.Count > PromptRowIndex
                    ? Normalize(table.Rows[PromptRowIndex][c])
                    : string.Empty;
                columns.Add(new ChainColumn(columns.Count, propertyName, prompt.Length > 0 ? prompt : propertyName));
            }
            return columns;
        }

        /// <summary>
        /// Liest alle Pfade ab Zeile 3. Für eine leere Wertzelle gilt ein gemischter Regelsatz:
        /// der im selben Blatt zuletzt gelesene Wert der Spalte wird übernommen, es sei denn,
        /// links der Zelle steht ein Wert - dann ist die Zeile vollständig.
        /// </summary>
        private static List<ChainPath> ReadPaths(DataTable table, int columnCount, ICollection<ChainIssue> issues, string sheetName)
        {
            var paths = new List<ChainPath>();
            // This holds the last value seen in each column within this sheet. It carries values
            // down into later rows whose left-hand cells are empty.
            var previousRow = new string[columnCount];
            var seenPaths = new HashSet<string>(System.StringComparer.Ordinal);

            for (int r = FirstDataRowIndex; r < table.Rows.Count; r++)
            {
                var rowValues = new string[columnCount];
                bool rowEmpty = true;
                for (int col = 0; col < columnCount; col++)
                {
                    rowValues[col] = Normalize(table.Rows[r][FirstDataColumn + col]);
                    if (rowValues[col].Length > 0)
                        rowEmpty = false;
                }
                if (rowEmpty)
                    continue;

                // bis zum ersten Wert links wird zu diesem ergänzt anderenfalls zuletzt gelesenen Wert der jeweiligen Spalte übernommen
                var path = new string[columnCount];
                bool seenValue = false;
                bool faulty = false;
                for (int col = 0; col < columnCount; col++)
                {
                    if (rowValues[col].Length > 0)
                    {
                        // A value with an empty cell to its left, in the row or taken over from the
                        // rows above, is a gap. For example, A, empty, C is rejected.
                        if (col > 0 && path[col - 1] == null)
                        {
                            // Ein leerer Platz zwischen gefüllten Zellen in der Zeile muss ein Fehler sein, daher Zeile überspringen.
                            issues.Add(new ChainIssue(ChainIssueKind.GapInRow, sheetName, r + 1, FirstDataColumn + col + 1,
                                "Wert '" + rowValues[col] + "' steht rechts einer leeren Spalte."));
                            faulty = true;
                            break;
                        }
                        path[col] = rowValues[col];
                        // Writing a new value clears all columns to its right. For example, after
                        // row "X|Y|Z", the row "|W|" becomes X|W with Z dropped.
                        previousRow[col] = rowValues[col];
                        seenValue = true;
                        // nachfolgende Spalten werden frisch belegt.
                        for (int k = col + 1; k < columnCount; k++)
                            previousRow[k] = null;
                    }
                    else if (seenValue)
                    {
                        // es gibt einen Wert, daher Zeile bereits komplett. Vorhergehende Spalte dient nur zur Kontrolle, kommt nicht in die Kette.
                        path[col] = null;
                    }
                    else
                    {
                        // An empty leading cell inherits the column's last value. If the first
                        // column has nothing to inherit, the row has no parent and is reported as
                        // an orphan.
                        path[col] = previousRow[col];
                        if (path[col] == null && col == 0)
                        {
                            issues.Add(new ChainIssue(ChainIssueKind.OrphanRow, sheetName, r + 1, FirstDataColumn + 1,
                                "Zeile ohne Wert in der ersten Spalte und ohne Vorgänger."));
                            faulty = true;
                            break;
                        }
                    }
                }

                if (faulty)
                    continue;

                // aus der Kette/Zeile den Pfad zusammensetzen
                string key = string.Join("\u0001", path.Select(v => v ?? "\0"));
                // Comparison is case-sensitive here, unlike IDs and property names. A repeated
                // path is reported and skipped, and the whole sheet is later rejected.
                if (!seenPaths.Add(key))
                {
                    issues.Add(new ChainIssue(ChainIssueKind.DuplicatePath, sheetName, r + 1, 0,
                        "Identischer Pfad bereits vorhanden."));
                    continue;
                }
                paths.Add(new ChainPath(path));
            }
            return paths;
        }

        /// <summary>Normalisiert DB-Werte: DBNull und null werden zu leerem String.</summary>
        private static string Normalize(object value)
        {
            // Non-string cells go through ToString, so a number such as 1.5 is stored in the
            // current culture's format.
            return value == null || value == System.DBNull.Value ? string.Empty : value.ToString().Trim();
        }
    }
}
