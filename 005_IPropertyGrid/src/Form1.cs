using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonTools;
using Inventor;
using IPropertyGrid.Extensions;
using IPropertyGrid.InputControls;
using IPropertyGrid.ITPropertyDef;
using IPropertyGrid.MISC;
using IPropertyGrid.Properties;
using IPropertyGrid.UIAppearance;
using Application = Inventor.Application;
using File = System.IO.File;

namespace IPropertyGrid
{
    /// <summary>
    /// The grid's main window: the configuration set, the file chooser and one row per iProperty
    /// definition that the selection holds.
    /// </summary>
    public class Form1 : Form
    {
        private readonly Application _invApp;
        private readonly ComboBox coboConfig = new() { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox coboFiles = new() { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList, DropDownWidth = 400 };
        private readonly Label lblSelectionInfo = new() { Dock = DockStyle.Fill, AutoSize = true };
        public readonly TableLayoutPanel tlpProps = new() { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 2 };

        private List<ITPropertyDisplayDef> _defs;
        private SelectionList _selectionList;
        private bool _fromDrawing;
        private bool _idCacheInitialized;
        private string _version;

        public string Version
        {
            get => _version;
            set
            {
                _version = value;
                Text = "iProperty-Browser " + value;
            }
        }

        public Form1()
        {
            Text = "iProperty-Browser";
            ClientSize = new Size(480, 420);
            var head = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 1 };
            head.Controls.Add(coboConfig);
            head.Controls.Add(coboFiles);
            head.Controls.Add(lblSelectionInfo);
            tlpProps.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            tlpProps.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            Controls.Add(tlpProps);
            Controls.Add(head);

            // Without a configuration file the sample definitions are shown.
            if (File.Exists(Configuration.CfgPathLocalized))
            {
                Configuration.ImportConfigToComboBox(coboConfig);
                Configuration.ActivateConfig();
            }
            coboConfig.SelectedIndexChanged += (s, e) => UpdateGrid("Konfiguration gewählt");
            coboFiles.SelectionChangeCommitted += (s, e) => ShowChosenFile();
        }

        public Form1(Application invApp) : this()
        {
            _invApp = invApp;
            SelectSetWatcher.Initialize(invApp);
            SelectSetWatcher.OnSelectionChanged += OnSelectionChanged;
            Disposed += (s, e) => SelectSetWatcher.OnSelectionChanged -= OnSelectionChanged;
            UpdateGrid("Start");
        }

        private void OnSelectionChanged(SelectSetWatcher.MySelectSetChangedEventArgs e)
        {
            if (!SelectSetWatcher.SuppressUpdate)
                UpdateGrid(e.EventName);
        }

        /// <summary>
        /// Rebuilds the rows from the active document and its select set.
        /// </summary>
        public void UpdateGrid(string reason)
        {
            Logger.WriteLine("UpdateGrid: " + reason);
            _defs = Configuration.Import(coboConfig.SelectedItem?.ToString()) ?? SampleData.GetSampleData();
            coboFiles.Items.Clear();
            lblSelectionInfo.Text = string.Empty;

            ITPropertyCollectionList collections = null;
            var doc = _invApp?.ActiveDocument;
            if (doc != null)
            {
                if (!_idCacheInitialized)
                {
                    PropertiesIO.InitializeIdCache(doc);
                    _idCacheInitialized = true;
                }
                _fromDrawing = doc is DrawingDocument && Settings.Default.AngeforderteEingabenAnzeigen;
                collections = new ITPropertyCollectionList(SelectionOf(doc), _defs, _fromDrawing);
                _selectionList = collections.FillFileList(_invApp, new SelectionList(coboFiles), _fromDrawing);
                coboFiles.Items.Add(Constants._GESAMTE_AUSWAHL_);
                coboFiles.Items.AddRange(_selectionList.Select(c => (object)c.ShortName).ToArray());
                coboFiles.SelectedIndex = 0;
            }
            ShowRows(collections);
        }

        /// <summary>
        /// One occurrence, several occurrences, the selected drawing views, or else the document being edited.
        /// </summary>
        private object SelectionOf(Document doc)
        {
            var occurrences = doc.SelectSet.FilterOccurrences(true);
            if (occurrences.Count == 1)
                return occurrences[0];
            if (occurrences.Count > 1)
                return occurrences;
            var drawingViews = doc.SelectSet.FilterDrawingViews();
            if (drawingViews.Count > 0)
                return drawingViews;
            return _invApp.ActiveEditDocument;
        }

        private void ShowChosenFile()
        {
            if (coboFiles.SelectedIndex <= 0)
            {
                UpdateGrid(Constants._GESAMTE_AUSWAHL_);
                return;
            }
            var fullName = _selectionList.GetFullName(coboFiles.SelectedItem.ToString());
            ShowRows(ITPropertyCollectionList.Find(fullName, _selectionList, _defs, _fromDrawing, out var selectionInfo));
            lblSelectionInfo.Text = selectionInfo;
        }

        private void ShowRows(ITPropertyCollectionList collections)
        {
            tlpProps.SuspendLayout();
            foreach (var control in tlpProps.Controls.Cast<Control>().ToList())
                control.Dispose();
            tlpProps.Controls.Clear();
            tlpProps.RowStyles.Clear();
            tlpProps.RowCount = 0;

            foreach (var coll in collections ?? Enumerable.Empty<ITPropertyCollection>())
            {
                var def = coll.ITPropertyDisplayDef;
                coll.ITProperties.RemoveAll(m => !def.IsMatchingDocOrOccObject(m.DocOrOcc));
                if (coll.ITProperties.Count == 0)
                    continue;

                var label = new Label { Text = def.DialogLabelName, AutoSize = true, Anchor = AnchorStyles.Left };
                if (coll.ITProperties.All(m => m.PropType == PropType.OccurrenceProperty))
                    Misc.MarkAsOccurrenceProperty(label);

                Control input;
                if (def.DataType == DataTypeEnum.DateProperty)
                {
                    var picker = new DateTimePickerXT();
                    picker.OnValueChanged += (s, e) => WriteValue(e.ITPropertyCollection, e.Value.ToString());
                    input = picker.Add(coll);
                }
                else
                {
                    var ucValueInput = new UcValueInput(coll);
                    if (DistinctValues(coll).Count > 1)
                    {
                        var textBox = ucValueInput.Controls.Find("textBox1", true)[0];
                        textBox.Text = Constants._VERSCHIEDEN_;
                        Misc.MarkAsNotAvailable(textBox);
                    }
                    ucValueInput.ApplyReadOnly();
                    ucValueInput.OnValueChanged += (s, e) => WriteValue(e.ITPropertyCollection, e.Value);
                    input = ucValueInput;
                }
                if (input == null)
                    continue;

                tlpProps.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                tlpProps.Controls.Add(label, 0, tlpProps.RowCount);
                tlpProps.Controls.Add(input, 1, tlpProps.RowCount++);
            }
            // The last row takes the remaining height, so the rows stay at their own height.
            tlpProps.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpProps.RowCount++;
            tlpProps.ResumeLayout();
        }

        private static List<string> DistinctValues(ITPropertyCollection coll)
        {
            switch (coll.ITPropertyDisplayDef.DataType)
            {
                case DataTypeEnum.MassProperty:
                    return Helper.DistinctMassProps(coll);
                case DataTypeEnum.MaterialProperty:
                case DataTypeEnum.AppearanceProperty:
                    return Helper.DistinctAssets(coll);
                default:
                    return Helper.DistinctIpropExpressions(coll);
            }
        }

        /// <summary>
        /// Writes the value to every object of the row, shows what went wrong and rebuilds the grid.
        /// </summary>
        private void WriteValue(ITPropertyCollection coll, string value)
        {
            var messages = new List<string>();
            var settings = new UpdateSettings { ResetAppearanceOnMaterialChange = Settings.Default.ResetAppearance };
            foreach (var mapping in coll.ITProperties)
            {
                if (coll.UpdateScope == UpdateScope.Expression && mapping.Prop is Property property)
                    property.Expression = value;
                else if (!new SelectionListItem(null, null, mapping.DocOrOcc).Update(mapping, value, settings, out var message) || message.Length > 0)
                    messages.Add(message);
            }
            if (messages.Any(m => !string.IsNullOrEmpty(m)))
                MessageBox.Show(this, string.Join("\r\n", messages.Where(m => !string.IsNullOrEmpty(m))), Text);

            var chosen = coboFiles.SelectedIndex;
            UpdateGrid("Wert geschrieben");
            if (chosen > 0 && chosen < coboFiles.Items.Count)
            {
                coboFiles.SelectedIndex = chosen;
                ShowChosenFile();
            }
        }
    }
}
