/*
 * Event data for a value input: the ITPropertyCollection and the entered value as a string. The
 * constructor sets both, and both are public, writable fields.
 */
using Inventor;
using System;
using System.Windows.Forms;
using IPropertyGrid.ITPropertyDef;
using System.Security.Policy;
using Syncfusion.Windows.Forms;
using static IPropertyGrid.ITPropertyDef.ITPropertyCollection;


namespace IPropertyGrid.InputControls
{
    public class MyUcValueInputArgs : EventArgs
    {
        public ITPropertyCollection ITPropertyCollection;
        public string Value;
        public MyUcValueInputArgs(ITPropertyCollection _iTPropertyCollection, string _value)
        {
            ITPropertyCollection = _iTPropertyCollection;
            Value = _value;
        }
    }
}
