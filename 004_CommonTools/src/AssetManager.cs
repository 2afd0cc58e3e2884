using System;
using System.Linq;
using System.Windows.Forms;
using CommonTools;
using IT2023Translate;
using Inventor;
using Syncfusion.Windows.Forms;
using System.Collections.Generic;
using Application = Inventor.Application;

namespace CommonTools
{
    /// <summary>
    /// Static helpers sharing one Inventor application reference, oApp. Methods that read oApp
    /// directly need it set first by LoadLibraries, LoadLibrary or one of the methods that fill it
    /// from an object.
    /// </summary>
    public static class AssetManager
    {
        public static Application oApp;


        /// <summary>
        /// loads material and appearance librarys from the active design project
        /// </summary>
        /// <param name="inventorApplication">inventor application</param>
        public static void LoadLibraries(Application inventorApplication)
        {
            // Each call replaces the shared reference, even when the libraries are already loaded.
            oApp = inventorApplication;
            // Project libraries are opened only while exactly one asset library is loaded. Once
            // more are loaded, later calls do nothing.
            if (oApp.AssetLibraries.Count == 1)
            {
                var activeProject = oApp.DesignProjectManager.ActiveDesignProject;
                // Appearance libraries are opened before material libraries.
                foreach (ProjectAssetLibrary item in activeProject.AppearanceLibraries)
                {
                    LoadLibrary(oApp, item.LibraryFilename);
                }

                foreach (ProjectAssetLibrary item in activeProject.MaterialLibraries)
                {
                    LoadLibrary(oApp, item.LibraryFilename);
                }

            }

        }

        /// <summary>
        /// Loades an AssetLibrary. With this function you can choose your own Librarypath to point
        /// to your Colors-Asset
        /// </summary>
        /// <param name="inventorApplication"></param>
        /// <param name="libraryFilename"></param>
        /// <returns>the librarypath</returns>
        public static AssetLibrary LoadLibrary(Application inventorApplication, string libraryFilename)
        {
            // Each call replaces the shared reference with the given application.
            oApp = inventorApplication;
            return oApp.AssetLibraries.Open(libraryFilename);
        }

        /// <summary>
        /// überprüft ob die Darstellung im Dokument bereits vohanden ist, ansonsten in die Aktuelle übertragen
        /// </summary>
        /// <param name="sourceLibrary"></param>
        /// <param name="oDoc"></param>
        /// <param name="name">name der Darstellung</param>
        /// <returns></returns>
        public static Asset GetDocumentAppearance(AssetLibrary sourceLibrary, Document oDoc, string name)
        {
            Asset asset = null;
            // Only part and assembly documents are handled. A null document or any other type,
            // such as a drawing, gives null.
            if (oDoc != null)
            {
                if (oDoc.DocumentType == DocumentTypeEnum.kPartDocumentObject)
                    asset = GetDocumentAppearance(sourceLibrary, (PartDocument)oDoc, name);
                else if (oDoc.DocumentType == DocumentTypeEnum.kAssemblyDocumentObject)
                    asset = GetDocumentAppearance(sourceLibrary, (AssemblyDocument)oDoc, name);
            }
            return asset;
        }

        /// <summary>
        /// überprüft ob die Darstellung im Dokument bereits vohanden ist, ansonsten in die Aktuelle übertragen
        /// </summary>
        /// <param name="sourceLibrary"></param>
        /// <param name="oPartDoc">PartDoc</param>
        /// <param name="name">name der Darstellung</param>
        /// <returns></returns>
        public static Asset GetDocumentAppearance(AssetLibrary sourceLibrary, PartDocument oPartDoc, string name)
        {
            Asset asset = null;
            // The indexer throws for an unknown name. That exception is swallowed, so a missing
            // name falls through to the library lookup.
            try
            {
                if (oPartDoc != null)
                    asset = oPartDoc.AppearanceAssets[name];
            }
            catch { }

            // Lookup order: the document's own appearance, then a copy from the library. Null when
            // neither exists.
            if (asset == null)
            {
                Asset libApp = GetLibraryAppearance(sourceLibrary, name);
                if (libApp != null)
                    asset = libApp.CopyTo(oPartDoc);
            }
            return asset;
        }

        /// <summary>
        /// überprüft ob die Darstellung im Dokument bereits vohanden ist, ansonsten in die Aktuelle übertragen
        /// </summary>
        /// <param name="sourceLibrary"></param>
        /// <param name="oAssmDoc">AssemblyDoc</param>
        /// <param name="name">name der Darstellung</param>
        /// <returns></returns>
        public static Asset GetDocumentAppearance(AssetLibrary sourceLibrary, AssemblyDocument oAssmDoc, string name)
        {
            Asset asset = null;
            // A missing name throws and is treated as absent. Unlike the part overload, there is
            // no null check on the document.
            try { asset = oAssmDoc.AppearanceAssets[name]; }
            catch { }

            if (asset == null)
            {
                Asset libApp = GetLibraryAppearance(sourceLibrary, name);
                if (libApp != null)
                    asset = libApp.CopyTo(oAssmDoc);
            }
            return asset;
        }

        /// <summary>
        /// überprüft ob das Material im Dokument bereits vohanden ist, ansonsten in die Aktuelle übertragen
        /// </summary>
        /// <param name="sourceLibrary"></param>
        /// <param name="oPartDoc">PartDoc</param>
        /// <param name="name">name des Materials</param>
        /// <returns></returns>
        public static Asset GetDocumentMaterial(AssetLibrary sourceLibrary, PartDocument oPartDoc, string name)
        {
            Asset asset = null;
            try
            {
                if (oPartDoc != null)
                    asset = oPartDoc.MaterialAssets[name];
            }
            catch { }

            // A library material is copied only into a modifiable document. A read-only document
            // gets null, and SetMaterial turns that into its second message.
            if (asset == null)
            {
                Asset libMat = GetLibraryMaterial(sourceLibrary, name);
                if (libMat != null && oPartDoc.IsModifiable)
                    asset = libMat.CopyTo(oPartDoc);
            }
            return asset;
        }

        /// <summary>
        /// überprüft ob das Material im Dokument bereits vohanden ist, ansonsten in die Aktuelle übertragen
        /// </summary>
        /// <param name="sourceLibrary"></param>
        /// <param name="assmDoc">AssemblyDoc</param>
        /// <param name="name">name des Materials</param>
        /// <returns></returns>
        public static Asset GetDocumentMaterial(AssetLibrary sourceLibrary, AssemblyDocument assmDoc, string name)
        {
            Asset asset = null;
            try
            {
                if (assmDoc != null)
                    asset = assmDoc.MaterialAssets[name];
            }
            catch { }

            // Same rule as the part overload: no copy into a document that is not modifiable.
            if (asset == null)
            {
                Asset libMat = GetLibraryMaterial(sourceLibrary, name);
                if (libMat != null && assmDoc.IsModifiable)
                    asset = libMat.CopyTo(assmDoc);
            }
            return asset;
        }

        /// <summary>
        /// searches for an appearance in an asset library
        /// </summary>
        /// <param name="sourceLibrary">AssetLibrary</param>
        /// <param name="assetName">name of the appearance</param>
        /// <returns>the found appearance or NULL if not present</returns>
        public static Asset GetLibraryAppearance(AssetLibrary sourceLibrary, string assetName)
        {
            Asset appearanceFromLib = null;
            // A missing name and a null library both end in a swallowed exception, so the result
            // is simply null.
            try
            {
                appearanceFromLib = sourceLibrary.AppearanceAssets[assetName];
            }
            catch { }
            return appearanceFromLib;
        }

        /// <summary>
        /// searches for an material in an asset library
        /// </summary>
        /// <param name="sourceLibrary">AssetLibrary</param>
        /// <param name="assetName">name of the material</param>
        /// <returns>the found material or NULL if not present</returns>
        public static Asset GetLibraryMaterial(AssetLibrary sourceLibrary, string assetName)
        {
            Asset materialFromLib = null;
            // A missing name and a null library both end in a swallowed exception, so the result
            // is simply null.
            try
            {
                materialFromLib = sourceLibrary.MaterialAssets[assetName];
            }
            catch { }
            return materialFromLib;
        }

        /// <summary>
        /// Create a new Appearance for a partdoc
        /// </summary>
        /// <param name="oPartDoc">PartDocument</param>
        /// <param name="appearanceName">Name</param>
        /// <param name="farbe">byte[3] (e.g. 0xFF)</param>
        /// <returns></returns>
        public static Asset CreateDocumentAppearance(PartDocument oPartDoc, string appearanceName, byte[] farbe)
        {
            Asset createAppearance = null;
            try
            {
                // "Generic" is the appearance template. The name is used as both the internal and
                // the display name.
                createAppearance = oPartDoc.Assets.Add(AssetTypeEnum.kAssetTypeAppearance, "Generic", appearanceName, appearanceName);
                // If Add succeeded but setting the values throws, the message is shown and the new
                // asset is still returned with whatever values were already set.
                SetAppearanceValues(farbe, createAppearance);
            }
            catch
            {
                // This handler takes the window handle from the document's parent, so it does not
                // depend on oApp.
                MessageBoxAdv.Show(Control.FromHandle(new IntPtr((oPartDoc.Parent as Application).MainFrameHWND))
                    , Translator.Translate("Konnte Darstellung im Dokument {name} nicht erstellen.", 11150, oPartDoc.DisplayName, "")
                    , "CalsaTor");
            }
            return createAppearance;
        }

        /// <summary>
        /// Create a new Appearance for a assemblydoc
        /// </summary>
        /// <param name="oAssmDoc">AssemblyDocument</param>
        /// <param name="appearanceName">Name</param>
        /// <param name="farbe">byte[3] (e.g. 0xFF)</param>
        /// <returns></returns>
        public static Asset CreateDocumentAppearance(AssemblyDocument oAssmDoc, string appearanceName, byte[] farbe)
        {
            Asset createAppearance = null;
            try
            {
                createAppearance = oAssmDoc.Assets.Add(AssetTypeEnum.kAssetTypeAppearance, "Generic", appearanceName, appearanceName);
                SetAppearanceValues(farbe, createAppearance);
            }
            catch
            {
                // This handler takes the window handle from the document's parent, so it does not
                // depend on oApp.
                MessageBoxAdv.Show(Control.FromHandle(new IntPtr((oAssmDoc.Parent as Application).MainFrameHWND))
                    , Translator.Translate("Konnte Darstellung im Dokument {name} nicht erstellen.", 11150, oAssmDoc.DisplayName, "")
                    , "CalsaTor");
            }
            return createAppearance;
        }

        /// <summary>
        /// Set AppearanceValues for a given asset.
        /// </summary>
        /// <param name="farbe"></param>
        /// <param name="oAppearanceAsset"></param>
        public static void SetAppearanceValues(byte[] farbe, Asset oAppearanceAsset)
        {
            // Fills the shared reference lazily from the asset when nothing was loaded before.
            if (oApp == null)
                oApp = (Application)oAppearanceAsset.Application;
            //vom Asset die "generic_diffuse" Eigenschaft
            ColorAssetValue colorValGeneric = (ColorAssetValue)oAppearanceAsset["generic_diffuse"];
            // Only the first three bytes are read as red, green and blue, with opacity 1. Fewer
            // than three bytes throw. For example, {0xFF, 0x00, 0x00} gives opaque red.
            colorValGeneric.Value = oApp.TransientObjects.CreateColor(farbe[0], farbe[1], farbe[2], 1);
            FloatAssetValue floatValue;
            // Glossiness and both reflectivity values are set to zero, so the colour shows as a
            // flat, matte finish.
            floatValue = (FloatAssetValue)oAppearanceAsset["generic_glossiness"];
            floatValue.Value = 0;
            floatValue = (FloatAssetValue)oAppearanceAsset["generic_reflectivity_at_0deg"];
            floatValue.Value = 0;
            floatValue = (FloatAssetValue)oAppearanceAsset["generic_reflectivity_at_90deg"];
            floatValue.Value = 0;
        }

        /// <summary>
        /// Setzt die Darstellung für das Bauteil
        /// </summary>
        /// <param name="appearanceName"></param>
        /// <param name="oPartDoc"></param>
        /// <param name="sourceLibrary"></param>
        /// <param name="farbeFallsNichtVorhanden"></param>
        public static void SetAppearance(string appearanceName, PartDocument oPartDoc, AssetLibrary sourceLibrary, byte[] farbeFallsNichtVorhanden = null)
        {
            // Lookup order: document, then library, then a new appearance from the fallback
            // colour. With no match and no fallback colour, the document is left unchanged without
            // any message.
            Asset farbe = GetDocumentAppearance(sourceLibrary, oPartDoc, appearanceName);
            if (farbe == null && farbeFallsNichtVorhanden != null)
                farbe = CreateDocumentAppearance(oPartDoc, appearanceName, farbeFallsNichtVorhanden);
            if (farbe != null)
                SetDocumentAppearance(farbe, oPartDoc);
        }

        /// <summary>
        /// Setzt die Darstellung für Part
        /// </summary>
        /// <param name="appearanceName"></param>
        /// <param name="oOcc"></param>
        /// <param name="sourceLibrary"></param>
        /// <param name="farbeFallsNichtVorhanden"></param>
        public static void SetAppearance(string appearanceName, ComponentOccurrence oOcc, AssetLibrary sourceLibrary, byte[] farbeFallsNichtVorhanden = null)
        {
            // Fills the shared reference from the occurrence when nothing was loaded before.
            if (oApp == null)
                oApp = (Application)oOcc.Application;
            // The appearance is looked up in and copied into the active document, not into the
            // occurrence's own document.
            Inventor.Document oDoc = oApp.ActiveDocument;

            Asset farbe = GetDocumentAppearance(sourceLibrary, oDoc, appearanceName);
            // Creating from the fallback colour casts the active document to an assembly, so it
            // requires an assembly to be active.
            if (farbe == null && farbeFallsNichtVorhanden != null)
                farbe = CreateDocumentAppearance((AssemblyDocument)oDoc, appearanceName, farbeFallsNichtVorhanden);

            if (farbe != null)
                SetOccurrenceAppearance(farbe, oOcc);
        }

        /// <summary>
        /// overwrites the appearance to the documents material
        /// </summary>
        /// <param name="materialName">name of the new material</param>
        /// <param name="oPartDoc">partdocument in which the material should be changed</param>
        /// <param name="sourceLibrary">asset library where the material is located in</param>
        /// <param name="resetAppearance">determines whether the appearance should be taken from the material</param>
        /// <param name="associatedAppearance">display name of the appearance associated with the material</param>
        /// <param name="updateUI">determines whether the top node of the model browser gets selected</param>
        public static void SetMaterial(string materialName, PartDocument oPartDoc, AssetLibrary sourceLibrary, bool resetAppearance, out string associatedAppearance, bool updateUI = true)
        {
            Asset material = GetDocumentMaterial(sourceLibrary, oPartDoc, materialName);
            associatedAppearance = string.Empty;

            // A null result here means either the name was not found or the document is read-only.
            // The two cases get different messages.
            if (material == null)
            {
                if (oPartDoc.IsModifiable)
                {
                    MessageBoxAdv.Show(Control.FromHandle(new IntPtr((oPartDoc.Parent as Application).MainFrameHWND))
                    , Translator.Translate("Das Material {materialName} nicht gefunden!", 11151, materialName, "")
                    , "CalsaTor");
                }
                else
                {
                    // This message is shown as is and does not go through the translator.
                    MessageBoxAdv.Show(Control.FromHandle(new IntPtr((oPartDoc.Parent as Application).MainFrameHWND))
                    , "Das Material konnte nicht geändert werden!"
                    , "CalsaTor");
                }
                // On this early return, associatedAppearance stays empty and the material is
                // unchanged.
                return;
            }

            oPartDoc.ActiveMaterial = material;

            // select top browser node
            if (updateUI)
            {
                //Get the model pane
                var ModelPane = oPartDoc.BrowserPanes.Cast<BrowserPane>().FirstOrDefault(p => p.InternalName == "AmBrowserArrangement" || p.InternalName == "PmDefault");
                // Tries the model pane of an assembly or a part, by internal name. When neither
                // pane is present, the selection is skipped.
                if (ModelPane != null)
                    ModelPane.TopNode.DoSelect();
            }

            // set material for appearance
            if (resetAppearance)
            {
                // Makes the document take its appearance from the newly set material.
                oPartDoc.AppearanceSourceType = AppearanceSourceTypeEnum.kMaterialAppearance;
            }

            // Read late-bound through dynamic, so the property is resolved at run time and a
            // missing member throws here.
            associatedAppearance = ((dynamic)material).AppearanceAsset.DisplayName;
        }

        /// <summary>
        /// Setzt die Appearance als ActiveAppearance
        /// </summary>
        /// <param name="documentAppearance"></param>
        /// <param name="oPartDoc"></param>
        public static void SetDocumentAppearance(Asset documentAppearance, PartDocument oPartDoc)
        {
            try
            {
                // Assignment failures are reported in a message box and not rethrown. Callers
                // cannot tell failure from success.
                oPartDoc.ActiveAppearance = documentAppearance;
            }
            catch
            {
                MessageBoxAdv.Show(Control.FromHandle(new IntPtr((oPartDoc.Parent as Application).MainFrameHWND))
                    , Translator.Translate("Konnte Darstellung nicht dem Dokument {name} zuweisen.", 11152, oPartDoc.DisplayName, "")
                    ,"CalsaTor");
            }
        }

        /// <summary>
        /// Sets the Appearance as ComponentOccurrence
        /// </summary>
        /// <param name="documentAppearance"></param>
        /// <param name="oOcc"></param>
        public static void SetOccurrenceAppearance(Asset documentAppearance, ComponentOccurrence oOcc)
        {
            try
            {
                // Assignment failures are reported in a message box and not rethrown. Callers
                // cannot tell failure from success.
                oOcc.Appearance = documentAppearance;
            }
            catch
            {
                MessageBoxAdv.Show(Control.FromHandle(new IntPtr((oOcc.Application as Application).MainFrameHWND))
                    , Translator.Translate("Konnte Darstellung nicht dem Exemplar {name} zuweisen.", 11153, oOcc.Name, "")
                    , "CalsaTor");
            }
        }

        /// <summary>
        /// lists the names of all assets in all available libraries
        /// </summary>
        /// <returns>List of strings with names of all assets</returns>
        public static List<string> AlleBibliothekenAuflisten()
        {
            // Reads the shared oApp, so it must be set beforehand.
            var inventorAssetLibraries = oApp.AssetLibraries;
            List<string> ergebnisListe = new List<string>();
            foreach (AssetLibrary lib in inventorAssetLibraries)
            {
                ergebnisListe.AddRange(BibliothekAuflisten(lib));

            }
            return ergebnisListe;

        }

        /// <summary>
        /// returns list of all assets in a library
        /// </summary>
        /// <param name="assetLib"></param>
        /// <returns></returns>
        public static List<string> BibliothekAuflisten(AssetLibrary assetLib)
        {
            // A header with the library properties comes first. Only appearance assets are listed
            // after it; materials are not.
            List<string> assets = new List<string>(){
                "Library " + assetLib.DisplayName,
                "  DisplayName: " + assetLib.DisplayName,
                "  FullFileName: " + assetLib.FullFileName,
                "  InternalName: " + assetLib.InternalName,
                "  IsReadOnly: " + assetLib.IsReadOnly
            };

            foreach (Asset a in assetLib.AppearanceAssets)
            {
                assets.Add("    Appearance");
                assets.Add("      DisplayName: " + a.DisplayName);
                assets.Add("      Category: " + a.CategoryName);
                assets.Add("      HasTexture: " + a.HasTexture);
                assets.Add("      IsReadOnly: " + a.IsReadOnly);
                assets.Add("      Name: " + a.Name);

                foreach (AssetValue val in a)
                {
                    // Asset values start at eight spaces of indentation.
                    assets.AddRange(PrintAssetValue(val, 8));
                }
            }
            return assets;
        }

        private static List<string> PrintAssetValue(AssetValue value, int einrücken)
        {
            List<string> values = new List<string>();
            // Indentation is built one space per level. For example, 8 gives eight spaces, and
            // nested texture values get 4 more.
            string einrücken_ausführlich = "";
            for (int i = 0; i < einrücken; i++)
                einrücken_ausführlich += " ";


            switch (value.ValueType)
            {
                case AssetValueTypeEnum.kAssetValueTypeTexture:
                    values.Add(einrücken_ausführlich + "  Type: Texture");
                    AssetTexture texture = ((TextureAssetValue)value).Value;
                    string textureType = texture.TextureType.ToString();
                    // Drops the first character of the enum name, so "kFoo" is printed as "Foo".
                    textureType = textureType.Substring(1);
                    values.Add(einrücken_ausführlich + "  TextureType: " + textureType);
                    values.Add(einrücken_ausführlich + "  Values");
                    foreach (AssetValue v in texture)
                    {
                        // Recursion adds 4 spaces of indentation per texture nesting level.
                        values.AddRange(PrintAssetValue(v, einrücken + 4));
                    }
                    break;
                case AssetValueTypeEnum.kAssetValueTypeBoolean:
                    values.Add(einrücken_ausführlich + "  Type: Boolean");
                    BooleanAssetValue boolean = (BooleanAssetValue)value;
                    values.Add(einrücken_ausführlich + "    Value: " + boolean.Value.ToString());
                    break;
                case AssetValueTypeEnum.kAssetValueTypeChoice:
                    values.Add(einrücken_ausführlich + "  Type: Choice");
                    break;
                case AssetValueTypeEnum.kAssetValueTypeArray:
                    // Kann eigentlich ignoriert werden
                    // arrays are used for the colors
                    break;
            }
            // Only texture, boolean and choice values produce lines. Every other value type
            // returns an empty list.
            return values;
        }

    }
}
