namespace LicenceApiClient
{
    /// <summary>
    /// Where the licence server is: its address comes from the user settings (LicenceServerUrl).
    /// </summary>
    public static class CommServerAPIKey
    {
        public static string API_Url => Properties.Settings.Default.LicenceServerUrl;

        public const string APIKEY = "";

        public const string DEFAULT_NONCEGUID = "";
    }
}
