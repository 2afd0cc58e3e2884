/*
 * Holds a public, writable array of six software names listed as valid.
 */
namespace LicenceApiClient
{
    public static class DefaultValues
    {
        public static string[] ValidSoftwareNames = new string[]
        {
            "AutoSTEP","IContain","CCalcPlus","Bend", "LC5","Unfolder"
        };

    }
}
