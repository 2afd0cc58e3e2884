/*
 * Holds a fixed table, built from LocationEntry objects, that pairs each of three Purpose values
 * with a folder path whose environment variables are left unexpanded.
 */
using System.Collections.Generic;

namespace LicenceApiClient
{
    public static class ConfigLocations
    {
        private static List<LocationEntry> _entries = new List<LocationEntry> {

                new LocationEntry()
                {
                    TargetPurpose = Purpose.CalsaTorConfiguration,
                    FolderPath = @"%LocalAppData%\Macro\"
                },
                new LocationEntry()
                {
                    TargetPurpose = Purpose.IPropertyBrowserConfiguration,
                    FolderPath = @"%LocalAppData%\HJK\"
                },
                new LocationEntry()
                {
                    TargetPurpose = Purpose.LicenceInformation,
                    FolderPath = @"%LocalAppData%\Macro\"
                }
            };
        public static void Initialize()
        {
        }

        public static string GetDirectory(Purpose purpose)
        {
            return "";
        }
    }
}

/// <summary>
/// One row of that table: a Purpose and its folder path exactly as written, with placeholders such
/// as %LocalAppData% not yet expanded.
/// </summary>
internal class LocationEntry
{
    public LicenceApiClient.Purpose TargetPurpose { get; set; }

    public string FolderPath { get; set; }

    public LocationEntry()
    {
    }
}
