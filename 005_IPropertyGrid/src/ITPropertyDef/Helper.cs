/*
 * Turns the values held by a row's mappings into a list of distinct display strings, choosing how
 * to read them from the row's data type. DistinctValues is the entry point: mass rows read each
 * mapping's MassProperties, material and appearance rows read asset display names from the
 * occurrence or document, and all other rows read the property's Value or Expression. Each reader
 * swallows per-item exceptions, so an item that cannot be read is left out rather than stopping
 * the list. GetMassProperties and GetMassStringWithUnit are standalone helpers for a single
 * document.
 */
using Inventor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IPropertyGrid.ITPropertyDef
{
    internal class Helper
    {
        /// <summary>
        /// Only part and assembly documents have a component definition with mass properties here;
        /// any other document yields null, which GetMassStringWithUnit turns into the "-1 kg"
        /// result.
        /// </summary>
        public static MassProperties GetMassProperties(Document doc)
        {
            if (doc is PartDocument partDocument) return partDocument.ComponentDefinition.MassProperties;
            if (doc is AssemblyDocument assemblyDocument) return assemblyDocument.ComponentDefinition.MassProperties;
            return null;
        }
        public static string GetMassStringWithUnit(MassProperties massProperties)
        {
            try
            {
                // Caching is switched off before Mass is read, so the value is not served from an
                // earlier stored computation.
                massProperties.CacheResultsOnCompute = false;
                // Rounded to four decimals, e.g. 12.345678 becomes 12.3457; ToString uses the
                // current culture, so the decimal separator follows the user's settings.
                var m = System.Math.Round(massProperties.Mass, 4);
                return m.ToString() + " kg";
            }
            catch
            {
            }
            // Reached on any exception inside the try, including a null argument, so callers see
            // "-1 kg" instead of an error.
            return "-1 kg";
        }
        public static List<string> DistinctMassProps(ITPropertyCollection itPropertyCollection)
        {
            List<string> masses = new();

            // Counts mappings that are part documents or unsuppressed occurrences of part
            // documents; assemblies and suppressed occurrences are not counted.
            int NrOfPartsOfItSelection = 0;
            foreach (NamePropMapping mapping in itPropertyCollection.ITProperties)
            {
                if (mapping.DocOrOcc is PartDocument) { NrOfPartsOfItSelection++; continue; }
                // A suppressed part occurrence is not counted, so a selection containing one falls
                // through to the "---" result.
                if (mapping.DocOrOcc is ComponentOccurrence citem && !citem.Suppressed && citem.DefinitionDocumentType == DocumentTypeEnum.kPartDocumentObject) { NrOfPartsOfItSelection++; continue; }
            }

            // Nur wenn wirklich alle Elemente der Selektion Parts waren, wird Masse abgefragt
            if (NrOfPartsOfItSelection == itPropertyCollection.ITProperties.Count)
            {
                foreach (NamePropMapping mapping in itPropertyCollection.ITProperties)
                {
                    // Mappings whose Prop is not a MassProperties object are skipped silently, so
                    // the result can be shorter than the selection.
                    MassProperties massProperties = mapping.Prop as MassProperties;
                    if (massProperties != null)
                    {
                        massProperties.CacheResultsOnCompute = false;
                        try
                        {
                            masses.Add(System.Math.Round(massProperties.Mass, 4).ToString());
                        }
                        catch { }
                    }
                }
                // Duplicates collapse, e.g. masses 2.5, 2.5 and 1.0 give ["2.5", "1"]; an empty
                // selection passes the count check (0 == 0) and returns an empty list.
                return masses.Distinct().ToList();
            }
            else
            {
                // A single "---" marks a selection that contains anything other than readable
                // parts.
                return ["---"];
            }
        }

        /// <summary>
        /// Collects the display names of appearance or material assets for every mapping; any other
        /// data type adds nothing and returns an empty list.
        /// </summary>
        public static List<string> DistinctAssets(ITPropertyCollection itPropertyCollection)
        {
            List<string> uniques = new();
            foreach (NamePropMapping mapping in itPropertyCollection.ITProperties)
            {
                // The same display type holds for every mapping; the source setting decides whether
                // an occurrence's own appearance is read before its document's.
                if (itPropertyCollection.ITPropertyDisplayDef.DataType == DataTypeEnum.AppearanceProperty)
                {
                    // With the occurrence as source, only an override or assembly-level appearance
                    // is read from the occurrence; any other occurrence falls through to its
                    // document's active appearance below.
                    if (itPropertyCollection.AppearanceSource == AppearanceSource.Occurrence)
                    {
                        if (mapping.DocOrOcc is ComponentOccurrence occ && !occ.Suppressed)
                        {
                            if (occ.AppearanceSourceType == AppearanceSourceTypeEnum.kOverrideAppearance
                                || occ.AppearanceSourceType == AppearanceSourceTypeEnum.kAssemblyOccurrenceAppearance)
                            {
                                uniques.Add(occ.Appearance.DisplayName);
                                continue;
                            }
                        }
                    }

                    // Parses as DocFromOcc ?? (DocOrOcc as PartDocument), so an assembly document
                    // mapping without DocFromOcc contributes no appearance.
                    if ((mapping.DocFromOcc ?? mapping.DocOrOcc as PartDocument)?.ActiveAppearance is Asset appearance)
                    {
                        uniques.Add(appearance.DisplayName);
                        continue;
                    }
                }
                else if (itPropertyCollection.ITPropertyDisplayDef.DataType == DataTypeEnum.MaterialProperty)
                {
                    // Material names come only from a Prop that is a MaterialAsset; other Prop
                    // values are ignored.
                    if (mapping.Prop is MaterialAsset materialAsset)
                    {
                        uniques.Add(materialAsset.DisplayName);
                    }
                }
            }
            // Distinct keeps first-seen order, e.g. "Steel", "Aluminium", "Steel" gives ["Steel",
            // "Aluminium"].
            return uniques.Distinct().ToList();
        }

        /// <summary>
        /// The distinct values of a row, read as its data type implies.
        /// </summary>
        internal static List<string> DistinctValues(ITPropertyCollection itPropertyCollection)
        {
            // Mass and asset rows have dedicated readers; every other data type is compared by
            // property value or expression.
            switch (itPropertyCollection.ITPropertyDisplayDef.DataType)
            {
                case DataTypeEnum.MassProperty:
                    return DistinctMassProps(itPropertyCollection);
                case DataTypeEnum.MaterialProperty:
                case DataTypeEnum.AppearanceProperty:
                    return DistinctAssets(itPropertyCollection);
                default:
                    return DistinctIpropExpressions(itPropertyCollection);
            }
        }

        /// <summary>
        /// Text and URL rows compare the stored string values; all other rows compare the
        /// expression text. Both branches keep first-seen order and drop duplicates by exact,
        /// case-sensitive comparison.
        /// </summary>
        internal static List<string> DistinctIpropExpressions(ITPropertyCollection itPropertyCollection)
        {
            List<string> uniques = new();

            if (itPropertyCollection.ITPropertyDisplayDef.DataType == DataTypeEnum.TextProperty || itPropertyCollection.ITPropertyDisplayDef.DataType == DataTypeEnum.URLProperty)
            {
                foreach (NamePropMapping mapping in itPropertyCollection.ITProperties)
                {
                    try
                    {
                        if (mapping.Prop is Property prop)
                        {
                            // A value that is not a string is skipped in this branch, so numeric
                            // or date values never appear for text rows.
                            if (prop.Value != null && prop.Value is string value)
                            {
                                if (!uniques.Contains(value))
                                {
                                    uniques.Add(value);
                                }
                            }
                        }
                    }
                    catch { }
                }
                return [.. uniques];
            }

            foreach (NamePropMapping mapping in itPropertyCollection.ITProperties)
            {
                try
                {
                    // A property counts only when it has a non-null Value and a non-empty
                    // Expression; reading either can throw, which the catch below absorbs per
                    // mapping.
                    if (mapping.Prop is Property prop && prop.Value != null && !string.IsNullOrEmpty(prop.Expression))
                    {
                        if (!uniques.Contains(prop.Expression))
                        {
                            uniques.Add(prop.Expression);
                        }
                    }
                }
                catch { }
            }
            return [.. uniques];
        }
    }
}
