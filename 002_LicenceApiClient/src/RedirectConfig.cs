/*
 * Maps each Purpose to a configuration directory. Built-in defaults sit under the local
 * application data folder and may be overridden by lines of a ConfigLocations.txt file next to the
 * assembly. GetDirectory builds the table on its first call and reuses it afterwards, so later
 * edits to the file are not seen. Initialize reads the file line by line. A line replaces a
 * default only when it names a defined Purpose and an existing directory.
 */
using System;
using System.Collections.Generic;
using static System.Environment;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using LicenceApiClient;

internal class RedirectEntry
{
    public Purpose ConfigPurpose { get; set; }

    public string DirectoryPath { get; set; }


    public RedirectEntry()
    {
    }
}

/// <summary>
/// Zugriff auf die Konfiguration
/// </summary>
public static class RedirectConfig
{
    /// <summary>
    /// Stays null until the first GetDirectory call, then holds one entry for each of the three
    /// purposes below.
    /// </summary>
    private static List<RedirectEntry> _entries;

    private static void Initialize()
    {
        // The defaults are expanded at once, so the stored paths are absolute and end in a
        // backslash.
        _entries = new List<RedirectEntry> {

            new RedirectEntry()
            {
                ConfigPurpose = Purpose.CalsaTorConfiguration,
                DirectoryPath = ExpandEnvironmentVariables(@"%LocalAppData%\Macro\")
            },
            new RedirectEntry()
            {
                ConfigPurpose = Purpose.IPropertyBrowserConfiguration,
                DirectoryPath = ExpandEnvironmentVariables(@"%LocalAppData%\HJK\")
            },
            new RedirectEntry()
            {
                ConfigPurpose = Purpose.LicenceInformation,
                DirectoryPath = ExpandEnvironmentVariables(@"%LocalAppData%\Macro\")
            }
        };

        // Without the file, only the defaults apply.
        var cfgPath = ConfigLocationsFilePath;
        if (string.IsNullOrEmpty(cfgPath))
        {
            return;
        }

        string[] allLines = File.ReadAllLines(cfgPath);

        foreach (string line in allLines)
        {
            // The format is "Purpose # directory". A line with no '#' or with more than one is
            // ignored.
            string[] split = line.Split('#');
            if (split.Length != 2)
            {
                continue;
            }

            // Enum.TryParse also accepts numeric text, so "1 # C:\x" selects whichever Purpose has
            // that value; a number that no Purpose has is skipped.
            if (!Enum.TryParse(split[0].Trim(), out Purpose purpose))
            {
                continue;
            }

            if (!Enum.IsDefined(typeof(Purpose), purpose))
            {
                continue;
            }

            string configDirectory = split[1].Trim();
            // Expanding before the existence test lets override lines use environment variables
            // too.
            configDirectory = ExpandEnvironmentVariables(configDirectory);
            // A directory that does not exist leaves the default in place.
            if (!Directory.Exists(configDirectory))
            {
                continue;
            }

            // Every valid line overwrites its purpose's entry, so when two lines name the same
            // purpose the later one wins.
            var first = _entries.FirstOrDefault(c => c.ConfigPurpose == purpose);
            first.DirectoryPath = configDirectory;
        }

    }
    /// <summary>
    /// Lazily initialised on the first call; there is no locking, so concurrent first calls may
    /// each run Initialize.
    /// </summary>
    public static string GetDirectory(Purpose purpose)
    {
        if (_entries == null)
        {
            Initialize();
        }
        // Overrides come back trimmed and expanded, as the file had them, and need not end in a
        // backslash.
        var first = _entries.FirstOrDefault(c => c.ConfigPurpose == purpose);
        return first.DirectoryPath;
    }

    public static string ConfigLocationsFilePath
    {
        get
        {
            // The file is looked for in the folder of the assembly that contains RedirectConfig.
            // Location is turned into a local path through Uri.
            string configPath = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetAssembly(typeof(RedirectConfig)).Location).LocalPath), "ConfigLocations.txt");

            if (File.Exists(configPath))
            {
                return configPath;
            }

            // An empty string tells Initialize that there is no file.
            return string.Empty;
        }
    }

    /// <summary>
    /// Asks for each of the three purposes and discards the results. Its first call builds the
    /// table.
    /// </summary>
    public static void TEST()
    {
        RedirectConfig.GetDirectory(Purpose.CalsaTorConfiguration);
        RedirectConfig.GetDirectory(Purpose.IPropertyBrowserConfiguration);
        RedirectConfig.GetDirectory(Purpose.LicenceInformation);
    }


}
