/*
 * Event data that pairs a property collection with a string value; only the value is required to
 * be non-null.
 */
using IPropertyGrid.ITPropertyDef;
using System;

namespace IPropertyGrid.InputControls
{
    public class MyUcComboBoxEventArgs:EventArgs
    {
        public ITPropertyDef.ITPropertyCollection ITPropertyCollection;
        public string Value;
        public MyUcComboBoxEventArgs(ITPropertyDef.ITPropertyCollection _iTPropertyCollection, string _value)
        {
            this.ITPropertyCollection = _iTPropertyCollection;
            // A null value throws ArgumentNullException naming "value", while a null collection is
            // stored as given.
            this.Value = _value ?? throw new ArgumentNullException("value");
        }
    }
}
