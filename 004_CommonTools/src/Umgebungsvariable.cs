/*
 * Resolves %Tag% placeholders in a text against the running Inventor instance and a document, and
 * builds a context menu that inserts those placeholders into text inputs. The static Auflösen
 * overloads keep the application and document in static fields and scan the text for %...% pairs.
 * Each tag gets a value from one switch, an optional (start,length) or (-n) range is applied, and
 * every copy of the tag is replaced; an ERSETZE(text? a | b) rewrite follows. The instance part
 * builds the menu, records which control opened it, and edits that control's text at the caret on
 * click.
 */
using Inventor;
using IT2023Translate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Environment = System.Environment;
using Path = System.IO.Path;
using Size = System.Drawing.Size;

namespace CommonTools
{
    /// <summary>
    /// Auflösung von Umgebungsvariablen
    /// eigene Tags werden mit % gekapselt und beim Auflösungsvorgang direkt ersetzt: z.B. %ProjName%, %ProjVerz%, %Pfad%, %Dateiname%, %Endung%
    /// 
    /// Tags ab .NET 4.0: https://learn.microsoft.com/en-us/dotnet/api/system.environment.getfolderpath?view=net-6.0
    /// Tags bis .NET 3.5
    /// %CommonProgramFiles% z.B. C:\Program Files (x86)\Common Files
    /// %CommonProgramW6432% z.B. C:\Program Files\Common Files
    /// %ProgramFiles% z.B. C:\Program Files (x86)
    /// %ProgramW6432% z.B. C:\Program Files
    /// </summary>
    public class Umgebungsvariable
    {
        /// <summary>
        /// Shared by every call of both Auflösen overloads. It is set by the four-argument
        /// overload, or filled once from the running Inventor instance, and nothing here resets it
        /// to null.
        /// </summary>
        static Inventor.Application _inventorapp;
        /// <summary>
        /// The last document passed to the four-argument overload. The two-argument overload keeps
        /// using it, and while it is null all document-based tags resolve to an empty string.
        /// </summary>
        static Inventor.Document _oDoc;
        /// <summary>
        /// Holds the strip built for the input most recently passed to
        /// InitializeContextMenu(Control); the parameterless builder does not set it.
        /// </summary>
        private ContextMenuStrip ContextMenuStripITPlatzhalter;
        /// <summary>
        /// Besides being a menu entry, its Text is what the click handler compares against to
        /// recognise the copy command, so changing the caption changes that comparison too.
        /// </summary>
        private ToolStripMenuItem kopierenToolStripMenuItem;
        /// <summary>
        /// Its Text is likewise used by the click handler to recognise the paste command.
        /// </summary>
        private ToolStripMenuItem einfügenToolStripMenuItem;
        private ToolStripMenuItem projekteigenschaftenToolStripMenuItem;
        private ToolStripMenuItem allgemeineDateieigenschaftenToolStripMenuItem;
        private ToolStripMenuItem iPropertiesToolStripMenuItem;
        private ToolStripMenuItem physPropsToolsStripMenuItem;
        private ToolStripMenuItem modelStateToolStripMenuItem;
        private ToolStripMenuItem stklFilterToolStripMenuItem;
        private ToolStripMenuItem datumUhrzeitJetztHeuteToolStripMenuItem;
        private ToolStripMenuItem blatteigenschaftenToolStripMenuItem;
        private ToolStripMenuItem windowsEnvVarToolStripMenuItem;
        private ToolStripMenuItem ersetzenToolStripMenuItem;
        private ToolStripMenuItem ähnlichToolStripMenuItem;
        private ToolTip toolTipTextBox;
        /// <summary>
        /// Maps the exact Text of a menu item to the tooltip shown on hover. It is rebuilt on every
        /// menu build and read by ToolStripMenuItem_MouseEnter.
        /// </summary>
        private Dictionary<string, string> contextMenuTooltips;
        private Control contextMenuSource; // Speichert die Quelle des Kontextmenüs

        /// <summary>
        /// Stores both arguments in the static fields before resolving, so later two-argument calls
        /// see this document. Passing a null application makes the other overload look up the
        /// running instance. Each call replaces the document seen by later callers, because the
        /// fields are shared by all of them.
        /// </summary>
        public static string Auflösen(string text, Inventor.Application inventorapp, Inventor.Document documentobject, string stücklisteZeilenfilter = "")
        {
            _inventorapp = inventorapp;
            _oDoc = documentobject;
            return Auflösen(text, stücklisteZeilenfilter);
        }
        /// <summary>
        /// Replaces every %Tag% in the text and returns the result. Without a prior document this
        /// falls back to the running Inventor instance, but document tags stay empty. Any exception
        /// ends resolution and returns the text as far as it was resolved. An empty input throws at
        /// text[0] and comes back empty through the catch.
        /// </summary>
        public static string Auflösen(string text, string stücklisteZeilenfilter = "")
        {
            // Trim runs before the try block, so a null text throws to the caller instead of being
            // caught. Leading and trailing whitespace is removed even when the text holds no tag.
            text = text.Trim();
            try
            {
                if(_inventorapp == null)
                {
                    // If no Inventor instance is running, GetActiveObject throws. The catch below
                    // then returns the trimmed text unchanged. A found instance stays cached in
                    // the static field for later calls.
                    _inventorapp = Marshal.GetActiveObject("Inventor.Application") as Inventor.Application;
                }
                // i is the scan position. The do-while runs its body once before checking the
                // length, which is why an empty text reaches text[0].
                int i = 0;
                do
                {
                    // Only a '%' starts a tag. Every other character just advances the scan.
                    if(text[i] == '%')
                    {
                        // k > i holds only when a closing '%' exists, since IndexOf returns -1
                        // otherwise. A lone '%' therefore stays in the text as a literal.
                        int k = text.IndexOf('%', i + 1);
                        if(k > i)
                        {
                            // Example: in "X_%Pfad(3,6)%" the scan stops at i=2 and finds k=12.
                            // The tag is "Pfad(3,6)" and fullTag is "%Pfad(3,6)%", which is the
                            // string replaced later.
                            string tag = text.Substring(i + 1, k - i - 1);
                            string fullTag = "%" + tag + "%";
                            int startSubstring = tag.IndexOf('(');
                            int endSubstring = tag.IndexOf(')');
                            // A range needs ')' as the tag's last character and '(' at index 4 or
                            // later, since "Pfad".Length - 1 is 3. Tag names shorter than four
                            // characters cannot carry a range; "Pfad(3,6)" qualifies with '(' at
                            // index 4.
                            bool hasSubstring = endSubstring == tag.Length - 1 && startSubstring > "Pfad".Length - 1;
                            int textStart = -1, textLaenge = -1, textMaxLaenge = 257; // 257 da noch Prüfung stattfindet, falls negativer Wert übergeben wird
                            if(hasSubstring) // z.B. Pfad(3) oder Pfad(3,6)
                            {
                                // "3,6" gives two parts and "-5" gives one. With more commas
                                // neither branch runs, so the tag keeps its parentheses and ends
                                // up in the default branch under that full name.
                                var substring = tag.Substring(startSubstring + 1, endSubstring - startSubstring - 1).Split(',');
                                if(substring.Length == 2)
                                {
                                    // TryParse sets 0 when the text is not a number. After the
                                    // decrement below, the start becomes -1 and the range check
                                    // later skips the range, leaving the value whole.
                                    int.TryParse(substring[0], out textStart);
                                    textStart--; // den Wert im Tag 3, Pfad(3) ergibt C:, entspricht aber Index 2 im equivalentenString: C:\Vault...  Tag Pfad(4) ergibt dann \Vault.
                                    // The range is applied later only if this length is greater
                                    // than zero.
                                    int.TryParse(substring[1], out textLaenge);
                                    if(startSubstring > 1)
                                    {
                                        tag = tag.Substring(0, startSubstring); // Beispiel Pfad(3,6), jetzt Pfad
                                    }
                                }
                                else if(substring.Length == 1)
                                {
                                    // Only a negative single number has an effect. "Pfad(-5)"
                                    // turns into 5, meaning "keep the last five characters". Zero,
                                    // a positive number or an unparsable one resets to 257, and
                                    // then nothing is cut.
                                    int.TryParse(substring[0], out textMaxLaenge);
                                    if(textMaxLaenge > -1)
                                    {
                                        textMaxLaenge = 257;
                                    }
                                    else
                                    {
                                        textMaxLaenge *= -1;
                                    }
                                    if(startSubstring > 1)
                                    {
                                        tag = tag.Substring(0, startSubstring); // Beispiel Pfad(3), jetzt Pfad
                                    }
                                }
                            }
                            string dateiNameÄhnliche = "";
                            // Substring(i) looks only at the tag starting at the current '%', so a
                            // bracket form anywhere else does not trigger this.
                            if(text.Substring(i).StartsWith("%Dateiname[") || text.Substring(i).StartsWith("%Filename["))
                            {
                                // Both brackets are searched from the start of the whole text, not
                                // from i, so the first '[' and the first ']' in the text supply
                                // the pattern. For "%Dateiname[0,15]%" the pattern is "0,15".
                                int von = text.IndexOf('[');
                                int bis = text.IndexOf(']');
                                dateiNameÄhnliche = text.Substring(von + 1, bis - von - 1);
                                // Only this tag name is reset to Dateiname. fullTag keeps the
                                // full tag with brackets, so the replacement below still finds it.
                                tag = "Dateiname";
                            }

                            // FileLocations is read for every tag, including tags that do not use
                            // it. A failure here also ends resolution through the outer catch.
                            Inventor.FileLocations loc = _inventorapp.FileLocations;
                            // Cases that break early leave this empty string. The tag is then
                            // removed from the text rather than kept.
                            string value = "";
                            switch(tag)
                            {
                                case "ProjName":
                                    // Example: a project file "D:\Projekte\Samples.ipj" gives
                                    // "Samples", and the ProjVerz case below gives "D:\Projekte".
                                    value = Path.GetFileNameWithoutExtension(loc.FileLocationsFile);
                                    break;
                                case "ProjVerz":
                                case "ProjFolder":
                                    value = Path.GetDirectoryName(loc.FileLocationsFile);
                                    break;
                                case "Workspace":
                                    // The workspace path comes straight from FileLocations, with
                                    // no document needed.
                                    value = loc.Workspace;
                                    break;
                                case "Material":
                                case "Werkstoff":
                                    // Only part documents carry a material here. Assemblies,
                                    // drawings and a missing document give an empty value.
                                    if(_oDoc is PartDocument oPart1)
                                    {
                                        value = oPart1.ComponentDefinition.Material.Name;
                                    }
                                    else
                                    {
                                        value = "";
                                    }
                                    break;
                                case "Vollst.Pfad":
                                case "FullFileName":
                                    if(_oDoc == null)
                                        break;
                                    // The full path of the document including its extension, e.g.
                                    // "C:\Teile\Welle.ipt".
                                    value = _oDoc.FullFileName;
                                    break;
                                case "Pfad":
                                case "Path":
                                    if(_oDoc == null)
                                        break;
                                    // GetDirectoryName drops the file name and leaves no trailing
                                    // separator: "C:\Teile\Welle.ipt" gives "C:\Teile".
                                    value = Path.GetDirectoryName(_oDoc.FullFileName);
                                    break;
                                case "Filename":
                                case "Dateiname":
                                    if(dateiNameÄhnliche.Length > 0)
                                    {
                                        // The folder to search is read from the text before its
                                        // first '%'. For "C:\Zeichnungen\%Dateiname[0,15]%" that
                                        // is "C:\Zeichnungen\", whose directory name is
                                        // "C:\Zeichnungen".
                                        int endPathPos = text.IndexOf("%");
                                        if(endPathPos == -1)
                                        {
                                            endPathPos = text.Length - 1;
                                        }
                                        // If no folder can be derived, or there is no document,
                                        // the value stays empty.
                                        var Pfad = Path.GetDirectoryName(text.Substring(0, endPathPos));
                                        if(Pfad == null || _oDoc == null) break;
                                        // Only files directly in that folder are listed, not
                                        // subfolders. FindBy receives them with the bracket
                                        // pattern, the extension list ".idw|.dwg" and the current
                                        // document's name; its first returned entry is used as the
                                        // value exactly as returned.
                                        List<string> fileList = FindSimilarFilenames.FindBy(Directory.GetFiles(Pfad, "*.*").ToList(), dateiNameÄhnliche, ".idw|.dwg", Path.GetFileNameWithoutExtension(_oDoc.FullFileName));
                                        if(fileList.Count > 0)
                                        {
                                            value = fileList[0];
                                            break;
                                        }
                                        if(_oDoc == null)
                                            break;
                                        // When FindBy finds nothing, the tag falls back to the
                                        // plain document name without extension.
                                        value = Path.GetFileNameWithoutExtension(_oDoc.FullFileName);
                                        break;
                                    }
                                    if(_oDoc == null)
                                        break;
                                    // The plain %Dateiname%: "C:\Teile\Welle.ipt" gives "Welle".
                                    value = Path.GetFileNameWithoutExtension(_oDoc.FullFileName);
                                    break;
                                case "Extension":
                                case "Endung":
                                    if(_oDoc == null)
                                        break;
                                    // GetExtension includes the dot, e.g. ".ipt". A file without
                                    // extension gives an empty string and the tag is removed.
                                    value = Path.GetExtension(_oDoc.FullFileName);
                                    if(string.IsNullOrEmpty(value))
                                        break;
                                    // Drops the leading dot, so ".ipt" becomes "ipt".
                                    value = value.Substring(1, value.Length - 1);
                                    break;
                                case "Blattname":
                                    // Sheet tags only resolve for drawings. For other document
                                    // types, or without a document, the tag becomes empty.
                                    if(_oDoc?.DocumentType != DocumentTypeEnum.kDrawingDocumentObject)  // 12292 = kDrawingDocumentObject
                                        break;
                                    // This cast cannot fail, because the document type was checked
                                    // just above.
                                    DrawingDocument oDrawing0 = (DrawingDocument)_oDoc;
                                    if(oDrawing0.Sheets.Count > 0)
                                    {
                                        // Characters that are invalid in file names are removed
                                        // from the sheet name, so a ':' in it disappears; e.g.
                                        // "A:1" gives "A1".
                                        value = SonderzeichenBereinigen(oDrawing0.ActiveSheet.Name);
                                    }
                                    break;
                                case "Blattnr":
                                    if(_oDoc?.DocumentType != DocumentTypeEnum.kDrawingDocumentObject)  // 12292 = kDrawingDocumentObject
                                        break;
                                    // Sheets is searched for the active sheet. Inventor
                                    // collections start at 1, so the value is the 1-based
                                    // position, e.g. "2" for the second sheet; with no match the
                                    // value stays empty.
                                    DrawingDocument oDrawing = (DrawingDocument)_oDoc;
                                    for(int sindex = 1; sindex <= oDrawing.Sheets.Count; sindex++) // bei Collections fängt der Index bei 1 an!
                                    {
                                        if(oDrawing.Sheets[sindex] == oDrawing.ActiveSheet)
                                        {
                                            value = sindex.ToString();
                                            break;
                                        }
                                    }
                                    break;
                                case "Masse":
                                    if(_oDoc is PartDocument oPart)
                                    {
                                        // The mass is rounded to as many decimals as the
                                        // document's length display precision and formatted with
                                        // the current culture. Math.Round(double, int) rounds
                                        // midpoints to even.
                                        value = Math.Round(PropertiesIO.MassFromComponentDef(oPart.ComponentDefinition as Inventor.ComponentDefinition), oPart.UnitsOfMeasure.LengthDisplayPrecision).ToString();
                                    }
                                    else if(_oDoc is AssemblyDocument oAssy)
                                    {
                                        value = Math.Round(PropertiesIO.MassFromComponentDef(oAssy.ComponentDefinition as ComponentDefinition), oAssy.UnitsOfMeasure.LengthDisplayPrecision).ToString();
                                    }
                                    break;
                                case "Oberfläche":
                                case "Fläche":
                                    if(_oDoc is PartDocument oPart2)
                                    {
                                        // The helper's area is multiplied by 100 before rounding.
                                        // Example: 12.3456 with precision 2 gives 1234.56.
                                        value = Math.Round(PropertiesIO.SurfaceFromComponentDef(oPart2.ComponentDefinition as Inventor.ComponentDefinition) * 10 * 10, oPart2.UnitsOfMeasure.LengthDisplayPrecision).ToString();
                                    }
                                    else if(_oDoc is AssemblyDocument oAssy2)
                                    {
                                        value = Math.Round(PropertiesIO.SurfaceFromComponentDef(oAssy2.ComponentDefinition as ComponentDefinition) * 10 * 10, oAssy2.UnitsOfMeasure.LengthDisplayPrecision).ToString();
                                    }
                                    break;
                                case "Volumen":
                                    if(_oDoc is PartDocument oPart3)
                                    {
                                        // The helper's volume is multiplied by 1000 before
                                        // rounding. Example: 0.5 with precision 1 gives 500.
                                        value = Math.Round(PropertiesIO.VolumeFromComponentDef(oPart3.ComponentDefinition as Inventor.ComponentDefinition) * 10 * 10 * 10, oPart3.UnitsOfMeasure.LengthDisplayPrecision).ToString();
                                    }
                                    else if(_oDoc is AssemblyDocument oAssy1)
                                    {
                                        value = Math.Round(PropertiesIO.VolumeFromComponentDef(oAssy1.ComponentDefinition as ComponentDefinition) * 10 * 10 * 10, oAssy1.UnitsOfMeasure.LengthDisplayPrecision).ToString();
                                    }
                                    break;
                                case "Modellzustand":
                                    if(_oDoc == null)
                                        break;
                                    // For a drawing, the model state comes from its first view
                                    // rather than from the drawing itself.
                                    if(_oDoc is Inventor.DrawingDocument oDrawing1)
                                    {
                                        // Views are indexed from 1, so [1] is the first view on
                                        // the active sheet. A sheet without views leaves the value
                                        // empty.
                                        if(oDrawing1.ActiveSheet.DrawingViews.Count > 0)
                                        {
                                            value = oDrawing1.ActiveSheet.DrawingViews[1].ActiveModelState;
                                        }
                                    }
                                    else
                                    {
                                        // Models show their state name only when the full document
                                        // name ends with '>'. Otherwise the value stays empty.
                                        if(!_oDoc.FullDocumentName.EndsWith(">"))
                                            break;
                                        var startPos = _oDoc.FullDocumentName.LastIndexOf("<");
                                        // Example: "C:\Teile\Welle.ipt<Zustand2>" puts startPos at
                                        // '<'. The length Length - startPos - 2 drops both angle
                                        // brackets, giving "Zustand2".
                                        value = _oDoc.FullDocumentName.Substring(startPos + 1, _oDoc.FullDocumentName.Length - startPos - 2);
                                    }
                                    break;
                                case "Stkl_Filter":
                                    // The filter text is passed in by the caller and defaults to
                                    // an empty string.
                                    value = stücklisteZeilenfilter;
                                    break;
                                default:
                                    // Every other tag is resolved only when a document is set.
                                    // Without one, fx:, ip, dt: and environment-variable tags all
                                    // become empty and are removed.
                                    if(_oDoc != null)
                                    {
                                        if(tag.StartsWith("fx:"))
                                        {
                                            // The parameter name follows the "fx:" prefix, e.g.
                                            // "fx:Länge" looks up "Länge". A bare "fx:" gives an
                                            // empty value.
                                            string tagArgument = tag.Substring(3);
                                            if(tagArgument.Length < 1)
                                            {
                                                value = "";
                                            }
                                            else
                                            {
                                                Parameters oParams;
                                                // Only parts and assemblies expose parameters. For
                                                // other documents the value is empty, and the break
                                                // below leaves the switch.
                                                if(_oDoc is PartDocument oPartParam)
                                                {
                                                    oParams = oPartParam.ComponentDefinition.Parameters;
                                                }
                                                else if(_oDoc is AssemblyDocument oAssyParam)
                                                {
                                                    oParams = oAssyParam.ComponentDefinition.Parameters;
                                                }
                                                else
                                                {
                                                    value = "";
                                                    break;
                                                }
                                                try
                                                {
                                                    // An unknown parameter name makes the indexer throw.
                                                    // The local catch turns that into an empty value
                                                    // without ending the whole resolution.
                                                    Parameter oParam = oParams[tagArgument];
                                                    UnitsOfMeasure uom = _inventorapp.UnitsOfMeasure;
                                                    var units = oParam.Units;
                                                    // The unit strings are compared exactly. Any other
                                                    // spelling takes the expression branch.
                                                    if(units == "mm" || units == "grd")
                                                    { // reine Parameter, also Reserveparameter die wir für Bemaßungen o.ä, verwenden
                                                      // für Millimeter gibts die praktische Funktion GetPreciseStringFromValue womit man sich die Werte in der gewünschten Einheit holen kann
                                                        value = uom.GetPreciseStringFromValue(oParam.Value, units);
                                                    }
                                                    else
                                                    {
                                                        // Other units return the expression text with
                                                        // invalid file-name characters removed. For example,
                                                        // "d0 * 2" loses its '*' and becomes "d0  2".
                                                        value = SonderzeichenBereinigen(oParam.Expression);
                                                    }
                                                }
                                                catch
                                                {
                                                    value = "";
                                                }
                                            }
                                        }
                                        else if(tag.StartsWith("ip"))
                                        {
                                            // iProperty z.B. %ip:Bauteilnummer%, bzw. bei Zeichnungen %ipModell:Bauteilnummer%
                                            Inventor.PropertySets propsets = null;
                                            string tagArgument = "";
                                            // "ipModell:" and "ipModel:" read the model's
                                            // properties, while "ip:" reads the document's own.
                                            // The prefix length cut off differs for each form.
                                            if(tag.StartsWith("ipModell:") || tag.StartsWith("ipModel:"))
                                            { // die Zeichnung zeigt aber die Eigenschaften vom Modell an...
                                                if (tag.StartsWith("ipModell:"))
                                                {
                                                    tagArgument = tag.Substring(9); // ipXXX: ist 9 Zeichen
                                                }
                                                else
                                                {
                                                    tagArgument = tag.Substring(8); // ipXXX: ist 8 Zeichen
                                                }
                                                if(tagArgument.Length < 1)
                                                {
                                                    value = "";
                                                    break; // nothing to do
                                                }
                                                // Falls Dokument des Referenced View ist anders als jenes des Hauptknotens (Parent), also falls z.B. der Referenced View ein Part ist, der Parent des Views aber ein AssyDoc, muss aufs Part referenziert werden
                                                // Falls Dokument des ReferencedView(...) ist gleich wie jenes des Hauptknotens (Parent), also falls der Referenced View in der Zeichnung auch eine Baugruppe ist, muss auf das Zeichnungsdokument referenziert werden.
                                                if(_oDoc is DrawingDocument oDrawingModel)
                                                {
                                                    // A drawing needs at least one sheet and a view on
                                                    // the active sheet. Otherwise propsets stays null
                                                    // and the value stays empty.
                                                    if(oDrawingModel.Sheets.Count > 0 && oDrawingModel.ActiveSheet.DrawingViews.Count > 0)
                                                    {
                                                        propsets = oDrawingModel.ActiveSheet.DrawingViews[1].ReferencedDocumentDescriptor.ReferencedDocument.PropertySets;
                                                    }
                                                }
                                                else
                                                {
                                                    // For a part or assembly, the model prefix just
                                                    // reads the document's own property sets.
                                                    propsets = _oDoc.PropertySets;
                                                }
                                            }
                                            else if(tag.StartsWith("ip:"))
                                            {
                                                tagArgument = tag.Substring(3);// ip: ist 3 Zeichen
                                                if(tagArgument.Length < 1)
                                                {
                                                    value = "";
                                                    break; // nothing to do
                                                }
                                                // With "ip:" on a drawing, the drawing's own
                                                // properties are read, not the model's.
                                                propsets = _oDoc.PropertySets;
                                            }
                                            // A tag that starts with "ip" but matches neither
                                            // prefix, e.g. "ipX", leaves propsets null. Such names
                                            // resolve empty and never reach the
                                            // environment-variable lookup.
                                            if(propsets != null)
                                            {
                                                // The lookup first tries the name with "System:"
                                                // prepended, then the name as given. The out values
                                                // are not used.
                                                object val = PropertiesIO.GetIpropertyValue(propsets, "System:" + tagArgument, out Type typ, out string sFormatenVersion);
                                                if(val == null)
                                                {
                                                    val = PropertiesIO.GetIpropertyValue(propsets, tagArgument, out Type typ1, out string sFormatenVersion1);
                                                }
                                                if(val != null)
                                                {
                                                    // The property value is converted to text and
                                                    // invalid file-name characters are removed; e.g.
                                                    // "A/B" becomes "AB".
                                                    value = SonderzeichenBereinigen(val.ToString());
                                                }
                                            }
                                        }
                                        else if(tag.StartsWith("dt:"))  // dt für Datum/Uhrzeit
                                        {
                                            string tagArgument = tag.Substring(3); // dt: ist 3 Zeichen
                                            try
                                            {
                                                // The rest of the tag is the format string:
                                                // "dt:yyyyMMdd" gives the date digits and "dt:HH:mm"
                                                // the time. An invalid format throws a
                                                // FormatException, which is caught and leaves the
                                                // value empty.
                                                value = DateTime.Now.ToString(tagArgument);
                                            }
                                            catch { }
                                        }
                                        else
                                        {
                                            // Any other name is read as a Windows environment
                                            // variable. An unset variable gives an empty value.
                                            value = Environment.GetEnvironmentVariable(tag) ?? "";
                                        }
                                    }
                                    // Leaving the switch here with a null document keeps the value
                                    // empty.
                                    break;
                            }
                            // The range is applied after the value is known, to any tag. Example:
                            // Pfad(3,6) on "C:\Vault\Projekt" gives textStart 2 and length 6, so
                            // the result is "\Vault".
                            if(textStart > -1 && textLaenge > 0)
                            {
                                // The length is capped at the end of the value, e.g. start 4,
                                // length 10 on "Projekt" gives length 3, result "ekt"; a start
                                // beyond the end gives an empty value.
                                if(textStart + textLaenge >= value.Length)
                                    textLaenge = Math.Max(0, value.Length - textStart);
                                // Uses the length capped above, so Substring never reads past the
                                // end.
                                value = textLaenge > 0 ? value.Substring(textStart, textLaenge) : "";
                            }
                            else if(textMaxLaenge < 257)
                            {
                                // Keeps the last textMaxLaenge characters. Example: Dateiname(-4)
                                // on "Welle_0815" gives textStart 6 and "0815". A shorter value
                                // stays whole, since the start is clamped at 0.
                                textStart = Math.Max(0, value.Length - textMaxLaenge);
                                value = value.Substring(textStart);
                            }
                            // Replaces every occurrence of the same tag at once. Scanning goes on
                            // from the next index of the changed text, so a '%' inside an inserted
                            // value is scanned again; after an empty value it stays at this index,
                            // where the next text now starts.
                            text = text.Replace(fullTag, value);
                            if(string.IsNullOrEmpty(value))
                                continue;
                        }
                    }
                    // Advances by one character. This also happens after a non-empty replacement,
                    // so scanning continues inside the inserted value.
                    i++;
                } while(i < text.Length);
                // Runs once, after all tags are resolved, so the inner text may itself hold tags,
                // e.g. "ERSETZE(%Dateiname%? _ | -)". The check on the upper-cased text ignores
                // letter case.
                if(text.ToUpper().Contains("ERSETZE")) // ERSETZE(text? a | b)
                {
                    // The arguments are everything after "ERSETZE(" in the resolved text.
                    string arguments = text.Substring(text.IndexOf("ERSETZE(") + "ERSETZE(".Length);
                    // Cut at the last ')', so anything after it is dropped. Without a ')',
                    // Substring throws and the catch returns the text with its tags resolved but
                    // the ERSETZE part left as it is.
                    arguments = arguments.Substring(0, arguments.LastIndexOf(')'));
                    // String nach ? oder | teilen
                    string[] parts = arguments.Split(new char[] { '?', '|' }, StringSplitOptions.RemoveEmptyEntries);
                    // Exactly three parts are needed. An extra '?' or '|' inside the text leaves
                    // everything unchanged.
                    if(parts.Length == 3)
                    {
                        // ERSETZE(text? a | b) in text das a durch b ersetzen
                        string textToChange = parts[0].Trim();
                        string replaceA = parts[1].Trim();
                        string replaceB = parts[2].Trim();
                        // The whole result is replaced, so text before "ERSETZE(" is discarded.
                        // Example: "ERSETZE(Welle_0815? _ | -)" gives "Welle-0815". "ERSETZE(x? a
                        // | )" replaces "a" with nothing. A spaces-only old part makes Replace
                        // throw, and that is caught.
                        text = textToChange.Replace(replaceA, replaceB);
                    }
                }
            }
            catch { }
            // Any exception in the try block ends up here with the text as far as it was changed.
            return text;
        }
        /// <summary>
        /// Removes every character that Windows rejects in file names or paths. Example values
        /// above use it to strip ':', '/' and '*'.
        /// </summary>
        private static string SonderzeichenBereinigen(string str)
        {
            // A null input gives an empty string, so callers can pass property values directly.
            if(str == null)
            {
                return "";
            }
            // On Windows, the combined set contains among others \ / : * ? " < > | and control
            // characters. Characters present in both arrays are simply removed twice.
            var invalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            foreach(char ch in invalidChars)
            {
                str = str.Replace(ch.ToString(), ""); // removes illegal characters for File and Path
            }
            return str;
        }

        #region Kontextmenü für alle angehängten TextBox Inputs auf %Variablen%+(min,max) prüfen und bei Bedarf ersetzen
        /// <summary>
        /// Builds a fresh menu, attaches it to the given input and gives the input a hint tooltip.
        /// Several inputs can use one instance: each call builds its own menu and overwrites the
        /// shared fields.
        /// </summary>
        public void InitializeContextMenu(Control inputBox) // inputBox ist z.B. TextBox oder ComboBox
        {
            // The builder must run first, because it creates toolTipTextBox, which is used two
            // lines below.
            ContextMenuStripITPlatzhalter = InitializeContextMenu();
            inputBox.ContextMenuStrip = ContextMenuStripITPlatzhalter;
            toolTipTextBox.SetToolTip(inputBox, "Rechtsklick für Platzhalter");
        }
        /// <summary>
        /// Builds the whole strip: category entries hold leaf items whose Text is exactly the
        /// placeholder inserted on click. The builder also subscribes the events and creates the
        /// tooltip object and dictionary. A caller using this overload alone receives the strip and
        /// has to attach it itself.
        /// </summary>
        public ContextMenuStrip InitializeContextMenu()
        {
            // 
            // contextMenuStrip1
            // 

            ContextMenuStrip contextMenuStrip1 = new ContextMenuStrip
            {
                Name = "contextMenuStrip1",
                Size = new Size(239, 92)
            };

            // ContextMenuStrip1.Opening-Event abonnieren
            contextMenuStrip1.Opening += new CancelEventHandler(ContextMenuStrip1_Opening);

            // 
            // kopierenToolStripMenuItem
            // 
            kopierenToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "kopierenToolStripMenuItem",
                Size = new Size(238, 22),
                Text = "Kopieren (Strg+C)"
            };
            // Copy, paste and the placeholder items share one click handler, which tells them
            // apart only by their Text.
            kopierenToolStripMenuItem.Click += new EventHandler(ToolStripMenuItem_Click);

            // 
            // einfügenToolStripMenuItem
            // 
            einfügenToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "einfügenToolStripMenuItem",
                Size = new Size(238, 22),
                Text = "Einfügen (Strg+V)"
            };
            // Paste routes through the same handler and is recognised by this item's Text.
            einfügenToolStripMenuItem.Click += new EventHandler(ToolStripMenuItem_Click);

            // 
            // projekteigenschaftenToolStripMenuItem
            // 
            projekteigenschaftenToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "projekteigenschaftenToolStripMenuItem",
                Size = new Size(238, 22),
                Text = "Projekteigenschaften"
            };

            // The item text serves three roles: it is inserted on click, it is the key for the
            // tooltip lookup, and its name must match a case in Auflösen for the tag to resolve.
            ToolStripMenuItem ProjName = new ToolStripMenuItem("%ProjName%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem ProjVerz = new ToolStripMenuItem("%ProjVerz%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem WsPath = new ToolStripMenuItem("%Workspace%", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            ProjName.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter); // abbonnieren
            ProjName.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);
            ProjVerz.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            ProjVerz.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);
            WsPath.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            WsPath.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            projekteigenschaftenToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                ProjName,
                ProjVerz,
                WsPath
            });

            // 
            // DateiEigenschaftenAllgemeinToolStripMenuItem
            // 
            allgemeineDateieigenschaftenToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "allgemeineDateieigenschaftenToolStripMenuItem",
                Size = new Size(238, 22),
                Text = "Allgemeine Dateieigenschaften"
            };

            // This item subscribes only Click, so hovering it shows no tooltip.
            ToolStripMenuItem FullFileName = new ToolStripMenuItem("%Vollst.Pfad%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem PathOnly = new ToolStripMenuItem("%Pfad%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem FilenameOnly = new ToolStripMenuItem("%Dateiname%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem FileExt = new ToolStripMenuItem("%Endung%", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            PathOnly.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            PathOnly.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);
            FilenameOnly.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            FilenameOnly.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);
            FileExt.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            FileExt.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            allgemeineDateieigenschaftenToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                FullFileName,
                PathOnly,
                FilenameOnly,
                FileExt
            });

            // 
            // iPropertiesToolStripMenuItem
            // 
            iPropertiesToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "iPropertiesToolStripMenuItem",
                Size = new Size(238, 22),
                Text = "iProperties"
            };

            // Inserted as shown, this resolves through the "ip:" branch, which reads the property
            // named after the prefix.
            ToolStripMenuItem iProperties = new ToolStripMenuItem("%ip:Name_iProperty%", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            iProperties.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            iProperties.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            // Resolves through the model branch, which on drawings reads the first view's
            // referenced document.
            ToolStripMenuItem iPropertiesModell = new ToolStripMenuItem("%ipModell:Name_iProperty%", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            iPropertiesModell.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            iPropertiesModell.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            iPropertiesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                iProperties,
                iPropertiesModell
            });

            // 
            // physikalischeEigenschaftenToolStripMenuItem
            // 
            physPropsToolsStripMenuItem = new ToolStripMenuItem
            {
                Name = "physPropsToolsStripMenuItem",
                Size = new Size(238, 22),
                Text = "Phys. Eigensch."
            };

            // The three physical-value tags give results only for parts and assemblies.
            ToolStripMenuItem Masse = new ToolStripMenuItem("%Masse%", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            Masse.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            Masse.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            ToolStripMenuItem Surface = new ToolStripMenuItem("%Oberfläche%", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            Surface.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            Surface.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            ToolStripMenuItem Volume = new ToolStripMenuItem("%Volumen%", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            Volume.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            Volume.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            physPropsToolsStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                Masse,
                Surface,
                Volume
            });

            // 
            // modelStateToolStripMenuItem
            // 
            modelStateToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "modelStateToolStripMenuItem",
                Size = new Size(238, 22),
                Text = "Modellzustand"
            };

            // Resolves to the first view's model state on drawings, or to the bracketed state name
            // in a model's full document name.
            ToolStripMenuItem modelStateName = new ToolStripMenuItem("%Modellzustand%", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            modelStateName.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            modelStateName.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            modelStateToolStripMenuItem.DropDownItems.Add(modelStateName);

            // 
            // stklFilterToolStripMenuItem
            // 
            stklFilterToolStripMenuItem = new ToolStripMenuItem();
            stklFilterToolStripMenuItem.Name = "stklFilterToolStripMenuItem";
            stklFilterToolStripMenuItem.Size = new Size(238, 22);
            stklFilterToolStripMenuItem.Text = "Stückliste";
            // Resolves to the filter text the caller passes into Auflösen.
            ToolStripMenuItem stklFilterName = new ToolStripMenuItem("%Stkl_Filter%", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            stklFilterName.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            stklFilterName.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);
            stklFilterToolStripMenuItem.DropDownItems.Add(stklFilterName);

            ToolStripMenuItem Stkl_Sum = new ToolStripMenuItem("%Stkl_Sum:Spaltenname%", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            Stkl_Sum.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            Stkl_Sum.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);
            stklFilterToolStripMenuItem.DropDownItems.Add(Stkl_Sum);


            // 
            // datumUhrzeitJetztHeuteToolStripMenuItem
            // 
            datumUhrzeitJetztHeuteToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "datumUhrzeitJetztHeuteToolStripMenuItem",
                Size = new Size(238, 22),
                Text = "Datum/Uhrzeit (Jetzt/Heute)"
            };

            // Everything after "dt:" is passed to DateTime.ToString as the format string when the
            // tag is resolved.
            ToolStripMenuItem DateTodayNDay = new ToolStripMenuItem("%dt:dddd, dd.MM.yyyy%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem DateToday = new ToolStripMenuItem("%dt:d.MM.yyyy%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem DateTodayCP = new ToolStripMenuItem("%dt:yyyyMMdd%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem DateTodayCustom = new ToolStripMenuItem("%dt:format%", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            DateTodayNDay.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            DateTodayNDay.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);
            DateToday.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            DateToday.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);
            DateTodayCP.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            DateTodayCP.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);
            DateTodayCustom.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            DateTodayCustom.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            datumUhrzeitJetztHeuteToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            DateTodayNDay,
            DateToday,
            DateTodayCP,
            DateTodayCustom
            });

            // 
            // blatteigenschaftenToolStripMenuItem
            // 
            blatteigenschaftenToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "blatteigenschaftenToolStripMenuItem",
                Size = new Size(238, 22),
                Text = "Blatteigenschaften"
            };

            // Sheet name and number resolve only while a drawing is the current document.
            ToolStripMenuItem SheetTxt = new ToolStripMenuItem("%Blattname%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem SheetNr = new ToolStripMenuItem("%Blattnr%", null, ToolStripMenuItem_Click);

            SheetTxt.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            SheetTxt.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);
            SheetNr.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            SheetNr.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            blatteigenschaftenToolStripMenuItem.DropDownItems.Add(SheetTxt);
            blatteigenschaftenToolStripMenuItem.DropDownItems.Add(SheetNr);

            // 
            // windowsEnvVarToolStripMenuItem
            // 
            windowsEnvVarToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "windowsEnvVarToolStripMenuItem",
                Size = new Size(238, 22),
                Text = "Umgebungsvariable"
            };

            // Resolves through the environment-variable branch, which is reached only when a
            // document is set.
            ToolStripMenuItem WinEnvVar1 = new ToolStripMenuItem("%USERNAME%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem WinEnvVarChoice = new ToolStripMenuItem("%Umgebungsvariable%", null, ToolStripMenuItem_Click);

            // Mausereignisse hinzufügen
            WinEnvVar1.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            WinEnvVar1.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);
            WinEnvVarChoice.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            WinEnvVarChoice.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            windowsEnvVarToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                WinEnvVar1,
                WinEnvVarChoice
            });


            #region Ersetzen
            // 
            // ersetzenToolStripMenuItem // 
            ersetzenToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "ersetzenToolStripMenuItem",
                Size = new Size(238, 22),
                Text = "Ersetzen"
            };

            // This text has no '%', so it is inserted literally and handled by the ERSETZE step
            // that runs after tag resolution.
            ToolStripMenuItem ersetzen = new ToolStripMenuItem("ERSETZE(text? alt | neu)", null, ToolStripMenuItem_Click);

            // Mausereignisse abonnieren
            ersetzen.MouseEnter += new EventHandler(ToolStripMenuItem_MouseEnter);
            ersetzen.MouseLeave += new EventHandler(ToolStripMenuItem_MouseLeave);

            ersetzenToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                ersetzen
            });
            #endregion

            #region Ähnlicher Dateiname
            // 
            // ähnlichToolStripMenuItem // 
            ähnlichToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "ähnlichToolStripMenuItem",
                Size = new Size(238, 22),
                Text = "Ähnlicher Dateiname"
            };

            // These four items subscribe only Click, so their dictionary entries are never looked
            // up.
            ToolStripMenuItem similarFileName1 = new ToolStripMenuItem("%Dateiname[0,15]%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem similarFileName2 = new ToolStripMenuItem("%Dateiname[-10,255]%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem similarFileName3 = new ToolStripMenuItem("%Dateiname[0,15 & -10,255]%", null, ToolStripMenuItem_Click);
            ToolStripMenuItem similarFileName4 = new ToolStripMenuItem("%Dateiname[x_?_x]%", null, ToolStripMenuItem_Click);

            ähnlichToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                similarFileName1,
                similarFileName2,
                similarFileName3,
                similarFileName4,
            });
            #endregion

            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                kopierenToolStripMenuItem,
                einfügenToolStripMenuItem,
                new ToolStripSeparator(),
                projekteigenschaftenToolStripMenuItem,
                allgemeineDateieigenschaftenToolStripMenuItem,
                iPropertiesToolStripMenuItem,
                physPropsToolsStripMenuItem,
                modelStateToolStripMenuItem,
                stklFilterToolStripMenuItem,
                datumUhrzeitJetztHeuteToolStripMenuItem,
                blatteigenschaftenToolStripMenuItem,
                windowsEnvVarToolStripMenuItem,
                ersetzenToolStripMenuItem,
                ähnlichToolStripMenuItem
            });


            // Initialisiere den ToolTip
            toolTipTextBox = new ToolTip
            {
                AutoPopDelay = 0,     // 0 entspricht der Maximaldauer von 32,767 Sekunden
                AutomaticDelay = 0,   // Minimiert die automatische Verzögerung
                UseAnimation = true
            };

            // Initialisiere das Dictionary mit den Tooltips
            contextMenuTooltips = new Dictionary<string, string>
            {
                { "%ProjName%", "Der Name der Projektdatei ohne Pfad und Endung (Bsp: Samples)." },
                { "%ProjVerz%", "Der vollständige Pfad zur Projektdatei." },
                { "%Workspace%", "Der vollständige Pfad zum Arbeitsbereich." },
                { "%Vollst.Pfad%", "Der vollständige Pfad der Datei." },
                { "%Pfad%", "Nur der Dateipfad der aktiven Datei ohne abschließendes \\." },
                { "%Dateiname%", "Der Name der aktiven Datei ohne Endung." },
                { "%Endung%", "Die Dateiendung ohne führenden Punkt." },
                { "%ip:Name_iProperty%", "Beispiel: %ip:Bauteilnummer%" },
                { "%ipModell:Name_iProperty%", "Bei Zeichnungen das iProperty aus dem Modell verwenden: %ipModell:Bezeichnung%" },
                { "%Masse%", "Masse" },
                { "%Oberfläche%", "Oberfläche" },
                { "%Volumen%", "Volumen" },
                { "%Modellzustand%", "Name des aktiven Modellzustands" },
                { "%Stkl_Filter%", "Name des aktiven Stücklistenfilters (leer falls inaktiv)" },
                { "%Stkl_Sum:Spaltenname%", "Summe einer Spalte der aktiven Stückliste. -1 wenn der Spaltenname nicht existiert. Bsp: %Stkl_Sum:Masse%, %Stkl_Sum:G_L%" },
                { "%dt:dddd, dd.MM.yyyy%", "ergibt " + DateTime.Now.ToString("dddd, dd.MM.yyyy") } ,
                { "%dt:d.MM.yyyy%", "ergibt " + DateTime.Now.ToString("d.MM.yyyy") } ,
                { "%dt:yyyyMMdd%", "ergibt " + DateTime.Now.ToString("yyyyMMdd") } ,
                { "%dt:s%", "ergibt " + DateTime.Now.ToString("s")  + " (Als Text sortierbares Datum.)"},
                { "%dt:format%", "format ersetzen durch gewünschte Kombination aus d, M und y." },
                { "%USERNAME%", "Der Name des aktuellen Benutzers." },
                { "%Umgebungsvariable%", "Eine Windows-Umgebungsvariable." },
                { "ERSETZE(text? alt | neu)", "Den Inhalt oder Teile davon ersetzen" },
                { "%Blattname%", "Name des aktiven Blatts (leer falls keine Zeichn.)." },
                { "%Blattnr%", "Nummer des aktiven Blatts (leer falls keine Zeichn.)." },
                 { "%Dateiname[0,15]%", "Die ersten 15 Zeichen des Dateinamens" },
                { "%Dateiname[-10,256]%", "Die letzten 10 Zeichen des Dateinamens" },
                { "%Dateiname[0,15 & -10,255]%", "Die ersten 15 und die letzten 10 Zeichen des Dateinamens" },
                { "%Dateiname[x_?_x]%", "x = beliebiger Teil, der bei der Suche verwendet wird, ? = variabler Teil des Dateinamens, hier getrennt durch _." }
            };

            // The menu fields now point to this build's items, which the click handler uses for
            // its copy and paste comparisons.
            return contextMenuStrip1;
        }

        // Event-Handler zur Erfassung der Quelle des Kontextmenüs
        private void ContextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // The strip reports which control it was opened on. Storing it lets the click handler
            // edit the right input when several inputs share this instance.
            if(sender is ContextMenuStrip contextMenu)
            {
                contextMenuSource = contextMenu.SourceControl;
            }
        }

        private void ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The cast holds because only ToolStripMenuItems subscribe this handler.
            ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;
            try
            {
                // Late binding accepts any control with Text, SelectionStart and SelectionLength.
                // A null source or a missing member throws at run time, and the catch makes the
                // click do nothing.
                dynamic source = contextMenuSource; // z.B. TextBox oder ComboBox
                string oText = source.Text;
                int iStart = source.SelectionStart;
                int iLength = source.SelectionLength;
                string newText = string.Empty;
                // clipboard
                if(toolStripMenuItem.Text == kopierenToolStripMenuItem.Text)
                {
                    // Copies only the selected part. With nothing selected, SetText receives an
                    // empty string and throws, so the catch makes this a no-op.
                    Clipboard.SetText(oText.Substring(iStart, iLength));
                    return;
                }
                else if(toolStripMenuItem.Text == einfügenToolStripMenuItem.Text)
                {
                    // Paste inserts the clipboard text at the caret, or in place of the selection,
                    // the same way a placeholder is inserted.
                    newText = Clipboard.GetText();
                }
                else
                {
                    // A placeholder item inserts its own caption, e.g. "%Pfad%".
                    newText = toolStripMenuItem.Text;
                }
                // text ändern
                if(iStart == oText.Length)
                {
                    // The caret is at the end, so there is no selection to replace and the new
                    // text is appended.
                    source.Text += newText;
                }
                else
                {
                    string s;
                    if(iLength == 0) // Inhalt vor Cursor + text + Inhalt nach Cursor
                    {
                        // Example: "ABCD" with the caret at 2 and no selection, inserting
                        // "%Pfad%", gives "AB%Pfad%CD".
                        s = oText.Substring(0, iStart) + newText + oText.Substring(iStart + iLength);
                    }
                    else  // nur den selektierten Bereich mit text ersetzen
                    {
                        // Example: "ABCD" with selection start 1 and length 2, inserting "%Pfad%",
                        // gives "A%Pfad%D".
                        s = oText.Substring(0, iStart) + newText + oText.Substring(iStart + iLength);
                    }
                    source.Text = s;
                }
            }
            catch { }
        }

        private void ToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;
            // The indexer throws KeyNotFoundException for a missing key, and this handler does not
            // catch it. Every item that subscribes MouseEnter has a matching key, so a new
            // subscriber needs one too.
            string tooltip = contextMenuTooltips[toolStripMenuItem.Text];
            // Shows the tooltip on the item's owner strip for 1500 ms. The date examples in the
            // dictionary were computed when the menu was built, not at hover time.
            toolTipTextBox.Show(tooltip, toolStripMenuItem.Owner, 1500);
        }
        private void ToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;
            // Hides the tooltip on the same owner strip it was shown on.
            toolTipTextBox.Hide(toolStripMenuItem.Owner);

        }
        #endregion
    }
}
