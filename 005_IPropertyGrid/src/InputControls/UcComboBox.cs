using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Inventor;
using IPropertyGrid.ITPropertyDef;
using IPropertyGrid.MISC;
using IPropertyGrid.UIAppearance;
using Application = Inventor.Application;
using Color = System.Drawing.Color;

namespace IPropertyGrid.InputControls
{
    /// <summary>
    /// A row that picks its value from a list: materials, appearances, a definition's values, or unique values.
    /// </summary>
    public class UcComboBox : UserControl
    {
        public event MyUcComboBoxEventHandler OnValueChanged;
        public event MyUcComboBoxMouseEnterHandler MyUcComboBoxOnMouseEnter;
        public event MyUcComboBoxMouseLeaveHandler MyUcComboBoxOnMouseLeave;

        private readonly ITPropertyCollection _pColl;
        private readonly ComboBox comboBox1 = new() { Name = "comboBox1", Dock = DockStyle.Fill, FlatStyle = FlatStyle.Flat };
        private readonly PictureBox pbStatus = new() { Name = "pbStatus", Dock = DockStyle.Right, Width = 18, SizeMode = PictureBoxSizeMode.CenterImage };
        private readonly ToolTip toolTip1 = new();
        private readonly string _current;

        public UcComboBox(ITPropertyCollection pColl)
        {
            _pColl = pColl;
            var def = pColl.ITPropertyDisplayDef;
            Name = $"UC_{pColl.InternalName}";
            Anchor = AnchorStyles.Left | AnchorStyles.Right;
            BackColor = ControlColors.BackColor;
            ForeColor = ControlColors.ForeColor;
            comboBox1.BackColor = pbStatus.BackColor = ControlColors.TextBoxColor;
            comboBox1.ForeColor = ControlColors.ForeColor;
            // A Fix definition allows only the list's values; ReadOnly allows no change at all.
            comboBox1.DropDownStyle = def.Fix ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            comboBox1.Enabled = !def.ReadOnly;
            Controls.Add(comboBox1);
            Controls.Add(pbStatus);
            Height = comboBox1.Height;

            var items = AssetNames(pColl).Concat(def.DefaultValues);
            if (def.Uniquely)
            {
                // The values used so far, which IsValidUniqueInput refuses.
                pColl.InitializeInvApp();
                items = items.Concat(pColl.GetUniquelySelection());
            }
            comboBox1.Items.AddRange(items.Distinct().Cast<object>().ToArray());
            Misc.SetStatus(pbStatus, pColl, toolTip1);

            var values = Helper.DistinctValues(pColl);
            _current = values.Count > 1 ? Constants._VERSCHIEDEN_ : values.Count == 1 ? values[0]
                : pColl.ITProperties.All(m => m.Prop == null) ? Constants._NICHT_VORHANDEN_ : string.Empty;
            // A list without the current value still shows it as its first entry.
            if (def.Fix && _current.Length > 0 && !comboBox1.Items.Contains(_current))
                comboBox1.Items.Insert(0, _current);
            comboBox1.Text = _current;

            comboBox1.TextChanged += (s, e) => comboBox1.ForeColor = ControlColors.ForeColor;
            comboBox1.SelectionChangeCommitted += (s, e) => Confirm(comboBox1.SelectedItem?.ToString());
            comboBox1.KeyUp += (s, e) =>
            {
                if (e.KeyCode == Keys.Return)
                    Confirm(comboBox1.Text);
                else if (e.KeyCode == Keys.Escape)
                    comboBox1.Text = _current;
            };
            foreach (Control c in new Control[] { comboBox1, pbStatus })
            {
                c.MouseEnter += (s, e) => MyUcComboBoxOnMouseEnter?.Invoke(this);
                c.MouseLeave += (s, e) => MyUcComboBoxOnMouseLeave?.Invoke(this);
            }
            // Focus changes report like the mouse, as in UcValueInput.
            comboBox1.Enter += (s, e) => MyUcComboBoxOnMouseEnter?.Invoke(this);
            comboBox1.Leave += (s, e) => MyUcComboBoxOnMouseLeave?.Invoke(this);
        }

        /// <summary>The value the row shows.</summary>
        public override string Text
        {
            get => comboBox1.Text;
            set => comboBox1.Text = value;
        }

        /// <summary>
        /// Raises OnValueChanged for a new value; one outside a Fix list or already used by a unique row
        /// is refused and shown red, as UcValueInput shows a number it can't read.
        /// </summary>
        private void Confirm(string value)
        {
            if (value == null || value == _current)
                return;
            if (_pColl.ITPropertyDisplayDef.Fix && !comboBox1.Items.Contains(value) || !_pColl.IsValidUniqueInput(value))
            {
                comboBox1.ForeColor = Color.Red;
                return;
            }
            OnValueChanged?.Invoke(this, new MyUcComboBoxEventArgs(_pColl, value));
        }

        /// <summary>
        /// The materials or appearances the row's objects can take: those their document holds and those of the
        /// application's active library, from which SelectionListItem.Update copies a missing one. An occurrence's
        /// appearance is held by the active document (AssetManager.SetAppearance).
        /// </summary>
        private static IEnumerable<string> AssetNames(ITPropertyCollection pColl)
        {
            var material = pColl.ITPropertyDisplayDef.DataType == DataTypeEnum.MaterialProperty;
            var names = new List<string>();
            if (!material && pColl.ITPropertyDisplayDef.DataType != DataTypeEnum.AppearanceProperty)
                return names;
            foreach (var mapping in pColl.ITProperties)
            {
                var part = mapping.DocOrOcc as PartDocument;
                var app = mapping.DocOrOcc is ComponentOccurrence occ ? (Application)occ.Application : (Application)part?.ComponentDefinition.Application;
                if (app == null)
                    continue;
                if (material)
                {
                    names.AddRange(DisplayNames(part?.MaterialAssets));
                    names.AddRange(DisplayNames(app.ActiveMaterialLibrary.MaterialAssets));
                }
                else
                {
                    names.AddRange(DisplayNames(part != null ? part.AppearanceAssets : (app.ActiveDocument as AssemblyDocument)?.AppearanceAssets));
                    names.AddRange(DisplayNames(app.ActiveAppearanceLibrary.AppearanceAssets));
                }
            }
            return names;
        }

        private static IEnumerable<string> DisplayNames(IEnumerable assets) => assets?.Cast<Asset>().Select(a => a.DisplayName) ?? [];
    }
}
