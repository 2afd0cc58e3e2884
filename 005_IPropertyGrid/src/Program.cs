using System;
using System.Windows.Forms;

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
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        // Blocks on the message loop until the form is closed.
        Application.Run(new Form1());
    }
}
