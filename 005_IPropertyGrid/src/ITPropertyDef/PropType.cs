/*
 * Says what a property belongs to: the document, an occurrence, a virtual component, a
 * WeldsComponentDefinition, or PromptFromDrawingSheet.
 */
using System.Windows.Forms;
using IPropertyGrid.ITPropertyDef;
using System.Security.Policy;
using Syncfusion.Windows.Forms;

namespace IPropertyGrid.ITPropertyDef
{
    public enum PropType
    {
        DocumentProperty,
        OccurrenceProperty,
        VirtualComponentProperty,
        WeldsComponentDefinition,
        PromptFromDrawingSheet
    }
}
