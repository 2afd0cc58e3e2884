// Stand-in for what Inventor gives an add-in (Autodesk Inventor interop): the add-in server interface, the
// site that hands over the application, dockable windows that host a child window, and the host's main
// window, which lists the active document's occurrences or drawing views; clicking one selects it, as the
// viewport would (Ctrl or Shift adds to the selection), and saves the open documents.
using System;
using System.Linq;
using System.Windows.Forms;

namespace Inventor
{
    public interface ApplicationAddInServer
    {
        void Activate(ApplicationAddInSite AddInSiteObject, bool FirstTime);
        void Deactivate();
        void ExecuteCommand(int CommandID);
        object Automation { get; }
    }

    public partial class ApplicationAddInSite
    {
        public ApplicationAddInSite(Application application) => Application = application;
        public Application Application { get; }
    }

    [Flags]
    public enum DockingStateEnum { kFloat = 1, kDockTop = 2, kDockBottom = 4, kDockLeft = 8, kDockRight = 16 }

    public partial class Application
    {
        public string LanguageCode { get; set; } = "de-DE";
        public UserInterfaceManager UserInterfaceManager { get; } = new UserInterfaceManager();
    }

    public partial class UserInterfaceManager
    {
        public DockableWindows DockableWindows { get; } = new DockableWindows();
    }

    public partial class DockableWindows : Items<DockableWindow>
    {
        public DockableWindow Add(string ClientId, string InternalName, string Title)
        {
            var window = new DockableWindow { Name = InternalName, Text = Title };
            List.Add(window);
            return window;
        }
    }

    /// <summary>A window of its own that hosts the child window handed to AddChild.</summary>
    public partial class DockableWindow : Form
    {
        public bool IsCustomized { get; set; }
        public DockingStateEnum DockingState { get; set; }
        public DockingStateEnum DisabledDockingStates { get; set; }

        public void AddChild(IntPtr hWnd)
        {
            var child = Control.FromHandle(hWnd);
            if (child is Form form)
                form.TopLevel = false;
            child.Dock = DockStyle.Fill;
            Controls.Add(child);
        }

        public void Move(int Left, int Top, int Width, int Height) => SetBounds(Left, Top, Width, Height);
        public void SetMinimumSize(int Width, int Height) => MinimumSize = new System.Drawing.Size(Width, Height);
    }

    /// <summary>The host's main window: the active document and what in it can be selected.</summary>
    public partial class MainWindow : Form
    {
        private readonly Application app;
        private readonly ListBox items = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };

        internal MainWindow(Application app)
        {
            this.app = app;
            Text = "Inventor";
            ClientSize = new System.Drawing.Size(320, 420);
            StartPosition = FormStartPosition.Manual;
            Location = new System.Drawing.Point(560, 40);
            var save = new Button { Text = "Alle speichern", Dock = DockStyle.Bottom };
            save.Click += (s, e) => { foreach (Document document in app.Documents) document.Save(); };
            Controls.Add(items);
            Controls.Add(save);
            items.Click += (s, e) =>
            {
                app.ActiveDocument.SelectSet.Clear();
                foreach (Item item in items.SelectedItems)
                    app.ActiveDocument.SelectSet.Select(item.Entity);
            };
            app.ApplicationEvents.OnActivateDocument += (_Document document, EventTimingEnum timing, NameValueMap context, out HandlingCodeEnum code) =>
            {
                code = HandlingCodeEnum.kEventNotHandled;
                Fill();
            };
            Fill();
        }

        private void Fill()
        {
            items.Items.Clear();
            var document = app.ActiveDocument;
            Text = "Inventor - " + document?.DisplayName;
            if (document is AssemblyDocument assembly)
                items.Items.AddRange(assembly.ComponentDefinition.Occurrences.List.Select(o => (object)new Item(o.Name, o)).ToArray());
            else if (document is DrawingDocument drawing && drawing.ActiveSheet != null)
                items.Items.AddRange(drawing.ActiveSheet.DrawingViews.List.Select(v => (object)new Item(v.Name, v)).ToArray());
        }

        private sealed class Item
        {
            public Item(string name, object entity) { Name = name; Entity = entity; }
            public string Name { get; }
            public object Entity { get; }
            public override string ToString() => Name;
        }
    }
}
