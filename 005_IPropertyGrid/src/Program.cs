namespace IPropertyGrid;

/// <summary>
/// Standalone test host for the grid, separate from running inside Inventor.
/// </summary>
internal static class Program
{
    /// <summary>
    ///  The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
        // To customize application configuration such as set high DPI settings or default font,
        // see https://aka.ms/applicationconfiguration.
        ApplicationConfiguration.Initialize();
        // Blocks on the message loop until the form is closed.
        Application.Run(new Form1());
    }
}
