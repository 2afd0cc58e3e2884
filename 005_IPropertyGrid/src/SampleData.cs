using System.Collections.Generic;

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

        // The list starts with four empty entries so it can be written by index below.
        List<ITPropertyDisplayDef> summaries = new List<ITPropertyDisplayDef>(new ITPropertyDisplayDef[anzdef]);

        // first
        int anz = 0;
        // Each entry is replaced whole, then its flags are set through the list.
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
        // The list holds exactly anzdef entries, all set above.
        return summaries;
    }
}
