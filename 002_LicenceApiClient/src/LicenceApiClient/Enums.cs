namespace LicenceApiClient
{
    /// <summary>
    /// What a configuration folder is for (see RedirectConfig).
    /// </summary>
    public enum Purpose
    {
        CalsaTorConfiguration,
        IPropertyBrowserConfiguration,
        LicenceInformation,
    }

    public enum LicenceAction
    {
        CheckOut,
        CheckIn,
    }

    public enum LicenceStateEnum
    {
        Aktiv,
    }

    public enum LicenceUsageEnum
    {
        Kommerziell,
    }
}
