/*
 * Reads model-state data from Inventor part and assembly documents and matches feature and
 * occurrence names against the model-state table's column headings. GetModelStates is the shared
 * entry point: any other document type yields null, which the name and check helpers pass on as
 * null or false. The headings come from GetModelStateColumnHeaders, which the feature, occurrence
 * and part-number checks all call first. Those checks therefore see an empty list whenever the
 * table is absent or too wide.
 */
using Inventor;
using System.Collections.Generic;

namespace CommonTools
{
	public static class ModelStatesTools
	{
		public static ModelStates GetModelStates(dynamic doc)
		{
			if (doc is PartDocument partDoc)
				return partDoc.ComponentDefinition.ModelStates;

			else if (doc is AssemblyDocument asmDoc)
				return asmDoc.ComponentDefinition.ModelStates;

			else return null;
		}

		public static bool HasModellStates(dynamic doc)
		{
			// A null collection makes the lifted comparison false; a count of 1 means only the
			// default state exists, so it also gives false.
			return GetModelStates(doc)?.Count > 1;
		}

		public static string DefaultModelStateName(dynamic doc)
		{
			// Item 1 of the collection is taken as the default state.
			return GetModelStates(doc)?[1].Name;
		}

		public static string ActiveModelStateName(dynamic doc)
		{
			return GetModelStates(doc)?.ActiveModelState.Name;
		}

		public static bool ActiveModelStateIsDefaultState(dynamic doc)
		{
			ModelStates modelStates = GetModelStates(doc);

			// Only names are compared, so the check holds whenever the active state's name equals
			// item 1's name.
			if (modelStates != null && modelStates.ActiveModelState.Name == modelStates[1].Name)
			{
				return true;
			}

			return false;
		}

		public static void GetModelStateColumnHeaders(dynamic doc, out List<string> modelStateColumnHeaders)
		{
			modelStateColumnHeaders = new List<string>();
			ModelStates modelStates;

			if (doc is PartDocument partDoc)
				modelStates = partDoc.ComponentDefinition.ModelStates;

			else if (doc is AssemblyDocument asmDoc)
				modelStates = asmDoc.ComponentDefinition.ModelStates;

			else
				return;

			ModelStateTable table = modelStates.ModelStateTable;

			// Tables with 50 or more columns are skipped entirely, leaving the list empty rather
			// than partly filled.
			if (table != null && table.TableColumns.Count < 50)
			{
				foreach (ModelStateTableColumn col in table.TableColumns)
				{
					modelStateColumnHeaders.Add(col.DisplayHeading);
				}
			}
		}

		public static void GetAllAffectedFeatures(Inventor.Document doc, out List<PartFeature> affectedFeatures)
		{
			affectedFeatures = new List<PartFeature>();
			GetModelStateColumnHeaders(doc, out List<string> modelStateColumnHeaders);
			
			List<PartFeature> allFeatures = new List<PartFeature>();

			if (doc is PartDocument partDoc)
			{
                foreach (PartFeature feature in partDoc.ComponentDefinition.Features)
                {
                    allFeatures.Add(feature);
                }

            }
			else if (doc is AssemblyDocument asmDoc)
			{
                foreach (PartFeature feature in asmDoc.ComponentDefinition.Features)
                {
                    allFeatures.Add(feature);
                }
            }
            else
            {
                return;
            }

            // Headings drive the outer loop, so a feature matched by two headings, such as
            // "Extrusion1" and "Extrusion1 [Depth]", is added twice.
            foreach (string columnHeader in modelStateColumnHeaders)
			{
				foreach (PartFeature feature in allFeatures)
				{					
					// A heading is the name alone or followed by " [...]", so "Extrusion1" does
					// not match a heading of "Extrusion10".
					if (columnHeader == feature.Name || columnHeader.StartsWith(feature.Name + " ["))
					{
                        affectedFeatures.Add(feature);
					}
                }				
			}
		}

        public static void GetAllAffectedOccurrences(AssemblyDocument assemblyDoc, out List<string> occurrences)
        {
            occurrences = new List<string>();
            GetModelStateColumnHeaders(assemblyDoc, out List<string> modelStateColumnHeaders);

            AssemblyComponentDefinition def = assemblyDoc.ComponentDefinition;

            foreach (string columnHeader in modelStateColumnHeaders)
            {
                foreach (ComponentOccurrence occurrence in def.Occurrences)
                {
                    // Matched per heading, as for features, so names can repeat in the list.
                    if (columnHeader == occurrence.Name || columnHeader.StartsWith(occurrence.Name + " ["))
                    {
                        occurrences.Add(occurrence.Name);
                    }
                }
            }
        }

		public static bool PartNumberUsedByModelStates(Inventor.Document doc)
		{
            GetModelStateColumnHeaders(doc, out List<string> modelStateColumnHeaders);
			// The Part Number property's display name must equal a whole heading, so a heading
			// with a " [...]" suffix does not count as a match.
			Property partNumber = doc.PropertySets["Design Tracking Properties"]["Part Number"];

			if (modelStateColumnHeaders.Contains(partNumber.DisplayName))
			{
				return true;
			}
			return false;
		}
    }
}
