/*
 * Edits the configuration sets: the combo box names the sets, and choosing one binds the matching
 * table of the DataSet in the grid's Tag. Configuration.XmlImport receives the combo box and the
 * grid on Load, and the Tag must hold the DataSet before a set is chosen. Rows are coloured by
 * Configuration.GetRowColor. Clicking a Farbe cell opens a colour picker. A new user-defined
 * iProperty is added as a fully filled row. Save first commits any open cell and row edit, then
 * calls XmlExport.
 */
using System;
using System.Data;
using System.Windows.Forms;
using IPropertyGrid.ITPropertyDef;
using TR = IT2023Translate.Translator;
using ColNames = IPropertyGrid.Configuration.ColNames;

namespace IPropertyGrid
{
    /// <summary>
    /// The configuration editor: the configuration sets and their definitions. DialogResult.OK once saved.
    /// </summary>
    public class frmKonfiguration : Form
    {
        private readonly ComboBox coboiPropKonfig = new() { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly DataGridView dataGridView1 = new() { Dock = DockStyle.Fill };
        private readonly Button btnBenDefIprop = new() { AutoSize = true };
        private readonly Button btnSpeichern = new() { AutoSize = true };

        public frmKonfiguration()
        {
            Text = TR.Translate("Konfiguration");
            btnBenDefIprop.Text = TR.Translate("Ben.-def. iProperty hinzufügen");
            btnSpeichern.Text = TR.Translate("Speichern");
            ClientSize = new System.Drawing.Size(800, 400);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(btnBenDefIprop);
            buttons.Controls.Add(btnSpeichern);
            Controls.Add(dataGridView1);
            Controls.Add(coboiPropKonfig);
            Controls.Add(buttons);

            coboiPropKonfig.SelectedIndexChanged += (s, e) => ShowSet();
            // The colour is looked up by the displayed row index on every formatting pass, so a
            // picked colour shows as soon as the row is repainted.
            dataGridView1.CellFormatting += (s, e) => e.CellStyle.BackColor = Configuration.GetRowColor(e.RowIndex);
            dataGridView1.CellClick += (s, e) => PickColor(e.RowIndex, e.ColumnIndex);
            btnBenDefIprop.Click += (s, e) => AddUserDefinedIproperty();
            btnSpeichern.Click += (s, e) => Save();
            Load += (s, e) => Configuration.XmlImport(coboiPropKonfig, dataGridView1);
        }

        /// <summary>
        /// Shows the chosen table of the set (a name without a table shows nothing), its columns as Configuration binds them.
        /// </summary>
        private void ShowSet()
        {
            // The table is looked up by the selected name each time, so this also rebinds after
            // the table's rows have changed.
            dataGridView1.DataSource = ((DataSet)dataGridView1.Tag).Tables[coboiPropKonfig.SelectedItem.ToString()];
            if (dataGridView1.Columns.Contains(ColNames.IstSystem))
                dataGridView1.Columns[ColNames.IstSystem].Visible = false;
            if (dataGridView1.Columns.Contains(ColNames.Farbe))
            {
                // Read-only, so a click opens the picker instead of a text edit of the ARGB
                // number.
                dataGridView1.Columns[ColNames.Farbe].ReadOnly = true;
                dataGridView1.Columns[ColNames.Farbe].Width = 20;
            }
        }

        private void PickColor(int rowIndex, int columnIndex)
        {
            // A header click gives row -1, and a row with no DataRowView behind it, such as the
            // grid's empty new row, has nothing to store into.
            if (rowIndex < 0 || dataGridView1.Columns[columnIndex].Name != ColNames.Farbe
                || dataGridView1.Rows[rowIndex].DataBoundItem is not DataRowView view)
                return;
            // The picker starts at the row's current colour and opens at the mouse. A cancel gives
            // null and leaves the row as it was.
            var color = Configuration.ShowColorPicker(Configuration.GetRowColor(rowIndex), Cursor.Position);
            if (color.HasValue)
                view.Row[ColNames.Farbe] = color.Value.ToArgb();
        }

        /// <summary>
        /// Adds a row for a new user-defined iProperty of the type chosen in the dialog.
        /// </summary>
        private void AddUserDefinedIproperty()
        {
            // This only works while a set is shown; with no table bound, nothing is added.
            if (dataGridView1.DataSource is not DataTable table)
                return;
            using var dialog = new frmBenDefIpropDefinieren();
            if (dialog.ShowInputDialog() != DialogResult.OK)
                return;

            // Any value type other than string, DateTime or double maps to BoolProperty.
            var type = dialog.iPropWertTyp == typeof(string) ? DataTypeEnum.TextProperty
                : dialog.iPropWertTyp == typeof(DateTime) ? DataTypeEnum.DateProperty
                : dialog.iPropWertTyp == typeof(double) ? DataTypeEnum.NumProperty
                : DataTypeEnum.BoolProperty;
            // Each column that is added takes its type from the runtime type of its default, for
            // example string for Datentyp, bool for the flags and int for Farbe. Farbe -1 is the
            // ARGB int of opaque white, the same form PickColor stores.
            var cells = new (string Name, object Value)[]
            {
                ("Datentyp", type.ToString()), ("NurLesen", false), ("Fix", false), ("Datei", true), ("Exemplar", false),
                ("Eindeutig", false), (ColNames.IstSystem, false), (ColNames.IPT, true), (ColNames.IAM, true),
                (ColNames.IDWDWG, true), (ColNames.Farbe, -1)
            };
            // Older tables may lack a column; without IstSystem the row would count as a system iProperty.
            foreach (var (name, value) in cells)
                if (!table.Columns.Contains(name))
                    table.Columns.Add(name, value.GetType());
            var row = table.NewRow();
            // The first column holds the iProperty's name as typed in the dialog.
            row[0] = dialog.InputText;
            foreach (var (name, value) in cells)
                row[name] = value;
            // Mono's grid loses the first row added to a bound empty table, so it is bound again.
            dataGridView1.DataSource = null;
            table.Rows.Add(row);
            // The grid is bound again through the selected set name, which looks the table up in
            // the DataSet anew.
            ShowSet();
        }

        private void Save()
        {
            // EndEdit commits the cell being typed in. EndCurrentEdit then commits the row's
            // pending DataRowView edit into the DataTable, so XmlExport writes the last value
            // entered.
            dataGridView1.EndEdit();
            if (dataGridView1.DataSource is DataTable table)
                BindingContext[table].EndCurrentEdit();
            Configuration.XmlExport();
            // Setting DialogResult closes the form when it is shown modally.
            DialogResult = DialogResult.OK;
        }
    }
}
