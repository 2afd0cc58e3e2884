// Does the host's part for the add-in, with the Inventor stand-in: opens the document files named on the
// command line (the first one active), activates the add-in, runs the host's main window and deactivates
// the add-in when that window is closed.
using System;
using System.Windows.Forms;
using ITiPropertyBrowser2026_AddIn;

namespace AddInHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var app = new Inventor.Application();
            for (int i = args.Length - 1; i >= 0; i--)
                app.Documents.Open(args[i], i == 0);

            var addIn = new StandardAddInServer();
            addIn.Activate(new Inventor.ApplicationAddInSite(app), true);
            Application.Run((Form)Control.FromHandle((IntPtr)app.MainFrameHWND));
            addIn.Deactivate();
        }
    }
}
