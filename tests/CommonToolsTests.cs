using System;
using System.IO;
using System.Linq;
using CommonTools;
using Inventor;
using IT2023Translate;
using Xunit;
using static CommonTools.PropertiesIO;

namespace Tests
{
    /// <summary>The Inventor stand-in with document files written to a temp folder.</summary>
    public sealed class Host : IDisposable
    {
        /// <summary>
        /// Owns the temp folder, and Folder.File(name) gives a path inside it; disposing the Host
        /// removes only this folder, not App.
        /// </summary>
        public readonly TempFolder Folder = new TempFolder();
        public readonly Inventor.Application App = new Inventor.Application();

        /// <summary>
        /// Writes one line per string and returns the full path, so a second document can name this
        /// file (for example an occurrence line "b:1|b.ipt") without opening it first.
        /// </summary>
        public string Write(string name, params string[] lines)
        {
            File.WriteAllLines(Folder.File(name), lines);
            return Folder.File(name);
        }

        /// <summary>
        /// Writes the file and then opens it; the cast to T throws InvalidCastException if the
        /// Type= line yields another document kind.
        /// </summary>
        public T Open<T>(string name, params string[] lines) where T : Document => (T)App.Documents.Open(Write(name, lines));
        public void Dispose() => Folder.Dispose();
    }

    public class CommonToolsTests
    {
        /// <summary>
        /// Property lines read prefix|name|type|value, so these prefixes choose the property set
        /// the value lands in.
        /// </summary>
        private const string Tracking = "Property=Design Tracking Properties";
        private const string User = "Property=Inventor User Defined Properties";

        // J28
        [Fact]
        public void IProperty_names_types_read_and_write()
        {
            using var host = new Host();
            var part = host.Open<PartDocument>("Welle.ipt", "Type=Part", Tracking + "|Part Number|String|W-100", User + "|Gewicht|Double|2.5");

            // The German dialog label and the internal name map both ways, and found reports that
            // the internal name was known.
            Assert.Equal("Part Number", GetInternalIpropName("Bauteilnummer"));
            Assert.Equal("Bauteilnummer", GetDialogLabelFromInternalName("Part Number", out bool found));
            Assert.True(found);
            Assert.Equal(DataTypeEnum.DateProperty, GetDataTypeFromInternalName("Creation Time"));
            Assert.Equal(DataTypeEnum.NumProperty, GetDataTypeFromDialogLabel("Masse"));

            // The cache must be filled before a SYSTEM: lookup, as the next test shows by clearing
            // it and getting null.
            InitializeIdCache(part);
            // The "SYSTEM:" prefix plus a dialog label reaches the design-tracking set, and type
            // reports the .NET type of the stored value.
            Assert.Equal("W-100", GetIpropertyValue(part, "SYSTEM:Bauteilnummer", out Type type, out _));
            Assert.Equal(typeof(string), type);
            // The lowercase "gewicht" still finds the user property "Gewicht", so this lookup
            // ignores case.
            Assert.Equal(2.5, GetIpropertyValue(part, "gewicht", out type, out _));

            // With false, the existing Double is overwritten (2.5 becomes 3.0); with true,
            // "Prüfer" is missing and is created.
            SetPropertyValue(part, "Gewicht", 3.0, typeof(double), false);
            SetPropertyValue(part, "Prüfer", "Anna", typeof(string), true);
            Assert.Equal(3.0, part.PropertySets["Inventor User Defined Properties"]["Gewicht"].Value);
            // The new property is read back through the GUID key of the user-defined property set.
            Assert.Equal("Anna", part.PropertySets["{D5CDD505-2E9C-101B-9397-08002B2CF9AE}"]["Prüfer"].Value);
        }

        [Fact]
        public void IProperty_lookup_rules()
        {
            using var host = new Host();
            // MassProperties holds mass|surface|volume, as the asserts at the end show: 1.5, 2 and
            // 3. "Code" stores a formula that refers to Part Number.
            var part = host.Open<PartDocument>("a.ipt", "Type=Part", Tracking + "|Part Number|String|W-1", User + "|Code|String|=<Part Number>-A", "MassProperties=1.5|2|3");
            IdCache.Clear();
            // Once the cache is cleared, the SYSTEM: lookup yields null even though the property
            // exists.
            Assert.Null(GetIpropertyValue(part, "SYSTEM:Part Number", out _, out _));
            InitializeIdCache(part);
            // Leading blanks and a lowercase prefix are still accepted.
            Assert.Equal("W-1", GetIpropertyValue(part, " system:Part Number", out _, out _));
            // Without the SYSTEM: prefix, a design-tracking name is not found, and the type comes
            // back null as well.
            Assert.Null(GetIpropertyValue(part, "Part Number", out Type none, out _));
            Assert.Null(none);
            // An unknown internal name is returned unchanged, and found is false.
            Assert.Equal("Mass", GetDialogLabelFromInternalName("Mass", out bool found));
            Assert.False(found);
            // An unknown label passes through unchanged, and its data type is NotSelected.
            Assert.Equal("Eigene", GetInternalIpropName("Eigene"));
            Assert.Equal(DataTypeEnum.NotSelected, GetDataTypeFromInternalName("Eigene"));
            // The formula is evaluated: <Part Number> becomes "W-1", which gives "W-1-A". The raw
            // text comes back through the last out parameter.
            Assert.Equal("W-1-A", GetIpropertyValue(part, "Code", out _, out string formula));
            Assert.Equal("=<Part Number>-A", formula);

            // The language is static, so it is saved here and restored below; a failing assert in
            // between would leave it changed for later tests.
            string language = Translator.InventorLanguage;
            Translator.InventorLanguage = "de_DE";
            // "Kosten" maps to "Cost" only while the language is de_DE; under en_US it passes
            // through unchanged.
            Assert.Equal("Cost", GetInternalIpropName("Kosten"));
            Translator.InventorLanguage = "en_US";
            Assert.Equal("Kosten", GetInternalIpropName("Kosten"));
            Translator.InventorLanguage = language;

            Assert.Equal(1.5, MassFromComponentDef(part.ComponentDefinition));
            // Reading the mass leaves CacheResultsOnCompute false.
            Assert.False(part.ComponentDefinition.MassProperties.CacheResultsOnCompute);
            Assert.Equal(3.0, VolumeFromComponentDef(part.ComponentDefinition));
            Assert.Equal(2.0, SurfaceFromComponentDef(part.ComponentDefinition));
        }

        [Fact]
        public void Writing_keeps_types_and_adds_only_missing_properties()
        {
            using var host = new Host();
            var part = host.Open<PartDocument>("a.ipt", "Type=Part", User + "|Anzahl|Int32|4", User + "|Datum|DateTime|2024-01-02", User + "|Name|String|x");
            var user = part.PropertySets["Inventor User Defined Properties"];

            // With true, only missing properties are added, so the existing Int32 stays 4 and the
            // count stays 3.
            SetPropertyValue(part, "Anzahl", "5", typeof(string), true);
            Assert.Equal(4, user["Anzahl"].Value);
            Assert.Equal(3, user.Count);

            // A Double written to an Int32 property is ignored and the value stays 4, while an
            // Int32 (next call) is taken.
            SetPropertyValue(user["Anzahl"], 5.0);
            Assert.Equal(4, user["Anzahl"].Value);
            SetPropertyValue(user["Anzahl"], 6);
            Assert.Equal(6, user["Anzahl"].Value);
            // An int written to a String property throws rather than being converted.
            Assert.Throws<InvalidCastException>(() => SetPropertyValue(user["Name"], 1));
            // An unparsable string written to a DateTime property leaves the old date in place,
            // without throwing.
            SetPropertyValue(user["Datum"], "kein Datum");
            Assert.Equal(new DateTime(2024, 1, 2), user["Datum"].Value);

            // The author comes from GeneralOptions.UserName. Calling twice shows that the second
            // source name ("älter.ipt") replaces the first, and the target is the part's
            // FullFileName.
            host.App.GeneralOptions.UserName = "Bea";
            KopiertVonIpropsSchreiben("alt.ipt", part);
            KopiertVonIpropsSchreiben("älter.ipt", part);
            Assert.Equal("Bea", user["Kopiert_von_Autor"].Value);
            Assert.Equal("älter.ipt", user["Kopiert_von_Datei"].Value);
            Assert.Equal(part.FullFileName, user["Kopie_Zieldatei"].Value);
        }

        [Fact]
        public void Occurrence_values_come_from_occurrence_then_document()
        {
            using var host = new Host();
            // b.ipt is only written, never opened; the assembly references it twice, and the
            // second occurrence is marked Suppressed.
            host.Write("b.ipt", "Type=Part", User + "|Lager|Boolean|True", User + "|Farbe|String|blau");
            var asm = host.Open<AssemblyDocument>("g.iam", "Type=Assembly", "Occurrence=b:1|b.ipt", "Occurrence=b:2|b.ipt|Suppressed");
            var occ = asm.ComponentDefinition.Occurrences[1];

            // With the extra true argument, the document's Boolean True is returned as the text
            // "Ja".
            Assert.Equal("Ja", GetIpropertyValue(occ, "Lager", true, out _, out _));
            // Once occurrence property sets are enabled and hold "Farbe", the occurrence value
            // "rot" wins over the document value "blau".
            occ.OccurrencePropertySetsEnabled = true;
            occ.OccurrencePropertySets["Inventor User Defined Properties"].Add("rot", "Farbe");
            Assert.Equal("rot", GetIpropertyValue(occ, "Farbe", out _, out _));
            // A suppressed occurrence yields null.
            Assert.Null(GetIpropertyValue(asm.ComponentDefinition.Occurrences[2], "Farbe", true, out _, out _));
        }

        // J29
        [Fact]
        public void Material_from_library_and_occurrence_appearance()
        {
            using var host = new Host();
            // A library line Material=Stahl|Stahl blank gives a material and the name of its
            // appearance; Appearance=Rot adds an appearance on its own.
            var lib = AssetManager.LoadLibrary(host.App, host.Write("Lib.txt", "Type=Library", "Material=Stahl|Stahl blank", "Appearance=Rot"));
            host.Write("w.ipt", "Type=Part", "Material=Standard|Grau", "ActiveMaterial=Standard");
            var asm = host.Open<AssemblyDocument>("g.iam", "Type=Assembly", "Occurrence=w:1|w.ipt");
            var occ = asm.ComponentDefinition.Occurrences[1];
            var part = (PartDocument)occ.Definition.Document;

            // The library material is copied into the part and made active; the out parameter
            // receives the name of the appearance that came with it.
            AssetManager.SetMaterial("Stahl", part, lib, true, out string appearance);
            Assert.Equal("Stahl", part.ActiveMaterial.DisplayName);
            // The active material is the same object as the part's local asset, not the library
            // one.
            Assert.Same(part.ActiveMaterial, part.MaterialAssets["Stahl"]);
            Assert.Equal("Stahl blank", appearance);
            Assert.Equal("Stahl blank", part.ActiveAppearance.DisplayName);
            Assert.True(part.BrowserPanes[1].TopNode.Selected);

            AssetManager.SetAppearance("Rot", occ, lib);
            Assert.Equal("Rot", occ.Appearance.DisplayName);
            // An appearance set on an occurrence is copied into the assembly's appearance assets.
            Assert.Same(occ.Appearance, asm.AppearanceAssets["Rot"]);

            string caption = null;
            // A missing material ("Gold") shows one message box captioned "CalsaTor"; the material
            // stays "Stahl", and the appearance name comes back empty.
            Modal.WhenShown(f => { caption = f.Text; f.Close(); });
            AssetManager.SetMaterial("Gold", part, lib, true, out appearance);
            Assert.Equal("CalsaTor", caption);
            Assert.Equal("Stahl", part.ActiveMaterial.DisplayName);
            Assert.Equal("", appearance);
        }

        // J29: a library material and its appearance of one name; the part gets the library appearance's colour.
        [Fact]
        public void A_same_named_library_appearance_is_copied_with_its_colour()
        {
            using var host = new Host();
            var lib = AssetManager.LoadLibrary(host.App, host.Write("Lib.txt", "Type=Library", "Material=Steel|Steel"));
            ((ColorAssetValue)lib.AppearanceAssets["Steel"]["generic_diffuse"]).Value = host.App.TransientObjects.CreateColor(90, 100, 110);
            var part = host.Open<PartDocument>("w.ipt", "Type=Part", "Material=Standard|Grau", "ActiveMaterial=Standard");

            AssetManager.SetMaterial("Steel", part, lib, true, out string appearance);
            Assert.Equal("Steel", appearance);
            Assert.Equal(110, ((ColorAssetValue)part.ActiveAppearance["generic_diffuse"]).Value.Blue);
        }

        [Fact]
        public void Appearance_rules_and_failures()
        {
            using var host = new Host();
            var lib = AssetManager.LoadLibrary(host.App, host.Write("Lib.txt", "Type=Library", "Appearance=Rot", "Material=Stahl"));
            var part = host.Open<PartDocument>("w.ipt", "Type=Part", "Material=Standard|Grau", "ActiveMaterial=Standard");

            // Without a colour, an appearance missing from the library is not created, and "Grau"
            // stays active.
            AssetManager.SetAppearance("Gold", part, lib);
            Assert.Equal("Grau", part.ActiveAppearance.DisplayName);
            // With the RGB bytes {255, 128, 0}, a new "Gold" appearance is made with that diffuse
            // colour and a glossiness of 0.
            AssetManager.SetAppearance("Gold", part, lib, new byte[] { 0xFF, 0x80, 0 });
            Assert.Equal("Gold", part.ActiveAppearance.DisplayName);
            var diffuse = ((ColorAssetValue)part.ActiveAppearance["generic_diffuse"]).Value;
            Assert.Equal(new byte[] { 255, 128, 0 }, new[] { diffuse.Red, diffuse.Green, diffuse.Blue });
            Assert.Equal(0.0, ((FloatAssetValue)part.ActiveAppearance["generic_glossiness"]).Value);

            int boxes = 0;
            // Applying the library's "Rot" here shows exactly one message box, and "Gold" stays
            // active.
            Modal.WhenShown(f => { boxes++; f.Close(); });
            AssetManager.SetDocumentAppearance(lib.AppearanceAssets["Rot"], part);
            Assert.Equal(1, boxes);
            Assert.Equal("Gold", part.ActiveAppearance.DisplayName);

            var drawing = host.Open<DrawingDocument>("z.idw", "Type=Drawing");
            // A drawing has no document appearance, and a null library gives no material.
            Assert.Null(AssetManager.GetDocumentAppearance(lib, drawing, "Rot"));
            Assert.Null(AssetManager.GetLibraryMaterial(null, "Stahl"));

            // The first line names the library by its file name without extension, and appearances
            // are listed with a six-space indent; materials are not listed this way.
            var listing = AssetManager.BibliothekAuflisten(lib);
            Assert.Equal("Library Lib", listing[0]);
            Assert.Contains("      DisplayName: Rot", listing);
            Assert.DoesNotContain("      DisplayName: Stahl", listing);
        }

        [Fact]
        public void Library_material_is_not_copied_into_a_read_only_part_and_project_libraries_load_once()
        {
            using var host = new Host();
            var lib = AssetManager.LoadLibrary(host.App, host.Write("Lib.txt", "Type=Library", "Material=Stahl"));
            var file = host.Write("r.ipt", "Type=Part", "Material=Standard", "ActiveMaterial=Standard");
            // With the file read-only, SetMaterial shows a box, leaves "Standard" active and
            // copies nothing (still one material). The attribute is reset afterwards.
            File.SetAttributes(file, FileAttributes.ReadOnly);
            var part = (PartDocument)host.App.Documents.Open(file);

            Modal.WhenShown(f => f.Close());
            AssetManager.SetMaterial("Stahl", part, lib, false, out _);
            Assert.Equal("Standard", part.ActiveMaterial.DisplayName);
            Assert.Equal(1, part.MaterialAssets.Count);
            File.SetAttributes(file, FileAttributes.Normal);

            // A fresh Application starts with only the Favorites library. Appearance libraries are
            // loaded before material libraries, and Lib.txt is the file written at the start of
            // this test.
            var app = new Inventor.Application();
            var project = app.DesignProjectManager.ActiveDesignProject;
            project.AppearanceLibraries.Add(new ProjectAssetLibrary { LibraryFilename = host.Write("A.txt", "Type=Library", "Appearance=Blau") });
            project.MaterialLibraries.Add(new ProjectAssetLibrary { LibraryFilename = host.Folder.File("Lib.txt") });
            AssetManager.LoadLibraries(app);
            Assert.Equal(new[] { "Favorites", "A", "Lib" }, app.AssetLibraries.Cast<AssetLibrary>().Select(l => l.DisplayName));
            // After another project library is added, a second LoadLibraries call leaves the count
            // at 3, so B is not loaded.
            project.MaterialLibraries.Add(new ProjectAssetLibrary { LibraryFilename = host.Write("B.txt", "Type=Library") });
            AssetManager.LoadLibraries(app);
            Assert.Equal(3, app.AssetLibraries.Count);
            Assert.Contains("      DisplayName: Blau", AssetManager.AlleBibliothekenAuflisten());
        }

        // J36
        [Fact]
        public void Model_states_drawing_model_sheet_metal_and_image_counter()
        {
            using var host = new Host();
            // The first ModelState line is the default ("Haupt"), and ActiveModelState selects
            // "Kurz".
            var part = host.Open<PartDocument>("w.ipt", "Type=Part", "ModelState=Haupt", "ModelState=Kurz", "ActiveModelState=Kurz");
            Assert.True(ModelStatesTools.HasModellStates(part));
            Assert.Equal("Haupt", ModelStatesTools.DefaultModelStateName(part));
            Assert.Equal("Kurz", ModelStatesTools.ActiveModelStateName(part));
            Assert.False(ModelStatesTools.ActiveModelStateIsDefaultState(part));

            var drawing = host.Open<DrawingDocument>("w.idw", "Type=Drawing", "Sheet=Blatt:1", "View=Ansicht1|w.ipt");
            // The view's model is the part already open, returned as the same object.
            Assert.Same(part, DrawingTools.ReferenceFromBaseView(drawing));
            Assert.Null(ModelStatesTools.DefaultModelStateName(drawing));

            // This SubType value makes IstBlech true.
            var sheetMetal = host.Open<PartDocument>("b.ipt", "Type=Part", "SubType={9C464203-9BAE-11D3-8BAD-0060B0CE6BB4}");
            Assert.True(Blechtools.IstBlech(sheetMetal));
            // No flat pattern exists at first. Calling with true makes the later call without it
            // return true, so the call with true leaves the part in that state. A plain part stays
            // false even with true.
            Assert.False(Blechtools.IstAbgewickeltesBlech(sheetMetal));
            Assert.True(Blechtools.IstAbgewickeltesBlech(sheetMetal, true));
            Assert.True(Blechtools.IstAbgewickeltesBlech(sheetMetal));
            Assert.False(Blechtools.IstAbgewickeltesBlech(part, true));

            // Each read returns the current index and then advances it, per file type: PDF gives 0
            // and then 1, while PNG starts again at 0.
            Assert.Equal(0, BilddateiZähler.BildindexAuslesen(drawing, BilddateiZähler.Bilddateityp.PDF));
            Assert.Equal(1, BilddateiZähler.BildindexAuslesen(drawing, BilddateiZähler.Bilddateityp.PDF));
            Assert.Equal(0, BilddateiZähler.BildindexAuslesen(drawing, BilddateiZähler.Bilddateityp.PNG));
            BilddateiZähler.BildindexNeu(drawing, BilddateiZähler.Bilddateityp.PDF, 7);
            Assert.Equal(7, BilddateiZähler.BildindexAuslesen(drawing, BilddateiZähler.Bilddateityp.PDF));
            // On a part, BildindexNeu with 7 does not carry over, and the next JPG read gives 0. A
            // presentation gives -1.
            BilddateiZähler.BildindexNeu(part, BilddateiZähler.Bilddateityp.JPG, 7);
            Assert.Equal(0, BilddateiZähler.BildindexAuslesen(part, BilddateiZähler.Bilddateityp.JPG));
            Assert.Equal(-1, BilddateiZähler.BildindexAuslesen(host.Open<PresentationDocument>("p.ipn", "Type=Presentation"), BilddateiZähler.Bilddateityp.PDF));
        }

        [Fact]
        public void Model_state_table_headings_name_features_occurrences_and_part_number()
        {
            using var host = new Host();
            // A single model state counts as none, and it is the active default; a Part Number
            // column does not count as used with one state.
            var one = host.Open<PartDocument>("e.ipt", "Type=Part", "ModelState=Haupt", "ModelStateColumn=Part Number");
            Assert.False(ModelStatesTools.HasModellStates(one));
            Assert.True(ModelStatesTools.ActiveModelStateIsDefaultState(one));
            Assert.False(ModelStatesTools.PartNumberUsedByModelStates(one));

            var part = host.Open<PartDocument>("w.ipt", "Type=Part", "ModelState=Haupt", "ModelState=Kurz", "Feature=Extrusion1", "Feature=Fase",
                "ModelStateColumn=Extrusion10 [Unterdrückt]", "ModelStateColumn=Fase [Unterdrückt]", "ModelStateColumn=Part Number");
            // Table headings are matched to features by exact name, so "Extrusion10" does not
            // match "Extrusion1" and only "Fase" is found.
            ModelStatesTools.GetAllAffectedFeatures(part, out var features);
            Assert.Equal(new[] { "Fase" }, features.Select(f => f.Name));
            Assert.True(ModelStatesTools.PartNumberUsedByModelStates(part));

            var asm = host.Open<AssemblyDocument>("g.iam", "Type=Assembly", "Occurrence=w:1|w.ipt", "Occurrence=w:2|w.ipt",
                "ModelState=Haupt", "ModelState=Leicht", "ModelStateColumn=w:1 [Unterdrückt]", "ModelStateColumn=w:1 [Farbe]", "ModelStateColumn=w:10 [Farbe]");
            // Each heading naming an existing occurrence adds it once, so "w:1" appears twice;
            // "w:10" matches nothing, and "w:2" has no heading.
            ModelStatesTools.GetAllAffectedOccurrences(asm, out var occurrences);
            Assert.Equal(new[] { "w:1", "w:1" }, occurrences);
        }
    }
}
