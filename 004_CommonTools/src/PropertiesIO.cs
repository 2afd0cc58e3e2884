/*
 * Translates between the dialog labels, Inventor internal iProperty names and data types kept in
 * four static tables, and reads and writes iProperty values on documents, property sets and
 * component occurrences. Names that carry a "SYSTEM:" prefix are looked up through IdCache, so
 * InitializeIdCache must first run on a document with matching property sets; all other names are
 * searched by name in the "Inventor User Defined Properties" set. Occurrence reads try the
 * occurrence's own property sets and fall back to the referenced document. Writes only replace
 * values of the same type, or add a new property to the GUID-keyed set when asked to create it.
 */
using Inventor;
using IT2023Translate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonTools
{
    /// <summary>
    /// Helpers for reading and writing IProperties
    /// </summary>
    static public class PropertiesIO
    {
        /// <summary>
        /// Cache dictionary for IProperty ids. Dictionary contains internal Name as key, and a Tuple with PropertySet name and the id.
        /// </summary>
        static public Dictionary<string,(string,int)> IdCache = new Dictionary<string,(string,int)>();
        /// <summary>
        /// NotSelected is the first member and so the default value, which is why an all-default
        /// DialogLabelToInternalName row reads as NotSelected and GetDataTypeFromDialogLabel can
        /// treat that as "no match".
        /// </summary>
        public enum DataTypeEnum
        {
            NotSelected,
            TextProperty,
            NumProperty,
            BoolProperty,
            DateProperty
        }

        /// <summary>
        /// Creates a dictionary with the upper-case name and display name of each property of the first three property sets as key, and the property set name and property id as value.
        /// </summary>
        static public void InitializeIdCache(Document doc)
        {
            // Clearing first lets the cache be rebuilt for another document; without it the Add
            // calls below would throw on keys that are already present.
            IdCache.Clear();
            // PropertySets is indexed from 1 here, so i = 1, 2, 3 covers the first three sets and
            // no others.
            for (int i = 1; i < 4; i++)
            {
                foreach (Property prop in doc.PropertySets[i])
                {
                    // Keys are upper-cased so GetIproperty, which upper-cases its lookup name,
                    // matches regardless of case; Add throws if two properties across the three
                    // sets share an upper-cased name.
                    IdCache.Add(prop.Name.ToUpper(), (doc.PropertySets[i].InternalName, prop.PropId));
                    // The display name becomes a second key for the same property only when it
                    // differs, since adding an identical name twice would throw.
                    if (prop.DisplayName != prop.Name)
                        IdCache.Add(prop.DisplayName.ToUpper(), (doc.PropertySets[i].InternalName, prop.PropId));
                }
            }
        }
        /// <summary>
        /// A table row; as a struct, FirstOrDefault returns an all-default row (null strings,
        /// NotSelected) when nothing matches, and the lookups below test for that.
        /// </summary>
        public struct DialogLabelToInternalName
        {
            public string DialogLabel;
            public string InternalName;
            public DataTypeEnum Type;
        }

        /// <summary>
        /// The labels are computed by Translator.Translate when the class is first initialized, and
        /// label lookups compare exactly against these stored strings.
        /// </summary>
        static public List<DialogLabelToInternalName> TabÜbersicht = new List<DialogLabelToInternalName>()
        {
            new DialogLabelToInternalName() { DialogLabel = Translator.Translate("Titel", 300), InternalName = "Title", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Thema", 301), InternalName = "Subject", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Autor", 302), InternalName = "Author", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Manager", 303), InternalName = "Manager", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Firma", 304), InternalName = "Company", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Kategorie", 305), InternalName = "Category", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Schlüsselwörter", 306), InternalName = "Keywords", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Kommentare", 307), InternalName = "Comments", Type= DataTypeEnum.TextProperty },
        };
        static public List<DialogLabelToInternalName> TabProjekt = new List<DialogLabelToInternalName>()
        {
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Bauteilnummer", 308), InternalName = "Part Number", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Bestandsnummer", 309), InternalName = "Stock Number", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Bezeichnung", 310), InternalName = "Description", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Revisionsnummer", 311), InternalName = "Revision Number", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Projekt", 312), InternalName = "Project", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Konstrukteur", 313), InternalName = "Designer", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Ingenieur", 314), InternalName = "Engineer", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Bevollmächtigter", 315), InternalName = "Authority", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Kostenstelle", 316), InternalName = "Cost Center", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Geschätzte Kosten", 317), InternalName = "Cost", Type= DataTypeEnum.NumProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Erstellungsdatum", 318), InternalName = "Creation Time", Type= DataTypeEnum.DateProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Zulieferer", 319), InternalName = "Vendor", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Web-Verknüpfung", 320), InternalName = "Catalog Web Link", Type= DataTypeEnum.TextProperty }
        };
        static public List<DialogLabelToInternalName> TabStatus = new List<DialogLabelToInternalName>()
        {
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Status", 321), InternalName = "User Status", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Konstruktionsstatus", 322), InternalName = "Design Status", Type= DataTypeEnum.NumProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Kontrolliert von", 323), InternalName = "Checked By", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Kontrolldatum", 324), InternalName = "Date Checked", Type= DataTypeEnum.DateProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Konstruktion genehmigt von", 325), InternalName = "Engr Approved By", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Genehmigungsdatum Konstr.", 326), InternalName = "Engr Date Approved", Type= DataTypeEnum.DateProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Fertigung genehmigt von", 327), InternalName = "Mfg Approved By", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Genehmigungsdatum Fertig.", 328), InternalName = "Mfg Date Approved", Type= DataTypeEnum.DateProperty },
        };
        /// <summary>
        /// Only the two data-type lookups search this table; label and internal-name conversions do
        /// not, so for example GetDialogLabelFromInternalName("Mass") returns "Mass" with found
        /// false.
        /// </summary>
        static public List<DialogLabelToInternalName> TabPhysical = new List<DialogLabelToInternalName>()
        {
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Masse", 329), InternalName = "Mass", Type= DataTypeEnum.NumProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Fläche", 330), InternalName = "SurfaceArea", Type= DataTypeEnum.NumProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Volumen", 331), InternalName = "Volume",Type= DataTypeEnum.NumProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Material", 332), InternalName = "Material", Type= DataTypeEnum.TextProperty },
            new DialogLabelToInternalName() {DialogLabel = Translator.Translate("Darstellung", 333), InternalName = "Appearance", Type= DataTypeEnum.TextProperty }
        };
        /// <summary>
        /// Searches TabÜbersicht, TabProjekt and TabStatus in that order and returns the first
        /// matching row's label; for example "Cost" yields the translated "Geschätzte Kosten" label
        /// with found true.
        /// </summary>
        static public string GetDialogLabelFromInternalName(string internalName, out bool found)
        {
            found = true;
            DialogLabelToInternalName zuordnung = TabÜbersicht.FirstOrDefault(ip => ip.InternalName == internalName);
            // A non-empty label is the sign of a real match, because the default row has a null
            // DialogLabel.
            if (!string.IsNullOrEmpty(zuordnung.DialogLabel))
            {
                return zuordnung.DialogLabel;
            }
            zuordnung = TabProjekt.FirstOrDefault(ip => ip.InternalName == internalName);
            if (!string.IsNullOrEmpty(zuordnung.DialogLabel))
            {
                return zuordnung.DialogLabel;
            }
            zuordnung = TabStatus.FirstOrDefault(ip => ip.InternalName == internalName);
            if (!string.IsNullOrEmpty(zuordnung.DialogLabel))
            {
                return zuordnung.DialogLabel;
            }
            // When no table holds the name, the input is handed back unchanged so callers can
            // still display it.
            found = false;
            return internalName;
        }

        /// <summary>
        /// Reverse of GetDialogLabelFromInternalName over the same three tables; an input that
        /// matches no label is returned as it is, so passing an internal name such as "Title"
        /// simply comes back as "Title" unless some label equals it.
        /// </summary>
        static public string GetInternalIpropName(string dialogLabel)
        {

            //Es kann sein, dass der Bezeichner noch nicht übersetzt ist, in dem Fall muss der deutsche Name auf den Bezeichner der Tabellen abgebildet werden. Diesen per HardCode übernehmen.
            if (Translator.InventorLanguage == "de_DE")
            {
                // The aliases only rewrite the local label before the table search; under de_DE,
                // "Beschreibung" becomes "Bezeichnung", which then finds "Description" in
                // TabProjekt.
                switch (dialogLabel) //swtich ist effizienter als mehrere if oder else if
                {
                    case "Datum Überprüfung":
                        dialogLabel = "Kontrolldatum";
                        break;
                    case "Datum Konstruktionsgenehmigung":
                        dialogLabel = "Genehmigungsdatum Konstr.";
                        break;
                    case "Web-Verknüpfung für Katalog":
                        dialogLabel = "Web-Verknüpfung";
                        break;
                    case "Beschreibung":
                        dialogLabel = "Bezeichnung";
                        break;
                    case "Datum Fertigungsgenehmigung":
                        dialogLabel = "Genehmigungsdatum Fertig.";
                        break;
                    case "Kosten":
                        dialogLabel = "Geschätzte Kosten";
                        break;
                }
            }
            // Comparison is exact and case-sensitive against the translated labels stored in the
            // tables.
            DialogLabelToInternalName zuordnung = TabÜbersicht.FirstOrDefault(ip => ip.DialogLabel == dialogLabel);
            if (!string.IsNullOrEmpty(zuordnung.InternalName))
            {
                return zuordnung.InternalName;
            }
            zuordnung = TabProjekt.FirstOrDefault(ip => ip.DialogLabel == dialogLabel);
            if (!string.IsNullOrEmpty(zuordnung.InternalName))
            {
                return zuordnung.InternalName;
            }
            zuordnung = TabStatus.FirstOrDefault(ip => ip.DialogLabel == dialogLabel);
            if (!string.IsNullOrEmpty(zuordnung.InternalName))
            {
                return zuordnung.InternalName;
            }
            // The fallback returns the possibly aliased label, not the original argument, e.g.
            // "Kosten" comes back as "Geschätzte Kosten" when no table label equals that text.
            return dialogLabel;
        }
        /// <summary>
        /// Searches all four tables in order and detects a match by comparing with the all-default
        /// row; for example "Mass" gives NumProperty and an unknown name gives NotSelected.
        /// </summary>
        static public DataTypeEnum GetDataTypeFromInternalName(string internalName)
        {
            DialogLabelToInternalName zuordnung = TabÜbersicht.FirstOrDefault(ip => ip.InternalName == internalName);
            if (!zuordnung.Equals(default(DialogLabelToInternalName))) return zuordnung.Type;

            zuordnung = TabProjekt.FirstOrDefault(ip => ip.InternalName == internalName);
            if (!zuordnung.Equals(default(DialogLabelToInternalName))) return zuordnung.Type;

            zuordnung = TabStatus.FirstOrDefault(ip => ip.InternalName == internalName);
            if (!zuordnung.Equals(default(DialogLabelToInternalName))) return zuordnung.Type;

            zuordnung = TabPhysical.FirstOrDefault(ip => ip.InternalName == internalName);
            if (!zuordnung.Equals(default(DialogLabelToInternalName))) return zuordnung.Type;

            return DataTypeEnum.NotSelected;
        }
        /// <summary>
        /// A match is recognised by Type not being NotSelected, which holds because every table row
        /// has a Text, Num or Date type.
        /// </summary>
        static public DataTypeEnum GetDataTypeFromDialogLabel(string displayName)
        {
            DialogLabelToInternalName zuordnung = TabÜbersicht.FirstOrDefault(ip => ip.DialogLabel == displayName);
            if (zuordnung.Type != DataTypeEnum.NotSelected) return zuordnung.Type;

            zuordnung = TabProjekt.FirstOrDefault(ip => ip.DialogLabel == displayName);
            if (zuordnung.Type != DataTypeEnum.NotSelected) return zuordnung.Type;

            zuordnung = TabStatus.FirstOrDefault(ip => ip.DialogLabel == displayName);
            if (zuordnung.Type != DataTypeEnum.NotSelected) return zuordnung.Type;

            zuordnung = TabPhysical.FirstOrDefault(ip => ip.DialogLabel == displayName);
            if (zuordnung.Type != DataTypeEnum.NotSelected) return zuordnung.Type;

            return DataTypeEnum.NotSelected;
        }

        /// <summary>
        /// Uses the "Name" column unless the "InternalName" column starts with the case-sensitive
        /// prefix "SYSTEM:", in which case the whole internal name, prefix included, is returned so
        /// GetIproperty takes its system-property path.
        /// </summary>
        static public string GetPropertyNameFromConfig(System.Data.DataRow configRow)
        {
            string prop = (string)configRow["Name"];
            if (((string)configRow["InternalName"]).StartsWith("SYSTEM:"))
            {
                prop = (string)configRow["InternalName"];
            }
            return prop;
        }
        /// <summary>
        /// Finds a property either through IdCache (prefixed names) or by name in the user-defined
        /// set, and reports the runtime type of its value; returns null with valueType null when
        /// nothing is found.
        /// </summary>
        static public Inventor.Property GetIproperty(PropertySets propertySets, string propName, out Type valueType, out string hatFormel)
        {
            Inventor.Property retVal = null;
            valueType = null;
            // hatFormel is always left empty here; only GetIpropertyValue fills it from the
            // property's expression.
            hatFormel = "";

            propName = propName.Trim();
            // The prefix is found case-insensitively and the 7 characters of "SYSTEM:" are cut
            // from the trimmed name, keeping its case, e.g. " System:Part Number" becomes "Part
            // Number" with pos 0.
            int pos = propName.ToUpper().LastIndexOf("SYSTEM:");
            if (pos > -1) propName = propName.Substring(pos + 7);

            // The name may be a dialog label, so it is mapped to the internal name and upper-cased
            // to match IdCache keys, e.g. "Bezeichnung" gives "DESCRIPTION".
            string internalName = PropertiesIO.GetInternalIpropName(propName).ToUpper();

            if (pos > -1)
            {
                // If IdCache was not initialized or lacks the name, retVal stays null; otherwise
                // the set is picked by its internal name and the property by its id.
                if (IdCache.TryGetValue(internalName, out (string, int) id))
                {
                    retVal = propertySets[id.Item1].ItemByPropId[id.Item2];
                }
            }
            else //Benutzerdefinierte Eigenschaften
            {
                // User-defined properties are matched on the name as given, case-insensitively,
                // with the first match winning; the label-to-internal-name mapping plays no part
                // here.
                foreach (Inventor.Property prop in propertySets["Inventor User Defined Properties"])
                {
                    if (string.Equals(prop.Name, propName, StringComparison.OrdinalIgnoreCase))
                    {
                        retVal = prop;
                        break;
                    }
                }
            }
            if (retVal != null) valueType = retVal.Value.GetType();

            return retVal;
        }

        /// <summary>
        /// Same lookup as the PropertySets overload, on the document's own property sets.
        /// </summary>
        static public object GetIpropertyValue(Document doc, string propName, out Type valueType, out string hatFormel)
        {
            return GetIpropertyValue(doc.PropertySets, propName, out valueType, out hatFormel);
        }
        /// <summary>
        /// Returns null when the property is missing; hatFormel holds the expression only when it
        /// starts with "=", e.g. "=&lt;Part Number&gt;-A", while the returned value is the
        /// property's current Value.
        /// </summary>
        static public object GetIpropertyValue(PropertySets propertySets, string propName, out Type valueType, out string hatFormel)
        {
            Inventor.Property prop = GetIproperty(propertySets, propName, out valueType, out hatFormel);
            if (prop == null) return null;

            if (!string.IsNullOrEmpty(prop.Expression) && prop.Expression.StartsWith("="))
            {
                hatFormel = prop.Expression;
            }
            valueType = prop.Value.GetType();

            return prop.Value;
        }
        /// <summary>
        /// Resolves the property name from the configuration row first, so a "SYSTEM:" internal
        /// name is read as a system property and anything else by its "Name" column.
        /// </summary>
        static public object GetIpropertyValue(PropertySets propertySets, System.Data.DataRow configRow, out Type valueType, out string hatFormel)
        {
            string prop = GetPropertyNameFromConfig(configRow);
            return GetIpropertyValue(propertySets, prop, out valueType, out hatFormel);
        }
        /// <summary>
        /// With the flag set, the occurrence's own sets are read first (when enabled) and the
        /// referenced document is the fallback; without it the call goes to the four-argument
        /// overload, which catches exceptions while this path does not.
        /// </summary>
        static public object GetIpropertyValue(ComponentOccurrence occ, string propName, bool exemplarEigschVorDateiEigsch, out Type valueType, out string hatFormel)
        {
            valueType = null;
            hatFormel = "";
            // A suppressed occurrence yields null with valueType null and an empty hatFormel.
            if (occ.Suppressed) return null;

            object val;
            if (exemplarEigschVorDateiEigsch)
            {
                // Only the occurrence's own sets here, so a document value comes from the fallback.
                val = occ.OccurrencePropertySetsEnabled ? GetIpropertyValue(occ.OccurrencePropertySets, propName, out valueType, out hatFormel) : null;
                // A null value means the occurrence sets are disabled, the property is missing
                // there, or its value is null.
                if (val == null)
                {
                    val = GetIpropertyValue(occ.Definition.Document as Document, propName, out valueType, out hatFormel);
                    // Only document fallback booleans become the translated "Ja" or "Nein" text,
                    // so val is then a string while valueType still reports bool.
                    if (valueType == typeof(bool) && bool.TryParse(val.ToString(), out bool erg))
                    {
                        if (erg) val = Translator.Translate("Ja", 1344); else val = Translator.Translate("Nein", 1345);
                    }
                }
            }


            else val = GetIpropertyValue(occ, propName, out valueType, out hatFormel);


            return val;
        }
        /// <summary>
        /// Same occurrence-first order as above but without boolean translation; any exception
        /// during the lookup is swallowed and null is returned.
        /// </summary>
        static public object GetIpropertyValue(ComponentOccurrence occ, string propName, out Type valueType, out string hatFormel)
        {
            valueType = null;
            hatFormel = "";
            if (occ.Suppressed) return null;
            try
            {
                object val = null;
                if (occ.OccurrencePropertySetsEnabled)
                {
                    val = GetIpropertyValue(occ.OccurrencePropertySets, propName, out valueType, out hatFormel);
                }

                // The document is consulted when the occurrence sets are disabled or gave no
                // value.
                if (val == null)
                {
                    val = GetIpropertyValue(occ.Definition.Document as Document, propName, out valueType, out hatFormel);
                }
                return val;
            }
            catch (Exception e)
            {
                //Possibly a document error, e.g replaced file
            }
            return null;
        }

        /// <summary>
        /// Writes through GetIproperty's lookup, so prefixed system names and user-defined names
        /// both work; the value is assigned only when the found property's value type equals
        /// destType exactly, e.g. an existing string property with destType double is left
        /// unchanged without error.
        /// </summary>
        static public void SetPropertyValue(Document doc, string propName, object val, Type destType, bool createIfNotExists)
        { //setzt den Wert zu propName, wenn diese Eigenschaft vom Typ destType schon existiert, sonst wird sie bei createIfNotExists neu erzeugt

            Property prop = GetIproperty(doc.PropertySets, propName, out Type srcType, out string hatFormel);
            if (prop == null && createIfNotExists)
            {
                try
                {
                    // A new property is added to the set with this GUID key and the method
                    // returns; if Add throws, the failure is ignored and, since prop is null,
                    // nothing else is written.
                    doc.PropertySets["{D5CDD505-2E9C-101B-9397-08002B2CF9AE}"].Add(val, propName);
                    return;
                }
                catch { }
            }

            if (prop != null && srcType == destType)
            {
                prop.Value = val;
            }
        }
        /// <summary>
        /// Same flow as the Document overload, working directly on a given PropertySets collection
        /// such as an occurrence's.
        /// </summary>
        static public void SetPropertyValue(PropertySets propSets, string propName, object val, Type destType, bool createIfNotExists)
        { //setzt den Wert zu propName, wenn diese Eigenschaft vom Typ destType schon existiert, sonst wird sie bei createIfNotExists neu erzeugt

            Inventor.Property prop = GetIproperty(propSets, propName, out Type srcType, out string hatFormel);

            if (prop == null && createIfNotExists)
            {
                try
                {
                    propSets["{D5CDD505-2E9C-101B-9397-08002B2CF9AE}"].Add(val, propName);
                    return;
                }
                catch { }
            }
            if (prop != null && srcType == destType)
            {
                prop.Value = val;
            }
        }
        /// <summary>
        /// Dispatches on the current value's type and assigns only when the new value differs; for
        /// string and bool the new value is cast directly, so another type throws, while for int,
        /// double and decimal a value of another type is ignored, e.g. an int property given 3.0
        /// stays unchanged.
        /// </summary>
        static public void SetPropertyValue(Property property, object val)
        {
            if (property.Value is string strVal)
            {
                if (strVal != (string)val)
                {
                    property.Value = val;
                }
            }

            else if (property.Value is bool boolVal)
            {
                if (boolVal != (bool)val)
                {
                    property.Value = val;
                }
            }
            else if (property.Value is int intVal)
            {
                if (val is int newVal)
                {
                    if (intVal == newVal) return;
                    property.Value = newVal;
                }
            }
            else if (property.Value is double doubleVal)
            {
                if (val is double newDoubleVal)
                {
                    if (doubleVal == newDoubleVal) return;
                    property.Value = newDoubleVal;
                }
            }
            else if (property.Value is decimal decimalVal)
            {
                if (val is decimal newDecimalVal)
                {
                    if (decimalVal != newDecimalVal) property.Value = val;
                }
            }
            else if (property.Value is DateTime dtVal)
            {
                // The new value is compared after parsing its string form, but the original object
                // is written, so a string such as "01.02.2020" is stored as that string if the
                // dates differ.
                if (DateTime.TryParse(val.ToString(), out DateTime newval))
                {
                    if (dtVal != newval)
                    {
                        property.Value = val; 
                    }
                }
            }
        }
        /// <summary>
        /// Reads mass from part or assembly definitions with result caching turned off; any other
        /// definition type returns 0.
        /// </summary>
        static public double MassFromComponentDef(ComponentDefinition componentDefinition)
        {
            if (componentDefinition is PartComponentDefinition compdef)
            {
                MassProperties masspro = compdef.MassProperties;
                masspro.CacheResultsOnCompute = false;
                return masspro.Mass;
            }
            else if (componentDefinition is AssemblyComponentDefinition assmDef)
            {
                MassProperties masspro = assmDef.MassProperties;
                masspro.CacheResultsOnCompute = false;
                return masspro.Mass;
            }
            return 0;
        }
        /// <summary>
        /// Same pattern as MassFromComponentDef, returning the volume.
        /// </summary>
        static public double VolumeFromComponentDef(ComponentDefinition componentDefinition)
        {
            if (componentDefinition is PartComponentDefinition compdef)
            {
                MassProperties masspro = compdef.MassProperties;
                masspro.CacheResultsOnCompute = false;
                return masspro.Volume;
            }
            else if (componentDefinition is AssemblyComponentDefinition assmDef)
            {
                MassProperties masspro = assmDef.MassProperties;
                masspro.CacheResultsOnCompute = false;
                return masspro.Volume;
            }
            return 0;
        }
        /// <summary>
        /// Same pattern as MassFromComponentDef, returning the area.
        /// </summary>
        static public double SurfaceFromComponentDef(ComponentDefinition componentDefinition)
        {
            if (componentDefinition is PartComponentDefinition compdef)
            {
                MassProperties masspro = compdef.MassProperties;
                masspro.CacheResultsOnCompute = false;
                return masspro.Area;
            }
            else if (componentDefinition is AssemblyComponentDefinition assmDef)
            {
                MassProperties masspro = assmDef.MassProperties;
                masspro.CacheResultsOnCompute = false;
                return masspro.Area;
            }
            return 0;
        }
        /// <summary>
        /// Records copy provenance in four translated custom properties of the GUID-keyed set: user
        /// name, current time in the "s" pattern (yyyy-MM-ddTHH:mm:ss), the old file name and the
        /// new full file name.
        /// </summary>
        static public void KopiertVonIpropsSchreiben(string docNameAlt, Document docNeu)
        {
            // The "as" cast gives null when the document's parent is not an Application.
            Application invApp = docNeu.Parent as Application;

            PropertySet comp = docNeu.PropertySets["{D5CDD505-2E9C-101B-9397-08002B2CF9AE}"];
            string propName1 = Translator.Translate("Kopiert_von_Autor", 11450);
            string propName2 = Translator.Translate("Kopie_erstellt_am", 11451);
            string propName3 = Translator.Translate("Kopiert_von_Datei", 11452);
            string propName4 = Translator.Translate("Kopie_Zieldatei", 11453);
            // Each value is first assigned through the indexer; if that throws, usually because
            // the property does not exist yet, it is added instead, and a failing Add propagates
            // to the caller.
            try
            {
                comp[propName1].Value = invApp.GeneralOptions.UserName;
            }
            catch { comp.Add(invApp.GeneralOptions.UserName, propName1); }
            try
            {
                comp[propName2].Value = DateTime.Now.ToString("s");
            }
            catch { comp.Add(DateTime.Now.ToString("s"), propName2); }
            try
            {
                comp[propName3].Value = docNameAlt;
            }
            catch { comp.Add(docNameAlt, propName3); }
            try
            {
                comp[propName4].Value = docNeu.FullFileName;
            }
            catch { comp.Add(docNeu.FullFileName, propName4); }
        }
    }
}
