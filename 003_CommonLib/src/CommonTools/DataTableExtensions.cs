namespace CommonTools
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Extension methods that turn a DataTable into delimited text.
    /// </summary>
    public static class DataTableExtensions
    {
        /// <summary>
        /// Ruft eine CSV vom DataTable auf
        ///
        /// https://stackoverflow.com/a/37490218
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="columnDelimiter"></param>
        /// <param name="quoteTexts"></param>
        /// <param name="firstLineAreColumnHeaders"></param>
        /// <returns></returns>
        public static string ToCsv(this DataTable dataTable, char columnDelimiter, bool quoteTexts, bool firstLineAreColumnHeaders)
        {
            // With a comma delimiter numbers use the invariant culture so the decimal separator
            // cannot be a comma; other delimiters keep the current culture.
            var culture = columnDelimiter == ',' ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture;
            // A text holding the delimiter, a quote or a line break is quoted even with quoteTexts off.
            var mustQuote = new[] { columnDelimiter, '"', '\r', '\n' };
            bool Quoted(string text) => quoteTexts == true || text.IndexOfAny(mustQuote) >= 0;

            StringBuilder stringBuilder = new();

            if (dataTable.Columns.Count == 0)
            {
                // A table without columns yields null instead of an empty string, so callers must
                // check for null.
                return null;
            }

            #region column headers
            if (firstLineAreColumnHeaders)
            {
                foreach (var column in dataTable.Columns)
                {
                    if (column is null)
                    {
                        stringBuilder.Append(columnDelimiter);
                    }
                    else if (Quoted(column.ToString()))
                    {
                        // Inside quotes every double quote is doubled, e.g. a"b becomes "a""b".
                        stringBuilder.Append("\"" + column.ToString().Replace("\"", "\"\"") + $"\"{columnDelimiter}");   // double quotes im uebermittelten Text werden durch double-quotes mit escape ersetzt.
                    }
                    else
                    {
                        stringBuilder.Append(column.ToString().Replace("\"", "\"\"") + $"{columnDelimiter}");            // double quotes im uebermittelten Text werden durch double-quotes mit escape ersetzt.
                    }
                }

                // Every field ends with the delimiter, so the last character of the line is that
                // delimiter and is swapped for the line break.
                stringBuilder.Replace(columnDelimiter.ToString(), Environment.NewLine, stringBuilder.Length - 1, 1);      // ersetzt das letzte Trennzeichen der Zeile durch einen Zeilenumbruch.
            }

            #endregion column headers

            #region data

            foreach (DataRow row in dataTable.Rows)
            {
                foreach (DataColumn col in dataTable.Columns)
                {
                    // Empty cells still write the delimiter so the following columns keep their
                    // position.
                    if (row[col] is DBNull || row[col] == null)
                    {
                        stringBuilder.Append(columnDelimiter);
                        continue;
                    }
                    else if (!(row[col] is string) && double.TryParse(row[col].ToString(), out _))
                    {
                        // A number (numeric text stays text) is written in the chosen culture with all
                        // its digits and never quoted.
                        stringBuilder.Append(Convert.ToString(row[col], culture) + $"{columnDelimiter}");
                    }
                    else if (Quoted(row[col].ToString()))
                    {
                        stringBuilder.Append("\"" + row[col].ToString().Replace("\"", "\"\"") + $"\"{columnDelimiter}");
                    }
                    else
                    {
                        stringBuilder.Append(row[col].ToString().Replace("\"", "\"\"") + $"{columnDelimiter}");
                    }
                }

                // Same trailing delimiter replacement as for the header line, once per row.
                stringBuilder.Replace(columnDelimiter.ToString(), Environment.NewLine, stringBuilder.Length - 1, 1);
            }
            #endregion data

            return stringBuilder.ToString();
        }

    }

}
