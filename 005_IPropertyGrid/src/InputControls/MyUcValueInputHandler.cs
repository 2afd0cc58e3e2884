/*
 * Delegate for value input events; handlers get the source and MyUcValueInputArgs, which holds the
 * property collection and the entered string.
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
    public delegate void MyUcValueInputHandler(object source, MyUcValueInputArgs e);

#nullable disable
}
