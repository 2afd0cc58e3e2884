/*
 * Says what an update changes: nothing, the expression, or the value.
 */
using System.Windows.Forms;
using IPropertyGrid.ITPropertyDef;
using System.Security.Policy;
using Syncfusion.Windows.Forms;

namespace IPropertyGrid.ITPropertyDef
{
    public enum UpdateScope
    {
        None,
        Expression,
        Value
    }
}
