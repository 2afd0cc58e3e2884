// Stand-in for the parts of Inventor the grid reads and writes (Autodesk Inventor interop): the edit context
// and libraries of the application, transactions, occurrences and their files, component definitions of
// virtual, weld and weldment components, model-state table rows, referenced documents, drawing view types
// and the host commands (which the stand-in does not run). Plain holders that return what was put in.
using System.Collections.Generic;
using System.Linq;

namespace Inventor
{
    public enum DrawingViewTypeEnum { kStandardDrawingViewType, kProjectedDrawingViewType }
    public enum SelectionPriorityEnum { kComponentSelectionPriority, kPartSelectionPriority, kPartPriority }
    public enum MultiUserModeEnum { kSingleUserMode, kSharedContentMode, kVaultMode }

    public partial class Application
    {
        private AssetLibrary activeMaterialLibrary, activeAppearanceLibrary;

        /// <summary>The document being edited: the occurrence's document while one is edited in place.</summary>
        public Document ActiveEditDocument => (ActiveDocument as AssemblyDocument)?.ComponentDefinition.ActiveOccurrence?.Document ?? ActiveDocument;
        public object ActiveEditObject => ActiveEditDocument;
        public DocumentTypeEnum ActiveDocumentType => ActiveDocument.DocumentType;
        public bool _LibraryDocumentModifiable { get; set; }
        public AssetLibrary ActiveMaterialLibrary { get => activeMaterialLibrary ?? AssetLibraries[1]; set => activeMaterialLibrary = value; }
        public AssetLibrary ActiveAppearanceLibrary { get => activeAppearanceLibrary ?? AssetLibraries[1]; set => activeAppearanceLibrary = value; }
        public TransactionManager TransactionManager { get; } = new TransactionManager();
        public View ActiveView { get; } = new View();
        public int Left { get; set; }
        public int Top { get; set; }
    }

    public partial class View
    {
        public int Left { get; set; }
        public int Top { get; set; }
    }

    public partial class TransactionManager
    {
        /// <summary>
        /// The document argument is ignored here, while Inventor ties the transaction to that
        /// document's undo.
        /// </summary>
        public Transaction StartTransaction(_Document Document, string DisplayName) => new Transaction { DisplayName = DisplayName };
    }

    /// <summary>Groups changes for one undo in the host; the stand-in keeps no undo history.</summary>
    public partial class Transaction
    {
        public string DisplayName { get; internal set; }
        public void End() { }
        public void Abort() { }
    }

    public partial class CommandManager
    {
        public ControlDefinitions ControlDefinitions { get; } = new ControlDefinitions();
    }

    public partial class ControlDefinitions
    {
        /// <summary>
        /// In this stub any name gives a new definition carrying that name, unlike Inventor, which
        /// throws for a name that no command has.
        /// </summary>
        public ControlDefinition this[string Index] => new ControlDefinition { InternalName = Index };
    }

    /// <summary>A host command; the stand-in has no commands to run.</summary>
    public partial class ControlDefinition
    {
        public string InternalName { get; internal set; }
        public void Execute2(bool Synchronous) { }
    }

    public partial class DesignProject
    {
        public MultiUserModeEnum ProjectType { get; set; }
        public string FullFileName { get; set; } = "";
        public Items<ProjectPath> LibraryPaths { get; } = new Items<ProjectPath>();
    }

    public partial class ProjectPath
    {
        public string Path { get; set; }
    }

    public abstract partial class Document
    {
        public SelectionPriorityEnum SelectionPriority { get; set; }
        /// <summary>The active model state's name, empty without model states.</summary>
        public string ModelStateName => Definition?.ModelStates.ActiveModelState?.Name ?? "";

        /// <summary>The documents of the occurrences or drawing views, each once.</summary>
        public Items<Document> ReferencedDocuments
        {
            get
            {
                var result = new Items<Document>();
                IEnumerable<Document> documents = this is AssemblyDocument a ? a.ComponentDefinition.Occurrences.List.Select(o => o.Document)
                    : this is DrawingDocument d ? d.Sheets.List.SelectMany(s => s.DrawingViews.List).Select(v => (Document)v.ReferencedDocumentDescriptor.ReferencedDocument)
                    : Enumerable.Empty<Document>();
                result.List.AddRange(documents.Distinct());
                return result;
            }
        }
    }

    public partial class PresentationDocument
    {
        public ApplicationHolder ActiveScene => new ApplicationHolder(Parent);
    }

    public partial class DrawingDocument
    {
        public ApplicationHolder TitleBlockDefinitions => new ApplicationHolder(Parent);
    }

    /// <summary>An object the host hands out that only tells its application.</summary>
    public partial class ApplicationHolder
    {
        internal ApplicationHolder(Application application) => Application = application;
        public Application Application { get; }
    }

    public partial class ComponentDefinition
    {
        public Application Application => ((Document)Document).Parent;
    }

    public partial class PartComponentDefinition
    {
        public bool IsContentMember { get; set; }
    }

    public partial class AssemblyComponentDefinition
    {
        /// <summary>The occurrence edited in place, null while the assembly itself is edited.</summary>
        public ComponentOccurrence ActiveOccurrence { get; set; }
    }

    public partial class VirtualComponentDefinition : ComponentDefinition
    {
        internal VirtualComponentDefinition(Document document) : base(document) { }
        public Asset ActiveMaterial { get; set; }
        public PropertySets PropertySets { get; } = new PropertySets();
    }

    public partial class WeldsComponentDefinition : ComponentDefinition
    {
        internal WeldsComponentDefinition(Document document) : base(document) { }
    }

    public partial class WeldmentComponentDefinition : AssemblyComponentDefinition
    {
        internal WeldmentComponentDefinition(AssemblyDocument document) : base(document) { }
        public Asset WeldBeadMaterial { get; set; }
        public Asset WeldBeadAppearance { get; set; }
    }

    public partial class ComponentOccurrences : Items<ComponentOccurrence>
    {
        public ComponentOccurrence get_ItemByName(string Name) => List.First(o => o.Name == Name);
    }

    public partial class ComponentOccurrence
    {
        public AssemblyComponentDefinition Parent => owner.ComponentDefinition;
        /// <summary>Null: the stand-in's occurrences sit at the top of their assembly.</summary>
        public ComponentOccurrence ParentOccurrence => null;
        public Items<ComponentOccurrence> SubOccurrences => (Definition as AssemblyComponentDefinition)?.Occurrences ?? new Items<ComponentOccurrence>();
        public FileDescriptor ReferencedFileDescriptor => new FileDescriptor(Document);
        public DocumentTypeEnum DefinitionDocumentType => Document.DocumentType;
        public MassProperties MassProperties => Definition.MassProperties;
        public AppearanceSourceTypeEnum AppearanceSourceType => appearance != null ? AppearanceSourceTypeEnum.kOverrideAppearance : AppearanceSourceTypeEnum.kPartAppearance;

        /// <summary>
        /// In this stub, any object other than an occurrence throws on the cast, while Inventor
        /// also makes proxies for faces, edges and other objects of the definition; the occurrence
        /// the call is made on is not kept in the proxy.
        /// </summary>
        public void CreateGeometryProxy(object Object, out object Result) => Result = new ComponentOccurrenceProxy { NativeObject = (ComponentOccurrence)Object };
    }

    public partial class ComponentOccurrenceProxy
    {
        public ComponentOccurrence NativeObject { get; internal set; }
    }

    public partial class FileDescriptor
    {
        internal FileDescriptor(Document document) => DocumentFound = document != null;
        public bool DocumentFound { get; }
    }

    public partial class DrawingView
    {
        public DrawingViewTypeEnum ViewType { get; set; }
        public FileDescriptor ReferencedFile => new FileDescriptor(ReferencedDocumentDescriptor.ReferencedDocument as Document);
    }

    public partial class ModelStateTable
    {
        internal ModelStates States;
        /// <summary>A row per model state: its name, then its value in each of the file's columns.</summary>
        public Items<ModelStateTableRow> TableRows
        {
            get
            {
                var rows = new Items<ModelStateTableRow>();
                for (int i = 0; i < States.Count; i++)
                    rows.List.Add(new ModelStateTableRow(new[] { States.List[i].Name }.Concat(TableColumns.List.Skip(1).Select(c => c.Values.ElementAtOrDefault(i)))));
                return rows;
            }
        }
    }

    public partial class ModelStateTableColumn
    {
        internal string[] Values = new string[0];
        public string Heading => DisplayHeading;
    }

    public partial class ModelStateTableRow
    {
        private readonly List<ModelStateTableCell> cells;
        internal ModelStateTableRow(IEnumerable<string> values) => cells = values.Select(v => new ModelStateTableCell { Value = v }).ToList();
        public ModelStateTableCell this[int Index] => cells[Index - 1];
    }

    public partial class ModelStateTableCell
    {
        public string Value { get; internal set; }
        public bool IsValid => Value != null;
    }

    public partial class UnitsOfMeasure
    {
        /// <summary>
        /// The value is printed as given, in the current culture, with the specifier added: 2.5
        /// with "mm" gives "2.5 mm" here, while Inventor first converts from its internal
        /// centimetres and gives "25 mm".
        /// </summary>
        public string GetStringFromValue(double Value, string UnitsSpecifier) => Value.ToString(System.Globalization.CultureInfo.CurrentCulture) + " " + UnitsSpecifier;
    }

    public partial class PropertySets
    {
        public object Parent { get; internal set; }
    }

    public partial class PropertySet
    {
        public PropertySets Parent => sets;
    }

    public partial class Property
    {
        public PropertySet Parent => sets.List.First(s => s.List.Contains(this));
    }
}
