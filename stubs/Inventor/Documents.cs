// Stand-in for Inventor's documents and what they hold (Autodesk Inventor interop): part, assembly, drawing and
// presentation documents with their component definitions, occurrences, sheets and views, model states,
// parameters, features, attributes and mass properties; loaded from and saved to a DocumentFile.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Inventor
{
    public enum DocumentTypeEnum { kPartDocumentObject, kAssemblyDocumentObject, kDrawingDocumentObject, kPresentationDocumentObject }
    public enum AppearanceSourceTypeEnum { kMaterialAppearance, kOverrideAppearance, kPartAppearance, kAssemblyOccurrenceAppearance }
    public enum ValueTypeEnum { kIntegerType }

    public abstract partial class Document
    {
        internal ComponentDefinition Definition;

        internal Document(Application app, string file, string subType)
        {
            Parent = app;
            FullFileName = file;
            SubType = subType;
            IsModifiable = !new FileInfo(file).IsReadOnly;
            Assets = new Assets(app);
            PropertySets.Parent = this;
        }

        public Application Parent { get; }
        public abstract DocumentTypeEnum DocumentType { get; }
        public string SubType { get; }
        public string FullFileName { get; }
        /// <summary>The file name, followed by "&lt;state&gt;" while a model state other than the first is active.</summary>
        public string FullDocumentName => Definition?.ModelStates is ModelStates ms && ms.Count > 1 && ms.ActiveModelState != ms[1] ? FullFileName + "<" + ms.ActiveModelState.Name + ">" : FullFileName;
        public string DisplayName => Path.GetFileName(FullFileName);
        /// <summary>False when the file is read-only.</summary>
        public bool IsModifiable { get; }
        public PropertySets PropertySets { get; } = new PropertySets();
        public UnitsOfMeasure UnitsOfMeasure { get; } = new UnitsOfMeasure();
        public Assets Assets { get; }
        public AssetsEnumerator AppearanceAssets => Assets.OfType(AssetTypeEnum.kAssetTypeAppearance);
        public AssetsEnumerator MaterialAssets => Assets.OfType(AssetTypeEnum.kAssetTypeMaterial);
        public BrowserPanes BrowserPanes { get; } = new BrowserPanes();

        /// <summary>Writes the document back to its file.</summary>
        public void Save()
        {
            Parent.ApplicationEvents.RaiseSaveDocument(this, EventTimingEnum.kBefore);
            var lines = new List<string> { "Type=" + GetType().Name.Replace("Document", ""), "SubType=" + SubType };
            PropertySets.Write(lines);
            Assets.Write(lines);
            Definition?.Write(lines);
            Write(lines);
            DocumentFile.Write(FullFileName, lines);
            Parent.ApplicationEvents.RaiseSaveDocument(this, EventTimingEnum.kAfter);
        }

        internal virtual void Load(string key, string[] f)
        {
            if (key == "Property")
                PropertySets[f[0]].Load(f[1], f[2], f[3]);
            Assets.Load(key, f);
            Definition?.Load(key, f);
        }

        internal virtual void Write(List<string> lines) { }

        internal Document Reference(string file) => Parent.Documents.Open(Path.Combine(Path.GetDirectoryName(FullFileName), file), false);

        /// <summary>Only assets held by the document can be put to use in it.</summary>
        internal Asset Own(Asset asset) => Assets.List.Contains(asset) ? asset : throw new ArgumentException("The asset is not in " + DisplayName);

        /// <summary>The physical iProperties read the document's mass properties.</summary>
        internal void LinkPhysicalProperties()
        {
            PropertySet tracking = PropertySets["Design Tracking Properties"];
            MassProperties mass = Definition.MassProperties;
            tracking["Mass"].Source = () => mass.Mass;
            tracking["SurfaceArea"].Source = () => mass.Area;
            tracking["Volume"].Source = () => mass.Volume;
        }
    }

    public partial class PartDocument : Document
    {
        internal const string SheetMetalSubType = "{9C464203-9BAE-11D3-8BAD-0060B0CE6BB4}";
        private Asset material, appearance;

        internal PartDocument(Application app, string file, string subType) : base(app, file, subType)
        {
            Definition = subType == SheetMetalSubType ? new SheetMetalComponentDefinition(this) : new PartComponentDefinition(this);
            BrowserPanes.List.Add(new BrowserPane("PmDefault"));
            LinkPhysicalProperties();
            PropertySets["Design Tracking Properties"]["Material"].Source = () => material?.DisplayName ?? "";
            PropertySets["Design Tracking Properties"]["Appearance"].Source = () => ActiveAppearance?.DisplayName ?? "";
        }

        public override DocumentTypeEnum DocumentType => DocumentTypeEnum.kPartDocumentObject;
        public PartComponentDefinition ComponentDefinition => (PartComponentDefinition)Definition;
        public Asset ActiveMaterial { get => material; set => material = Own(value); }
        /// <summary>The material's appearance, unless an appearance was set on the document.</summary>
        public Asset ActiveAppearance
        {
            get => AppearanceSourceType == AppearanceSourceTypeEnum.kMaterialAppearance ? (material as MaterialAsset)?.AppearanceAsset : appearance;
            set { appearance = Own(value); AppearanceSourceType = AppearanceSourceTypeEnum.kOverrideAppearance; }
        }
        public AppearanceSourceTypeEnum AppearanceSourceType { get; set; }

        internal override void Load(string key, string[] f)
        {
            base.Load(key, f);
            if (key == "ActiveMaterial")
                ActiveMaterial = MaterialAssets[f[0]];
            else if (key == "ActiveAppearance")
                ActiveAppearance = AppearanceAssets[f[0]];
        }

        internal override void Write(List<string> lines)
        {
            if (material != null)
                lines.Add("ActiveMaterial=" + material.DisplayName);
            if (AppearanceSourceType == AppearanceSourceTypeEnum.kOverrideAppearance && appearance != null)
                lines.Add("ActiveAppearance=" + appearance.DisplayName);
        }
    }

    public partial class AssemblyDocument : Document
    {
        internal AssemblyDocument(Application app, string file, string subType) : base(app, file, subType)
        {
            Definition = new AssemblyComponentDefinition(this);
            BrowserPanes.List.Add(new BrowserPane("AmBrowserArrangement"));
            LinkPhysicalProperties();
        }

        public override DocumentTypeEnum DocumentType => DocumentTypeEnum.kAssemblyDocumentObject;
        public AssemblyComponentDefinition ComponentDefinition => (AssemblyComponentDefinition)Definition;

        internal override void Load(string key, string[] f)
        {
            base.Load(key, f);
            if (key == "Occurrence")
                ComponentDefinition.Occurrences.List.Add(new ComponentOccurrence(this, f[0], Reference(f[1]), f.Length > 2 && f[2] == "Suppressed"));
        }

        internal override void Write(List<string> lines)
        {
            foreach (ComponentOccurrence occ in ComponentDefinition.Occurrences)
                lines.Add("Occurrence=" + occ.Name + "|" + occ.Document.FullFileName + (occ.Suppressed ? "|Suppressed" : ""));
        }
    }

    public partial class DrawingDocument : Document
    {
        private Sheet activeSheet;

        internal DrawingDocument(Application app, string file, string subType) : base(app, file, subType) { }

        public override DocumentTypeEnum DocumentType => DocumentTypeEnum.kDrawingDocumentObject;
        public Items<Sheet> Sheets { get; } = new Items<Sheet>();
        /// <summary>The first sheet unless another was made active.</summary>
        public Sheet ActiveSheet => activeSheet ?? Sheets.List.FirstOrDefault();

        internal override void Load(string key, string[] f)
        {
            base.Load(key, f);
            if (key == "Sheet")
                Sheets.List.Add(new Sheet(f[0]) { Parent = this });
            else if (key == "TitleBlock" || key == "Symbol" || key == "Prompt")
                Sheets.List.Last().LoadPrompt(key, f);
            else if (key == "View")
                Sheets.List.Last().DrawingViews.List.Add(new DrawingView(f[0], Reference(f[1]), f.Length > 2 ? f[2] : ""));
            else if (key == "ActiveSheet")
                activeSheet = Sheets.List.First(s => s.Name == f[0]);
        }

        internal override void Write(List<string> lines)
        {
            foreach (Sheet sheet in Sheets)
            {
                lines.Add("Sheet=" + sheet.Name);
                foreach (DrawingView view in sheet.DrawingViews)
                    lines.Add("View=" + view.Name + "|" + ((Document)view.ReferencedDocumentDescriptor.ReferencedDocument).FullFileName + "|" + view.ActiveModelState);
                sheet.WritePrompts(lines);
            }
            if (activeSheet != null)
                lines.Add("ActiveSheet=" + activeSheet.Name);
        }
    }

    public partial class PresentationDocument : Document
    {
        internal PresentationDocument(Application app, string file, string subType) : base(app, file, subType) { }
        public override DocumentTypeEnum DocumentType => DocumentTypeEnum.kPresentationDocumentObject;
    }

    public partial class ComponentDefinition
    {
        internal ComponentDefinition(Document document) => Document = document;

        /// <summary>The document the definition belongs to.</summary>
        public object Document { get; }
        public MassProperties MassProperties { get; } = new MassProperties();
        public AttributeSets AttributeSets { get; } = new AttributeSets();
        public ModelStates ModelStates { get; } = new ModelStates();
        public Parameters Parameters { get; } = new Parameters();
        public Items<PartFeature> Features { get; } = new Items<PartFeature>();

        internal virtual void Load(string key, string[] f)
        {
            var inv = CultureInfo.InvariantCulture;
            switch (key)
            {
                case "MassProperties":
                    MassProperties.Mass = double.Parse(f[0], inv);
                    MassProperties.Area = double.Parse(f[1], inv);
                    MassProperties.Volume = double.Parse(f[2], inv);
                    MassProperties.MassOverridden = f.Length > 3 && f[3] == "Overridden";
                    break;
                case "ModelState":
                    ModelStates.List.Add(new ModelState(f[0]));
                    ModelStates.ActiveModelState = ModelStates.ActiveModelState ?? ModelStates[1];
                    break;
                case "ActiveModelState":
                    ModelStates.ActiveModelState = ModelStates.List.First(m => m.Name == f[0]);
                    break;
                case "ModelStateColumn":
                    ModelStates.Table.TableColumns.List.Add(new ModelStateTableColumn(f[0]) { Values = f.Skip(1).ToArray() });
                    break;
                case "Parameter":
                    Parameters.List.Add(new Parameter(f[0], f[1], double.Parse(f[2], inv), f[3]));
                    break;
                case "Feature":
                    Features.List.Add(new PartFeature(f[0]));
                    break;
            }
        }

        internal virtual void Write(List<string> lines)
        {
            var inv = CultureInfo.InvariantCulture;
            lines.Add(string.Format(inv, "MassProperties={0}|{1}|{2}", MassProperties.Mass, MassProperties.Area, MassProperties.Volume) + (MassProperties.MassOverridden ? "|Overridden" : ""));
            lines.AddRange(ModelStates.List.Select(m => "ModelState=" + m.Name));
            if (ModelStates.ActiveModelState != null)
                lines.Add("ActiveModelState=" + ModelStates.ActiveModelState.Name);
            lines.AddRange(ModelStates.Table.TableColumns.List.Skip(1).Select(c => string.Join("|", new[] { "ModelStateColumn=" + c.DisplayHeading }.Concat(c.Values))));
            lines.AddRange(Parameters.List.Select(p => string.Format(inv, "Parameter={0}|{1}|{2}|{3}", p.Name, p.Units, p.Value, p.Expression)));
            lines.AddRange(Features.List.Select(p => "Feature=" + p.Name));
        }
    }

    public partial class PartComponentDefinition : ComponentDefinition
    {
        internal PartComponentDefinition(PartDocument document) : base(document) { }
        public Asset Material => ((PartDocument)Document).ActiveMaterial;
    }

    public partial class SheetMetalComponentDefinition : PartComponentDefinition
    {
        internal SheetMetalComponentDefinition(PartDocument document) : base(document) { }
        public FlatPattern FlatPattern { get; private set; }
        public bool HasFlatPattern => FlatPattern != null;
        /// <summary>
        /// Unfold only creates the flat pattern, and only once; Inventor also opens the flat
        /// pattern for editing.
        /// </summary>
        public void Unfold() => FlatPattern = FlatPattern ?? new FlatPattern();

        internal override void Load(string key, string[] f)
        {
            base.Load(key, f);
            if (key == "FlatPattern")
                Unfold();
        }

        internal override void Write(List<string> lines)
        {
            base.Write(lines);
            if (HasFlatPattern)
                lines.Add("FlatPattern=true");
        }
    }

    /// <summary>The stand-in has no edit environments: leaving the flat pattern changes nothing.</summary>
    public partial class FlatPattern
    {
        public void ExitEdit() { }
    }

    public partial class AssemblyComponentDefinition : ComponentDefinition
    {
        internal AssemblyComponentDefinition(AssemblyDocument document) : base(document) { }
        public ComponentOccurrences Occurrences { get; } = new ComponentOccurrences();
    }

    public partial class ComponentOccurrence
    {
        private readonly AssemblyDocument owner;
        private Asset appearance;
        internal readonly Document Document;

        internal ComponentOccurrence(AssemblyDocument owner, string name, Document document, bool suppressed)
        {
            this.owner = owner;
            Name = name;
            Document = document;
            Suppressed = suppressed;
        }

        public string Name { get; }
        public bool Suppressed { get; }
        public ComponentDefinition Definition => Document.Definition;
        public Application Application => owner.Parent;
        public bool OccurrencePropertySetsEnabled { get; set; }
        public PropertySets OccurrencePropertySets { get; } = new PropertySets();
        /// <summary>Only an appearance held by the assembly can be set.</summary>
        public Asset Appearance { get => appearance; set => appearance = owner.Own(value); }
    }

    public partial class Sheet
    {
        internal Sheet(string name) => Name = name;
        public string Name { get; }
        public Items<DrawingView> DrawingViews { get; } = new Items<DrawingView>();
        public AttributeSets AttributeSets { get; } = new AttributeSets();
    }

    public partial class DrawingView
    {
        internal DrawingView(string name, Document model, string modelState)
        {
            Name = name;
            ReferencedDocumentDescriptor = new DocumentDescriptor(model);
            ActiveModelState = modelState;
        }

        public string Name { get; }
        public DocumentDescriptor ReferencedDocumentDescriptor { get; }
        public string ActiveModelState { get; }
    }

    public partial class DocumentDescriptor
    {
        internal DocumentDescriptor(Document document) => ReferencedDocument = document;
        /// <summary>Late-bound, as callers use it both cast and directly.</summary>
        public dynamic ReferencedDocument { get; }
        public DocumentTypeEnum ReferencedDocumentType => ((Document)ReferencedDocument).DocumentType;
    }

    public partial class ModelStates : Items<ModelState>
    {
        internal readonly ModelStateTable Table = new ModelStateTable();
        internal ModelStates() => Table.States = this;
        public ModelState ActiveModelState { get; internal set; }
        /// <summary>Only a document with more than one model state has a table.</summary>
        public ModelStateTable ModelStateTable => Count > 1 ? Table : null;
    }

    public partial class ModelState
    {
        internal ModelState(string name) => Name = name;
        public string Name { get; }
    }

    public partial class ModelStateTable
    {
        /// <summary>The first column names the states, as the first cell of each row; the file's columns follow it.</summary>
        public Items<ModelStateTableColumn> TableColumns { get; } = new Items<ModelStateTableColumn> { List = { new ModelStateTableColumn("Member") } };
    }

    public partial class ModelStateTableColumn
    {
        internal ModelStateTableColumn(string heading) => DisplayHeading = heading;
        public string DisplayHeading { get; }
    }

    public partial class Parameters : Items<Parameter>
    {
        public Parameter this[string Name] => List.First(p => p.Name == Name);
    }

    /// <summary>Value is in the host's internal units (cm, rad).</summary>
    public partial class Parameter
    {
        internal Parameter(string name, string units, double value, string expression)
        {
            Name = name;
            Units = units;
            Value = value;
            Expression = expression;
        }

        public string Name { get; }
        public string Units { get; }
        /// <summary>
        /// Value and Expression can only be read in this stub, while Inventor lets a parameter's
        /// value and expression be set.
        /// </summary>
        public double Value { get; }
        public string Expression { get; }
    }

    public partial class PartFeature
    {
        internal PartFeature(string name) => Name = name;
        public string Name { get; }
    }

    /// <summary>Holds the values it was given (from the document file or set by the caller).</summary>
    public partial class MassProperties
    {
        private double mass;
        /// <summary>Setting the mass overrides the computed one.</summary>
        public double Mass { get => mass; set { mass = value; MassOverridden = true; } }
        public bool MassOverridden { get; set; }
        public double Area { get; set; }
        public double Volume { get; set; }
        /// <summary>
        /// The flag is only held; this stub computes nothing, so the flag changes no value.
        /// </summary>
        public bool CacheResultsOnCompute { get; set; } = true;
    }

    public partial class AttributeSets : Items<AttributeSet>
    {
        public bool get_NameIsUsed(string Name) => List.Any(s => s.Name == Name);
        public AttributeSet get_Item(string Index) => List.First(s => s.Name == Index);

        /// <summary>
        /// This stub adds a set again under a name already in use, where Inventor refuses it;
        /// CopyWithOwner is ignored.
        /// </summary>
        public AttributeSet Add(string AttributeSetName, bool CopyWithOwner = false)
        {
            var set = new AttributeSet(AttributeSetName);
            List.Add(set);
            return set;
        }
    }

    public partial class AttributeSet : Items<Attribute>
    {
        internal AttributeSet(string name) => Name = name;
        public string Name { get; }
        public bool get_NameIsUsed(string Name) => List.Any(a => a.Name == Name);
        public Attribute get_Item(string Index) => List.First(a => a.Name == Index);

        /// <summary>
        /// The value type is ignored and the value is kept as given; a name already in the set is
        /// added again here, where Inventor refuses it.
        /// </summary>
        public Attribute Add(string AttributeName, ValueTypeEnum ValueType, object Value)
        {
            var attribute = new Attribute { Name = AttributeName, Value = Value };
            List.Add(attribute);
            return attribute;
        }
    }

    public partial class Attribute
    {
        public string Name { get; internal set; }
        public object Value { get; set; }
    }

    public partial class BrowserPanes : Items<BrowserPane>
    {
    }

    public partial class BrowserPane
    {
        internal BrowserPane(string internalName) => InternalName = internalName;
        public string InternalName { get; }
        public BrowserNode TopNode { get; } = new BrowserNode();
    }

    public partial class BrowserNode
    {
        public bool Selected { get; private set; }
        public void DoSelect() => Selected = true;
    }
}
