/*
 * Translates interface texts by numeric ID using a spreadsheet table whose columns are language
 * names, then fills {…} markers in the result with values from the caller. Initialize must run
 * first. It loads the table and picks the active language: from the first line of lang.inf if that
 * line names both a table column and a Language member, otherwise from the given culture name with
 * '-' turned into '_'. Translate reads this static table and language, and without them it only
 * fills markers in the original text. GetAllTranslations scans C# sources for Translate calls that
 * pass literal text and writes the IDs and texts it finds to CSV files.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;

namespace IT2023Translate
{
    public static class Translator
    {
        /// <summary>
        /// When set, Translate returns "Text ID n" in place of the original text whenever the
        /// loaded table has no single row or no value for that ID, so untranslated IDs stand out.
        /// </summary>
        public static bool DebugMode;
        /// <summary>
        /// Culture name in underscore form, e.g. "en-US" becomes "en_US", so it can be compared
        /// with Language member names.
        /// </summary>
        public static string InventorLanguage;

        /// <summary>
        /// The active language, whose name is the column Translate reads. Undefined matches no
        /// column unless the table has one named Undefined, so texts stay untranslated.
        /// </summary>
        private static Language _Language = Language.Undefined;
        /// <summary>
        /// Rows loaded from the spreadsheet. Translate expects an ID column plus one column per
        /// language. Stays null until Initialize finds the file.
        /// </summary>
        private static DataTable _dtTranslate;

        public static void Initialize(string _inventorLanguage, string translateFilename)
        {
            // The base folder is built from the shared Documents folder found through the Public
            // environment variable.
            string path = Environment.GetEnvironmentVariable("Public") + @"\Documents\CalsaTor2025\Translate";
            Initialize(_inventorLanguage, path, translateFilename);
        }

        public static void Initialize(string _inventorLanguage, string konfigPath, string translateFilename)
        {
            InventorLanguage = _inventorLanguage;
            if (string.IsNullOrEmpty(InventorLanguage))
                InventorLanguage = "de-DE";
            InventorLanguage = InventorLanguage.Replace("-", "_");

            var file = Path.Combine(konfigPath, translateFilename + ".xlsx");
            if (File.Exists(file))
            {
                _dtTranslate = XlsxIO.ImportXlsx(file, 0);
                file = konfigPath + @"\lang.inf";
                if (File.Exists(file))
                {
                    var content = File.ReadAllLines(file, Encoding.Default);
                    // lang.inf overrides the culture only when its first line names both an
                    // existing table column and a Language member; otherwise the culture check
                    // below decides.
                    if (content.Length > 0 && !string.IsNullOrEmpty(content[0]) && _dtTranslate.Columns.Contains(content[0]))
                        foreach (var item in Enum.GetValues(typeof(Language)))
                            if (item.ToString() == content[0])
                            {
                                _Language = (Language)item;
                                break;
                            }
                }
            }
            // This also runs when no spreadsheet exists, so a language gets set even though
            // Translate will then only fill markers. A culture with no member, e.g. "nl_NL",
            // leaves Undefined, and a language chosen by an earlier call is not reset here.
            if (_Language == Language.Undefined)
                foreach (var item in Enum.GetValues(typeof(Language)))
                    if (item.ToString() == InventorLanguage)
                    {
                        _Language = (Language)item;
                        return;
                    }
        }

        /// <summary>
        /// Empty option strings leave their markers untouched, so when neither option is given the
        /// markers stay as written.
        /// </summary>
        public static string Translate(string original, int ID, string opt1 = "", string opt2 = "")
        {
            return Translate(original, ID, new string[] { opt1, opt2 });
        }
        /// <summary>
        /// For texts without an ID: only the placeholders are filled.
        /// </summary>
        public static string Translate(string original, params string[] opt)
        {
            return Translate(original, 0, opt);
        }
        /// <summary>
        /// Outside DebugMode, the original text is used when there is no table, no language column,
        /// no single matching row or no value. Any exception, e.g. more markers than options, ends
        /// processing and returns the text as built so far.
        /// </summary>
        public static string Translate(string original, int ID, string[] opt)
        {
            string result = original;
            try
            {
                if (_dtTranslate != null && _dtTranslate.Columns.Contains(_Language.ToString()))
                {
                    // Exactly one row must match; no row or a duplicated ID counts as
                    // untranslated.
                    var rows = _dtTranslate.Select("ID='" + ID.ToString() + "'");
                    if (rows.Length == 1)
                    {
                        if (!(rows[0][_Language.ToString()] is DBNull))
                            result = (string)rows[0][_Language.ToString()];
                        else
                            if (DebugMode)
                            return "Text ID " + ID.ToString();
                    }
                    else
                        if (DebugMode)
                        return "Text ID " + ID.ToString();
                }

                // Cells store escapes as plain characters: a literal backslash-r-backslash-n
                // becomes a real line break, and backslash-quote becomes a quote.
                result = result.Replace(@"\r\n", "\r\n");
                result = result.Replace("\\\"", "\"");
               
                // Markers are filled by position, not by the number inside the braces. For "Wert
                // {0} von {1}" with options "3" and "7", '{' at 5 and '}' at 7 give "Wert 3 von
                // {1}", and the next marker then gives "Wert 3 von 7".
                int posStart = 0;
                int posEnd;
                int index = 0;
                do
                {
                    posStart = result.IndexOf('{', posStart);
                    if (posStart > -1)
                    {
                        posEnd = result.IndexOf('}', posStart);
                        if (posEnd > posStart)
                            if (opt[index].Length > 0)
                            {
                                var left = result.Substring(0, posStart);
                                var right = result.Substring(posEnd + 1);

                                result = left + opt[index] + right;
                                // Scanning resumes after the inserted value, so the next marker
                                // is found wherever the value moved it.
                                posStart += opt[index].Length;
                            }
                            else
                                posStart = posEnd + 1;
                        // index advances for every '{' found, even when no '}' follows; the loop
                        // then meets the same '{' again and uses up the next option.
                        index++;
                    }
                }
                while (posStart > -1 && index < opt.Length);
            }
            catch
            {
            }

            return result;
        }

        public static string NachDeutsch(string selectedText)
        {
            return selectedText;
        }

        /// <summary>
        /// Scans every .cs file below initialDirectory and adds one row per line with a detected
        /// Translate call. It writes the rows to test.csv and the distinct groups to Gruppen.csv in
        /// that directory. Column de_DE holds the literal text found in the call.
        /// </summary>
        public static DataTable GetAllTranslations(string initialDirectory)
        {
            var csFiles = new List<string>();
            CollectCsFiles(initialDirectory, csFiles);

            DataTable translations = new DataTable();
            translations.Columns.Add("File", typeof(string));
            translations.Columns.Add("Zeile", typeof(int));
            translations.Columns.Add("ID", typeof(int));
            translations.Columns.Add("Gruppe", typeof(int));
            translations.Columns.Add("de_DE", typeof(string));
            foreach (var csFile in csFiles)
                GetTranslations(csFile, translations, initialDirectory);

            var txt = "";
            foreach (var csFile in csFiles)
            {
                var file = csFile.Substring(initialDirectory.Length);
                var escapedFile = file.Replace("'", "''");

                var maxCompute = translations.Compute("max([ID])", $"[File] LIKE '{escapedFile}'");
                if (maxCompute is DBNull)
                    continue;
                var minCompute = translations.Compute("min([ID])", $"[File] LIKE '{escapedFile}'");
                txt += $"{file}\t{minCompute?.ToString()}\t{maxCompute?.ToString()}\r\n";
            }
            DataTableToCsv(translations, Path.Combine(initialDirectory, "test.csv"));
            // ToTable(true, …) keeps each Gruppe value only once.
            DataTableToCsv(translations.DefaultView.ToTable(true, new string[] { "Gruppe" }), Path.Combine(initialDirectory, "Gruppen.csv"));
            return translations;
        }
        /// <summary>
        /// Fields are joined with the current culture's list separator, e.g. ';' under de-DE, and
        /// are not quoted. Encoding.UTF8 writes a byte order mark.
        /// </summary>
        private static void DataTableToCsv(DataTable dataTable, string filename)
        {
            var csvString = new StringBuilder();

            var headerValues = dataTable.Columns.Cast<DataColumn>().Select(column => column.ColumnName);
            csvString.AppendLine(string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator, headerValues));

            foreach (DataRow row in dataTable.Rows)
            {
                var fields = row.ItemArray.Select(field => field.ToString());
                csvString.AppendLine(string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator, fields));
            }

            File.WriteAllText(filename, csvString.ToString(), Encoding.UTF8);
        }
        private static void GetTranslations(string csFile, DataTable translations, string initialDirectory)
        {
            var code = CommonLib.TextFileIO.ReadAllLines(csFile, out Encoding encoding);
            for (int i = 0; i < code.Length; i++)
            {
                var line = code[i];

                // Only lines that begin with // are skipped; calls inside block comments or after
                // code on the same line are still collected.
                if (line.TrimStart().StartsWith("//"))
                    continue;

                // Only the first call on a line is taken, and the short TR prefix is searched for
                // before the full name.
                var pos = line.IndexOf("TR.Translate(\"");
                var prefixLength = "TR.Translate(\"".Length;
                if (pos == -1)
                {
                    pos = line.IndexOf("IT2023Translate.Translator.Translate(\"");
                    prefixLength = "IT2023Translate.Translator.Translate(\"".Length;
                }
                if (-1 < pos)
                {
                    line = line.Substring(pos + prefixLength);

                    // Splitting on commas also splits commas inside the literal; the pieces before
                    // the ID are joined again without them. For Translate("OK", 17) the pieces are
                    // OK" and " 17)".
                    var values = line.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    var id = 0;
                    var remainingText = string.Empty;
                    for (int k = 1; k < values.Length; k++)
                    {
                        // An argument that parses as a whole ends the search. For Translate("A,
                        // B", 1234, x) the pieces are "A", " B\"", " 1234", so the text becomes "A
                        // B" and the ID 1234.
                        if (int.TryParse(values[k], out id))
                        {
                            for (int j = 0; j < k; j++)
                            {
                                if (values[j].EndsWith("\""))
                                    values[j] = values[j].Substring(0, values[j].Length - 1);
                                remainingText += values[j];
                            }
                            break;
                        }
                        else
                        {
                            // Otherwise the ID may be the last argument, closed by ')'. Only the
                            // characters before the first ')' are parsed, e.g. " 17)" gives 17.
                            var idx = values[k].IndexOf(')');
                            if (idx > 0 && int.TryParse(values[k].Substring(0, idx), out id))
                            {
                                for (int j = 0; j < k; j++)
                                {
                                    if (values[j].EndsWith("\""))
                                        values[j] = values[j].Substring(0, values[j].Length - 1);
                                    remainingText += values[j];
                                }
                                break;
                            }
                        }
                    }
                    // Gruppe is the ID rounded down to its hundred, e.g. ID 1234 gives group 1200;
                    // the line number is zero-based, and a line without a parsable ID is stored
                    // with ID 0. The file is named relative to initialDirectory.
                    translations.Rows.Add(csFile.Substring(initialDirectory.Length), i, id, Math.Floor(((double)id) / 100) * 100, remainingText);
                }
            }
        }
        /// <summary>
        /// Collects depth first: the files of a folder come before those of its subfolders.
        /// </summary>
        private static void CollectCsFiles(string dir, List<string> csFiles)
        {
            // Build output, project metadata and the translator's own folder are left out; the
            // test is a substring match on the whole path (either separator), so any folder whose
            // path contains these fragments is skipped too.
            var path = dir.Replace('/', '\\');
            if ((path.Contains(@"\bin")) || (path.Contains(@"\obj")) || (path.Contains(@"\Properties")) || (path.Contains(@"\ITTranslate")))
                return;

            csFiles.AddRange(Directory.GetFiles(dir, "*.cs"));

            var dirs = Directory.GetDirectories(dir);
            foreach (var item in dirs)
            {
                CollectCsFiles(item, csFiles);
            }
        }
    }

    /// <summary>
    /// Returns German captions for the four dialog button names it knows. The culture and obj
    /// arguments are not used, and any other name yields an empty string.
    /// </summary>
    public class SfControlsLocalizer : ILocalizationProvider
    {
        public string GetLocalizedString(CultureInfo culture, string name, object obj)
        {
            switch (name)
            {
                case "Yes":
                    return "Ja";
                case "No":
                    return "Nein";
                case "Cancel":
                    return "Abbrechen";
                case "Retry":
                    return "Wiederholen";
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Member names match the table's column names and the underscore culture names, so Initialize
    /// picks a member by comparing its ToString with those strings.
    /// </summary>
    public enum Language
    {
        Undefined,
        de_DE,
        en_US,
        fr_FR,
        it_IT,
        es_ES,
        pt_BR,
    }
}
