/*
 * Extension and helper methods that wrap the Inventor API for the property grid. FullPath and
 * OccurrenceFromPath turn an occurrence into a string of names joined by RecordSeparator and back
 * again, so an occurrence can be held as text and found later. GetModelStatesValues reads one
 * iProperty column out of a part's or assembly's model state table; it uses the heading map, which
 * is built on first use. The Vault helpers share the invApp cache filled by GetInventorApp: they
 * check the read-only flag, run Inventor's checkout command and then check again. The selection
 * helpers reduce a SelectSet to occurrences or drawing views, and can save and restore it.
 */
using Inventor;
using TR = IT2023Translate.Translator;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Application = Inventor.Application;
using Path = System.IO.Path;

namespace IPropertyGrid.Extensions
{


    public static class InventorApiExtensions
    {

        /// <summary>
        /// Getter für einen Pfad (Datensatztrennzeichenkette aus dem Namen jedes übergeordneten Exemplars) in einem Dokument zu einem Exemplar
        /// </summary>
        /// <param name="startOcc">Exemplar, für das der Pfad aus den Namen der übergeordneten Exemplare bestimmt wird.</param>
        /// <returns>String für den Pfad</returns>
        public static string FullPath(this ComponentOccurrence startOcc)
        {
            ComponentOccurrence? nextOcc = startOcc;
            List<string> DocNamesUpToTop = new List<string>();

            // Walks up through ParentOccurrence and collects names starting at the leaf; the loop
            // ends after the top-level occurrence, whose parent is null.
            do // do OccurrencePath traversal
            {
                DocNamesUpToTop.Add(nextOcc.Name);
                nextOcc = nextOcc.ParentOccurrence;
            } while (nextOcc != null); // until Assembly itself is reached

            // Reversed so the path reads from the top down. For Bolt:1 inside Sub:1, the list
            // [Bolt:1, Sub:1] becomes "Sub:1" RS "Bolt:1", which is the order OccurrenceFromPath
            // walks.
            DocNamesUpToTop = DocNamesUpToTop.AsEnumerable().Reverse().ToList();

            if (DocNamesUpToTop.Count > 0)
            {
                return string.Join(RecordSeparator, DocNamesUpToTop);
            }

            return string.Empty;
        }


        /// <summary>
        /// ComponentOccurrence Instanz zu einem OccurrencePath lesbaren Pfad im Kontext einer AssemblyComponentDefinition
        /// </summary>
        /// <param name="assmDef"></param>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public static ComponentOccurrence? OccurrenceFromPath(this AssemblyComponentDefinition? assmDef, string fullPath)
        {
            ComponentOccurrence? occ = null;

            // A null or empty path returns null before assmDef is touched.
            if (string.IsNullOrEmpty(fullPath))
            {
                return occ;
            }
            // Empty segments, such as those from a leading or doubled separator, are dropped, so a
            // path made only of separators reaches the next check and returns null.
            string[] pathParts = fullPath.Split(new string[] { RecordSeparator }, StringSplitOptions.RemoveEmptyEntries);

            if (pathParts.Length == 0)
            {
                return occ;
            }

            // Any exception in the walk turns into a null result, including one from a null
            // assmDef or from a failed top-level name lookup.
            try
            {
                // Go all subassemblies down to the occurrence in the fullPath.
                occ = assmDef.Occurrences.get_ItemByName(pathParts[0]);
                // Each later segment must match a SubOccurrence Name exactly and case-sensitively.
                // FirstOrDefault gives null when nothing matches; the next pass then returns null,
                // and if it was the last segment, null is returned after the loop.
                for (int i = 1; i < pathParts.Length; i++)
                {
                    if (occ != null)
                    {
                        occ = occ.SubOccurrences.Cast<ComponentOccurrence?>()
                                    .FirstOrDefault(c => c.Name == pathParts[i]);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
            return occ;
        }


        /// <summary>
        /// Gibt die Inventor-Anwendungsinstanz zurück, die dem angegebenen Dokument oder Exemplar zugeordnet ist.
        /// </summary>
        /// <param name="docOrOcc"></param>
        /// <returns></returns>
        public static Application GetInventorApp(object docOrOcc)
        {
            // The application is cached in the static invApp, and once it is set the argument is
            // ignored. If nothing is cached yet and the argument is none of the listed types, the
            // result stays null.
            if (invApp == null)
            {
                if (docOrOcc is ComponentOccurrence)
                {
                    invApp = (Application)(docOrOcc as ComponentOccurrence).Application;
                }
                else if (docOrOcc is PartDocument)
                {
                    invApp = (Application)(docOrOcc as PartDocument).ComponentDefinition.Application;
                }
                else if (docOrOcc is AssemblyDocument)
                {
                    invApp = (Application)(docOrOcc as AssemblyDocument).ComponentDefinition.Application;
                }
                else if (docOrOcc is PresentationDocument)
                {
                    // Presentation and drawing documents are reached through ActiveScene or
                    // TitleBlockDefinitions, because no ComponentDefinition is used for them here.
                    invApp = (Application)(docOrOcc as PresentationDocument).ActiveScene.Application;
                }
                else if (docOrOcc is DrawingDocument)
                {
                    invApp = (Application)(docOrOcc as DrawingDocument).TitleBlockDefinitions.Application;
                }
            }
            return invApp;
        }


        /// <summary>
        /// Hole die Zustände (FamilyTable-Zeilen) des Dokuments, falls vorhanden
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public static ModelStates GetModelStates(this Document document)
        {
            ModelStates modelStates = null;

            // Only part and assembly documents are read for model states; any other document type,
            // such as a drawing, returns null, and callers must check for it.
            if (document.DocumentType == DocumentTypeEnum.kPartDocumentObject)
            {
                modelStates = ((PartDocument)document).ComponentDefinition.ModelStates;
            }
            else if (document.DocumentType == DocumentTypeEnum.kAssemblyDocumentObject)
            {
                modelStates = ((AssemblyDocument)document).ComponentDefinition.ModelStates;
            }

            return modelStates;
        }

        public static Dictionary<string, string> GetModelStatesValues(this Document document, string iPropName)
        {

            // The heading map is built once and kept in the static field for every later call.
            if (InternalNameToColumnheader == null)
            {
                InternalNameToColumnheader = FillInternalNameToColHeaderDict();
            };


            Dictionary<string, string> stateNameValueDict = new();

            // Test, ob im Dokument Zustände definiert sind
            ModelStates modelStates = GetModelStates(document);
            // A document without model states, or without a state table, gives an empty dictionary
            // instead of null.
            if (modelStates == null)
            {
                return stateNameValueDict;
            }

            // Test, ob das Dokument eine Zustandstabelle enthält
            ModelStateTable oModelStateTable = modelStates.ModelStateTable;
            if (oModelStateTable == null)
            {
                return stateNameValueDict;
            }

            string iInternalPropName = CommonTools.PropertiesIO.GetInternalIpropName(iPropName);
            // Table headings have the form "name [tab]". Standard properties take their heading
            // from the map; any other name is treated as custom, so "Foo" is looked up as the
            // heading "Foo [Custom]".
            string iColHDR_InDoc = string.Empty;
            if (InternalNameToColumnheader.ContainsKey(iInternalPropName))
            {
                iColHDR_InDoc = InternalNameToColumnheader[iInternalPropName];
            }
            else
            {
                iColHDR_InDoc = iInternalPropName + " [Custom]";
            }




            int rowCount = oModelStateTable.TableRows.Count;
            int colCount = oModelStateTable.TableColumns.Count;

            // Tables with more columns than the MaxExemplare setting are not read and give an
            // empty result.
            if (colCount > IPropertyGrid.Properties.Settings.Default.MaxExemplare)
            {
                return stateNameValueDict;
            }

            int colFound = 0;

            // Column 1 holds the state name, so the search starts at column 2; colFound stays 0
            // when no heading matches.
            for (int i = 2; i <= colCount; i++)
            {
                string colHDR = (oModelStateTable.TableColumns[i]).Heading;
                if (colHDR == iColHDR_InDoc)
                {
                    colFound = i;
                    break;
                }
            }

            // Header nicht enthalten?
            if (colFound < 2)
            {
                return stateNameValueDict;
            }

            // Werte je Zustand lesen
            for (int k = 1; k <= rowCount; k++)
            {
                // Rows are 1-based. Each row maps the state name in column 1 to the cell in the
                // found column, and rows where either cell is invalid are skipped.
                try
                {
                    ModelStateTableRow tableRow = (oModelStateTable.TableRows)[k];

                    if (tableRow[1].IsValid && tableRow[colFound].IsValid)
                    {
                        // Add throws on a repeated state name and the empty catch drops that row,
                        // so the first row with a given name wins.
                        stateNameValueDict.Add(tableRow[1].Value, tableRow[colFound].Value);
                    }

                }
                catch
                {

                }

            }

            return stateNameValueDict;
        }

        /// <summary>
        /// Maps internal iProperty names to model state table headings. Most headings are the name
        /// followed by its tab in brackets, but some differ: "Cost" maps to "Estimated Cost
        /// [Project]" and "Cost Center" maps to "CostCenter [Project]". The heading therefore
        /// cannot be built just by appending the tab.
        /// </summary>
        private static Dictionary<string, string> FillInternalNameToColHeaderDict()
        {
            // enum: InternalName:  https://help.autodesk.com/view/INVNTOR/2024/ENU/?guid=GUID-81C1F3D1-9AAB-4C70-8A3C-0F76CD9D3A01
            // Tab: Summary (Zusammenfassung)
            return new()
{
                // Title – Titel der Datei
            {"Title", "Title [Summary]" },

                // Subject – Betreff/Beschreibung der Datei
                {"Subject", "Subject [Summary]" },

                // Author – Bearbeiter
                {"Author", "Author [Summary]" },

                // Manager – Leiter
                {"Manager", "Manager [Summary]" },

                // Company – Unternehmen
                {"Company", "Company [Summary]" },

                // Category – Kategorie (manchmal genutzt für Kategorienzweck)
                {"Category", "Category [Summary]" },

                // Keywords – Schlüsselwörter
                {"Keywords", "Keywords [Summary]" },

                // Comments – Kommentar(e)
                {"Comments", "Comments [Summary]" },

                // Project Tab:

                {"Part Number", "Part Number [Project]" },

                {"Stock Number", "Stock Number [Project]" },
                // Description – Beschreibung (Bauteil/Baugruppe)
                {"Description", "Description [Project]" },

                // Revision Number – Revisionsnummer
                {"Revision Number", "Revision Number [Project]" },

                // Project – Projektname
                {"Project", "Project [Project]" },

                // Designer – Konstrukteur
                {"Designer", "Designer [Project]" },

                // Engineer – Entwicklung
                {"Engineer", "Engineer [Project]" },

                // Authority – Werksnorm

                {"Authority", "Authority [Project]" },

                // Cost Center – Kostenstelle
                {"Cost Center", "CostCenter [Project]" },

                // Cost – Kosten
                {"Cost", "Estimated Cost [Project]" },

                // Creation Time – Erstellungszeit
                {"Creation Time", "Date Created [Project]" },

                // Vendor – Hersteller/Lieferant                
            {"Vendor", "Vendor [Project]" },

                // Catalog Web Link – Link zum Hersteller
                {"Catalog Web Link", "WebLink [Project]" },

                // Status Tab:

                // User Status – Entwicklungsstatus (Status-Dropdown)
                {"User Status", "UserStatus [Status]" },

                // Design Status – Bearbeitungsstatus (Abgeschlossen/In Arbeit etc.)
                {"Design Status", "DesignStatus [Status]" },

                // Checked By – Geprüft von
                {"Checked By", "CheckedBy [Status]" },

                // Date Checked – Geprüft am
                {"Date Checked", "DateChecked [Status]" },

                // Engr Approved By – Entwicklung freigegeben von
                {"Engr Approved By", "EngrApprovedBy [Status]" },

                // Engr Date Approved – Entwicklung freigegeben am
                {"Engr Date Approved", "DateEngApproved [Status]" },

                // Mfg Approved By – Fertigung freigegeben von
                {"Mfg Approved By", "MfgApprovedBy [Status]" },

                // Mfg Date Approved – Fertigung freigegeben am
                {"Mfg Date Approved", "DateMfgApproved [Status]" },

                {"Material", "Material [Physical]" }
            };



        }
        /// <summary>
        /// Char 30 joins names in FullPath and splits them in OccurrenceFromPath; an occurrence
        /// name that contains it would split into two segments.
        /// </summary>
        public static readonly string RecordSeparator = Convert.ToChar(30).ToString();
        /// <summary>
        /// Cached application shared by the methods here; GetInventorApp sets it, and the Vault
        /// helpers reassign it through the same call.
        /// </summary>
        public static Application? invApp = null;
        /// <summary>
        /// Filled on first use by GetModelStatesValues.
        /// </summary>
        public static Dictionary<string, string>? InternalNameToColumnheader = null;


        /// <summary>
        /// Sets requiresCheckOut only when the active project is in Vault mode and the document's
        /// file has the read-only attribute; for any other project type it stays false and nothing
        /// is logged.
        /// </summary>
        public static void CheckVaultStatus(this Document doc, out bool requiresCheckOut )
        {
            requiresCheckOut = false;


            invApp = GetInventorApp(doc);
            DesignProject? dp = invApp.DesignProjectManager.ActiveDesignProject;
            if (dp.ProjectType == MultiUserModeEnum.kVaultMode) // Vault
            {
                FileInfo? fi = new(doc.FullFileName);
                if (fi.Attributes.HasFlag(FileAttributes.ReadOnly))
                {
                    requiresCheckOut = true;
                }
                Logger.WriteLine($"CheckVaultStatus: {doc.FullFileName} | ProjectType={dp.ProjectType} | " +
                         $"Attribute={fi.Attributes} | Content={(doc is PartDocument pd && pd.ComponentDefinition.IsContentMember)} | " +
                         $"requiresCheckOut={requiresCheckOut}");


            }
        }

        /// <summary>
        /// Asks the user, with Inventor's main window as the dialog owner, whether to check the
        /// file out, and answering No returns false at once. Otherwise it runs a Vault checkout
        /// command and returns true only if CheckVaultStatus no longer finds the file read-only
        /// afterwards.
        /// </summary>
        public static bool VaultCheckOut(this Document doc)
        {
            invApp = GetInventorApp(doc);


            // ReadOnly
            var confirm = !(MessageBox.Show(Control.FromHandle((IntPtr)invApp.MainFrameHWND),
                // Die Datei {xxx} ist nicht ausgecheckt!
                // Möchten Sie die Datei jetzt auschecken?
                 TR.Translate("Die Datei {FullFileName} ist nicht ausgecheckt!", 40, Path.GetFileName(doc.FullFileName), null) + "\r\n\r\n" +
                 TR.Translate("Möchten Sie die Datei jetzt auschecken?", 41, null, null),
                 "iProperty-Browser",
                  MessageBoxButtons.YesNo,
                   MessageBoxIcon.Question) == DialogResult.No);

            if (confirm == false)
            { return false; }



            // The command depends on context. In the document's own environment, VaultCheckoutTop
            // runs when nothing is selected or a drawing is active; otherwise VaultCheckout acts
            // on the selection.
            SelectSet selSet = ((Document)invApp.ActiveDocument).SelectSet;
            ControlDefinition contDef = null;

            if (invApp.ActiveDocument == invApp.ActiveEditDocument) // aktives Dokument ist gleichzeitig das in der Bearbeitungsumgebung
            {
                if (selSet.Count == 0)//kein Bauteil ausgewählt
                {
                    contDef = invApp.CommandManager.ControlDefinitions["VaultCheckoutTop"];
                }
                else if (invApp.ActiveDocumentType == DocumentTypeEnum.kDrawingDocumentObject)
                {  // wenn das aktive Dokument eine Zeichnung ist
                    contDef = invApp.CommandManager.ControlDefinitions["VaultCheckoutTop"];
                }
                else              // Bauteil oder Baugruppe
                {
                    contDef = invApp.CommandManager.ControlDefinitions["VaultCheckout"];
                }
            }
            else                    // andere Umgebung als die des Dokuments
            {
                // CheckOut
                if (selSet.Count == 0) //kein Bauteil selektiert
                {
                    // While editing inside another document, an empty selection is filled with the
                    // assembly's active occurrence so that VaultCheckout has a target; this
                    // changes the user's selection. If the selection is still empty, no command
                    // runs.
                    if (invApp.ActiveDocument is AssemblyDocument assmDoc)
                    {
                        selSet.Select(assmDoc.ComponentDefinition.ActiveOccurrence);
                    }
                }
                if (selSet.Count > 0)
                {
                    contDef = invApp.CommandManager.ControlDefinitions["VaultCheckout"];
                }
            }
            try
            {
                if (contDef != null)
                {
                    // Execute2(true) runs the command synchronously so the status check below sees
                    // its effect; a failure is swallowed and shows up only as the file still being
                    // read-only.
                    contDef.Execute2(true);
                }
            }
            catch { }

            doc.CheckVaultStatus(out bool requiresCheckOut);
            return !requiresCheckOut;

        }
        /// <summary>
        /// True when the document cannot be modified, is a Content Center part member, or lies
        /// under one of the active project's library paths.
        /// </summary>
        public static bool IsContentOrLibraryPart(this Document doc)
        {
            bool isContentMember = false;
            if (doc is PartDocument partDocument)
            {
                isContentMember = partDocument.ComponentDefinition.IsContentMember;
            }
            bool inLibrary = false;
            DesignProject? dp = ((Application)doc.Parent).DesignProjectManager.ActiveDesignProject;
            foreach (ProjectPath lp in dp.LibraryPaths)
            {
                // Library paths may be relative, so they are resolved against the folder of the
                // project file and normalized through Uri and GetFullPath.
                string lpath = Path.GetFullPath(new Uri(Path.Combine(Path.GetDirectoryName(dp.FullFileName), lp.Path)).LocalPath);
                // A separator is appended so that C:\Lib matches C:\Lib\a.ipt but not
                // C:\Library\a.ipt; the comparison ignores case.
                if (doc.FullFileName.StartsWith(lpath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                {
                    inLibrary = true;
                    break;
                }
            }
            return doc.IsModifiable == false || isContentMember || inLibrary;
        }

        public static Document? ReferenceDocument(this DrawingView drView)
        {
            // Returns null when the view has no descriptor or when resolving the referenced
            // document throws.
            if (drView.ReferencedDocumentDescriptor != null)
            {
                try
                {
                    return drView.ReferencedDocumentDescriptor.ReferencedDocument as Document;
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// A linear scan that compares with the == operator on object, which is reference identity
        /// rather than Equals.
        /// </summary>
        public static bool Contains(this ObjectCollection collection, object item)
        {
            foreach (object obj in collection)
            {
                if (obj == item)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps selected occurrences that are not suppressed (suppressed ones are kept too when
        /// ignoreSuppressed is false) and whose definition is a weldment or virtual component or
        /// whose referenced file was found.
        /// </summary>
        public static List<ComponentOccurrence> FilterOccurrences(this SelectSet selSet, bool ignoreSuppressed = true)
        {
            List<ComponentOccurrence> retSelOccs = new();
            // Set by the first occurrence whose definition can be read; after that, only
            // occurrences of the same kind (weldment or not) are kept. Selecting part P and then
            // weldment W keeps only P; selecting W first keeps only W.
            bool? hasWeldMember = null;
            foreach (object oSelEn in selSet)
            {
                if (oSelEn is not ComponentOccurrence selOcc)
                {
                    continue;
                }
                try
                {
                    if (selOcc.Suppressed && ignoreSuppressed)
                    {
                        continue;
                    }
                    ComponentDefinition cDef = selOcc.Definition;
                    hasWeldMember ??= cDef is WeldsComponentDefinition;
                    bool isWeldMember = cDef is WeldsComponentDefinition;
                    bool isVirtualComp = cDef is VirtualComponentDefinition;
                    if (hasWeldMember == true && isWeldMember == false)
                    {
                        continue;
                    }
                    if (hasWeldMember == false && isWeldMember == true)
                    {
                        continue;
                    }
                    // Weldment and virtual definitions are added without a file check; other
                    // occurrences need a found referenced file.
                    if (isWeldMember || isVirtualComp)
                    {
                        retSelOccs.Add(selOcc);
                    }
                    else if (selOcc.ReferencedFileDescriptor != null && selOcc.ReferencedFileDescriptor.DocumentFound)
                    {
                        retSelOccs.Add(selOcc);
                    }
                }
                catch (Exception ex)
                {
                    // An exception while reading one occurrence skips only that occurrence.
                    Logger.WriteLine($"FilterOccurrences: Exemplar übersprungen ({ex.GetType().Name})");
                }
                // In der Bauteilpriorität Baugruppen-Exemplare entfernen — ein Bauteil bearbeiten bedeutet
                // immer die Eigenschaften des Bauteils selbst.
                // Separat abgesichert: der Nachfilter darf niemals die bereits gesammelte Liste kippen.
                if (retSelOccs.Count > 0) // wieder eines zum Test der Umgebung
                {
                    // This post-filter runs after each selected item inside the loop. With part
                    // selection priority on the active document, it removes assembly occurrences,
                    // walking backwards so that RemoveAt does not shift indices not yet visited.
                    try
                    {
                        if (((Document)((Application)retSelOccs[0].Definition.Application).ActiveDocument).SelectionPriority == SelectionPriorityEnum.kPartPriority)
                        {
                            int anzOcc = retSelOccs.Count;
                            for (int c = retSelOccs.Count - 1; c >= 0; c--)
                            {
                                if (retSelOccs[c].DefinitionDocumentType == DocumentTypeEnum.kAssemblyDocumentObject)
                                {
                                    retSelOccs.RemoveAt(c);
                                }
                            }
                            if (retSelOccs.Count != anzOcc)
                            {
                                Logger.WriteLine($"FilterOccurrences: Bauteilpriorität, {anzOcc - retSelOccs.Count} Baugruppe(n) entfernt, {retSelOccs.Count} verbleiben");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLine($"FilterOccurrences: Nachfilter übersprungen ({ex.GetType().Name} 0x{ex.HResult:X8}), {retSelOccs.Count} Exemplar(e) ungefiltert");
                    }
                }
            }
            return retSelOccs;
        }
        public static List<DrawingView> FilterDrawingViews(this SelectSet selSet)
        {
            List<DrawingView> retViews = new();
            foreach (object o in selSet)
            {
                // Keeps only drawing views whose referenced file was found; other selected objects
                // are ignored.
                if (o is DrawingView dv && dv.ReferencedFile?.DocumentFound == true)
                {
                    retViews.Add(dv);
                }
            }
            return retViews;
        }
        public static void CopySelectedOccurrencesTo(this SelectSet selSet, ObjectCollection objColl)
        {
            // Gather occurrences that are not suppressed.
            List<ComponentOccurrence> retSelOccs = FilterOccurrences(selSet);
            // Paired with RestoreSelectedOccurrencesFrom, this lets a caller save the filtered
            // selection into objColl and reselect it later.
            foreach (ComponentOccurrence o in retSelOccs)
            {
                objColl.Add(o);
            }
        }
        public static void RestoreSelectedOccurrencesFrom(this SelectSet selSet, ObjectCollection objColl)
        {
            // Clear current selections
            selSet.Clear();
            // Only what objColl holds is reselected, so anything FilterOccurrences dropped, such
            // as drawing views or suppressed occurrences, does not come back.
            selSet.SelectMultiple(objColl);
        }
    }
}
