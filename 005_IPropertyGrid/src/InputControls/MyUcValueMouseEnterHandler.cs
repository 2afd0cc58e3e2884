/*
 * Delegate for a value control mouse-enter notification; it passes only the source object and no
 * event arguments.
 */
using Inventor;
using System.Windows.Forms;
using IPropertyGrid.ITPropertyDef;
using System.Security.Policy;
using Syncfusion.Windows.Forms;
using static IPropertyGrid.ITPropertyDef.ITPropertyCollection;

namespace IPropertyGrid.InputControls
{
#nullable enable
    public delegate void MyUcValueMouseEnterHandler(object source);

#nullable disable
}
