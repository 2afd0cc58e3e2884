// Stand-in for Inventor's document files: the plain text file a document (or asset library) of the stand-in is
// opened from (Documents.Open, AssetLibraries.Open) and saved to (Document.Save).
//
// One entry a line, "Key=field|field|..."; empty lines and lines starting with '#' are skipped. Files named in
// an entry are relative to the file's folder (or absolute). Numbers and dates are written in the invariant culture.
//   Type=Part | Assembly | Drawing | Presentation | Library          (Library: an asset library)
//   SubType=<class id>                      {9C464203-9BAE-11D3-8BAD-0060B0CE6BB4} makes a part a sheet-metal part
//   Property=<set name or internal name>|<name>|<String, Double, Decimal, Int32, Boolean or DateTime>|<value>
//            sets: Inventor Summary Information, Inventor Document Summary Information, Design Tracking Properties,
//            Inventor User Defined Properties; a name not in the set is added. A value starting with '=' is a
//            formula: each <Name> in it stands for that property's value.
//   Material=<name>|<appearance name>       a material asset (and its appearance) the document or library holds
//   Appearance=<name>                       an appearance asset the document or library holds
//   ActiveMaterial=<name>                   part: its material (one of its assets)
//   ActiveAppearance=<name>                 part: an appearance overriding the material's
//   MassProperties=<mass>|<area>|<volume>[|Overridden]   part, assembly: in the host's internal units (kg, cm², cm³)
//   ModelState=<name>                       part, assembly: the first is the primary state and starts active
//   ActiveModelState=<name>, ModelStateColumn=<heading of the model-state table>[|<value in each state>...]
//   Parameter=<name>|<units>|<value in internal units: cm, rad>|<expression>
//   Feature=<name>, FlatPattern=true        (sheet-metal part: the flat pattern exists)
//   Occurrence=<name>|<file>[|Suppressed]   assembly
//   Sheet=<name>                            drawing; ActiveSheet=<name> (else the first)
//   View=<name>|<model file>[|<model state>]  drawing: a view on the sheet above
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Inventor
{
    internal static class DocumentFile
    {
        /// <summary>Each entry as { key, field, field, ... }.</summary>
        internal static List<string[]> Read(string file)
            => File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
                .Select(l => new[] { l.Substring(0, l.IndexOf('=')).Trim() }.Concat(l.Substring(l.IndexOf('=') + 1).Split('|')).ToArray()).ToList();

        internal static void Write(string file, List<string> lines) => File.WriteAllLines(file, lines);
    }
}
