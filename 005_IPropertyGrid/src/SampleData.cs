using System.Runtime.InteropServices;

using IPropertyGrid.ITPropertyDef;

namespace IPropertyGrid;

// Hilfsklasse um ein paar Sample Daten zu generieren.
internal static class SampleData
{
    // die Rückgabe ist eine Liste der Anzeigedefinitionen
    public static List<ITPropertyDisplayDef> GetSampleData()
    {
        //die Anzahl der Eigenschaften
        var anzdef = 4;

        // SetCount makes the list hold four default entries so the span below can be written by
        // index; the span must not be used after the list is resized.
        List<ITPropertyDisplayDef> defs = new List<ITPropertyDisplayDef>(anzdef);
        CollectionsMarshal.SetCount(defs, anzdef);
        Span<ITPropertyDisplayDef> summaries = CollectionsMarshal.AsSpan(defs);

        // first
        int anz = 0;
        // Each entry is replaced whole, then its flags are set through the span, which writes into
        // the list itself.
        summaries[anz] = new ITPropertyDisplayDef(
            "Bauteilnummer");
        summaries[anz].DataType = DataTypeEnum.TextProperty;
        summaries[anz].ReadOnly = false;
        summaries[anz].Fix = false;
        summaries[anz].FromDocument = true;
        summaries[anz].FromOccurrence = false;
        summaries[anz].IsSystemProp = true;
        summaries[anz].Uniquely = false;
        summaries[anz].IPT = true;
        summaries[anz].IAM = true;
        summaries[anz].IDWDWG = true;

        // second
        anz += 1;
        summaries[anz] = new ITPropertyDisplayDef(
            "Masse");
        summaries[anz].DataType = DataTypeEnum.MassProperty;
        summaries[anz].ReadOnly = false;
        summaries[anz].Fix = false;
        summaries[anz].FromDocument = true;
        summaries[anz].FromOccurrence = false;
        summaries[anz].IsSystemProp = false;
        summaries[anz].Uniquely = false;
        summaries[anz].IPT = true;
        summaries[anz].IAM = true;
        summaries[anz].IDWDWG = false;

        // third
        anz += 1;
        summaries[anz] = new ITPropertyDisplayDef(
            "Werkstoff");
        summaries[anz].DataType = DataTypeEnum.MaterialProperty;
        summaries[anz].ReadOnly = false;
        // Material and appearance are marked Fix, unlike part number and mass.
        summaries[anz].Fix = true;
        summaries[anz].FromDocument = true;
        summaries[anz].FromOccurrence = false;
        summaries[anz].IsSystemProp = false;
        summaries[anz].Uniquely = false;
        summaries[anz].IPT = true;
        summaries[anz].IAM = true;
        summaries[anz].IDWDWG = false;

        // fourth
        anz += 1;
        summaries[anz] = new ITPropertyDisplayDef(
            "Farbe");
        summaries[anz].DataType = DataTypeEnum.AppearanceProperty;
        summaries[anz].ReadOnly = false;
        summaries[anz].Fix = true;
        summaries[anz].FromDocument = true;
        // Only "Farbe" is read from occurrences as well as documents, and it applies to parts only
        // (IAM false).
        summaries[anz].FromOccurrence = true;
        summaries[anz].IsSystemProp = false;
        summaries[anz].Uniquely = false;
        summaries[anz].IPT = true;
        summaries[anz].IAM = false;
        summaries[anz].IDWDWG = false;
        // Returns the list, not the span; it holds exactly anzdef entries, all set above.
        return defs;
    }
}
