/*
 * Hosts an iProperty grid inside Inventor. A head row holds the configuration and sync buttons, a
 * configuration combo, a file combo and a selection label; below it, ShowRows adds one label and
 * input row for each definition that has objects in the current selection. UpdateGrid loads the
 * chosen configuration's definitions (or sample data), builds property collections from the active
 * document's select set, fills the file combo and shows all rows. Choosing a file shows only that
 * file's rows. An edit in any row goes through WriteValue, which writes to every object of the row
 * and rebuilds the grid. Without an Application no host events are hooked, and no rows can be
 * built because there is no document.
 */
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
        private readonly ComboBox coboConfig;
        private readonly ComboBox coboFiles;
        /// <summary>
        /// Shows a picture of the old grid while ShowRows rebuilds it, over tlpProps.
        /// </summary>
        private readonly ScreenshotOverlayComponent overlay = new();
        /// <summary>
        /// Incremented for each collection checked by the logger, so every consistency check gets
        /// its own number across updates.
        /// </summary>
        private int _checkId;
        private readonly Label lblSelectionInfo = new() { Dock = DockStyle.Fill, AutoSize = true };
        private readonly Button btnKonfiguration = new() { Text = "Konfiguration", AutoSize = true };
        private readonly Button btnSync = new() { Text = "Synchronisieren", AutoSize = true, Enabled = false };
        private readonly TableLayoutPanel head = new() { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 1 };
        /// <summary>Everything of the grid: the head (buttons and combos) in the first row, then one row per definition.</summary>
        public readonly TableLayoutPanel tlpProps = new() { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 2 };

        /// <summary>
        /// The definitions from the last UpdateGrid; ShowChosenFile reuses them for a single file.
        /// </summary>
        private List<ITPropertyDisplayDef> _defs;
        /// <summary>
        /// Turns the file combo's short names back into full names; it is rebuilt on every update
        /// that has a document.
        /// </summary>
        private SelectionList _selectionList;
        /// <summary>
        /// Passed to both collection builders, so a file chosen later is read the same way as the
        /// whole selection.
        /// </summary>
        private bool _fromDrawing;
        /// <summary>
        /// InitializeIdCache runs only once, with the first document that reaches UpdateGrid.
        /// </summary>
        private bool _idCacheInitialized;
        private string _version;

        /// <summary>
        /// Setting the version also sets the window title and initialises the logger with it.
        /// </summary>
        public string Version
        {
            get => _version;
            set
            {
                _version = value;
                Text = "iProperty-Browser " + value;
                Logger.Initialize(value);
            }
        }

        /// <summary>
        /// The form without a host: no Inventor theme, no host events, and no first update.
        /// </summary>
        public Form1() : this(null)
        {
        }

        public Form1(Application invApp)
        {
            _invApp = invApp;
            // The grid takes the host's theme; in the dark one its combos are drawn dark.
            if (invApp != null)
                AppearanceManager.CurrentTheme = invApp.ThemeManager.ActiveTheme.Name == "DarkTheme" ? AppearanceManager.InventorTheme.Dunkel : AppearanceManager.InventorTheme.Hell;
            // The combos are created after the theme is set, because NewComboBox chooses its type
            // from the current theme.
            coboConfig = NewComboBox();
            coboFiles = NewComboBox();
            coboFiles.DropDownWidth = 400;
            BackColor = ControlColors.BackColor;
            ForeColor = ControlColors.ForeColor;
            Text = "iProperty-Browser";
            ClientSize = new Size(480, 420);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(btnKonfiguration);
            buttons.Controls.Add(btnSync);
            head.Controls.Add(buttons);
            head.Controls.Add(coboConfig);
            head.Controls.Add(coboFiles);
            head.Controls.Add(lblSelectionInfo);
            tlpProps.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            tlpProps.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            // The head spans both columns of row 0; ShowRows keeps it when it clears the rows.
            tlpProps.Controls.Add(head, 0, 0);
            tlpProps.SetColumnSpan(head, 2);
            Controls.Add(tlpProps);
            overlay.TargetControl = tlpProps;

            // A central configuration named in umleitung.txt is copied here first. Without a
            // configuration file the sample definitions are shown.
            KonfigUmleitung.KopiereZentraleKonfigNachLokal();
            // Only when a configuration file exists are the sets loaded and one activated;
            // otherwise coboConfig stays empty and UpdateGrid passes null to Import.
            if (File.Exists(Configuration.CfgPathLocalized))
            {
                Configuration.ImportConfigToComboBox(coboConfig);
                Configuration.ActivateConfig();
            }
            // The handlers are attached after the combo has been filled, so filling it here does
            // not start an update.
            coboConfig.SelectedIndexChanged += (s, e) => UpdateGrid("Konfiguration gewählt");
            coboFiles.SelectionChangeCommitted += (s, e) => ShowChosenFile();
            btnKonfiguration.Click += (s, e) => EditConfiguration();
            btnSync.Click += (s, e) => SynchronizeDrawing();
            // Without a host the constructor stops here, before the watcher, the save hook and the
            // first update.
            if (invApp == null)
                return;

            SelectSetWatcher.Initialize(invApp);
            SelectSetWatcher.OnSelectionChanged += OnSelectionChanged;
            invApp.ApplicationEvents.OnSaveDocument += OnSaveDocument;
            // Unhooks the static watcher and the host event when the form is disposed, so they no
            // longer call into it.
            Disposed += (s, e) =>
            {
                SelectSetWatcher.OnSelectionChanged -= OnSelectionChanged;
                invApp.ApplicationEvents.OnSaveDocument -= OnSaveDocument;
            };
            UpdateGrid("Start");
        }

        private static ComboBox NewComboBox()
        {
            // DropDownList limits both combos to their listed items.
            var comboBox = AppearanceManager.CurrentTheme == AppearanceManager.InventorTheme.Dunkel ? new DarkComboBox() : new ComboBox();
            comboBox.Dock = DockStyle.Fill;
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            return comboBox;
        }

        /// <summary>
        /// The drawing's iProperties from its model, by hand; the dialog's AutoSync choice is kept.
        /// </summary>
        private void SynchronizeDrawing()
        {
            using (var sync = new frmIPropSync(_invApp, true, null))
            {
                // A drawing without views closes the dialog before it is shown: nothing to synchronise.
                if (sync.IsDisposed)
                    return;
                // AutoSyncSelected is read after the modal dialog closes and saved at once, so the
                // next save event sees the new choice.
                sync.ShowDialog(this);
                Settings.Default.AutoSync = sync.AutoSyncSelected;
                Settings.Default.Save();
            }
            // The grid is rebuilt because the sync may have changed the drawing's values.
            UpdateGrid("Zeichnung synchronisiert");
        }

        /// <summary>
        /// Updates wait while a document is saved; a drawing is synchronised first when AutoSync is on and the grid is enabled.
        /// </summary>
        private void OnSaveDocument(_Document document, EventTimingEnum timing, NameValueMap context, out HandlingCodeEnum handlingCode)
        {
            // The event is never marked handled, so the host goes on with the save.
            handlingCode = HandlingCodeEnum.kEventNotHandled;
            // Any timing other than kBefore lifts the suppression set before the save for the same
            // file name, so selection updates resume.
            if (timing != EventTimingEnum.kBefore)
            {
                SelectSetWatcher.SetSuppressUpdate(SelectSetWatcher.SuppressReason.SaveDocument, false, document.FullFileName);
                return;
            }
            // Suppression starts before any sync, so selection changes during the save do not
            // rebuild the grid.
            SelectSetWatcher.SetSuppressUpdate(SelectSetWatcher.SuppressReason.SaveDocument, true, document.FullFileName);
            // A disabled grid means no automatic sync, even with AutoSync on.
            if (document is DrawingDocument drawing && Settings.Default.AutoSync && tlpProps.Enabled)
            {
                // The using declaration disposes the dialog when the method ends, right after the
                // programmatic click has run.
                using var sync = new frmIPropSync(_invApp, false, drawing) { DoAutoSync = true };
                if (sync.IsDisposed)
                    return;
                // Shown modelessly and clicked in code, so the sync runs during the save without
                // user input.
                sync.Show(this);
                sync.btnSync.PerformClick();
            }
        }

        /// <summary>
        /// Opens the configuration editor; saved sets are read again.
        /// </summary>
        private void EditConfiguration()
        {
            using var editor = new frmKonfiguration();
            // Only an OK result reloads; a cancelled editor leaves the combos and rows as they
            // were.
            if (editor.ShowDialog(this) != DialogResult.OK)
                return;
            Configuration.ImportConfigToComboBox(coboConfig);
            Configuration.ActivateConfig();
            UpdateGrid("Konfiguration gespeichert");
        }

        private void OnSelectionChanged(SelectSetWatcher.MySelectSetChangedEventArgs e)
        {
            // SuppressUpdate is checked here, not in UpdateGrid, so updates started explicitly
            // still run during a save.
            if (!SelectSetWatcher.SuppressUpdate)
                UpdateGrid(e.EventName);
        }

        /// <summary>
        /// Rebuilds the rows from the active document and its select set.
        /// </summary>
        public void UpdateGrid(string reason)
        {
            Logger.WriteLine("UpdateGrid: " + reason);
            // Definitions are reread from the chosen set on every update, so configuration edits
            // take effect; a null result falls back to sample data.
            _defs = Configuration.Import(coboConfig.SelectedItem?.ToString()) ?? SampleData.GetSampleData();
            // The combo and label are cleared first, so an update without a document leaves them
            // empty.
            coboFiles.Items.Clear();
            lblSelectionInfo.Text = string.Empty;

            ITPropertyCollectionList collections = null;
            var doc = _invApp?.ActiveDocument;
            // The sync button is enabled only while a drawing is active.
            btnSync.Enabled = doc is DrawingDocument;
            if (doc != null)
            {
                if (!_idCacheInitialized)
                {
                    PropertiesIO.InitializeIdCache(doc);
                    _idCacheInitialized = true;
                }
                // Set only for a drawing with the setting AngeforderteEingabenAnzeigen on; for
                // parts and assemblies it is always false.
                _fromDrawing = doc is DrawingDocument && Settings.Default.AngeforderteEingabenAnzeigen;
                collections = new ITPropertyCollectionList(SelectionOf(doc), _defs, _fromDrawing);
                _selectionList = collections.FillFileList(_invApp, new SelectionList(coboFiles), _fromDrawing);
                // Index 0 is always the whole selection, followed by one short name per file;
                // ShowChosenFile relies on this order.
                coboFiles.Items.Add(Constants._GESAMTE_AUSWAHL_);
                coboFiles.Items.AddRange(_selectionList.Select(c => (object)c.ShortName).ToArray());
                // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so this
                // does not call ShowChosenFile.
                coboFiles.SelectedIndex = 0;
            }
            // The old rows stay on screen, as a picture, while the new ones are built.
            if (Visible)
                overlay.Show();
            ShowRows(collections);
            overlay.Hide();
            // With logging on, each collection gets a consistency check with its own running
            // number.
            if (Logger.IsEnabled)
                foreach (var coll in collections ?? Enumerable.Empty<ITPropertyCollection>())
                    Logger.CheckFileConsistency(_invApp, coll, ++_checkId);
        }

        /// <summary>
        /// One occurrence, several occurrences, the selected drawing views, or else the document being edited.
        /// </summary>
        private object SelectionOf(Document doc)
        {
            var occurrences = doc.SelectSet.FilterOccurrences(true);
            // One occurrence is returned on its own and several as the whole collection; only with
            // no occurrences are drawing views tried, and with neither, the document being edited.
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
            // Both -1 (nothing chosen) and 0 (whole selection) rebuild the grid from the whole
            // selection.
            if (coboFiles.SelectedIndex <= 0)
            {
                UpdateGrid(Constants._GESAMTE_AUSWAHL_);
                return;
            }
            // The combo shows short names; the list turns the chosen one back into a full file
            // name.
            var fullName = _selectionList.GetFullName(coboFiles.SelectedItem.ToString());
            // Find also reports text about the chosen file, which goes to the selection label.
            ShowRows(ITPropertyCollectionList.Find(fullName, _selectionList, _defs, _fromDrawing, out var selectionInfo));
            lblSelectionInfo.Text = selectionInfo;
        }

        private void ShowRows(ITPropertyCollectionList collections)
        {
            tlpProps.SuspendLayout();
            // ToList copies the controls first, because disposing removes each one from the
            // collection being iterated; the head stays.
            foreach (var control in tlpProps.Controls.Cast<Control>().Where(c => c != head).ToList())
                control.Dispose();
            // Row 0, the head, is auto-sized; the new rows are counted from 1.
            tlpProps.RowStyles.Clear();
            tlpProps.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tlpProps.RowCount = 1;

            foreach (var coll in collections ?? Enumerable.Empty<ITPropertyCollection>())
            {
                var def = coll.ITPropertyDisplayDef;
                // Objects the definition does not apply to are removed from the collection itself,
                // and a row with none left is skipped.
                coll.ITProperties.RemoveAll(m => !def.IsMatchingDocOrOccObject(m.DocOrOcc));
                if (coll.ITProperties.Count == 0)
                    continue;
                // An assembly's mass is only computed after the warning, as the settings say.
                if (def.DataType == DataTypeEnum.MassProperty && Settings.Default.MasseeigenschaftZuletztAN
                    && coll.ITProperties.FirstOrDefault(m => m.DocOrOcc is AssemblyDocument)?.DocOrOcc is AssemblyDocument assembly
                    && MassCalculationAlert.Show(this, assembly) != DialogResult.OK)
                    continue;

                var label = new Label { Text = def.DialogLabelName, AutoSize = true, Anchor = AnchorStyles.Left };
                // The label is marked only when every object's property is an occurrence property.
                if (coll.ITProperties.All(m => m.PropType == PropType.OccurrenceProperty))
                    Misc.MarkAsOccurrenceProperty(label);

                Control input;
                // Dates get a date picker; materials, appearances, definitions with preset values
                // and unique definitions get a combo; all others get a value input.
                if (def.DataType == DataTypeEnum.DateProperty)
                {
                    var picker = new DateTimePickerXT();
                    picker.OnValueChanged += (s, e) => WriteValue(e.ITPropertyCollection, e.Value.ToString());
                    // If Add gives null, the null check below skips the row.
                    input = picker.Add(coll);
                }
                else if (def.DataType is DataTypeEnum.MaterialProperty or DataTypeEnum.AppearanceProperty || def.DefaultValues.Count > 0 || def.Uniquely)
                {
                    var ucComboBox = new UcComboBox(coll);
                    ucComboBox.OnValueChanged += (s, e) => WriteValue(e.ITPropertyCollection, e.Value);
                    input = ucComboBox;
                }
                else
                {
                    var ucValueInput = new UcValueInput(coll);
                    // With more than one distinct value, the text box shows the placeholder for
                    // differing values and is marked as not available.
                    if (Helper.DistinctValues(coll).Count > 1)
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

                // The label and the input share the current row; the post-increment moves RowCount
                // on, e.g. the first row goes to row 1 and RowCount becomes 2.
                tlpProps.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                tlpProps.Controls.Add(label, 0, tlpProps.RowCount);
                tlpProps.Controls.Add(input, 1, tlpProps.RowCount++);
            }
            // The last row takes the remaining height, so the rows stay at their own height.
            tlpProps.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpProps.RowCount++;
            tlpProps.ResumeLayout();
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
                // For Expression scope a Property takes the value as its expression and adds no
                // message; all other cases go through SelectionListItem.Update, whose message is
                // added when Update fails, or when it succeeds with non-empty text.
                if (coll.UpdateScope == UpdateScope.Expression && mapping.Prop is Property property)
                    property.Expression = value;
                else if (!new SelectionListItem(null, null, mapping.DocOrOcc).Update(mapping, value, settings, out var message) || message.Length > 0)
                    messages.Add(message);
            }
            // Only non-empty messages are shown, one per line.
            if (messages.Any(m => !string.IsNullOrEmpty(m)))
                MessageBox.Show(this, string.Join("\r\n", messages.Where(m => !string.IsNullOrEmpty(m))), Text);

            // The chosen index is kept because UpdateGrid resets the file combo to 0. It is
            // restored only if still in range: index 3 survives an update with three files (items
            // 0 to 3) but is dropped with two files.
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
