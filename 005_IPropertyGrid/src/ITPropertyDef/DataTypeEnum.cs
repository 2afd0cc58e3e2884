/*
 * The kinds of value a property can hold: text, number, bool, date, mass, material, appearance and
 * file-path forms, plus NotSelected.
 */
namespace IPropertyGrid.ITPropertyDef
{
    public enum DataTypeEnum
    {
        NotSelected,
        TextProperty,
        NumProperty,
        BoolProperty,
        DateProperty,
        MassProperty,
        MaterialProperty,
        AppearanceProperty,
        DirectoryProperty,
        FilenameProperty,
        FullFilenameProperty,
        URLProperty
    }
}
