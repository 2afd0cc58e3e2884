/*
 * Builds a DateTimePicker for one property collection and relays the picker's edits as an event
 * that carries the collection and the new date. Add remembers the collection and creates the
 * picker only when the collection has a display definition and at least one property. The starting
 * date and checkbox state come from the first property's Expression. Every exception in Add,
 * including the explicit empty-collection case, is swallowed, and the method then returns null.
 */
using IPropertyGrid.ITPropertyDef;
using IPropertyGrid.UIAppearance;
using System;
using System.Windows.Forms;

namespace IPropertyGrid.InputControls
{
    public delegate void MyDateTimePickerEventHandler(object mySender, MyDateTimePickerEventArgs e);

    public class MyDateTimePickerEventArgs : EventArgs
    {
        public ITPropertyCollection ITPropertyCollection;
        public DateTime Value;

        public MyDateTimePickerEventArgs(ITPropertyCollection _iTPropertyCollection,
            DateTime _value)
        {
            this.ITPropertyCollection = _iTPropertyCollection;
            this.Value = _value;
        }
    }

    public class DateTimePickerXT
    {
        /// <summary>
        /// Overwritten by each Add call, so every picker created by the same instance reports
        /// whichever collection was passed last.
        /// </summary>
        private ITPropertyCollection _pColl;
        public event MyDateTimePickerEventHandler OnValueChanged;

        public DateTimePicker Add(ITPropertyCollection pColl)
        {
            _pColl = pColl;
            DateTimePicker dtp = null;
            try
            {
                var dpDef = pColl.ITPropertyDisplayDef;
                if (dpDef != null && pColl.ITProperties.Count > 0)
                {
                    dtp = new DateTimePicker
                    {
                        Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                        AutoSize = true,
                        ShowCheckBox = true,
                        Height = 23,
                        Margin = new Padding(0, 0, 0, 2),
                        Name = "dtp_" + dpDef.DialogLabelName,
                    };

                    // Only the first property is read; if its Prop is not an Inventor.Property,
                    // the cast gives null and the picker keeps its defaults.
                    var firstProperty = pColl.ITProperties[0].Prop as Inventor.Property;
                    if (firstProperty != null && firstProperty.Expression != null)
                    {
                        // When parsing fails, the picker keeps its default value and checkbox
                        // state.
                        if (DateTime.TryParse(firstProperty.Expression, out DateTime expDt))
                        {
                            // The 1601 marker lies below the picker's earliest date and is not shown.
                            if (expDt >= dtp.MinDate)
                                dtp.Value = expDt;// Inventor.Property:.Expression	"22.05.2024 11:14:56"

                            // An exact 1601 date leaves the checkbox unchecked; any other parsed
                            // date checks it.
                            if (expDt == DateTime.Parse("01.01.1601"))
                            {
                                dtp.Checked = false;
                            }
                            else
                            {
                                dtp.Checked = true;
                            }
                        }
                    }




                }
                else
                {
                    // This throw is caught just below, so dtp stays null and the method returns
                    // null for a missing definition or an empty collection.
                    throw new Exception("pList empty");
                }
            }
            catch
            {
            }

            // The handler is attached after the initial value is set, so loading the date
            // raises no change event; a picker whose date could not be read still reports edits.
            if (dtp != null)
            {
                dtp.ValueChanged += Picker_ValueChanged;

                // The Tag lets code that only holds the control reach this wrapper and its
                // OnValueChanged event.
                dtp.Tag = this;
            }

            return dtp;
        }

        private void Picker_ValueChanged(object sender, EventArgs e)
        {
            // Nothing is raised when there are no subscribers or when Add never stored a
            // collection.
            if (this.OnValueChanged != null && _pColl != null)
            {
                var dtp = sender as DateTimePicker;
                if (dtp != null)
                {
                    OnValueChanged(this, new MyDateTimePickerEventArgs(_pColl, dtp.Value));
                }
            }
        }
    }
}
