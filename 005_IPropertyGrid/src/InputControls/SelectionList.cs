/*
 * SelectionListItem ties a full name and a shortened display name to an Inventor Document or
 * ComponentOccurrence, and writes a value entered in the property grid into that object. Update
 * picks one path from the mapping's PropType and the runtime type of its Prop: a drawing-sheet
 * prompt, a mass-override reset, adding a missing user-defined property, changing an existing
 * property, setting mass, or assigning a material or appearance. Failures from the helper methods
 * are gathered and joined into one error message. The static invApp and WaitForVaultCheckout are
 * shared by every item and are changed during Update. SelectionList builds these items for a
 * ComboBox, shortening names from the left to fit its drop-down, and looks them up by full or
 * short name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CommonTools;
using Inventor;
using IPropertyGrid.Extensions;
using IPropertyGrid.ITPropertyDef;
using IPropertyGrid.MISC;
using IPropertyGrid.Properties;
using IPropertyGrid.UIAppearance;
using Syncfusion.Windows.Forms;
using File = System.IO.File;

namespace IPropertyGrid.InputControls
{
    public class SelectionListItem
    {
        /// <summary>
        /// Either a single path or several records joined by InventorApiExtensions.RecordSeparator,
        /// exactly as passed to SelectionList.AddByFullName.
        /// </summary>
        public string FullName;
        /// <summary>
        /// Left-ellipsized text sized to the ComboBox drop-down; SelectionList.GetFullName maps it
        /// back to FullName.
        /// </summary>
        public string ShortName;
        /// <summary>
        /// Expected to be a Document or a ComponentOccurrence; Update tests it with type patterns
        /// and skips the write when it matches neither.
        /// </summary>
        public object DocOrOcc;

        /// <summary>
        /// Static, so all items share one reference; Update reassigns it from GetInventorApp before
        /// toggling _LibraryDocumentModifiable, and the latest assignment wins.
        /// </summary>
        public static Application invApp;

        /// <summary>
        /// Set to true only while InventorApiExtensions.VaultCheckOut runs in Update, then restored
        /// to its earlier value in a finally block, so a nested or failing checkout cannot leave it
        /// stuck at true.
        /// </summary>
        public static bool WaitForVaultCheckout;

        public static int updateCounter = 0;

        /// <summary>
        /// Stores the three values as given, without checking them.
        /// </summary>
        public SelectionListItem(string fullName, string shortName, object docOrOcc)
        {
            FullName = fullName;
            ShortName = shortName;
            DocOrOcc = docOrOcc;
        }

        /// <summary>
        /// Returns false when npm or its display definition is missing, when a Vault checkout
        /// fails, or when adding or setting a property fails; on the other paths it returns true,
        /// including paths that change nothing. errorMessage ends up as the collected messages
        /// joined with CRLF, or stays as SetPvalue's message or empty.
        /// </summary>
        public bool Update(ITPropertyDef.NamePropMapping npm, string value, UpdateSettings settings, out string errorMessage)
        {
            var ret = true;
            errorMessage = string.Empty;

            // Each failing add or set adds one entry, prefixed with the document or occurrence
            // name where one is available; the entries are joined at the end of the method.
            List<string> MessageList = [];

            if (npm == null) // dann konnte keine DokumentProperty in SatzListe gefunden werden
                return false;

            // Prompt results are written through a dynamic call on the PromptDefinition's parent
            // and return right away, before the display-definition check; a Prop that is not a
            // PromptDefinition falls through to the normal path.
            if (npm.PropType == PropType.PromptFromDrawingSheet)
            {
                PromptDefinition pd = npm.Prop as PromptDefinition;
                if (pd != null)
                {
                    ((dynamic)pd.Parent).SetPromptResultText(pd.TextBox, value);

                    return true;
                }
            }

            // AddProperty needs the display definition for the data type and internal name, so
            // without it nothing can be added or checked.
            ITPropertyDef.ITPropertyDisplayDef tmpPropDef = npm.Parent != null ? npm.Parent.ITPropertyDisplayDef : null;

            if (tmpPropDef == null)
                return false;

            // Action buttons send their enum name as the value string; this one clears the
            // mass-override flag only when it is set, and returns true even when Prop is not
            // MassProperties.
            if (value == $"{Misc.ActionButtonAction.ResetMassOverridden}")
            {
                MassProperties prop = npm.Prop as MassProperties;
                if (prop != null && prop.MassOverridden)
                    prop.MassOverridden = false;

                return true;
            }

            if (value == $"{Misc.ActionButtonAction.ResetDateTime}")
                throw new NotImplementedException();


            // No property exists yet, so one is created in the user-defined set that matches
            // PropType; combinations not listed here, such as a suppressed occurrence, leave ret
            // true without writing anything.
            if (npm.Prop == null)
            {
                //property hinzufügen
                if (DocOrOcc is Document doc && npm.PropType == PropType.DocumentProperty)
                {
                    // Only a content or library part, with the library-folder edit setting on,
                    // gets temporary write access; the same flag tells the finally block whether
                    // to take the access away again.
                    bool ChangeTemporaryIfNeeded = false;

                    if (InventorApiExtensions.IsContentOrLibraryPart(doc) && Settings.Default.BibliotheksordnerEdit)
                    {
                        invApp = InventorApiExtensions.GetInventorApp(DocOrOcc);
                        ChangeTemporaryIfNeeded = true;
                    }

                    if (ChangeTemporaryIfNeeded && invApp != null)
                    {
                        invApp._LibraryDocumentModifiable = true;
                    }

                    // The finally block resets _LibraryDocumentModifiable even when AddProperty
                    // throws, so the library document does not stay writable.
                    try
                    {
                        if (!AddProperty(doc, value, tmpPropDef, out var msg))
                        {
                            MessageList.Add(msg);
                            ret = false;
                        }
                    }
                    finally
                    {
                        if (ChangeTemporaryIfNeeded && invApp != null)
                        {
                            invApp._LibraryDocumentModifiable = false;
                        }
                    }
                }
                else if (DocOrOcc is ComponentOccurrence occ && !occ.Suppressed && npm.PropType == PropType.OccurrenceProperty)
                {
                    if (!AddProperty(occ, value, tmpPropDef, out var msg))
                    {
                        MessageList.Add(msg);
                        ret = false;
                    }
                }
                else if (DocOrOcc is ComponentOccurrence vocc && npm.PropType == PropType.VirtualComponentProperty)
                {
                    if (!AddProperty(vocc, value, tmpPropDef, out var msg))
                    {
                        MessageList.Add(msg);
                        ret = false;
                    }
                }
            }
            else
            {
                // An existing property is only touched when its stringified value differs from the
                // text; for example, a stored "Steel" with text "Steel" skips the write and any
                // Vault checkout.
                var prop = npm.Prop as Property;
                if (prop != null && prop.Value.ToString() != value.ToString())
                {
                    switch (npm.PropType)
                    {
                        case PropType.DocumentProperty:

                            // Here invApp is fetched for every document, but write access is still
                            // only granted to library parts with the edit setting on.
                            if (DocOrOcc is Document docApp)
                            {
                                invApp = InventorApiExtensions.GetInventorApp(DocOrOcc);
                                bool ChangeTemporaryIfNeeded = false;

                                if (InventorApiExtensions.IsContentOrLibraryPart(docApp) && Settings.Default.BibliotheksordnerEdit)
                                    ChangeTemporaryIfNeeded = true;

                                if (ChangeTemporaryIfNeeded && invApp != null)
                                {
                                    invApp._LibraryDocumentModifiable = true;
                                }

                                try
                                {
                                    // When Vault reports that a checkout is needed, it must
                                    // succeed before the write; on failure the method returns
                                    // false with no message, and the outer finally still resets
                                    // the library flag.
                                    InventorApiExtensions.CheckVaultStatus(docApp, out var needsCheckout);

                                    if (needsCheckout)
                                    {
                                        // The previous flag value is kept so the finally block can
                                        // restore it rather than force it to false.
                                        var previousWaitFlag = WaitForVaultCheckout;
                                        WaitForVaultCheckout = true;

                                        var vaultCheckoutWatch = Stopwatch.StartNew();

                                        bool vaultOk = false;
                                        try
                                        {
                                            vaultOk = InventorApiExtensions.VaultCheckOut(docApp);
                                        }
                                        finally
                                        {
                                            // Wiederherstellen der Flag, egal ob Erfolg oder Exception
                                            WaitForVaultCheckout = previousWaitFlag;

                                            // Logs the document name read through Logger.Safe, the
                                            // checkout result and the elapsed milliseconds.
                                            Logger.WriteLine(
                                                $"VaultCheckOut {Logger.Safe(() => docApp.DisplayName)}: " +
                                                $"done={vaultOk}, {vaultCheckoutWatch.ElapsedMilliseconds} ms, " +
                                                $"WaitForVaultCheckout -> {previousWaitFlag}"
                                            );
                                        }

                                        if (vaultOk == false)
                                            return false;
                                    }

                                    if (!SetPvalue(prop, value, out errorMessage))
                                    {
                                        MessageList.Add(docApp.DisplayName + ": " + errorMessage);
                                        ret = false;
                                    }
                                }
                                finally
                                {
                                    if (ChangeTemporaryIfNeeded && invApp != null)
                                    {
                                        invApp._LibraryDocumentModifiable = false;
                                    }
                                }
                            }

                            break;
                        case PropType.OccurrenceProperty:
                            // Suppressed occurrences are skipped; occurrences with a
                            // VirtualComponentDefinition are skipped here because they are handled
                            // under VirtualComponentProperty.
                            if (DocOrOcc is ComponentOccurrence oc && !oc.Suppressed)
                            {
                                if ((oc.Definition as VirtualComponentDefinition) == null) //NonPropagateable ComponentOccurrences don't have properties and cannot be changed
                                {
                                    if (!SetPvalue(prop, value, out errorMessage))
                                    {
                                        MessageList.Add(oc.Name + ": " + errorMessage);
                                        ret = false;
                                    }
                                }
                            }

                            break;
                        case PropType.VirtualComponentProperty:
                            if (DocOrOcc is ComponentOccurrence vocc)
                            {
                                if (!SetPvalue(prop, value, out errorMessage))
                                {
                                    MessageList.Add(vocc.Name + ": " + errorMessage);
                                    ret = false;
                                }
                            }

                            break;
                        // A differing Property whose PropType is none of the three above raises
                        // NotImplementedException.
                        default:
                            throw new NotImplementedException();
                    }
                }
                else if (npm.Prop is MassProperties && double.TryParse(value, out double dValue))
                {
                    MassProperties mp = npm.Prop as MassProperties;
                    mp.CacheResultsOnCompute = false;

                    try
                    {
                        if (Math.Abs(mp.Mass - dValue) > 0.0001)
                            mp.Mass = dValue;
                    }
                    catch { } // #462
                }
                else if (npm.Prop is MaterialAsset)
                {
                    var pDoc = npm.DocOrOcc as PartDocument;
                    if (pDoc != null)
                    {
                        var oApp = (Application)pDoc.ComponentDefinition.Application;
                        AssetManager.SetMaterial(value, pDoc, oApp.ActiveMaterialLibrary, settings.ResetAppearanceOnMaterialChange, out _, false);
                    }
                    else
                    {
                        if (npm.DocOrOcc is AssemblyDocument)
                            throw new InvalidDataException();

                        ComponentOccurrence oc = npm.DocOrOcc as ComponentOccurrence;
                        if (oc != null)
                        {
                            if (oc.Definition is WeldsComponentDefinition)
                            {
                                var aDocWeldment = (AssemblyDocument)((WeldsComponentDefinition)oc.Definition).Document;
                                var oApp = (Application)aDocWeldment.ComponentDefinition.Application;

                                var m = (WeldmentComponentDefinition)aDocWeldment.ComponentDefinition;
                                var weldBeadMaterial = AssetManager.GetDocumentMaterial(oApp.ActiveMaterialLibrary, aDocWeldment, value);

                                // Assigns only when the material was found in the document and
                                // differs from the current bead material.
                                if (weldBeadMaterial != null)
                                    if (m.WeldBeadMaterial != weldBeadMaterial)
                                        m.WeldBeadMaterial = weldBeadMaterial;
                            }
                        }

                    }
                }
                else if (npm.Prop is Asset)
                {
                    PartDocument pDoc = npm.DocOrOcc as PartDocument;
                    if (pDoc != null)
                    {
                        var oApp = (Application)pDoc.ComponentDefinition.Application;
                        AssetManager.SetAppearance(value, pDoc, oApp.ActiveAppearanceLibrary);
                    }
                    else
                    {
                        ComponentOccurrence oc = npm.DocOrOcc as ComponentOccurrence;
                        if (oc != null)
                        {
                            if (oc.Definition is WeldsComponentDefinition)
                            {
                                var aDocWeldment = (AssemblyDocument)((WeldsComponentDefinition)oc.Definition).Document;
                                var oApp = (Application)aDocWeldment.ComponentDefinition.Application;

                                var m = (WeldmentComponentDefinition)aDocWeldment.ComponentDefinition;
                                var weldBeadAppearance = AssetManager.GetDocumentAppearance(oApp.ActiveAppearanceLibrary, aDocWeldment, value);

                                if (weldBeadAppearance != null)
                                    if (m.WeldBeadAppearance != weldBeadAppearance)
                                        m.WeldBeadAppearance = weldBeadAppearance;
                            }
                            else
                            {
                                var oApp = (Application)oc.Application;
                                AssetManager.SetAppearance(value, oc, oApp.ActiveAppearanceLibrary);
                            }
                        }
                    }
                }
            }

            // Joined messages replace any single message SetPvalue put into errorMessage.
            if (MessageList.Count > 0)
                errorMessage = string.Join("\r\n", MessageList);

            return ret;
        }

        /// <summary>
        /// prüft den string text für das ableiten nach ob es sich um ja oder nein / wahr oder falsch bzw true oder false handelt.
        /// - dabei kann der in al der string in der textbox auswählbare Inhalt sein. muss aber dann das ausgelesene localization-abhängige einlesen.
        /// 
        /// daher das zeugs am ende mit &lt;&lt;ist Ja?&gt;&gt;&lt;&lt;ist wahr?&gt;&gt;&lt;&lt;ist Nein?&gt;&gt;&lt;&lt;ist Falsch?&gt;&gt;
        /// </summary>
        private static bool SetPvalue(Property p, string text, out string errorMessage)
        {
            bool done = false;
            errorMessage = string.Empty;
            try
            {
                if (p.Value is bool)
                {
                    bool v = (bool)p.Value;
                    bool setBoolValue = false;
                    // true.ToString() gives "True", so the exact .NET spelling is tested first,
                    // case-sensitively; the constants after it are compared ignoring case.
                    if (text == true.ToString()) setBoolValue = true;
                    else if (text == false.ToString()) setBoolValue = false;
                    else if (text.Equals(Constants._JA_, StringComparison.OrdinalIgnoreCase)) setBoolValue = true;
                    else if (text.Equals(Constants._WAHR_, StringComparison.OrdinalIgnoreCase)) setBoolValue = true;
                    else if (text.Equals(Constants._NEIN_, StringComparison.OrdinalIgnoreCase)) setBoolValue = false;
                    else if (text.Equals(Constants._FALSCH_, StringComparison.OrdinalIgnoreCase)) setBoolValue = false;

                    if (setBoolValue != v)
                        p.Value = setBoolValue;
                }
                else
                {
                    // Num-Prop
                    if (p.Value is double)
                    {
                        double v = (double)p.Value;
                        if (double.TryParse(text, out var setDoubleValue))
                            if (Math.Abs(setDoubleValue - v) > 0.00001)
                                p.Value = setDoubleValue;
                    }
                    else if (p.Value is decimal)
                    {
                        decimal v = (decimal)p.Value;
                        if (decimal.TryParse(text, out var setDecimalValue))
                            if (Math.Abs(setDecimalValue - v) > 0.001m)
                                p.Value = setDecimalValue;
                    }
                    else if (p.Value is DateTime)
                    {
                        DateTime v = (DateTime)p.Value;
                        if (DateTime.TryParse(text, out var setDateTimeValue))
                            if (setDateTimeValue != v)
                                p.Value = setDateTimeValue;
                    }
                    else if ((p.Value is string) && p.Expression != text)
                        p.Value = text;
                }

                // Reached whenever no exception occurred, even if nothing was written.
                done = true;
            }
            catch
            {
                // The chain p.Parent.Parent.Parent is tested for a library or content Document; in
                // that case a message box is shown and errorMessage stays empty, otherwise the
                // message names the property and the text. Either way the method returns false.
                if (p.Parent.Parent.Parent is Document d && InventorApiExtensions.IsContentOrLibraryPart(d))
                {
                    MessageBoxAdv.Show(@"Das aktive Dokument ist zu Bearbeitung gesperrt (Bibliotheksteil?). Änderung nicht möglich!");
                }
                else
                {
                    errorMessage = $@"Dem Property {p.DisplayName} konnte der Wert {text} nicht zugewiesen werden.";
                }
            }

            return done;
        }

        /// <summary>
        /// Returns true without adding when the definition does not come from the document, does
        /// not apply to this document type, or is a system property, so Update counts these cases
        /// as success. Otherwise the property goes into the "Inventor User Defined Properties" set.
        /// </summary>
        private static bool AddProperty(Document doc, string text, ITPropertyDef.ITPropertyDisplayDef propDef, out string message)
        {
            message = string.Empty;

            if (!propDef.FromDocument)
                return true;

            if (propDef.IsValidDocType(doc.DocumentType) == false)
                return true;

            if (propDef.IsSystemProp)
                return true;

            return AddProperty(doc.PropertySets["Inventor User Defined Properties"], text, propDef, out message);
        }

        /// <summary>
        /// Virtual components take the set from their definition; other occurrences have occurrence
        /// property sets switched on first. Any exception, including one from enabling them,
        /// returns false with a message naming the dialog label.
        /// </summary>
        private static bool AddProperty(ComponentOccurrence oc, string text, ITPropertyDef.ITPropertyDisplayDef propDef, out string message)
        {
            var done = false;
            message = string.Empty;

            try
            {
                PropertySet propertySet;
                if ((oc.Definition as VirtualComponentDefinition) != null) //NonPropagateable ComponentOccurrences don't have properties and cannot be changed
                {
                    propertySet = ((VirtualComponentDefinition)oc.Definition).PropertySets["Inventor User Defined Properties"];
                }
                else
                {
                    if (oc.OccurrencePropertySetsEnabled == false)
                        oc.OccurrencePropertySetsEnabled = true;
                    propertySet = oc.OccurrencePropertySets["Inventor User Defined Properties"];
                }

                done = AddProperty(propertySet, text, propDef, out message);
            }
            catch
            {
                message = "Fehler beim Hinzufügen von " + propDef.DialogLabelName;
            }

            return done;
        }

        /// <summary>
        /// Adds one property under propDef.InternalName, with a value parsed to match DataType.
        /// When parsing fails, or the data type is none of the four handled, it returns false with
        /// an empty message; any exception from Add returns false with a message.
        /// </summary>
        private static bool AddProperty(PropertySet ps, string text, ITPropertyDef.ITPropertyDisplayDef propDef, out string message)
        {
            var done = false;
            message = string.Empty;

            try
            {
                if (propDef.DataType == ITPropertyDef.DataTypeEnum.TextProperty)
                {
                    ps.Add(text, propDef.InternalName);
                    done = true;
                }
                else if (propDef.DataType == ITPropertyDef.DataTypeEnum.NumProperty && double.TryParse(text, out var dval))
                {
                    ps.Add(dval, propDef.InternalName);
                    done = true;
                }
                else if (propDef.DataType == ITPropertyDef.DataTypeEnum.BoolProperty)
                {
                    // bool.TryParse accepts "true" and "false" in any case; the localized
                    // constants are only tried after it fails.
                    bool? val = default(bool?);
                    if (bool.TryParse(text, out var bval))
                    {
                        val = bval;
                    }
                    else if (text.Equals(Constants._JA_, StringComparison.OrdinalIgnoreCase)) val = true;
                    else if (text.Equals(Constants._WAHR_, StringComparison.OrdinalIgnoreCase)) val = true;
                    else if (text.Equals(Constants._NEIN_, StringComparison.OrdinalIgnoreCase)) val = false;
                    else if (text.Equals(Constants._FALSCH_, StringComparison.OrdinalIgnoreCase)) val = false;

                    if (val.HasValue) // if we could parse boolean value, we can add the prop.
                    {
                        ps.Add(val, propDef.InternalName);
                        done = true;
                    }
                }
                else if (propDef.DataType == ITPropertyDef.DataTypeEnum.DateProperty && DateTime.TryParse(text, out var dt))
                {
                    ps.Add(dt, propDef.InternalName);
                    done = true;
                }
            }
            catch
            {
                message = "Fehler beim Hinzufügen von " + propDef.DialogLabelName;
            }

            return done;
        }
    }

    /// <summary>
    /// A list of SelectionListItem whose short names are ellipsized to fit the drop-down of the
    /// ComboBox given at construction.
    /// </summary>
    public class SelectionList : List<SelectionListItem>
    {
        private readonly System.Drawing.Font font;
        private readonly int maxWidth;

        public SelectionList(System.Windows.Forms.ComboBox cobo)
        {
            font = cobo.Font;
            // The usable text width is the drop-down width minus a vertical scrollbar, measured
            // once; later changes to the ComboBox are not picked up.
            maxWidth = cobo.DropDownWidth - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
        }

        /// <summary>
        /// Empty names and null objects are ignored without notice; duplicate names are not
        /// checked.
        /// </summary>
        public void AddByFullName(string fullName, object docOrOcc)
        {
            if (string.IsNullOrEmpty(fullName))
                return;

            if (docOrOcc == null)
                return;

            // Record separators are swapped for '|' so PathEllipsizer shortens the records as
            // segments, while FullName keeps the original separator.
            if (fullName.Contains(InventorApiExtensions.RecordSeparator)) // multiple records?
            {
                var fullNames = fullName.Replace(InventorApiExtensions.RecordSeparator, "|");
                var shortNames = PathEllipsizer.LeftEllipsisPath(fullNames, '|', font, maxWidth);
                Add(new SelectionListItem(fullName, shortNames, docOrOcc));
            }
            else
            {
                var shortName = PathEllipsizer.LeftEllipsisPath(fullName, Path.DirectorySeparatorChar, font, maxWidth);
                Add(new SelectionListItem(fullName, shortName, docOrOcc));
            }
        }

        /// <summary>
        /// True when an item with this full name has a non-empty short name.
        /// </summary>
        public bool ContainsFullName(string fullName)
        {
            return !string.IsNullOrEmpty(GetShortName(fullName));
        }

        public bool ContainsShortName(string shortName)
        {
            return !string.IsNullOrEmpty(GetFullName(shortName));
        }

        /// <summary>
        /// Returns the first match; if two different full names were shortened to the same text,
        /// the earlier item wins.
        /// </summary>
        public string GetFullName(string shortName)
        {
            if (string.IsNullOrEmpty(shortName))
                return null;

            return this.FirstOrDefault(c => c.ShortName == shortName)?.FullName;
        }

        /// <summary>
        /// Only null is rejected here, so an empty string is matched against the stored names; null
        /// items in the list are skipped.
        /// </summary>
        public string GetShortName(string fullName)
        {
            if (fullName == null)
                return null;

            return this.FirstOrDefault(c => c != null && c.FullName == fullName)?.ShortName;
        }

        /// <summary>
        /// Counts the entries whose object is a Document, without comparing them with each other;
        /// occurrence entries are not counted.
        /// </summary>
        public int UniqueFilesCount()
        {
            return this.Count(c => c.DocOrOcc is Document);
        }
    }
}
