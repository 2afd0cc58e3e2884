// Does the host's part for the add-in, with the Inventor stand-in: opens the document files named on the
// command line (the first one active; *.adsklib files as the active asset library), activates the add-in,
// runs the host's main window and deactivates the add-in when that window is closed.
using System;
using System.Linq;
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
            var documents = args.Where(a => !a.EndsWith(".adsklib")).ToArray();
            // An asset library named on the command line becomes the active material and appearance library.
            foreach (var library in args.Where(a => a.EndsWith(".adsklib")))
                app.ActiveMaterialLibrary = app.ActiveAppearanceLibrary = app.AssetLibraries.Open(library);
            for (int i = documents.Length - 1; i >= 0; i--)
                app.Documents.Open(documents[i], i == 0);

            var addIn = new StandardAddInServer();
            addIn.Activate(new Inventor.ApplicationAddInSite(app), true);
            Application.Run((Form)Control.FromHandle((IntPtr)app.MainFrameHWND));
            addIn.Deactivate();
        }
    }
}
