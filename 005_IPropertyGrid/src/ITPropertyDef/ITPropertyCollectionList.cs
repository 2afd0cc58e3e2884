/*
 * Turns an Inventor selection into the rows of a property grid and into the list of files that the
 * grid can switch between. The list constructor builds one ITPropertyCollection per
 * ITPropertyDisplayDef. Each collection gathers NamePropMapping entries, reading property values
 * from occurrences, documents, drawing sheets or drawing views depending on the selection type and
 * the definition flags. FillFileList then derives file and occurrence names from those mappings
 * and from the active document's selection. Find rebuilds a list for one chosen name. Display
 * definitions are imported from a DataTable by matching columns to properties through the
 * PropertyDataColumn attribute.
 */
using CommonTools;
using IPropertyGrid.Extensions;
using Inventor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IPropertyGrid.ITPropertyDef
{
/// <summary>
/// A list of grid rows for one selection; rows keep the order of the prompt entries followed by the
/// order of the display definitions.
/// </summary>
public class ITPropertyCollectionList : List<ITPropertyCollection>
{
    public bool CalculateMass;
    /// <summary>
    /// Prompt rows from the drawing sheet are added first, then one collection per definition, and
    /// a collection is added only if it received at least one mapping; selection may be a
    /// ComponentOccurrence, a List&lt;ComponentOccurrence&gt;, a DrawingDocument, any other
    /// Document or a List&lt;DrawingView&gt;, and any other object yields only prompt rows, if any.
    /// </summary>
    public ITPropertyCollectionList(object selection, List<ITPropertyDisplayDef> defList, bool fromDrawing = false)
    {
        // A null definition list returns before prompts are read too, so the result is then an
        // empty list even for a drawing.
        if (defList == null) return;

        if (fromDrawing)
        {
            // Prompt entries are read only when the caller asks for drawing properties, the
            // selection is a drawing and the user setting is on; the single & evaluates both
            // operands.
            if (selection is DrawingDocument & Properties.Settings.Default.AngeforderteEingabenAnzeigen)
            {
                foreach (var promptDefinition in new PromptDefinitionList((DrawingDocument)selection))
                {
                    // A prompt needs a label, a text box and a name; any of them being null skips
                    // that prompt without a row.
                    if (promptDefinition is {LabelName: not null, TextBox: not null, NameInTB: not null})
                    {
                        // A missing prompt value is normalised to an empty string before the
                        // prompt object is stored as the row's property.
                        if (promptDefinition.ValueInTB == null) promptDefinition.ValueInTB = string.Empty;
                        // The row is labelled by the prompt name and forced to text type, so the
                        // label-derived internal name from the ITPropertyDisplayDef constructor is
                        // not what identifies the value here.
                        var promptCollection = new ITPropertyCollection(new ITPropertyDisplayDef(promptDefinition.NameInTB)
                        {
                            DataType = DataTypeEnum.TextProperty,
                            FromDocument = true
                        });
                        // The mapping list is replaced by exactly one entry whose Prop is the
                        // prompt definition itself; because it is not an Inventor Property, the
                        // NamePropMapping setter leaves HasFormula false.
                        promptCollection.ITProperties = new List<NamePropMapping>
                        {
                            new NamePropMapping
                            {
                                DocOrOcc = selection,
                                Prop = promptDefinition,
                                PropType = PropType.PromptFromDrawingSheet
                            }
                        };
                        Add(promptCollection);
                    }
                }
            }
        }

        foreach (var itPropDisplayDefinitionDef in defList)
        {
            var itPropertyColl = new ITPropertyCollection(itPropDisplayDefinitionDef);
            NamePropMapping namePropMapping;
            // done records whether occurrence-level data was found; only when it stays false is
            // the document-level lookup tried, so a definition with both flags set and a usable
            // occurrence never reads the file property.
            var done = false;
            if (itPropDisplayDefinitionDef.FromOccurrence)
            {
                // A single occurrence must be unsuppressed; a suppressed one leaves done false and
                // also gets nothing from the document branch below.
                if (selection is ComponentOccurrence { Suppressed: false } occ)
                {
                    if (GetItemFromOccurrence(itPropertyColl, occ, out namePropMapping))
                    {
                        itPropertyColl.ITProperties.Add(namePropMapping);
                        done = true;
                    }
                }
                else if (selection is List<ComponentOccurrence> occList)
                {
                    // For several occurrences, each unsuppressed one with a found file adds its
                    // own mapping, and done becomes true as soon as any one succeeds.
                    foreach (var item in occList)
                    {
                        if (item is { Suppressed: false})
                        {
                            if (item.ReferencedFileDescriptor != null && item.ReferencedFileDescriptor.DocumentFound)
                            {
                                if (GetItemFromOccurrence(itPropertyColl, item, out namePropMapping))
                                {
                                    itPropertyColl.ITProperties.Add(namePropMapping);
                                    done = true;
                                }
                            }
                        }
                    }
                }
            }

            if (!done)
            {
                if (itPropDisplayDefinitionDef.FromDocument)
                {
                    if (selection is ComponentOccurrence occ)
                    {
                        if (!occ.Suppressed)
                        {
                            // Virtual and weld components are routed to the occurrence lookup,
                            // which reads their definition data instead of a referenced document.
                            if (occ.Definition is VirtualComponentDefinition || occ.Definition is WeldsComponentDefinition)
                            {
                                if (GetItemFromOccurrence(itPropertyColl, occ, out namePropMapping))
                                {
                                    itPropertyColl.ITProperties.Add(namePropMapping);
                                }
                            }
                            else if (occ.ReferencedFileDescriptor is {DocumentFound: true})
                            {
                                // Appearance is resolved through the occurrence lookup, which can
                                // return an override appearance instead of the part's own one.
                                if (itPropDisplayDefinitionDef.DataType == DataTypeEnum.AppearanceProperty)
                                {
                                    if (GetItemFromOccurrence(itPropertyColl, occ, out namePropMapping))
                                    {
                                        itPropertyColl.ITProperties.Add(namePropMapping);
                                    }
                                }
                                else
                                {
                                    // All other data types read the document behind the occurrence
                                    // definition, so every occurrence of the same part shows the
                                    // same document value.
                                    Document doc = (Document)occ.Definition.Document;
                                    namePropMapping = GetItemFromDocument(itPropertyColl, doc);
                                    itPropertyColl.ITProperties.Add(namePropMapping);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (selection is List<ComponentOccurrence>)
                        {
                            // DocumentsFromOccs removes duplicates, so three occurrences of the
                            // same part add one document mapping, not three.
                            foreach (var doc in DocumentsFromOccs(selection))
                            {
                                namePropMapping = GetItemFromDocument(itPropertyColl, doc);
                                itPropertyColl.ITProperties.Add(namePropMapping);
                            }
                        }
                        else if (selection is DrawingDocument)
                        {
                            // For a drawing the helper returns either the drawing itself or the
                            // distinct model documents of the active sheet, so this row may hold
                            // several mappings.
                            var nameList = GetItemsFromDrawing(itPropertyColl, (DrawingDocument)selection, fromDrawing);
                            itPropertyColl.ITProperties.AddRange(nameList);
                        }
                        else if (selection is Document doc)
                        {
                            namePropMapping = GetItemFromDocument(itPropertyColl, doc);
                            itPropertyColl.ITProperties.Add(namePropMapping);
                        }
                        else if (selection is List<DrawingView> drawingViews)
                        {
                            // Each view with a reference document adds a mapping, with no
                            // duplicate check, so two selected views of the same model give two
                            // mappings for the same file.
                            foreach (var drawingView in drawingViews)
                            {
                                Document refDoc = drawingView.ReferenceDocument();
                                if (refDoc != null)
                                {
                                    namePropMapping = GetItemFromDocument(itPropertyColl, refDoc);
                                    itPropertyColl.ITProperties.Add(namePropMapping);
                                }
                            }
                        }
                    }
                }
            }

            // Definitions that produced nothing are dropped, for example an occurrence-only
            // definition when a document is selected.
            if (itPropertyColl.ITProperties.Count > 0)
                Add(itPropertyColl);
        }
    }
    
    
    /// <summary>
    /// Returns true with a mapping for most occurrences even when Prop stays null; false is
    /// returned only for a part appearance whose source type is none of the three handled ones, or
    /// when no branch matches.
    /// </summary>
    private static bool GetItemFromOccurrence(ITPropertyCollection coll, ComponentOccurrence occ, out NamePropMapping mapping)
    {
        var idpd = coll.ITPropertyDisplayDef;
        // Virtual components have mass on the occurrence, material on the definition, no
        // appearance (Prop null), and every other value in the definition's property sets.
        if (occ.Definition is VirtualComponentDefinition vcDef)
        {
            var propType = PropType.VirtualComponentProperty;
            object prop;
            switch (idpd.DataType)
            {
                case DataTypeEnum.MassProperty:
                    prop = occ.MassProperties;
                    break;
                case DataTypeEnum.MaterialProperty:
                    prop = vcDef.ActiveMaterial;
                    break;
                case DataTypeEnum.AppearanceProperty:
                    prop = null;
                    break;
                default:
                    prop = idpd.GetPropertyFrom(vcDef.PropertySets);
                    break;
            }
            mapping = new NamePropMapping { DocOrOcc=occ, Parent = coll, Prop = prop, PropType = propType};
        }
        else if (occ.Definition is WeldsComponentDefinition wcDef)
        {
            // The welds definition's document is cast to an assembly and its definition to a
            // weldment, whose bead material and bead appearance are used; other data types get a
            // null Prop but still return true.
            WeldmentComponentDefinition wCompDef = (WeldmentComponentDefinition)((AssemblyDocument)wcDef.Document).ComponentDefinition;
            var propType = PropType.WeldsComponentDefinition;
            object prop;
            switch (idpd.DataType)
            {
                case DataTypeEnum.MaterialProperty:
                    prop = wCompDef.WeldBeadMaterial;
                    break;
                case DataTypeEnum.AppearanceProperty:
                    prop = wCompDef.WeldBeadAppearance;
                    break;
                default:
                    prop = null;
                    break;
            }
            mapping = new NamePropMapping {DocOrOcc = occ, Parent = coll, Prop = prop, PropType = propType};
        }
        else if (occ.DefinitionDocumentType == DocumentTypeEnum.kPartDocumentObject && idpd.DataType==DataTypeEnum.AppearanceProperty && coll.AppearanceSource == AppearanceSource.Occurrence)
        {
            // Override and assembly-occurrence appearances live on the occurrence, while a
            // part-sourced appearance is read from the part document's active appearance.
            if (occ.AppearanceSourceType == AppearanceSourceTypeEnum.kOverrideAppearance || occ.AppearanceSourceType == AppearanceSourceTypeEnum.kAssemblyOccurrenceAppearance)
            {
                var asset = occ.Appearance;
                mapping = new NamePropMapping { DocOrOcc = occ, Parent = coll, Prop = asset, PropType = PropType.OccurrenceProperty };
            }
            else if (occ.AppearanceSourceType == AppearanceSourceTypeEnum.kPartAppearance)
            {
                var asset = ((PartDocument)occ.Definition.Document).ActiveAppearance;
                mapping = new NamePropMapping { DocOrOcc = occ, Parent = coll, Prop = asset, PropType = PropType.OccurrenceProperty };
            }
            else
            {
                mapping = new NamePropMapping();
                return false;
            } 
        }
        else if (occ.ParentOccurrence==null)
        {
            Property prop = null;
            if (occ.OccurrencePropertySetsEnabled)
                prop = idpd.GetPropertyFrom(occ.OccurrencePropertySets);
            
            mapping = new NamePropMapping { DocOrOcc = occ, Parent = coll, Prop = prop, PropType = PropType.OccurrenceProperty };
        }
        else if (occ.Parent.ActiveOccurrence == occ.ParentOccurrence)
        {
            Property prop = null;
            // If the proxy is not a ComponentOccurrenceProxy, occ is left unchanged and Prop stays
            // null.
            occ.ParentOccurrence.CreateGeometryProxy(occ, out var proxy);
            if (proxy is ComponentOccurrenceProxy cop)
            {
                occ = cop.NativeObject;
                if (occ.OccurrencePropertySetsEnabled)
                    prop = idpd.GetPropertyFrom(occ.OccurrencePropertySets);
            }
            mapping = new NamePropMapping { DocOrOcc = occ, Parent = coll, Prop = prop, PropType = PropType.OccurrenceProperty };
        }
        else if (occ.ParentOccurrence != null && occ.Parent.ActiveOccurrence != occ.ParentOccurrence)
        {
            Property prop = null;
            occ.ParentOccurrence.CreateGeometryProxy(occ, out var proxy);
            if (proxy is ComponentOccurrenceProxy cop)
            {
                occ = cop.NativeObject;
                if (occ.OccurrencePropertySetsEnabled)
                    prop = idpd.GetPropertyFrom(occ.OccurrencePropertySets);
            }
            mapping = new NamePropMapping
                {DocOrOcc = occ, Parent = coll, Prop = prop, PropType = PropType.OccurrenceProperty, ReadOnly = true};
        }
        else
        {
            mapping = new NamePropMapping();
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Reads a weld-definition property from the given property sets; DocOrOcc stays null, so
    /// FillFileList would list no file name for such a mapping.
    /// </summary>
    private static NamePropMapping GetItemFromWelds(ITPropertyCollection coll, PropertySets propSets)
    {
        object prop = coll.ITPropertyDisplayDef.GetPropertyFrom(propSets);

        return new NamePropMapping { DocOrOcc=null, Parent = coll, Prop = prop, PropType = PropType.WeldsComponentDefinition, ModelStatesValues = null };
    }

    /// <summary>
    /// Builds one document-level mapping; Prop is null for material and appearance on non-part
    /// documents, and model-state values are only collected for the default property case.
    /// </summary>
    private static NamePropMapping GetItemFromDocument(ITPropertyCollection coll, Document doc)
    {
        var idpd = coll.ITPropertyDisplayDef;
        object prop;
        Dictionary<string, string> MSDict = null;
        //Hinweis: die Eigenschaften: MATERIAL, DARSTELLUNG & MASSE kommen aus dem Objekt
        //dokument selbst z.B. partDoc.Material etc. während alle systeminternen Eigenschaften
        //über eine InternalPropertyName direkt aus dem Dokument kommen

        switch (idpd.DataType)
        {
            case DataTypeEnum.MassProperty:

                // Mass is read through Helper for any document type, unlike material and
                // appearance, which are read for parts only.
                prop = Helper.GetMassProperties(doc);
                break;
            case DataTypeEnum.MaterialProperty:

                if (doc is PartDocument partDoc)
                {
                    prop = partDoc.ActiveMaterial;
                }
                else
                    prop = null;
                break;
            
            case DataTypeEnum.AppearanceProperty:

                if (doc is PartDocument partDoc1)
                {
                    prop = partDoc1.ActiveAppearance;
                }
                else
                    prop = null;
                break;
            
            default:
                prop = idpd.GetPropertyFrom(doc.PropertySets);
                // The model-state dictionary is keyed by the definition's internal name, so a row
                // whose label has no internal name may get an empty or null dictionary depending
                // on the extension.
                MSDict = doc.GetModelStatesValues(idpd.InternalName);
                break;
        }

        return new NamePropMapping { DocOrOcc=doc, Parent = coll, Prop = prop, PropType = PropType.DocumentProperty, ModelStatesValues = MSDict};
    }
    
    /// <summary>
    /// With fromDrawing set, the result is the drawing's own property; otherwise it is one mapping
    /// per distinct model document shown in a standard view of the active sheet, and an empty array
    /// when there is no active sheet.
    /// </summary>
    private static NamePropMapping[] GetItemsFromDrawing(ITPropertyCollection coll, DrawingDocument drawingDoc, bool fromDrawing=false)
    {
        var listed = new List<NamePropMapping>();
       
       if (fromDrawing)
       {
            listed.Add(GetItemFromDocument(coll, (Document)drawingDoc));
       }
       else if (drawingDoc.ActiveSheet is not null)
       {
           List<Document> sheetDocuments = new();
           foreach (DrawingView dv in drawingDoc.ActiveSheet.DrawingViews)
           {
               // Only standard views count; for a sheet with two standard views of part A, one of
               // part B and a projected view of A, the result has two mappings, A and B.
               if (dv.ViewType != DrawingViewTypeEnum.kStandardDrawingViewType) continue;
               {
                   Document refDoc = dv.ReferenceDocument();
                   if (refDoc != null)
                   {
                        // Contains keeps each referenced document once even when several views
                        // show it.
                        if (!sheetDocuments.Contains(refDoc))
                            sheetDocuments.Add(refDoc);
                   }
               }
           }

           foreach (var refDoc in sheetDocuments)
           {
               listed.Add(GetItemFromDocument(coll, refDoc));
           }
       }
       return listed.ToArray();
    }
    
    /// <summary>
    /// Accepts a single occurrence or a list; any other selection gives an empty list, and Distinct
    /// uses the default equality of the document objects.
    /// </summary>
    private static List<Document> DocumentsFromOccs(object selection)
    {
        var lstDocs = new List<Document>();
        if (selection is ComponentOccurrence occ)
        {
            AddToDocList(lstDocs, occ);
        }
        else if (selection is List<ComponentOccurrence> occList)
        {
            foreach (var item in occList)
            {
                AddToDocList(lstDocs, item);
            }
        }
        return lstDocs.Distinct().ToList();
    }
    
    /// <summary>
    /// Suppressed occurrences and occurrences whose file was not found contribute no document.
    /// </summary>
    private static void AddToDocList(List<Document> docs, ComponentOccurrence occ)
    {   
        if (!occ.Suppressed)
        {
            if (occ.ReferencedFileDescriptor!=null && occ.ReferencedFileDescriptor.DocumentFound)
            {
                docs.Add((Document)occ.Definition.Document);
            }
        }
    }

    /// <summary>
    /// Fills the given list in place and returns it. A first pass adds names from every mapping. A
    /// second pass adds the active document, the in-place edited document or the selected items,
    /// but only for the kinds (document or occurrence) that some row was configured for. Each name
    /// is added once because every add is guarded by ContainsFullName.
    /// </summary>
    public InputControls.SelectionList FillFileList( Application invApp, InputControls.SelectionList fileList,
        bool iPropsFromDrawing)
    {
        // These flags are set if any row, not each row, allows document or occurrence data, and
        // they gate all additions in the second pass.
        var fromDocumentFound = false;
        var fromOccurrenceFound = false;
        foreach (var c in this)
        {
            if (c.ITPropertyDisplayDef.FromDocument)
            {
                fromDocumentFound = true;
            }
            if (c.ITPropertyDisplayDef.FromOccurrence)
            {
                fromOccurrenceFound = true;
            }

            foreach (var pNameObj in c.ITProperties)
            {
                if (pNameObj.DocOrOcc != null)
                {
                    string fullDocName;
                    // In an assembly, occurrences are keyed by their full path and documents by
                    // their file name; other objects give an empty name and are skipped.
                    if (invApp.ActiveDocumentType == DocumentTypeEnum.kAssemblyDocumentObject) 
                    {
                        if (pNameObj.DocOrOcc is ComponentOccurrence)
                        {
                            fullDocName = ((ComponentOccurrence)pNameObj.DocOrOcc).FullPath();
                        }
                        else if (pNameObj.DocOrOcc is Document)
                        {
                            fullDocName = ((Document)pNameObj.DocOrOcc).FullDocumentName;
                        }
                        else
                            fullDocName = string.Empty;
                    }
                    else
                    {
                        // Outside an assembly only documents yield a name; an occurrence gives
                        // null here and is not listed.
                        fullDocName = (pNameObj.DocOrOcc as Document)?.FullDocumentName;
                    }
                    if (!string.IsNullOrEmpty(fullDocName) && !fileList.ContainsFullName(fullDocName))
                        fileList.AddByFullName(fullDocName, pNameObj.DocOrOcc);
                }
            }
        }

        string strFull;
        // The active document is cast before its type is tested, so this assumes an active
        // document is open.
        SelectSet selSet = ((Document)invApp.ActiveDocument).SelectSet;
        if (invApp.ActiveDocument is AssemblyDocument doc)
        {
            // With nothing selected, the main assembly is listed, or while a component is edited
            // in place, that component's document instead.
            if (selSet.Count == 0)
            {
                if (doc.ComponentDefinition.ActiveOccurrence == null) //main document
                {
                    strFull = doc.FullDocumentName;
                    if (fromDocumentFound && !fileList.ContainsFullName(strFull))
                        fileList.AddByFullName(strFull, doc);
                }
                else
                {
                    var editDoc = doc.ComponentDefinition.ActiveOccurrence.Definition.Document as Document;
                    strFull = editDoc?.FullDocumentName;
                    if (strFull!=null && fromDocumentFound && !fileList.ContainsFullName(strFull))
                        fileList.AddByFullName(strFull, editDoc);
                }
            }
            else
            {
                // FilterOccurrences reduces the selection; one remaining item that is the assembly
                // definition itself lists the assembly file.
                var selSetModified = selSet.FilterOccurrences(true);
                if (selSetModified.Count == 1 ) 
                {
                    if (selSetModified[0] is AssemblyComponentDefinition)
                    {
                        strFull = doc.FullDocumentName;
                        if (fromDocumentFound && !fileList.ContainsFullName(strFull))
                            fileList.AddByFullName(strFull, doc);
                    }
                    else
                    {
                        // A single unsuppressed occurrence can add two entries: its document, when
                        // document rows exist, and its occurrence path, when occurrence rows
                        // exist.
                        ComponentOccurrence occ = selSetModified[0] as ComponentOccurrence;
                        if (occ!=null && !occ.Suppressed)
                        {
                            var oDoc = occ.Definition.Document as Document;
                            strFull = oDoc?.FullDocumentName;
                            if (strFull!=null && oDoc!=null && fromDocumentFound && !fileList.ContainsFullName(strFull))
                                fileList.AddByFullName(strFull, oDoc);
                            strFull = occ.FullPath();
                            if (strFull != null && fromOccurrenceFound && !fileList.ContainsFullName(strFull))
                                fileList.AddByFullName(strFull, occ);
                        }
                    }
                }
                else if (selSetModified.Count > 1 ) 
                {
                    // With several items, each unsuppressed occurrence is handled as in the single
                    // case and other selected objects are ignored.
                    foreach (var selItem in selSetModified)
                    {
                        if (selItem is ComponentOccurrence occ)
                        {
                            if (!occ.Suppressed)
                            {
                                var oDoc = occ.Definition.Document as Document;
                                strFull = oDoc?.FullDocumentName;
                                if (strFull != null && oDoc != null && fromDocumentFound &&
                                    !fileList.ContainsFullName(strFull))
                                    fileList.AddByFullName(strFull, oDoc);
                                strFull = occ.FullPath();
                                if (strFull != null && fromOccurrenceFound && !fileList.ContainsFullName(strFull))
                                    fileList.AddByFullName(strFull, occ);
                            }
                        }
                    }
                }
            }
            
        }
        else if (invApp.ActiveDocument is PartDocument partDoc)
        {
            // For a part, only its own file is listed and only when some row reads from documents.
            var docName = partDoc.FullDocumentName;
            if ( docName != null && fromDocumentFound && !fileList.ContainsFullName(docName))
                fileList.AddByFullName(docName, partDoc);
        }
        else if (invApp.ActiveDocument is DrawingDocument dwgDoc)
        {
            if (iPropsFromDrawing) // Felder des Blattes aus zugeordneten Parts mit content center anzeigen, sonst auch Zeichnungsteil mit CC!
            {
                var docName = dwgDoc.FullDocumentName;
                if ( docName!=null && fromDocumentFound && !fileList.ContainsFullName(docName))
                    fileList.AddByFullName(docName, dwgDoc);
            }
            else
            {
                // Without drawing properties, each selected drawing view adds its model file; an
                // empty selection adds nothing from the drawing.
                if (selSet.Count > 0)
                {
                    foreach (var item in selSet)
                    {
                        if (item is DrawingView dv)
                        {
                            var refDoc = dv.ReferenceDocument();
                            if (refDoc != null)
                            {
                                var docName = refDoc.FullDocumentName;
                                if ( docName!=null && fromDocumentFound && !fileList.ContainsFullName(docName))
                                    fileList.AddByFullName(docName, refDoc);
                            }
                        }
                    }
                }
            }
        }
        return fileList;
    }

    /// <summary>
    /// Looks up the entry whose FullName equals fullName, rebuilds the rows for its document or
    /// occurrence and returns a label for it in selectionInfo; null is returned, with an empty
    /// label, when fullName is empty, the list is null or the entry has no object.
    /// </summary>
    public static ITPropertyCollectionList Find(string fullName, InputControls.SelectionList selectionList, 
        List<ITPropertyDisplayDef> displayDefList, bool fromDrawing, out string selectionInfo)
    {
        selectionInfo = "";
        ITPropertyCollectionList result = null;
        if (!string.IsNullOrEmpty(fullName) && selectionList!=null)
        {
            var docOrOcc = selectionList.Find(c => c.FullName == fullName).DocOrOcc;
            if (docOrOcc is not null)
            {

                // The list is built before the type check, so an unexpected object type throws
                // only after the rows were read.
                result = new ITPropertyCollectionList(docOrOcc, displayDefList, fromDrawing);
                if (docOrOcc is Document idw)
                {
                    // Split on backslashes and Last keep only the file name, so a path ending in
                    // \Parts\Bolt.ipt yields "NUR Datei: Bolt.ipt".
                    selectionInfo = "NUR Datei: " + idw.FullDocumentName.Split('\\').Last();
                }
                else if (docOrOcc is ComponentOccurrence exampl)
                {
                    selectionInfo = "NUR Exemplar: " + exampl.Name;
                }
                else throw new ArgumentException("Ungültiger Inhalt docOrOcc");
            }
        }
        return result; 
    }
}

/// <summary>
/// Describes one configurable grid row: its label, data type, editing flags, where the value is
/// read from and for which document types it applies.
/// </summary>
public class ITPropertyDisplayDef
{
    /// <summary>
    /// Derived once from the label in the constructor; setting DialogLabelName later does not
    /// update it.
    /// </summary>
    public readonly string InternalName;
    public ITPropertyDisplayDef(string dialogLabelName)
    {
        DialogLabelName = dialogLabelName;
        InternalName = PropertiesIO.GetInternalIpropName(dialogLabelName);
        DefaultValues = new List<string>();
        // A new definition reads from documents and occurrences, is a system property and applies
        // to parts, assemblies and drawings until Import overwrites these flags.
        FromDocument = true; FromOccurrence = true; IsSystemProp = true;
        IPT = true; IAM = true; IDWDWG = true;
    }
    /// <summary>
    /// The attribute names are the DataTable column names that Import matches, so renaming one
    /// changes which column feeds the property.
    /// </summary>
    [PropertyDataColumn("EigenschaftName")]
    public string DialogLabelName { get; set; }
    [PropertyDataColumn("Datentyp")]
    public DataTypeEnum DataType { get; set; }
    [PropertyDataColumn("NurLesen")]
    public bool ReadOnly { get; set; }
    [PropertyDataColumn("Werte")]
    public List<string> DefaultValues { get; set; }
    [PropertyDataColumn("Fix")]
    public bool Fix { get; set; }
    [PropertyDataColumn("Datei")]
    public bool FromDocument { get; set; } //only from document
    [PropertyDataColumn("Exemplar")]
    public bool FromOccurrence { get; set; } //only from component occurrence
    [PropertyDataColumn("IstSystem")]
    public bool IsSystemProp { get; set; }
    [PropertyDataColumn("Eindeutig")]
    public bool Uniquely { get; set; }
    [PropertyDataColumn("IPT")]
    public bool IPT { get; set; }
    [PropertyDataColumn("IAM")]
    public bool IAM { get; set; }
    [PropertyDataColumn("IDWDWG")]
    public bool IDWDWG { get; set; }
    [PropertyDataColumn("Farbe")]
    public System.Drawing.Color Farbe { get; set; }

    /// <summary>
    /// Builds one definition per row whose first cell is not DBNull, using that cell as the label;
    /// every other column is applied through its attribute name, and columns with no matching
    /// property are skipped because their current value reads as null.
    /// </summary>
    public static List<ITPropertyDisplayDef> Import(System.Data.DataTable dt)
    {
        if (dt == null) return null;
        var result = new List<ITPropertyDisplayDef>();
        foreach (System.Data.DataRow dr in dt.Rows)
        {
            if (!(dr[0] is System.DBNull))
            {
                var idpd = new ITPropertyDisplayDef($"{dr[0]}");
                for (var i = 1; i < dt.Columns.Count; i++)
                {
                    var dtC = dt.Columns[i];
                    var currentValue = idpd.GetValueByDataColumnName(dtC.ColumnName);
                    // A property whose current value is null is also skipped, not only a column
                    // with no matching property.
                    if (currentValue != null)
                    {
                        var newValue = dr[dtC.ColumnName]; //value to write in idpd
                        // A DBNull cell keeps the constructor default by writing the current value
                        // back.
                        if (newValue is DBNull) newValue = currentValue;
                        else
                        {
                            // The data type column is tried as an enum name first, then as a
                            // legacy name, then derived from the label; for an empty cell in a row
                            // labelled "Masse", both parses fail and the label yields
                            // MassProperty.
                            if (dtC.ColumnName ==
                                idpd.GetDataColumnName(x => x.DataType)) // wenn es die Datatype Spalte ist
                            {
                                var doContinue = false;
                                if (!(newValue is DBNull))
                                {
                                    if (newValue is string dataTypeString && !string.IsNullOrEmpty(dataTypeString))
                                    {
                                        // Enum.TryParse also accepts numeric strings, so a cell
                                        // holding a number is converted to that enum value even
                                        // when no member has it.
                                        if (Enum.TryParse(dataTypeString, out DataTypeEnum dataType))
                                        {
                                            newValue = dataType;
                                            doContinue = true;
                                        }
                                        else
                                        {
                                            var legacyResult = DataTypeEnumFromLegacyTypeName(dataTypeString);
                                            if (legacyResult != DataTypeEnum.NotSelected)
                                            {
                                                newValue = legacyResult;
                                                doContinue = true;
                                            }
                                        }
                                    }
                                }

                                if (!doContinue)
                                    newValue = DataTypeEnumPropName($"{dr[0]}");
                            }
                            else if (dtC.ColumnName == idpd.GetDataColumnName(x => x.DefaultValues)) // wenn es die Werte Spalte ist
                            { 
                                if (!(newValue is DBNull))
                                {
                                    var valuesText = newValue as string;
                                    if (valuesText != null && valuesText.Length > 0)
                                    {
                                        newValue = valuesText.Split('|').ToList();

                                    }
                                }
                            }
                            // A cell whose runtime type differs from the property type, such as a
                            // string in a bool column, is not applied and the previous value
                            // stays.
                            if (newValue != null)
                                _ = idpd.SetValueByDataColumnName(dtC.ColumnName, newValue);
                        }

                    }
                }

                result.Add(idpd);
            }
        }

        return result;
    }

    /// <summary>
    /// Maps the older display names of the data types; anything else gives NotSelected so the
    /// caller falls back to the label.
    /// </summary>
    private static DataTypeEnum DataTypeEnumFromLegacyTypeName(string typeName)
    {
        return typeName switch
        {
            "Text" => DataTypeEnum.TextProperty,
            "Anzahl" => DataTypeEnum.NumProperty,
            "Ja oder Nein" => DataTypeEnum.BoolProperty,
            "Datum" => DataTypeEnum.DateProperty,
            _ => DataTypeEnum.NotSelected
        };
    }
    
    /// <summary>
    /// Fixed labels map to the special data types; other labels are resolved through PropertiesIO
    /// by comparing enum member names as strings, because the two enums are separate types.
    /// </summary>
    private static DataTypeEnum DataTypeEnumPropName(string label) 
    {
        switch (label)
        {
            case "Material":
                return DataTypeEnum.MaterialProperty;
            case "Darstellung":
                return DataTypeEnum.AppearanceProperty;
            case "Masse":
                return DataTypeEnum.MassProperty;
            case "Dateiname":
                return DataTypeEnum.FilenameProperty;
            case "Dateipfad":
                return DataTypeEnum.DirectoryProperty;
            case "Dateipfad&Name":
                return DataTypeEnum.FullFilenameProperty;
            case "Web-Verknüpfung":
                return DataTypeEnum.URLProperty;
            default:
            {
                var dialogDataType = PropertiesIO.GetDataTypeFromDialogLabel(label).ToString();
                if (dialogDataType == PropertiesIO.DataTypeEnum.TextProperty.ToString())
                    return DataTypeEnum.TextProperty;
                if (dialogDataType == PropertiesIO.DataTypeEnum.NumProperty.ToString())
                    return DataTypeEnum.NumProperty;
                if (dialogDataType == PropertiesIO.DataTypeEnum.BoolProperty.ToString())
                    return DataTypeEnum.BoolProperty;
                return dialogDataType == PropertiesIO.DataTypeEnum.DateProperty.ToString() ? DataTypeEnum.DateProperty : DataTypeEnum.NotSelected;
            }
        }
    }

    /// <summary>
    /// Each file-type flag can exclude its document type, and material and appearance rows are
    /// valid only for parts; a material row with IPT set still returns false for an assembly.
    /// </summary>
    public bool IsValidDocType(DocumentTypeEnum docType)
    {
        if (!IPT && docType == DocumentTypeEnum.kPartDocumentObject)
            return false;
        if (!IAM && docType == DocumentTypeEnum.kAssemblyDocumentObject)
            return false;
        if (!IDWDWG && docType == DocumentTypeEnum.kDrawingDocumentObject)
            return false;
        if (DataType == DataTypeEnum.MaterialProperty && docType != DocumentTypeEnum.kPartDocumentObject)
            return false;
        if (DataType == DataTypeEnum.AppearanceProperty && docType != DocumentTypeEnum.kPartDocumentObject)
            return false;
        return true;
    }

    /// <summary>
    /// A document matches unless the row is occurrence-only and its type passes IsValidDocType.
    /// Weld components always match. Other occurrences match when occurrence reading is allowed,
    /// and virtual ones only when document reading is allowed. Any other object gives false.
    /// </summary>
    public bool IsMatchingDocOrOccObject(object docOrOccObject) 
    {
        var result = false;
        if (docOrOccObject is Document doc)
        {
            if (FromOccurrence && !FromDocument)
            {
                result = false;
            }
            else if (IsValidDocType(doc.DocumentType))
            {
                result = true;
            }
        }
        else if (docOrOccObject is ComponentOccurrence occ)
        {
            if (occ.Definition is WeldsComponentDefinition)
            {
                result = true;
            }
                
            else if (FromOccurrence && !(occ.Definition is VirtualComponentDefinition))
            {
                result = true;
            }
            else if (FromDocument && occ.Definition is VirtualComponentDefinition)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// System properties are looked up with a "SYSTEM:" prefix on the internal name, so an internal
    /// name X is requested as "SYSTEM:X".
    /// </summary>
    public Property GetPropertyFrom(PropertySets propSets)
    {
        var internalName = IsSystemProp ? "SYSTEM:" + InternalName : InternalName;
        Property prop = PropertiesIO.GetIproperty(propSets, internalName, out _, out _);
        return prop; //might be null
    }
    
}
    
/// <summary>
/// Several attributes are allowed on one property, but every reader uses only the first found.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
public class PropertyDataColumn : System.Attribute
{
    public readonly string DataColumnName;
    public PropertyDataColumn(string dataColumnName)
    {
        DataColumnName = dataColumnName;
    }
        
}
public static class PropertyToDataColumnMapping
{
    /// <summary>
    /// Resolves a lambda such as x =&gt; x.DataType to its column name, here "Datentyp"; a body
    /// that is not a member access or not a property throws, and a property without the attribute
    /// gives an empty string.
    /// </summary>
    public static string GetDataColumnName<T, TProperty>(this T obj, System.Linq.Expressions.Expression<Func<T, TProperty>> propertyLambda)
    {
            var member = propertyLambda.Body as System.Linq.Expressions.MemberExpression;
            if (member == null)
                throw new ArgumentException("Lambda must return a property.");
            var prop = member.Member as System.Reflection.PropertyInfo;
            if (prop == null)
                throw new ArgumentException("Member is not a valid property.");
            // Extract the value of the attribute
            var attr = prop.GetCustomAttributes(typeof (PropertyDataColumn), false).OfType<PropertyDataColumn>().FirstOrDefault();
            return attr?.DataColumnName ?? string.Empty;
    }
        
    /// <summary>
    /// Returns the value of the first public instance property carrying the column name; null means
    /// either no such property or a null value.
    /// </summary>
    public static object GetValueByDataColumnName(this object obj, string dataColumnName)
    {
        foreach (System.Reflection.PropertyInfo prop in obj.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
        {
            var attr = prop.GetCustomAttributes(typeof(PropertyDataColumn), false).OfType<PropertyDataColumn>().FirstOrDefault();
            if (attr?.DataColumnName == dataColumnName)
            {
                return prop.GetValue(obj); 
            }
        }
        return null;
    }
        
    /// <summary>
    /// Writes only on an exact type match, or an int written to a Color property, and returns
    /// whether a write happened; value must not be null, since its type is read, and Import checks
    /// this before calling.
    /// </summary>
    public static bool SetValueByDataColumnName(this object obj, string dataColumnName, object value)
    {
        var result = false;
        
        foreach (System.Reflection.PropertyInfo prop in obj.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
        {
            var attr = prop.GetCustomAttributes(typeof(PropertyDataColumn), false).OfType<PropertyDataColumn>().FirstOrDefault();
            if (attr?.DataColumnName == dataColumnName)
            {
                //a color is stored as its ARGB integer value
                if (prop.PropertyType == typeof (System.Drawing.Color) && value.GetType() == typeof(int))
                {
                    // The int is read as ARGB, so -16777216 (0xFF000000) becomes opaque black.
                    var c = System.Drawing.Color.FromArgb((int) value);
                    prop.SetValue(obj,c);
                    result = true;
                    break;
                }
                if (prop.PropertyType == value.GetType())
                {
                    prop.SetValue(obj, value);
                    result = true;
                    break;
                }
            }
        }
        return result;
    }
}

/// <summary>
/// Links one property object to the document or occurrence it came from and to the row that owns
/// it, plus formula, model-state and read-only details used by the grid.
/// </summary>
public class NamePropMapping
{
    private object _docOrOcc;
    private object _prop;
    public PropType PropType;
    public object DocOrOcc 
    { 
        get { return _docOrOcc; }
        set
        {
            // Assigning an occurrence also caches its part document; an assembly occurrence gives
            // null, and assigning a Document leaves the previously cached value.
            _docOrOcc = value;
            if (_docOrOcc is ComponentOccurrence occ)
            {
                DocFromOcc = occ.Definition.Document as PartDocument;
            }
        }
    }
    
    public PartDocument DocFromOcc { get; set; }
    public object Prop 
    { 
        get { return _prop; }
        set
        {
            // HasFormula is recomputed only for a Property with a non-empty expression, for
            // example "=A+B" gives true; any other value keeps the earlier flag.
            _prop = value;
            if (_prop is Property propx)
            {
                if (!string.IsNullOrEmpty(propx.Expression))
                    HasFormula = propx.Expression.StartsWith("="); 
            }
        }
    }
    
    public bool HasFormula { get; set; }
    public ITPropertyCollection Parent { get; set; }
    public Dictionary<string, string> ModelStatesValues { get; set; }
    /// <summary>
    /// Set by the occurrence lookup for nested occurrences outside the active edit context.
    /// </summary>
    public bool ReadOnly { get; set; } = false;
}
}
