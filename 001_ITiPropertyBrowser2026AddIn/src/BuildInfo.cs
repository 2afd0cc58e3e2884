namespace ITiPropertyBrowser2026_AddIn;

/// <summary>
/// Zentrale Versionsinfo des AddIns.
/// </summary>
internal static class BuildInfo
{
    /// <summary>
    /// Date-based string shown in the window; VersionNumerisch holds the same value in dotted
    /// numeric form and should be kept in step.
    /// </summary>
    public const string Version = "2026-10-15-01";
    public const string VersionNumerisch = "2026.10.15.1";
    public const string PlattformVersion = "3.0.9";
}
