/*
 * Keeps a per-machine licence list on disk and a disguised timestamp of the last valid access.
 * Licence entries are software=licenceID pairs joined by the separator in one text file.
 * GetLicenceIDFromSoftware reads that file, TryDelete edits a copy of its text passed in by the
 * caller, and Update rewrites the file only when its text changes. StoreLastValidAccess hides
 * characters of the current time inside a random number using the index pairs from GetPositions,
 * and ReadLastValidAccess reads them back through the same pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LicenceApiClient
{
    public static class LicencePropertyStore
    {
        /// <summary>
        /// Separates entries in the licence file, so a software name or licence ID containing this
        /// character is read back as separate entries.
        /// </summary>
        public const char Seperator = '&';

        /// <summary>
        /// Resolved on every access, and the folder is created if absent, so later reads and writes
        /// under it do not fail on a missing directory.
        /// </summary>
        private static string LicenceDirectory
        {
            get
            {
                var directory = RedirectConfig.GetDirectory(Purpose.LicenceInformation);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        private static string LicenceFile
        {
            get
            {
                return Path.Combine(LicenceDirectory, StringLookup.GetString(6541));
            }
        }
        private static string LastAccessFile
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CS5902CACD222F473B80166AB41F8F14C1");
            }
        }

        /// <summary>
        /// Returns the licence ID of the first entry that starts with the software name, or an
        /// empty string when the file is missing or empty or nothing matches. The raw file text
        /// comes back through the out parameter in the form TryDelete takes.
        /// </summary>
        public static string GetLicenceIDFromSoftware(string software, out string propertySettingsLizenzen)
        {
            var licenseID = string.Empty;
            propertySettingsLizenzen = string.Empty;
            if (File.Exists(LicenceFile))
                propertySettingsLizenzen = File.ReadAllText(LicenceFile);
            if (!string.IsNullOrEmpty(propertySettingsLizenzen))
            {
                var Lizenzen = propertySettingsLizenzen.Split(Seperator);
                foreach (var item in Lizenzen)
                {
                    // Prefix match: for "Foo=1&Bar=2" and software "Bar", the loop stops at the
                    // second item.
                    if (item.StartsWith(software))
                    {
                        // Takes the text after the first '='; an entry with no '=' throws
                        // IndexOutOfRangeException here.
                        licenseID = item.Split('=')[1];
                        break;
                    }
                }
            }
            return licenseID;
        }
        /// <summary>
        /// Loescht einen einzelne Eintrag der Lizenzdatei aus dem Speicher und gibt das geaenderte Ergebnis zurueck
        /// </summary>
        /// <param name="software">Software</param>
        /// <param name="licenseID">LichetseID</param>
        public static string TryDelete(string propertySettingsLizenzen, string software, string licenseID)
        {
            // Removes only the first entry exactly equal to software=licenceID and writes nothing
            // to disk. Null or empty input is returned unchanged.
            if (!string.IsNullOrEmpty(propertySettingsLizenzen))
            {
                char s = Seperator;
                var Lizenzen = propertySettingsLizenzen.Split(Seperator).ToList();
                Lizenzen.Remove(software + "=" + licenseID);
                propertySettingsLizenzen = String.Join(s.ToString(), Lizenzen);
            }
            return propertySettingsLizenzen;
        }
        /// <summary>
        /// Aktualisiert den Eintrag der Software in der Lizenzdatei oder fuegt ihn hinzu
        /// </summary>
        /// <param name="licenceRequest">enthaelt die LicenseId und den Softwarenamen fuer die LizenzdateiEintrag</param>
        public static void Update(LicenceRequest licenceRequest)
        {
            // sAlt keeps the text as read, so the final write is skipped when no entry changed.
            var propertySettingsLizenzen = string.Empty;
            var sAlt = string.Empty; // zum vergleich
            if (File.Exists(LicenceFile))
            {
                propertySettingsLizenzen = File.ReadAllText(LicenceFile);
                sAlt = propertySettingsLizenzen;
            }
            if (!string.IsNullOrEmpty(propertySettingsLizenzen))
            {
                bool token = false; //keine Modifizierung nur hinzufügen
                var Lizenzen = propertySettingsLizenzen.Split(Seperator);
                for (int i = 0; i < Lizenzen.Length; i++)
                {
                    // Replaces the first entry starting with the software name in place, e.g.
                    // "Foo=1&Bar=2" with Foo and 9 becomes "Foo=9&Bar=2".
                    if (Lizenzen[i].StartsWith(licenceRequest.Software))
                    {
                        token = true;
                        var sNeu = licenceRequest.Software + '=' + licenceRequest.LicenseID;
                        Lizenzen[i] = sNeu;
                        char s = Seperator;
                        propertySettingsLizenzen = string.Join(s.ToString(), Lizenzen);
                        break;
                    }
                }
                // No match: the entry is appended after a separator, so "Foo=1" plus Bar and 2
                // gives "Foo=1&Bar=2".
                if (!token)
                    propertySettingsLizenzen = $"{propertySettingsLizenzen}{Seperator}{licenceRequest.Software}={licenceRequest.LicenseID}";
            }
            else
            {
                propertySettingsLizenzen = licenceRequest.Software + '=' + licenceRequest.LicenseID;
            }
            if (propertySettingsLizenzen != sAlt)
                File.WriteAllText(LicenceFile, propertySettingsLizenzen);
        }

        public static void StoreLastValidAccess()
        {
            var zeitPunkt = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
            var rand = new Random();

            var randomBytes = new byte[8];
            rand.NextBytes(randomBytes);
            // Masking with long.MaxValue clears the sign bit, and the modulo keeps the sum below
            // long.MaxValue, so key always has exactly 19 digits. That covers content index 18,
            // the highest one GetPositions uses.
            var key = 1000000000000000000L + (BitConverter.ToInt64(randomBytes, 0) & long.MaxValue) % (long.MaxValue - 1000000000000000000L); // min 19-stellige Zahl
            var content = key.ToString().ToCharArray();

            var positions = GetPositions();
            // Overwrites eight digits of the random number with eight characters of the timestamp
            // text; the other digits stay random.
            for (int i = 0; i < 8; i++)
            {
                content[positions[i].Value] = zeitPunkt[positions[i].Key];
            }
            var content2Old = string.Empty;
            if (File.Exists(LastAccessFile))
                content2Old = File.ReadAllText(LastAccessFile);

            if (content.ToString() != content2Old)
                File.WriteAllText(LastAccessFile, new string(content));
        }

        public static DateTime ReadLastValidAccess()
        {
            // Any exception, such as a file shorter than the indices need, ends in the default
            // DateTime (DateTime.MinValue) instead of propagating.
            try
            {
                if (File.Exists(LastAccessFile))
                {
                    var content = File.ReadAllText(LastAccessFile);
                    var positions = GetPositions();
                    // A lookup string supplies the characters that are not stored. The eight
                    // recovered characters are placed over it at the same Key positions used when
                    // storing, and the result is parsed with the current culture.
                    var rubbish = StringLookup.GetString(4506).ToCharArray();
                    for (int i = 0; i < 8; i++)
                    {
                        rubbish[positions[i].Key] = content[positions[i].Value];
                    }
                    if (DateTime.TryParse(new string(rubbish), out var zeit))
                        return zeit;
                }
            }
            catch
            {
            }
            return new DateTime();
        }

        /// <summary>
        /// Each pair maps an index in the timestamp text (Key) to an index in the 19-digit content
        /// (Value). Storing and reading must use the same table, so changing it stops older files
        /// from yielding their stored time.
        /// </summary>
        private static KeyValuePair<int, int>[] GetPositions()
        {
            return new KeyValuePair<int, int>[]
            {
                new KeyValuePair<int, int>(0, 6),
                new KeyValuePair<int, int>(1, 18),
                new KeyValuePair<int, int>(3, 1),
                new KeyValuePair<int, int>(4, 12),
                new KeyValuePair<int, int>(6, 3),
                new KeyValuePair<int, int>(7, 15),
                new KeyValuePair<int, int>(8, 9),
                new KeyValuePair<int, int>(9, 13)
            };
        }
    }
}
