// Stand-in for Inventor.Application and its host settings (Autodesk Inventor interop): an in-memory CAD host
// with the members this project calls. Documents come from the plain text files described in DocumentFile.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Inventor
{
    /// <summary>Base of the stand-in's collections: 1-based like the host's, enumerable.</summary>
    public partial class Items<T> : IEnumerable
    {
        internal readonly List<T> List = new List<T>();
        public int Count => List.Count;
        public T this[int Index] => List[Index - 1];
        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    public partial class Application
    {
        private System.Windows.Forms.Form mainWindow;

        public Application()
        {
            Documents = new Documents(this);
            AssetLibraries = new AssetLibraries(this);
        }

        public Documents Documents { get; }
        /// <summary>The document last opened visibly.</summary>
        public Document ActiveDocument { get; internal set; }
        public AssetLibraries AssetLibraries { get; }
        public DesignProjectManager DesignProjectManager { get; } = new DesignProjectManager();
        public TransientObjects TransientObjects { get; } = new TransientObjects();
        public GeneralOptions GeneralOptions { get; } = new GeneralOptions();
        public FileLocations FileLocations { get; } = new FileLocations();
        public UnitsOfMeasure UnitsOfMeasure { get; } = new UnitsOfMeasure();
        /// <summary>Handle of the host's main window (MainWindow, created on first use).</summary>
        public int MainFrameHWND => (int)(mainWindow ?? (mainWindow = new MainWindow(this))).Handle;
    }

    public partial class Documents : Items<Document>
    {
        private readonly Application app;
        internal Documents(Application app) => this.app = app;

        /// <summary>Opens a document file (see DocumentFile.cs); an open document is returned as it is.</summary>
        public Document Open(string FullDocumentName, bool OpenVisible = true)
        {
            string file = System.IO.Path.GetFullPath(FullDocumentName);
            Document doc = List.FirstOrDefault(d => d.FullFileName == file);
            if (doc == null)
            {
                var lines = DocumentFile.Read(file);
                string type = lines.FirstOrDefault(l => l[0] == "Type")?[1];
                string subType = lines.FirstOrDefault(l => l[0] == "SubType")?[1] ?? "";
                doc = type switch
                {
                    "Part" => new PartDocument(app, file, subType),
                    "Assembly" => new AssemblyDocument(app, file, subType),
                    "Drawing" => new DrawingDocument(app, file, subType),
                    "Presentation" => new PresentationDocument(app, file, subType),
                    _ => throw new ArgumentException("Not a document file: " + file)
                };
                List.Add(doc);
                foreach (var line in lines)
                    doc.Load(line[0], line.Skip(1).ToArray());
            }
            if (OpenVisible && app.ActiveDocument != doc)
            {
                app.ActiveDocument = doc;
                app.ApplicationEvents.RaiseActivateDocument(doc);
            }
            return doc;
        }
    }

    public partial class TransientObjects
    {
        public Color CreateColor(byte Red, byte Green, byte Blue, double Opacity = 1) => new Color { Red = Red, Green = Green, Blue = Blue, Opacity = Opacity };
    }

    public partial class Color
    {
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        public double Opacity { get; set; }
        internal Color Copy() => (Color)MemberwiseClone();
    }

    public partial class GeneralOptions
    {
        public string UserName { get; set; } = Environment.UserName;
    }

    /// <summary>The active project's file and workspace, set by whoever plays the host.</summary>
    public partial class FileLocations
    {
        public string FileLocationsFile { get; set; } = "";
        public string Workspace { get; set; } = "";
    }

    public partial class DesignProjectManager
    {
        public DesignProject ActiveDesignProject { get; } = new DesignProject();
    }

    /// <summary>The active project's asset libraries, filled by whoever plays the host.</summary>
    public partial class DesignProject
    {
        public List<ProjectAssetLibrary> AppearanceLibraries { get; } = new List<ProjectAssetLibrary>();
        public List<ProjectAssetLibrary> MaterialLibraries { get; } = new List<ProjectAssetLibrary>();
    }

    public partial class ProjectAssetLibrary
    {
        public string LibraryFilename { get; set; }
    }

    /// <summary>Values are in the host's internal units: length cm, angle rad.</summary>
    public partial class UnitsOfMeasure
    {
        public int LengthDisplayPrecision { get; set; } = 3;

        public string GetPreciseStringFromValue(double Value, string UnitsSpecifier)
        {
            double factor = UnitsSpecifier == "mm" ? 10 : UnitsSpecifier == "grd" ? 180 / Math.PI : 1;
            return (Value * factor).ToString(CultureInfo.CurrentCulture) + " " + UnitsSpecifier;
        }
    }

    public partial class ObjectCollection : Items<object>
    {
        public void Add(object Item) => List.Add(Item);
    }
}
