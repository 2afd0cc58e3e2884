using Inventor;

using IPropertyGrid.ITPropertyDef;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

using Application = Inventor.Application;
using Environment = System.Environment;
using File = System.IO.File;
using Path = System.IO.Path;

namespace IPropertyGrid;

/// <summary>
/// Optionales Datei-Log für die Fehlersuche an PCs, auf die kein Debugger angehängt
/// werden kann. Standardmäßig INAKTIV – ein Aufruf von <see cref="Initialize"/> wirkt
/// nur, wenn der Benutzer den Log-Ordner angelegt hat.
///
/// EIN-/AUSSCHALTEN ohne neu bauen (Keine Admin-Rechte nötig und überlebt jedes Update):
/// - EINSCHALTEN: den Ordner %LOCALAPPDATA%\ITiPropertyBrowser anlegen → beim nächsten
///   Inventor-Start entsteht die Datei LOG_yyyy-MM-ddTHH-mm-ss.log
/// - AUSSCHALTEN: den Ordner wieder löschen (dann ist der Arbeitsaufwand ≈ 0)
///
/// Die Log-Datei kann mit jedem Texteditor gelesen und per Mail mitgeschickt werden.
/// </summary>
public static class Logger
{
    /// <summary>
    /// Log-Datei oder <c>null</c>, solange das Logging nicht eingeschaltet ist.
    /// </summary>
    private static string? _logFilePath = null;

    /// <summary>Serialisiert alle Datei-Zugriffe.</summary>
    private static readonly object _fileLock = new object();

    /// <summary>
    /// <c>true</c>, wenn das Logging eingeschaltet ist.
    /// </summary>
    public static bool IsEnabled => _logFilePath != null;

    /// <summary>
    /// Logger initialisieren. Legt dabei eine neue Datei an – sofern der Benutzer vorher den Ordner 
    /// <c>%LOCALAPPDATA%\ITiPropertyBrowser</c> angelegt hat; ohne diesen Ordner bleibt alles abgeschaltet. 
    /// Zur Einordnung werden Pfad, Version und Datum der Dll geschrieben.
    /// </summary>
    public static void Initialize(string version)
    {
        // Recomputed on every call; only the folder's existence decides whether logging starts, so
        // creating or deleting it needs no rebuild.
        string logDir = Path.Combine(
            Environment.GetFolderPath(
                Environment.SpecialFolder.LocalApplicationData),
                "ITiPropertyBrowser");
        // Without the folder the method returns before anything is set, leaving _logFilePath null
        // so every other method here is a no-op.
        if (!Directory.Exists(logDir))
            return;
        lock (_fileLock) {
            // The sortable "s" format gives e.g. 2024-03-05T14:07:09, and colons are not allowed
            // in Windows file names, so they become dashes: LOG_2024-03-05T14-07-09.log.
            _logFilePath = Path.Combine(logDir,
                "LOG_" + DateTime.Now.ToString("s").Replace(':', '-') + ".log");
        }
        // Header lines tie the log to the exact DLL file and its write time, which matters when
        // several builds may be installed.
        var dll = System.Reflection.Assembly.GetExecutingAssembly().Location;
        FileInfo fi = new FileInfo(dll);

        WriteLine("LOGGING " + dll);
        WriteLine("Version " + version);
        WriteLine($"dll von {fi.LastWriteTime}");
        WriteLine("-------------------------------------------");
    }

    /// <summary>
    /// Eine Zeile mit Uhrzeit und Thread-Id an die Log-Datei anhängen.
    /// Ist das Logging aus, passiert nichts.
    /// </summary>
    public static void WriteLine(string s)
    {
        // Checked before any string is built, so a disabled logger costs only this comparison.
        if (_logFilePath == null)
            return;
        // Format H:mm:ss:fff gives e.g. "9:05:03:042 T7: text"; the hour is not zero-padded and
        // there is no date, which is already in the file name.
        string line = $"{DateTime.Now:H:mm:ss:fff} " +
            $"T{Environment.CurrentManagedThreadId}: {s}\r\n";
        // The lock keeps lines from concurrent threads from interleaving inside one append.
        lock (_fileLock) {
            try {
                File.AppendAllText(_logFilePath, line, Encoding.UTF8);
            } catch { /* Logging darf die Anwendung niemals beeinflussen */
            }
        }
    }

    /// <summary>
    /// Mehrere Log-Zeilen in einem einzigen Schreibvorgang protokollieren.
    /// Identische Ausgabe wie mehrere WriteLine-Aufrufe; ist das Logging aus, passiert nichts.
    /// </summary>
    public static void WriteLines(List<string> lines)
    {
        if (_logFilePath == null)
            return;
        // One timestamp for the whole batch, so all lines of a block share the same time and
        // thread prefix.
        string prefix = $"{DateTime.Now:H:mm:ss:fff} T{Environment.CurrentManagedThreadId}";
        List<string> stamped = new List<string>(lines.Count);
        foreach (string s in lines)
            stamped.Add(prefix + ": " + s);
        lock (_fileLock) {
            try {
                // AppendAllLines appends a line terminator itself, so the prefixed strings carry
                // no \r\n unlike WriteLine.
                File.AppendAllLines(_logFilePath, stamped, Encoding.UTF8);
            } catch { /* Logging darf die Anwendung niemals beeinflussen */
            }
        }
    }

    /// <summary>
    /// Prueft, ob der iProperty-Browser ein fremdes Dokument zeigt, obwohl der
    /// Auswahlsatz LEER ist.
    /// Schreibt Diagnose und bricht den Debugger, falls einer angehaengt ist.
    /// </summary>
    internal static void CheckFileConsistency(
        Application app, ITPropertyCollection pColl, int dbgId)
    {
        // Every check is skipped when logging is off, so this diagnostic costs nothing in normal
        // use.
        if (_logFilePath == null || app == null || pColl == null)
            return;
        try {
            Document active = app.ActiveDocument;
            if (active == null)
                return;
            int selectSetCount = active.SelectSet.Count;
            // With a selection the grid is expected to show the selected items, so a mismatch with
            // the edit document is not an error there.
            if (selectSetCount != 0)
                return;     // Auswahl vorhanden -> Grid folgt der Auswahl
            Document editDoc = app.ActiveEditDocument;
            if (editDoc == null)
                return;
            if (editDoc.DocumentType != DocumentTypeEnum.kPartDocumentObject &&
                editDoc.DocumentType != DocumentTypeEnum.kAssemblyDocumentObject)
                return;  // nur Bauteile und Baugruppen werden geprueft

            // Only the first entry is compared below, so an empty list must end here before
            // indexing [0].
            if (pColl.ITProperties == null || pColl.ITProperties.Count == 0) {
                WriteLine($"#{dbgId} PRUEFUNG: pColl \"{pColl.InternalName}\" hat keine ITProperties.");
                return;
            }
            object docOrOcc = pColl.ITProperties[0].DocOrOcc;
            Document shown = ResolveDocument(docOrOcc, out string resolvedAs);
            string expected = editDoc.FullFileName;

            if (shown == null) {
                WriteLine($"#{dbgId} PRUEFUNG: kein Dokument auflösbar " +
                    $"({resolvedAs}, DocOrOcc={Describe(docOrOcc)}). SOLL={expected}");
                return;
            }
            string actual = shown.FullFileName;
            // Unsaved documents can have an empty FullFileName; comparing two empty names would
            // report a false match or mismatch.
            if (string.IsNullOrEmpty(actual) || string.IsNullOrEmpty(expected)) {
                WriteLine($"#{dbgId} PRUEFUNG übersprungen (Dokument ohne Dateinamen): " +
                    $"IST=\"{actual}\" SOLL=\"{expected}\"");
                return;
            }
            // Windows paths are case-insensitive, so differing only in case is not a mismatch.
            if (string.Equals(actual, expected, StringComparison.OrdinalIgnoreCase))
                return;     // alles in Ordnung

            // SelectSet.Count is read a second time so the log shows whether the selection changed
            // while the check was running.
            WriteLine($"#{dbgId} WARNUNG: Grid zeigt fremdes Dokument bei leerem Auswahlsatz.\r\n" +
                $"   iProperty           = {pColl.InternalName}\r\n" +
                $"   pColl[0].DocOrOcc   = {Describe(docOrOcc)}   [{resolvedAs}]\r\n" +
                $"   IST  (angezeigt)    = {actual}\r\n" +
                $"   SOLL (ActiveEdit)   = {expected}\r\n" +
                $"   ActiveDocument      = {Safe(() => active.FullFileName)}\r\n" +
                $"   ActiveEditObject    = {Safe(() => app.ActiveEditObject?.GetType().Name)}\r\n" +
                $"   ActiveOccurrence    = {Safe(() => (active as AssemblyDocument)?.ComponentDefinition.ActiveOccurrence?.Name)}\r\n" +
                $"   SelectSet.Count     = {selectSetCount} (bei Prüfung) / {Safe(() => active.SelectSet.Count.ToString())} (jetzt)\r\n" +
                $"   alle Einträge       = {DistinctDocuments(pColl)}");

            // Stops only under a debugger; on user PCs the warning is only written to the log.
            if (Debugger.IsAttached)
                Debugger.Break();
        } catch (Exception ex) {
            // Any COM failure during the check is logged instead of propagating into the grid.
            WriteLine($"#{dbgId} PRUEFUNG: Fehler in CheckFileConsistency " +
                $"({ex.GetType().Name}: {ex.Message})");
        }
    }

    /// <summary>
    /// Aufloesung DocOrOcc zum tatsaechlichen Dokument.
    /// <paramref name="resolvedAs"/> beschreibt, WIE aufgeloest wurde (Logging).
    /// </summary>
    private static Document? ResolveDocument(object docOrOcc, out string resolvedAs)
    {
        // Every return path sets resolvedAs, so the caller can always log how resolution ended.
        resolvedAs = "unbekannt";
        try {
            if (docOrOcc == null) {
                resolvedAs = "null";
                return null;
            }
            if (docOrOcc is Document d) {
                resolvedAs = "Document";
                return d;
            }
            if (docOrOcc is ComponentOccurrence occ) {
                // Suppressed, virtual and weld occurrences are reported as unresolvable rather
                // than read further.
                if (occ.Suppressed) {
                    resolvedAs = "unterdrücktes Exemplar";
                    return null;
                }
                if (occ.Definition is VirtualComponentDefinition) {
                    resolvedAs = "virtuelle Komponente";
                    return null;
                }
                if (occ.Definition is WeldsComponentDefinition) {
                    resolvedAs = "Schweißnaht";
                    return null;
                }
                resolvedAs = "Exemplar \"" + Safe(() => occ.Name) + "\"";
                return occ.Definition.Document as Document;
            }
            // Reached for an object that is neither Document nor ComponentOccurrence; its type
            // name is logged and null returned.
            resolvedAs = docOrOcc.GetType().Name;
        } catch (Exception ex) {
            resolvedAs = "Fehler " + ex.GetType().Name;
        }
        return null;
    }

    /// <summary>
    /// Alle im Grid enthaltenen Dokumente, aufgeloest und dedupliziert in einer Zeile.
    /// </summary>
    private static string DistinctDocuments(ITPropertyCollection pColl)
    {
        try {
            List<string> parts = new List<string>();
            // Files are compared as resolved strings, so several entries of the same document
            // appear once, in order of first appearance.
            foreach (NamePropMapping m in pColl.ITProperties) {
                Document? d = ResolveDocument(m.DocOrOcc, out _);
                string p = d == null ? "<kein Dokument>" : Safe(() => d.FullFileName);
                if (!parts.Contains(p))
                    parts.Add(p);
            }
            return string.Join(" | ", parts);
        } catch (Exception ex) {
            return "<Fehler " + ex.GetType().Name + ">";
        }
    }

    /// <summary>
    /// Lesezugriffe auf COM-Objekte können fehlschlagen; liefert dann eine Fehlerbeschreibung.
    /// </summary>
    internal static string Safe(Func<string?> read)
    {
        try {
            // A null result is shown as "<null>" so the log line stays readable.
            return read() ?? "<null>";
        } catch (Exception ex) {
            return "<Fehler: " + ex.GetType().Name + ">";
        }
    }

    /// <summary>
    /// Kurzbeschreibung eines DocOrOcc-Eintrags fürs Log.
    /// </summary>
    private static string Describe(object? docOrOcc)
    {
        if (docOrOcc == null)
            return "<null>";
        try {
            if (docOrOcc is Document d)
                return "Document(" + Safe(() => d.FullFileName) + ")";
            if (docOrOcc is ComponentOccurrence occ)
                return "ComponentOccurrence(" + Safe(() => occ.Name) + ")";
            return docOrOcc.GetType().Name;
        } catch {
            // If the pattern checks themselves throw, at least the runtime type name is logged.
            return docOrOcc.GetType().Name;
        }
    }
}
