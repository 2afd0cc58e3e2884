using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CommonTools
{
    /// <summary>
    /// Groups file names by a key cut from each name, so a model and its drawings land in one
    /// group. All state is static and is replaced on every Initialize call.
    /// </summary>
    public static class FindSimilarFilenames
    {
        /// <summary>
        /// Enthält das Suchmuster, Build-in-Definition 'X,1&X,1' für alte Dateien 
        /// 'X_?' newx_x&130231-1231121.ipt, newx_x&130231-1231121.idw, newx_x&130231-1231121.ipn, newx_x&130231-1231121.ideve
        /// </summary>
        public static string muster;
        private static string delimiters;
        private static string comparePattern;
        public static int substring1Start = 0;
        public static int substring1Length = 0;
        public static int substring2Start = 0;
        public static int substring2Length = 0;
        private static List<char> uniqueDelimiters;



        /// <summary>
        /// A pattern with both X and ? splits the name at its other characters and keeps the X
        /// parts. A pattern with a comma gives start,length substrings, two of them when joined by
        /// one &amp;. Anything else leaves every key empty. Upper-casing makes x and X equal.
        /// </summary>
        public static void Initialize(string muster)
        {
            muster = muster.Trim().ToUpper();
            FindSimilarFilenames.muster = muster;
            delimiters = string.Empty;
            comparePattern = string.Empty;
            substring1Start = 0;
            substring1Length = 0;
            substring2Start = 0;
            substring2Length = 0;
            uniqueDelimiters = new List<char>();

            if (muster.Contains("X") && muster.Contains("?"))
            {
                foreach (var c in muster)
                {
                    // Wenn es kein "X" oder "?" ist, wird es als Delimiter betrachtet
                    if (!"X?".Contains(c))
                    {
                        // Duplicates stay in pattern order here; comparing this with
                        // uniqueDelimiters tells one repeated delimiter from several distinct
                        // ones. X_?.X gives "_." and comparePattern "X?X".
                        delimiters += c;
                        if (!uniqueDelimiters.Contains(c))
                        {
                            uniqueDelimiters.Add(c);
                        }
                    }
                }

                // Vergleichsmuster d.h. Buchstaben bis auf X und ?
                foreach (var c in muster)
                {
                    // Wenn es ein "X" oder "?" ist, wird es dem comparePattern angehängt
                    if ("X?".Contains(c))
                    {
                        comparePattern += c;
                    }
                }
            }
            // altes Namensmuster
            else if (muster.Contains(','))
            {
                if (muster.Contains("&"))
                {
                    var teile = muster.Split('&');
                    // With more than one & nothing is parsed, so both lengths stay 0 and keys are
                    // empty.
                    if (teile.Length == 2)
                    {
                        ParsePattern(teile[0].Trim(), out substring1Start, out substring1Length);
                        ParsePattern(teile[1].Trim(), out substring2Start, out substring2Length);
                    }
                }
                else
                {
                    ParsePattern(muster, out substring1Start, out substring1Length);
                }


            }
        }

        /// <summary>
        /// Parst das Suchmuster der alten Build-in-Dateinamenskonvention.
        /// </summary>
        public static void ParsePattern(string muster, out int substringStart, out int substringLength)
        {
            // Only digits, '-' and the first comma count. "-10, 255" gives start -10, length 255.
            // A part without a comma or with an unparsable number such as "1-2" leaves 0.
            substringStart = 0;
            substringLength = 0;

            string strStart = "";
            string strLength = "";

            bool isStart = true;

            // Parsing des Musters, um Start und Länge zu extrahieren
            foreach (char c in muster)
            {
                if (c == ',')
                {
                    if (isStart && strStart.Length > 0 && int.TryParse(strStart, out int start))
                    {
                        substringStart = start;
                    }
                    // Later commas leave isStart false, so digits after them are appended to the
                    // length.
                    isStart = false;
                }
                else if (char.IsDigit(c) || c == '-')
                {
                    if (isStart) strStart += c;
                    else strLength += c;
                }
            }

            if (!isStart && strLength.Length > 0 && int.TryParse(strLength, out int length))
            {
                substringLength = length;
            }
        }


        /// <summary>
        /// Identifiziert, ob der Dateiname zum Suchmuster passt _?.x oder anhand des Dateinamenstrings
        /// </summary>
        public static string KeyFromFileName(string fileNameWithoutExtension)
        {
            string key = string.Empty;

            if (delimiters.Length > 0)
            {
                List<string> fileParts = new List<string>();
                if (delimiters.Length > 1 && uniqueDelimiters.Count > 1)
                {
                    int startIndex = 0;
                    for (int i = 0; i < delimiters.Length; i++)
                    {
                        // Each cut uses the last occurrence of its delimiter in the whole name, so
                        // the name must hold the delimiters in pattern order. A missing delimiter,
                        // or one found only before the previous cut, is skipped, giving too few
                        // parts and an empty key.
                        var lastIndex = fileNameWithoutExtension.LastIndexOf(delimiters[i]);
                        if (lastIndex >= startIndex)
                        {
                            var part = fileNameWithoutExtension.Substring(startIndex, lastIndex - startIndex);
                            startIndex = lastIndex + 1;
                            fileParts.Add(part);
                        }
                    }

                    // "AntrZapfen-SN509-R67-R076, 1_01900360.110059011" with X_?.X splits into
                    // "AntrZapfen-SN509-R67-R076, 1", "01900360" and "110059011"; the key joins
                    // the first and last.
                    fileParts.Add(fileNameWithoutExtension.Substring(startIndex));
                }
                else if (uniqueDelimiters.Count == 1 && delimiters.Length == 1)
                {

                    // Only the exact forms ?<d>X and X<d>? are handled; other one-delimiter
                    // patterns give an empty key.
                    if (muster == $"?{delimiters[0]}X")
                    {
                        // Without the delimiter the index is -1, so the whole name becomes the
                        // key.
                        key = fileNameWithoutExtension.Substring(fileNameWithoutExtension.LastIndexOf(uniqueDelimiters[0]) + 1);

                    }
                    else if (muster == $"X{delimiters[0]}?")
                    {
                        int delimiterIndex = fileNameWithoutExtension.LastIndexOf(uniqueDelimiters[0]);
                        if (delimiterIndex > -1)
                        {
                            key = fileNameWithoutExtension.Substring(0, delimiterIndex);
                        }
                    }
                }
                else if (uniqueDelimiters.Count == 1 && delimiters.Length > 1)
                {
                     // A repeated single delimiter splits at every occurrence, so the name needs
                     // exactly as many delimiters as the pattern.
                     fileParts = fileNameWithoutExtension.Split(uniqueDelimiters[0]).ToList();
                }

                // Datei muss gleiche Länge des Musters haben
                if (fileParts.Count == comparePattern.Length)
                {
                    for (int i = 0; i < comparePattern.Length; i++)
                    {
                        if ("Xx".Contains(comparePattern[i]))
                        {
                            key += fileParts[i]; // Schlüssel aus relevanter Substring generieren
                        }
                    }
                }

            }
            else if (substring1Length > 0)
            {
                // Only a positive first length enables this mode; zero or negative lengths, as in
                // "0, -12", give an empty key.
                key = KeyFromSubstring(fileNameWithoutExtension, substring1Start, substring1Length);
                if (substring2Length > 0)
                {
                    // substring2start ist negativ relativ vom Ende, positiv vom Anfang des Strings aus betrachtet. Der Beginn des zweiten Teils muss aber größer sein als substring1Start + substring1Length !!!
                    if ((substring2Start < 0 ? fileNameWithoutExtension.Length + substring2Start : substring2Start) < (substring1Start + substring1Length))
                    {
                        // sollte als Filename 'zulässig' sein, den StringView eröffnen
                        key = fileNameWithoutExtension;
                    }
                    else
                    {
                        key += KeyFromSubstring(fileNameWithoutExtension, substring2Start, substring2Length);
                    }
                }
            }
            return key;
        }

        /// <summary>
        /// Identifiziert anhand des Dateinamenstrings
        /// </summary>
        private static string KeyFromSubstring(string fileNameWithoutExtension, int substringStart, int substringLength)
        {
            string key = string.Empty;

            // A non-negative start is a 0-based index and the length is clipped at the end: "0,25"
            // on the name above gives "AntrZapfen-SN509-R67-R076". The start must lie within the
            // name; a shorter name gives no key.
            if (substringStart >= 0 && substringLength > 0)
            {
                int start = substringStart;
                int totalLength = fileNameWithoutExtension.Length;
                if (start > totalLength)
                    return key;

                int lengthToExtract = Math.Min(totalLength - start, substringLength);

                key = fileNameWithoutExtension.Substring(start, lengthToExtract);
            }
            else if (substringStart < 0 && substringLength > 0)
            {
                // A negative start counts from the end: -10 on a name ending ".110059011" takes
                // those 10 characters. A shorter name gives no key.
                int start = fileNameWithoutExtension.Length + substringStart;
                if (start < 0)
                    return key;
                int totalLength = fileNameWithoutExtension.Length;

                int lengthToExtract = Math.Min(totalLength - start, substringLength);

                key = fileNameWithoutExtension.Substring(start, lengthToExtract);
            }
            else if (substringStart >= 0 && substringLength < 0)
            {
                int start = substringStart;

                key = fileNameWithoutExtension.Substring(start, fileNameWithoutExtension.Length + substringLength);

            }
            return key;
        }

        /// <summary>
        /// Alle Dateien mit gleichem Schlüssel als Liste im Dictionary mit dem Schlüssel
        /// </summary>
        private static Dictionary<string, List<string>> CollectSimilarFiles(List<string> filenames)
        {
            var similarFiles = new Dictionary<string, List<string>>();


            foreach (var fileName in filenames)
            {
                // alle Dateien mit Schlüsel key in similarFiles sammeln

                string key = FindSimilarFilenames.KeyFromFileName(fileName);
                // Names that yield no key are dropped, and keys compare case-sensitively.
                if (key != string.Empty)
                {
                    if (!similarFiles.ContainsKey(key))
                    {
                        similarFiles[key] = new List<string>();
                    }
                    similarFiles[key].Add(fileName);
                }
            }
            return similarFiles;
        }

        /// <summary>
        /// Wenn filename vorhanden ist und nicht leer ist.
        /// Dann return List<string> mit Dateinamen
        /// </summary>
        public static List<string> FindBy(List<string> fileListToSearch, string searchpattern, string searchExtension, string filename)
        {
            // Größe vom Namen gleiche Länge wie Muster hat ist äquivalent
            FindSimilarFilenames.Initialize(searchpattern);

            // Hinweis: ZB SubStr 5 - 7 bedeutet rechtsbündig, letztes Zeichen des 7 letzten Zeichen bzw. 
            if (FindSimilarFilenames.substring1Start > 0)
            {
                // Turns a 1-based start into a 0-based index, so 5 becomes 4; 0 and negative
                // starts stay as they are.
                FindSimilarFilenames.substring1Start -= 1;
            }


            if (FindSimilarFilenames.substring2Start > 0)
            {
                FindSimilarFilenames.substring2Start -= 1;
            }

            var searchExtensions = searchExtension.Split('|');

            List<string> fileListWithValidExtension = new List<string>();
            // Prüfe Dateiendung gegen die gesuchten Endungen
            foreach (string _filename in fileListToSearch)
            {
                foreach (string extension in searchExtensions)
                {
                    // Matching is by substring, ignoring case: ".idw" also fits longer extensions
                    // containing it, an empty entry fits every file, and a file fitting several
                    // entries is added once per entry.
                    if (Path.GetExtension(_filename).ToLower().Contains(extension.ToLower()))
                    {
                        // Keys and results use the bare name, without folder or extension.
                        fileListWithValidExtension.Add(Path.GetFileNameWithoutExtension(_filename));
                    }
                }
            }

            var similarFiles = CollectSimilarFiles(fileListWithValidExtension);



            // filename is keyed as passed, so the caller gives it without folder and extension, as
            // the search list has them.
            string key = FindSimilarFilenames.KeyFromFileName(filename);


            if (similarFiles.ContainsKey(key))
            {
                if (similarFiles[key].Count > 0)
                {
                    return similarFiles[key];
                }
                else
                {
                    return new List<string> { };
                }
            }
            else
            {
                return new List<string> { };
            }
        }


        public static void Testreihe()
        {
            var dateinamen = new List<string>
            {
                "SC-Welle-140x2450TL-Rohr701-SN509-R67-SBG_01900271.110059134.ipt",
                "SC-Welle-140x2450TL-Rohr701-SN509-R67-SBG_01900273.110059134.idw",
                "SC-Welle-160x1850TL-Rohr60,3.110059351.ipt",
                "Schneckenfl_gel-1 55_150_6_100003683.110059133.ipt",
                "Schneckenfl_gel-1 55_150_6_100003686.110059133.idw",
                "AntrZapfen-SN509-R67-R076, 1_01900360.110059011.ipt",
                "AntrZapfen-SN509-R67-R076, 1_01900362.110059011.idw",
                "Endzapfen-SN509-R076_1_242750.110059012.ipt",
                "Endzapfen-SN509-R076_1_242754.110059012.idw",
            };
            foreach (var dateiname in dateinamen)
            {
                string filePath = Path.Combine(@"C:\Kundendaten\Talvolix\Test Dateinamen", dateiname);
                // Datei erstellen, falls sie nicht existiert
                if (!File.Exists(filePath))
                {
                    File.WriteAllText(filePath, "xxxx"); // Erstelle die Datei mit Inhalt
                }
            }

            var dateinamebasis = "AntrZapfen-SN509-R67-R076, 1_01900360.110059011.ipt";

            // Easy modus _?.X
            // Dateiname von Dateinamen abschneiden
            var suchmuster = "x_?.x";
            var result = Einzeltest(dateinamen, dateinamebasis, suchmuster);

            suchmuster = "x_?";
            result = Einzeltest(dateinamen, dateinamebasis, suchmuster);

            suchmuster = "?_X";
            result = Einzeltest(dateinamen, dateinamebasis, suchmuster);

            suchmuster = "0,255";
            result = Einzeltest(dateinamen, dateinamebasis, suchmuster);

            suchmuster = "0,25";
            result = Einzeltest(dateinamen, dateinamebasis, suchmuster);


            suchmuster = "-255, 0";
            result = Einzeltest(dateinamen, dateinamebasis, suchmuster);

            suchmuster = "-10, 255";
            result = Einzeltest(dateinamen, dateinamebasis, suchmuster);
            

            suchmuster = "0, -255";
            result = Einzeltest(dateinamen, dateinamebasis, suchmuster);

            suchmuster = "0, -12";
            result = Einzeltest(dateinamen, dateinamebasis, suchmuster);

            // Has X but no ?, so it is read as a comma pattern; the X is skipped, giving start 0,
            // length 17.
            suchmuster = "x, 17";
            result = Einzeltest(dateinamen, dateinamebasis, suchmuster);
        }

        static string Einzeltest(List<string> files, string modelname, string muster)
        {
            var dateien = FindBy(files, muster, ".idw", Path.GetFileNameWithoutExtension(modelname)).ToArray();
            return dateien.Length > 0 ? dateien[0] : string.Empty;

        }
    }


}
