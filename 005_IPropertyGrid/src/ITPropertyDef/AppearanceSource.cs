/*
 * Says whether an appearance is taken from the occurrence or from the document.
 */
namespace IPropertyGrid.ITPropertyDef
{
    public enum AppearanceSource
    {
        Occurrence,
        Document
    }
}
