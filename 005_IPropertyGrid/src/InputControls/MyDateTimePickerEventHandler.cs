namespace IPropertyGrid.InputControls
{
#nullable enable
    /// <summary>
    /// Signature for date picker events, where e carries the event details.
    /// </summary>
    public delegate void MyDateTimePickerEventHandler(object source, MyDateTimePickerEventArgs e);

#nullable disable
}
