/*
 * Delegate for combo box events; the handler gets the source and MyUcComboBoxEventArgs.
 */
namespace IPropertyGrid.InputControls
{
#nullable enable
    public delegate void MyUcComboBoxEventHandler(object source, MyUcComboBoxEventArgs e);

#nullable disable
}
