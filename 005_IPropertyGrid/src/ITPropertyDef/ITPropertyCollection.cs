/*
 * Groups the mappings that share one display definition and answers questions about them as a
 * whole. InitializeInvApp finds the application object through the first mapping; it must run
 * before GetUniquelySelection, otherwise the uniqueness list comes back empty and nothing is
 * cached. The uniqueness list gathers the property's expression from the occurrences of the active
 * edit assembly once and is then reused by IsValidUniqueInput. HasMixedValueTypes reports whether
 * the grouped values differ in runtime type.
 */
using Inventor;
using IPropertyGrid.Extensions;
using IPropertyGrid.MISC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IPropertyGrid.ITPropertyDef
{
    /// <summary>
    /// Gruppiert alle Eigenschafts-Werte, die sich dieselbe ITPropertyDefinition teilen
    /// </summary>
    public class ITPropertyCollection(ITPropertyDisplayDef iTPropertyDisplayDef)
    {
        public readonly ITPropertyDisplayDef ITPropertyDisplayDef = iTPropertyDisplayDef;
        public List<NamePropMapping> ITProperties { get; set; } = new();
        /// <summary>
        /// Copied from the definition at construction, so it does not follow later changes to the
        /// definition.
        /// </summary>
        public readonly string InternalName = iTPropertyDisplayDef.InternalName;

        private Inventor.Application _invApp;

        public UpdateScope UpdateScope { get; set; }
        public AppearanceSource AppearanceSource { get; set; }

        /// <summary>
        /// Only the first mapping is examined; if it is not an occurrence, assembly or part, the
        /// application stays null. Once set it is never replaced.
        /// </summary>
        public void InitializeInvApp()
        {
            if (_invApp == null)
            {
                if (ITProperties.Count > 0)
                {
                    if (ITProperties[0].DocOrOcc is ComponentOccurrence componentOccurrence)
                    {
                        _invApp = componentOccurrence.Application as Inventor.Application;
                        return;
                    }
                }

                if (ITProperties.Count > 0)
                {
                    if (ITProperties[0].DocOrOcc is AssemblyDocument assemblyDocument)
                    {
                        _invApp = assemblyDocument.ComponentDefinition.Application as Inventor.Application;
                        return;
                    }
                }

                if (ITProperties.Count > 0)
                {
                    if (ITProperties[0].DocOrOcc is PartDocument partDocument)
                    {
                        _invApp = partDocument.ComponentDefinition.Application as Inventor.Application;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Null until collected; once filled it is reused and not refreshed when occurrences
        /// change.
        /// </summary>
        public List<string> UniquelySelection;
        public bool ExistingValuesAreUnique;
        private void CollectSelection()
        {
            List<string> uniques = new();
            // Returning here leaves UniquelySelection null, so a later call collects again instead
            // of keeping an empty result.
            if (_invApp == null) { return; }
            if (_invApp.ActiveEditDocument is AssemblyDocument oAssemblyDocument)
            {
                foreach (ComponentOccurrence occ in oAssemblyDocument.ComponentDefinition.Occurrences)
                {
                    // Suppressed occurrences, virtual components and occurrences without their own
                    // property sets contribute no value.
                    if (!occ.Suppressed && occ.Definition is not VirtualComponentDefinition
                    && occ.OccurrencePropertySetsEnabled)
                    {
                        var ip = ITPropertyDisplayDef.GetPropertyFrom(occ.OccurrencePropertySets);
                        if (ip != null && !string.IsNullOrEmpty(ip.Expression))
                        {
                            uniques.Add(ip.Expression);
                        }
                    }
                }
            }
            UniquelySelection = uniques.Distinct().ToList();
            // True only when no expression repeats, e.g. ["A", "B", "A"] gives two distinct
            // against three collected, so false; outside an assembly both lists are empty and the
            // result is true.
            ExistingValuesAreUnique = UniquelySelection.Count == uniques.Count;
        }
        public List<string> GetUniquelySelection()
        {
            if (UniquelySelection == null) { CollectSelection(); }
            if (UniquelySelection == null) { return new List<string>(); }
            return UniquelySelection;
        }

        public bool IsValidUniqueInput(string val)
        {
            // Not cached here: without the application the list is empty and collected again later.
            var uniquelySelection = GetUniquelySelection();
            // The check is case-insensitive and applies only when the definition is marked
            // Uniquely, e.g. "abc" is rejected if "ABC" already exists.
            if (ITPropertyDisplayDef.Uniquely && uniquelySelection.Contains(val, StringComparer.OrdinalIgnoreCase)) { return false; }
            return true;
        }

        public bool HasMixedValueTypes()
        {
            // Mass, material and appearance rows are never reported as mixed.
            if (ITPropertyDisplayDef?.DataType == DataTypeEnum.MassProperty) return false;
            if (ITPropertyDisplayDef?.DataType == DataTypeEnum.MaterialProperty) return false;
            if (ITPropertyDisplayDef?.DataType == DataTypeEnum.AppearanceProperty) return false;

            try
            {
                // Mappings without a Prop are excluded, but a non-Property Prop or a null value
                // both yield null as a type, so a string value next to a null value already counts
                // as two types.
                int count = ITProperties
                        .Where(c => c.Prop != null)
                        .Select(c =>
                        {
                            if (c.Prop is not Inventor.Property prop) return null;
                            var val = prop.Value;
                            return val?.GetType();
                        })
                        .Distinct()
                        .Count();
                return count > 1;
            }
            catch { }

            // Also reached when reading a value throws, so a failure is reported as not mixed.
            return false;
        }
    }
}
