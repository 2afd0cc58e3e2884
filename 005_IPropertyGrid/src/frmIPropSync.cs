/*
 * Shows a dialog that compares the iProperties of a model shown in the drawing's active sheet with
 * the same properties in the drawing, and copies chosen model values into the drawing. The
 * constructor resolves the drawing and the auto-sync XML path, and closes the form when there is
 * no drawing or no view. Load lists the distinct reference documents of the standard views;
 * choosing one runs ShowIProps, which binds a freshly built DataTable to the grid, flags rows
 * whose values differ and restores AutoSync flags from the XML. btnSync_Click writes the flagged
 * rows inside one transaction on the drawing. The grid table is written back to the XML on close
 * and after every cell edit.
 */
using TR = IT2023Translate.Translator;
using Inventor;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Syncfusion.Windows.Forms;
using IPropertyGrid.MISC;
using Syncfusion.WinForms.Controls;
using IPropertyGrid.Extensions;

using System.Windows.Forms;
namespace IPropertyGrid
{
    /// <summary>
    /// drawDoc and modellDoc must both be set before ShowIProps or btnSync_Click do any work,
    /// because each returns early when either one is null.
    /// </summary>
    public class frmIPropSync : SfForm
    {
        /// <summary>
        /// Sentinel checked in GetPropertyValue: a DateTime property equal to this value is shown
        /// as an empty string instead of a date.
        /// </summary>
        readonly DateTime nullDate = new DateTime(1601, 1, 1);
        /// <summary>
        /// Mirrors the auto-sync check box and is updated in cbAutoSync_CheckedChanged.
        /// </summary>
        public bool AutoSyncSelected = false;
        /// <summary>
        /// When true, btnSync_Click copies rows checked in the AutoSync column instead of rows
        /// checked in the ManuellSync column.
        /// </summary>
        public bool DoAutoSync = false;
        /// <summary>
        /// Path of the auto-sync XML. It is empty when neither file nor template exists, and null
        /// when the config path has no directory; either way ExportDgv skips writing and the
        /// File.Exists check in ShowIProps is false.
        /// </summary>
        public string AutoSyncCfg;

        Inventor.Application inventorApp;
        /// <summary>
        /// Decides when btnSync is enabled in ShowIProps and what happens after a sync: refresh the
        /// grid, or close the form.
        /// </summary>
        bool manuellGestartet = false;
        /// <summary>
        /// Document handed in by the caller; when it is null, the constructor uses the active
        /// document instead.
        /// </summary>
        Document onSyncDoc;
        DrawingDocument drawDoc;
        /// <summary>
        /// Reference document picked in the combo box; ShowIProps sets it and btnSync_Click reads
        /// it.
        /// </summary>
        Document modellDoc = null;

        /// <summary>
        /// Form size recorded in Load.
        /// </summary>
        int frmXalt;
        int frmYalt;

        /// <summary>
        /// Sets up the config path and the drawing. When the document is not a drawing or its
        /// active sheet has no views, Close is called and the captions and splitter are left at
        /// their designer values.
        /// </summary>
        public frmIPropSync(Inventor.Application _oApp, bool _manuellGestartet, Document _onSyncDoc)
        {
            inventorApp = _oApp;
            manuellGestartet = _manuellGestartet;
            onSyncDoc = _onSyncDoc;
            
            InitializeComponent();

            // Path.GetDirectoryName returns null for a root path; AutoSyncCfg then stays null.
            string path = System.IO.Path.GetDirectoryName(IPropertyGrid.Configuration.CfgPathLocalized);
            if (path != null)
            {
                AutoSyncCfg = System.IO.Path.Combine(path, "iPropertyBrowser2026_AutoSync.xml");

                // Falls back to the file name produced by the Replace when the primary file is
                // missing.
                if (!System.IO.File.Exists(AutoSyncCfg))
                {
                    AutoSyncCfg = AutoSyncCfg.Replace("2026", "2025");
                }

                // When neither name exists, a template with a trailing underscore is copied to the
                // primary name; without a template, the path is cleared.
                if (!System.IO.File.Exists(AutoSyncCfg))
                {
                    string FromPathFile = System.IO.Path.Combine(path, "iPropertyBrowser2026_AutoSync.xml_");
                    if (System.IO.File.Exists(FromPathFile))
                    {
                        AutoSyncCfg = System.IO.Path.Combine(path, "iPropertyBrowser2026_AutoSync.xml");
                        // This branch runs only after the primary name was found missing, so the
                        // copy has no existing target in the normal case.
                        System.IO.File.Copy(FromPathFile, AutoSyncCfg);
                    }
                    else
                    {
                        AutoSyncCfg = string.Empty;
                    }
                }
            }

            // Is there a document object to update?
            Document docObj;

            if (onSyncDoc != null)
            {
                docObj = onSyncDoc;
            }
            // There is no IDispatch for this item so 
            // ask Inventor to return the active document.
            else
            {
                docObj = inventorApp.ActiveDocument;
            }

            // The 'as' cast gives null for any document that is not a drawing, and the form then
            // closes.
            DrawingDocument tmpDoc = docObj as DrawingDocument;
            if (tmpDoc != null)
            {
                drawDoc = tmpDoc;
            }
            else
            {
                Close();
                return;
            }

            // Is a view available?
            if (drawDoc.ActiveSheet.DrawingViews.Count == 0)
            {
                Close();
                return;
            }

            // Leaves the lower panel just tall enough for the sync button and the check box. At
            // designer sizes (height 548, default splitter width 4, button 50, check box 17), the
            // result is 548 − 16 − 50 − 17 = 465.
            splitContainer2.SplitterDistance = splitContainer2.Height - 4 * splitContainer2.SplitterWidth - btnSync.Height - cbAutoSync.Height;
            // TR.Translate replaces the German captions set by the designer with the runtime
            // language.
            cbAutoSync.Text = TR.Translate("Beim Speichern automatisch synchronisieren.", 601);
            btnSync.Text = TR.Translate("Synchronisieren\r\n---------->", 602);
            btnSchliessen.Text = TR.Translate("Schließen", 603);
            Text = TR.Translate("iProperties synchronisieren", 606);
        }

        /// <summary>
        /// When the form was opened automatically without a document, it shows a message and closes
        /// before any reading is done.
        /// </summary>
        private void frmIPropSync_Load(object sender, EventArgs e)
        {
            if (!manuellGestartet && onSyncDoc == null)
            {
                MessageBoxAdv.Show("frmIPropSync: onSaveDoc == null !", "iProperty-Browser 2025");
                Close();
                return;
            }

            

            // Places the form 15 pixels inside the active view. If reading ActiveView throws, the
            // application window's position is used instead.
            try
            {
                this.Top = inventorApp.ActiveView.Top + 15;
            }
            catch
            {
                this.Top = inventorApp.Top;
            }

            try
            {
                this.Left = inventorApp.ActiveView.Left + 15;
            }
            catch
            {
                this.Left = inventorApp.Left;
            }

            frmXalt = this.Width;
            frmYalt = this.Height;

            // Setting Checked raises CheckedChanged, which also copies the stored setting into
            // AutoSyncSelected.
            cbAutoSync.Checked = IPropertyGrid.Properties.Settings.Default.AutoSync;
            // Kept disabled until ShowIProps decides, from the comparison, whether a sync is
            // possible.
            btnSync.Enabled = false;

            //Modell und Zeichnung wurden ausgelesen
            List<Document> AllRefrenceDocs = new List<Document>();
            // Only standard views are taken, and Contains skips a document already in the list.
            // The list order then matches the combo box items one to one.
            foreach (DrawingView dv in drawDoc.ActiveSheet.DrawingViews)
            {
                if (dv.ViewType != DrawingViewTypeEnum.kStandardDrawingViewType)
                    continue;

                Document rDoc = dv.ReferenceDocument();
                if (rDoc != null && !AllRefrenceDocs.Contains(rDoc))
                    AllRefrenceDocs.Add(rDoc);
            }

            foreach (Document doc in AllRefrenceDocs)
            {
                 // The combo box shows the path shortened from the left to fit its width; the
                 // document itself is found again by index in the list stored in Tag.
                 comboBox1.Items.Add(PathEllipsizer.LeftEllipsisPath(doc.FullDocumentName, System.IO.Path.DirectorySeparatorChar, comboBox1.Font, comboBox1.Width));
            }

            // No standard view with a reference document means there is nothing to compare.
            if (comboBox1.Items.Count == 0)
            {
                Close();
                return;
            }

            // Tag must be set before SelectedIndex, because setting SelectedIndex raises
            // SelectedIndexChanged and ShowIProps reads the list from Tag.
            comboBox1.Tag = AllRefrenceDocs;
            comboBox1.SelectedIndex = 0;
        }

        /// <summary>
        /// Each new selection rebuilds the whole table for the chosen model.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowIProps();
        }

        /// <summary>
        /// Header clicks on the Name, Modell and Zeichnung columns (indices 1, 3 and 4) toggle
        /// sorting. The columns use programmatic sort mode, so sorting happens only here.
        /// </summary>
        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                // Sortieren der Tabelle nach einem Klick auf einen Spaltenkopf

                if (e.ColumnIndex == 1 || e.ColumnIndex == 3 || e.ColumnIndex == 4)
                {
                    // The column's Tag holds the last direction. A null Tag counts like "DESC", so
                    // the first click sorts ascending.
                    DataGridViewColumn column = dataGridView1.Columns[e.ColumnIndex];

                    // The data is sorted through the DefaultView and copied with ToTable, so the
                    // grid binds to a new table whose row order matches the sort.
                    DataTable dt = dataGridView1.DataSource as DataTable;
                    if (dt != null)
                    {
                        DataView dataView = dt.DefaultView;

                        // Sort ascending/descending upon users click
                        if (column.Tag == null || (string)column.Tag == "DESC")
                        {
                            dataView.Sort = column.Name + " ASC";
                            column.Tag = "ASC";
                        }
                        else
                        {
                            dataView.Sort = column.Name + " DESC";
                            column.Tag = "DESC";
                        }

                        // Update your DataGridView with your sorted DataView:
                        dt = dataView.ToTable();
                        // Rebinding recreates the grid rows and drops their colours, so the
                        // highlight is computed again from the cell values.
                        dataGridView1.DataSource = dt;

                        //Geänderte Felden wieder einfärben
                        foreach (DataGridViewRow row in dataGridView1.Rows)
                        {
                            // Compares the Modell and Zeichnung cells by column index; a row is
                            // coloured whenever the two strings differ.
                            if ((row.Cells[3].Value as string) != (row.Cells[4].Value as string))//M<>Z
                            {
                                row.DefaultCellStyle.BackColor = System.Drawing.Color.NavajoWhite;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// ReadOnly chooses the source of the model mass. True computes it through the mass
        /// properties; false reads the stored Mass property, which is how the refresh after a sync
        /// calls this method.
        /// </summary>
        private void ShowIProps(bool ReadOnly = true)
        {
            if (drawDoc == null)
                return;

            // The selected index addresses the document list directly, because the items were
            // added in list order.
            if (comboBox1.SelectedIndex >= 0 && comboBox1.Tag is List<Document> AllRefrenceDocs)
                modellDoc = AllRefrenceDocs[comboBox1.SelectedIndex];
            else
                return;

            // ManuellSync and AutoSync get fixed column names, while the other columns are named
            // by TR.Translate. Every lookup of those columns must therefore use the same Translate
            // call.
            DataTable dataTable = new DataTable("iPropAutoSync");

            DataColumn dataColumnManuell = dataTable.Columns.Add("ManuellSync", typeof(bool));
            dataColumnManuell.Caption = TR.Translate("Manuelle Sync.", 607);
            dataTable.Columns.Add(TR.Translate("Name", 501), typeof(string));
            DataColumn dataColumnAuto = dataTable.Columns.Add("AutoSync", typeof(bool));
            dataColumnAuto.Caption = TR.Translate("Auto. Sync.", 608);
            dataTable.Columns.Add(TR.Translate("Modell", 609), typeof(string));
            dataTable.Columns.Add(TR.Translate("Zeichnung", 610), typeof(string));
            dataTable.Columns.Add(TR.Translate("InternerName", 611), typeof(string));

            // Adds a fixed row for each standard property: the first argument is the text shown,
            // the second is the internal name used for every property lookup.
            RowAdd(dataTable, TR.Translate("Titel", 1001), "Title");
            RowAdd(dataTable, TR.Translate("Thema", 1002), "Subject");
            RowAdd(dataTable, TR.Translate("Autor", 1003), "Author");
            RowAdd(dataTable, TR.Translate("Manager", 1004), "Manager");
            RowAdd(dataTable, TR.Translate("Firma", 1005), "Company");
            RowAdd(dataTable, TR.Translate("Kategorie", 1006), "Category");
            RowAdd(dataTable, TR.Translate("Schlüsselwörter", 1007), "Keywords");
            RowAdd(dataTable, TR.Translate("Bauteilnummer", 1008), "Part Number");
            RowAdd(dataTable, TR.Translate("Bestandsnummer", 1009), "Stock Number");
            RowAdd(dataTable, TR.Translate("Bezeichnung", 1010), "Description");
            RowAdd(dataTable, TR.Translate("Revisionsnummer", 1011), "Revision Number");
            RowAdd(dataTable, TR.Translate("Projekt", 1012), "Project");
            RowAdd(dataTable, TR.Translate("Konstrukteur", 1013), "Designer");
            RowAdd(dataTable, TR.Translate("Ingenieur", 1014), "Engineer");
            RowAdd(dataTable, TR.Translate("Bevollmächtigter", 1015), "Authority");
            RowAdd(dataTable, TR.Translate("Kostenstelle", 1016), "Cost Center");
            RowAdd(dataTable, TR.Translate("Geschätzte Kosten", 1017), "Cost");
            RowAdd(dataTable, TR.Translate("Erstellungsdatum", 1018), "Creation Time");
            RowAdd(dataTable, TR.Translate("Zulieferer", 1019), "Vendor");
            RowAdd(dataTable, TR.Translate("Web-Verknüpfung", 1020), "Catalog Web Link");
            RowAdd(dataTable, TR.Translate("Status", 1021), "User Status");
            RowAdd(dataTable, TR.Translate("Konstruktionsstatus", 1022), "Design Status");
            RowAdd(dataTable, TR.Translate("Kontrolliert von", 1023), "Checked By");
            RowAdd(dataTable, TR.Translate("Kontrolldatum", 1024), "Date Checked");
            RowAdd(dataTable, TR.Translate("Konstruktion genehmigt von", 1025), "Engr Approved By");
            RowAdd(dataTable, TR.Translate("Genehmigungsdatum Konstr.", 1026), "Engr Date Approved");
            RowAdd(dataTable, TR.Translate("Fertigung genehmigt von", 1027), "Mfg Approved By");
            RowAdd(dataTable, TR.Translate("Genehmigungsdatum Fertig.", 1028), "Mfg Date Approved");
            RowAdd(dataTable, TR.Translate("Masse", 1029), "Mass");
            RowAdd(dataTable, TR.Translate("Material", 1030), "Material");
            RowAdd(dataTable, TR.Translate("Darstellung", 1031), "Appearance");

            // The table is bound before the values are filled in, so that grid row N already
            // exists for table row N when it is coloured.
            dataGridView1.DataSource = dataTable;

            dataGridView1.Columns[TR.Translate("Name", 501)].ReadOnly = true;
            dataGridView1.Columns[TR.Translate("Zeichnung", 610)].ReadOnly = true;
            dataGridView1.Columns[TR.Translate("InternerName", 611)].Visible = false;
            // Programmatic mode stops automatic sorting on header clicks and leaves sorting to
            // dataGridView1_CellClick.
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
            }

            //Symbolische Property-Namen auslesen
            bool ManuellSync = false;

            //DataGridView--DataTable
            int rowIndex = -1;

            // rowIndex counts table rows; it matches the grid row only because the table is
            // freshly bound and not yet sorted.
            foreach (DataRow dtrow in dataTable.Rows)
            {
                rowIndex++;
                string interName = (string)dtrow[TR.Translate("InternerName", 611)];

                object valueModell = null;
                object valueDrawing = null;

                // Mass is compared against the drawing property "IT_" plus the translated text,
                // the name the write in btnSync_Click uses.
                if (interName == "Mass")
                {
                    //Modell-Masse in kg
                    UnitsOfMeasure uom = modellDoc.UnitsOfMeasure;

                    // When computing the mass fails or the helper returns null, the row either is
                    // skipped or keeps no model value, and it is not flagged as different.
                    if (ReadOnly)
                    {
                        //Masse über IMassProperties
                        try
                        {
                            MassProperties massProperties = ITPropertyDef.Helper.GetMassProperties(modellDoc);
                            if (massProperties == null)
                                continue;

                            massProperties.CacheResultsOnCompute = true;
                            // The raw mass is divided by 1000 before being formatted in kg; for
                            // example, a raw value of 2500 is formatted as 2.5 kg.
                            valueModell = uom.GetStringFromValue(massProperties.Mass / 1000, "kg");
                        }
                        catch { }
                    }
                    else
                    {
                        // This branch reads the stored Mass property instead. When it is missing,
                        // the row is skipped and left without values.
                        valueModell = GetPropertyValue(modellDoc.PropertySets, interName);
                        if (valueModell == null)
                            continue;

                        valueModell = uom.GetStringFromValue((double)valueModell / 1000, "kg");
                    }

                    valueDrawing = GetPropertyValue(drawDoc.PropertySets, "IT_" + TR.Translate("Masse", 18));
                }
                else
                {
                    valueModell = GetPropertyValue(modellDoc.PropertySets, interName);
                    valueDrawing = GetPropertyValue(drawDoc.PropertySets, interName);
                }

                // A property missing from the drawing is shown as the translated placeholder. A
                // model value then never equals it, so the row is flagged, even when the model
                // value is null.
                if (valueDrawing == null)
                    valueDrawing = TR.Translate("n.V.", 21);

                dtrow[TR.Translate("Modell", 609)] = valueModell == null ? null : valueModell.ToString();
                dtrow[TR.Translate("Zeichnung", 610)] = valueDrawing.ToString();

                // Compares the two values as strings. Any mismatch checks ManuellSync, turns on
                // ManuellSync for the button decision and colours the grid row.
                if ((valueModell == null ? null : valueModell.ToString()) != (valueDrawing == null ? null : valueDrawing.ToString()))// M<>Z
                {
                    dtrow["ManuellSync"] = true;
                    ManuellSync = true;
                    dataGridView1.Rows[rowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.NavajoWhite;
                }
            }

            //Benutzerdefinierte Eigenschaften
            foreach (Property prop in modellDoc.PropertySets["{D5CDD505-2E9C-101B-9397-08002B2CF9AE}"])
            {
                // Custom properties of the model are appended after the standard rows; rowIndex
                // keeps counting so the colouring hits the matching grid row.
                rowIndex++;
                // A custom property uses its name both as the text shown and as the internal name.
                RowAdd(dataTable, prop.Name, prop.Name);

                DataRow dataRow = dataTable.Rows[dataTable.Rows.Count - 1];

                // A property whose value is null still gets a row, but with no values and no flag.
                string valM = prop.Value?.ToString();
                if (valM != null)
                {
                    dataRow[TR.Translate("Modell", 609)] = valM;
                    object valD = GetPropertyValue(drawDoc.PropertySets, prop.Name);
                    string valDn;
                    if (valD != null)
                    {
                        valDn = valD.ToString();
                        dataRow[TR.Translate("Zeichnung", 610)] = valDn;
                    }
                    else
                    {
                        valDn = TR.Translate("n.V.", 21);
                        dataRow[TR.Translate("Zeichnung", 610)] = valDn;
                    }

                    // True and False are shown translated. The comparison below uses valM and
                    // valDn, which keep the untranslated strings, so "True" against "True" is
                    // still equal.
                    if ((string)dataRow[TR.Translate("Modell", 609)] == "True")
                        dataRow[TR.Translate("Modell", 609)] = TR.Translate("Wahr", 612);
                    else if ((string)dataRow[TR.Translate("Modell", 609)] == "False")
                        dataRow[TR.Translate("Modell", 609)] = TR.Translate("Falsch", 613);

                    if ((string)dataRow[TR.Translate("Zeichnung", 610)] == "True")
                        dataRow[TR.Translate("Zeichnung", 610)] = TR.Translate("Wahr", 612);
                    else if ((string)dataRow[TR.Translate("Zeichnung", 610)] == "False")
                        dataRow[TR.Translate("Zeichnung", 610)] = TR.Translate("Falsch", 613);

                    if (valM != valDn)// M<>Z
                    {
                        dataRow["ManuellSync"] = true;
                        ManuellSync = true;
                        dataGridView1.Rows[rowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.NavajoWhite;
                    }
                }
            }

            //Gespeicherten Daten anfügen
            if (System.IO.File.Exists(AutoSyncCfg))
            {
                // Loads the saved rows into a separate table of the same shape, so they can be
                // matched against the current rows.
                DataTable dataTableXML = new DataTable("iPropAutoSync");
                dataTableXML.Columns.Add("ManuelleSync", typeof(bool));
                dataTableXML.Columns.Add(TR.Translate("Name", 501), typeof(string));
                dataTableXML.Columns.Add("AutoSync", typeof(bool));
                dataTableXML.Columns.Add(TR.Translate("Modell", 609), typeof(string));
                dataTableXML.Columns.Add(TR.Translate("Zeichnung", 610), typeof(string));
                dataTableXML.Columns.Add(TR.Translate("InternerName", 611), typeof(string));
                dataTableXML.ReadXml(AutoSyncCfg);
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // Looks up saved rows by internal name, with single quotes doubled for the
                    // filter syntax: O'Brien becomes 'O''Brien'. The AutoSync flag is restored
                    // only when a matching saved row has AutoSync true.
                    DataRow[] drs = dataTableXML.Select($"{TR.Translate("InternerName", 611)}='{dataRow[TR.Translate("InternerName", 611)].ToString().Replace("'", "''")}' AND AutoSync=true");
                    // Rows that are absent from the file, or not flagged in it, get false, so
                    // every row holds a bool here.
                    dataRow["AutoSync"] = drs.Length > 0;
                }

            }

            //ManuellSync ist für den Button ausschlaggebend
            if (manuellGestartet)
            {
                if (ManuellSync)
                    btnSync.Enabled = true;
                else
                    btnSync.Enabled = false;
            }
            else
            {
                btnSync.Enabled = true;
            }
        }

        /// <summary>
        /// Creates a row holding only the text shown and the internal name; every other column
        /// stays DBNull until ShowIProps fills it.
        /// </summary>
        private void RowAdd(DataTable datatable, string name, string interName)
        {
            DataRow dataRow = datatable.NewRow();
            dataRow[TR.Translate("Name", 501)] = name;
            dataRow[TR.Translate("InternerName", 611)] = interName;
            datatable.Rows.Add(dataRow);
        }

        /// <summary>
        /// First writes the Modell cell back into the model property, then copies the value into
        /// the drawing. Mass and material take their own paths into the drawing's GUID-keyed set.
        /// All of this runs in one transaction that is ended on success and aborted on any
        /// exception.
        /// </summary>
        private void btnSync_Click(object sender, EventArgs e)
        {
            if (drawDoc == null)
                return;

            if (modellDoc == null)
                return;

            UnitsOfMeasure uom = modellDoc.UnitsOfMeasure;

            Transaction transaction = inventorApp.TransactionManager.StartTransaction((_Document)drawDoc, "iProperty Sync");
            try
            {
                DataTable dataTable = (DataTable)dataGridView1.DataSource;

                // Picks the flag column: the manual flags by default, or the auto-sync flags when
                // DoAutoSync is set.
                string strSpalte = "ManuellSync";
                if (DoAutoSync)
                    strSpalte = "AutoSync";

                foreach (DataRow dt_row in dataTable.Rows)
                {
                    // Rows whose flag was never set hold DBNull and are skipped along with
                    // unchecked rows.
                    if (!(dt_row[strSpalte] is DBNull) && (bool)dt_row[strSpalte])
                    {
                        string name = (string)dt_row[TR.Translate("Name", 501)];
                        string interName = (string)dt_row[TR.Translate("InternerName", 611)];

                        // The three-argument GetProperty matches only on the internal name,
                        // ignoring case, and searches the sets from 4 down to 1.
                        Property propModell = GetProperty(modellDoc.PropertySets, name, interName);

                        if (propModell != null)
                        {
                            // Because the Modell column is editable, a value typed into the grid
                            // reaches the model property here before being copied on.
                            string valM = string.Empty;
                            if (dt_row[TR.Translate("Modell", 609)] is string valMod)
                                valM = valMod;

                            //Abgleich des Datentyps
                            if (propModell.Value is string)
                            {
                                // String properties are written only when the text actually
                                // differs.
                                if ((string)propModell.Value != valM)
                                    propModell.Value = valM;
                            }
                            else if (propModell.Value is DateTime)
                            {
                                // A date is written back only when it differs by more than 2
                                // seconds. For example, a stored 10:00:00.7 against a cell
                                // "10:00:00" differs by 0.7 s and stays unchanged. Values of any
                                // other type are not written from the cell.
                                if (DateTime.TryParse(valM, out DateTime vonD))
                                {
                                    TimeSpan ts;
                                    ts = (DateTime)propModell.Value - vonD;
                                    if (Math.Abs(ts.TotalSeconds) > 2)
                                        propModell.Value = vonD;
                                }
                            }

                            // Mass goes into the drawing as a formatted kg string under the IT_
                            // name. The indexer throws when that property is missing, and the
                            // catch then adds it; continue skips the generic copy.
                            if (interName == "Mass")
                            {
                                Inventor.Property massM = modellDoc.PropertySets[3]["Mass"];
                            
                                string valMasse = uom.GetStringFromValue((double)massM.Value / 1000, "kg");
                            
                                try
                                {
                                    Inventor.Property massD = drawDoc.PropertySets["{D5CDD505-2E9C-101B-9397-08002B2CF9AE}"]["IT_" + TR.Translate("Masse", 18)];

                                    massD.Value = valMasse;
                                    continue;
                                }
                                catch
                                {
                                    // The property is added under the IT_ name, and DisplayName is
                                    // set to match when it comes out different.
                                    Inventor.Property PropOut = drawDoc.PropertySets["{D5CDD505-2E9C-101B-9397-08002B2CF9AE}"].Add(valMasse, "IT_" + TR.Translate("Masse", 18), Type.Missing);
                                    if (PropOut.DisplayName != "IT_" + TR.Translate("Masse", 18))
                                        PropOut.DisplayName = "IT_" + TR.Translate("Masse", 18);
                                    continue;
                                }
                            }
                            else if (interName == TR.Translate("Material", 20))
                            {
                                // Material is read from set 3 by its translated name and copied as
                                // a string. A missing drawing property makes the indexer throw,
                                // and the catch adds it under the internal name.
                                Inventor.Property matM = modellDoc.PropertySets[3][TR.Translate("Material", 20)];
                                try
                                {
                                    Inventor.Property matD = drawDoc.PropertySets["{D5CDD505-2E9C-101B-9397-08002B2CF9AE}"][TR.Translate("Material", 20)];
                                    if ((string)matD.Value != (string)matM.Value)
                                        matD.Value = (string)matM.Value;
                                    continue;
                                }
                                catch
                                {
                                    Inventor.Property PropOut = drawDoc.PropertySets["{D5CDD505-2E9C-101B-9397-08002B2CF9AE}"].Add(matM.Value, interName, Type.Missing);
                                    if (PropOut.DisplayName != name)
                                        PropOut.DisplayName = name;
                                    continue;
                                }
                            }
                        
                            // For every other property, a missing drawing property is added under
                            // the model property's name. An existing one is overwritten only when
                            // both values are strings or both are dates and they differ; other
                            // type pairs stay as they are.
                            Property propExist = GetProperty(drawDoc.PropertySets, name, interName);
                            if (propExist == null)
                            {
                                drawDoc.PropertySets["{D5CDD505-2E9C-101B-9397-08002B2CF9AE}"].Add(propModell.Value, propModell.Name, Type.Missing);
                            }
                            else
                            {
                                if (propModell.Value is string && propExist.Value is string)
                                {
                                    if ((string)propModell.Value != (string)propExist.Value)
                                        propExist.Value = propModell.Value;
                                }
                                else if (propModell.Value is DateTime && propExist.Value is DateTime)
                                {
                                    if ((DateTime)propModell.Value != (DateTime)propExist.Value)
                                        propExist.Value = propModell.Value;
                                }
                            }
                        }
                    }
                }

                //Property Modellzustand wird aktualisiert
                Property modelStateProperty = GetProperty(drawDoc.PropertySets, "", TR.Translate("Modellzustand", 60));
                // Records the model's state name in the drawing, adding the property when it is
                // missing. This runs inside the same transaction.
                if (modelStateProperty == null)
                    drawDoc.PropertySets["{D5CDD505-2E9C-101B-9397-08002B2CF9AE}"].Add(modellDoc.ModelStateName, TR.Translate("Modellzustand", 60), Type.Missing);
                else if ((string)modelStateProperty.Value != modellDoc.ModelStateName)
                    modelStateProperty.Value = modellDoc.ModelStateName;

                // Commits every write made above as one undoable step on the drawing.
                transaction.End();
            }
            catch
            {
                // A failed write aborts the transaction, so none stays open in the host.
                transaction.Abort();
                // The exception still reaches the caller after the abort.
                throw;
            }

            // After a manual sync the grid is rebuilt from the updated documents; an automatic
            // sync closes the form through the close button, which also saves the XML.
            if (manuellGestartet)
                ShowIProps(false);
            else
                btnSchliessen.PerformClick();
        }

        /// <summary>
        /// Looks up by exact Name or DisplayName. It returns null when the property is missing and
        /// an empty string for the sentinel date.
        /// </summary>
        private object GetPropertyValue(Inventor.PropertySets InvPropSets, string PropName)
        {
            Property Property = GetProperty(InvPropSets, PropName);
            if (Property != null)
            {
                if (Property.Value is DateTime && (DateTime)Property.Value == nullDate)
                {
                    return "";
                }
                else
                {
                    return Property.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the sets from index 4 down to 1 and returns the first match. A name present in
        /// both set 4 and set 1 yields set 4's property.
        /// </summary>
        private Property GetProperty(Inventor.PropertySets InvPropSets, string PropName)
        {
            Property InvProperty = null;
            for (int i = 4; i > 0; i--)
            {
                foreach (Property InvProp in InvPropSets[i])
                {
                    if (InvProp.Name == PropName || InvProp.DisplayName == PropName)
                    {
                        InvProperty = InvProp;
                        break;
                    }
                }
                if (InvProperty != null)
                {
                    break;
                }
            }

            return InvProperty;
        }

        /// <summary>
        /// Compares only the internal name, with both sides upper-cased; PropName plays no part in
        /// the match.
        /// </summary>
        private Property GetProperty(Inventor.PropertySets InvPropSets, string PropName, string name)
        {
            Property InvProperty = null;
            name = name.ToUpper();
            for (int i = 4; i > 0; i--)
            {
                foreach (Property InvProp in InvPropSets[i])
                {
                    if (InvProp.Name.ToUpper() == name)
                    {
                        InvProperty = InvProp;
                        break;
                    }
                }
                if (InvProperty != null)
                {
                    break;
                }
            }

            return InvProperty;
        }

        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            DataTable dataTable = (DataTable)dataGridView1.DataSource;
        }

        private void btnUncheckAll_Click(object sender, EventArgs e)
        {
            DataTable dataTable = (DataTable)dataGridView1.DataSource;
        }

        /// <summary>
        /// Keeps the public flag in step with the check box.
        /// </summary>
        private void cbAutoSync_CheckedChanged(object sender, EventArgs e)
        {
            AutoSyncSelected = cbAutoSync.Checked;
        }

        /// <summary>
        /// Saves the grid table before closing, so the auto-sync choices are there the next time
        /// the form opens.
        /// </summary>
        private void btnSchliessen_Click(object sender, EventArgs e)
        {
            ExportDgv();
            Close();
        }

        /// <summary>
        /// Overwrites the file with the table currently bound to the grid, without a schema. After
        /// a sort, that is the sorted copy made in dataGridView1_CellClick.
        /// </summary>
        private void ExportDgv()
        {
            if (string.IsNullOrEmpty(AutoSyncCfg))
                return;

            DataTable dataTable = (DataTable)dataGridView1.DataSource;
            dataTable.WriteXml(AutoSyncCfg, XmlWriteMode.IgnoreSchema);
        }

        /// <summary>
        /// Editing a Modell cell flags its row for manual sync and enables the button. Every
        /// change, including a toggled check box, rewrites the XML.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataTable dataTable = (DataTable)dataGridView1.DataSource;
            
            if (e.RowIndex == -1)
                return;

            // The grid column index is used directly on the DataTable, which relies on the
            // generated columns following the table's column order.
            if (dataTable.Columns[e.ColumnIndex].ColumnName == TR.Translate("Modell", 609))
            {
                dataTable.Rows[e.RowIndex]["ManuellSync"] = true;

                dataGridView1.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.NavajoWhite;

                btnSync.Enabled = true;
            }

            ExportDgv();
        }

        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // if the column is read only, its backcolor color will be white smoke
            if (dataGridView1.Columns[e.ColumnIndex].ReadOnly && e.CellStyle != null)
            {
                e.CellStyle.BackColor = System.Drawing.Color.WhiteSmoke;
            }
        }

        /// <summary>
        /// Opens the help page in the default browser. Setting Cancel stops the form from switching
        /// to the help cursor.
        /// </summary>
        private void frmIPropSync_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.cad-addins.example/dokuwiki/doku.php?id=ipropbrowser:start") { UseShellExecute = true });
            e.Cancel = true;
        }

        /// <summary>
        /// Pressing F1 opens the same help page as the help button.
        /// </summary>
        private void frmIPropSync_HelpRequested(object sender, HelpEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.cad-addins.example/dokuwiki/doku.php?id=ipropbrowser:start") { UseShellExecute = true });
        }

        /// <summary>
        /// The link label opens the same help page as well.
        /// </summary>
        private void lblCalsaTorLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.cad-addins.example/dokuwiki/doku.php?id=ipropbrowser:start") { UseShellExecute = true });
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the combo box and grid sit in the upper split panel, and the sync
        /// button, check box, close button and link sit in the lower one. The constructor later
        /// overrides the splitter distance and the captions.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cbAutoSync = new System.Windows.Forms.CheckBox();
            this.btnSchliessen = new Syncfusion.WinForms.Controls.SfButton();
            this.btnSync = new Syncfusion.WinForms.Controls.SfButton();
            this.lblCalsaTorLink = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.tableLayoutPanel2);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer2.Panel2.Padding = new System.Windows.Forms.Padding(3);
            this.splitContainer2.Panel2MinSize = 105;
            this.splitContainer2.Size = new System.Drawing.Size(454, 548);
            this.splitContainer2.SplitterDistance = 433;
            this.splitContainer2.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.dataGridView1, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.comboBox1, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(454, 433);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(3, 30);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(448, 400);
            this.dataGridView1.TabIndex = 1;
            this.dataGridView1.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellClick);
            this.dataGridView1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(3, 3);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(448, 21);
            this.comboBox1.TabIndex = 2;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.cbAutoSync, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnSchliessen, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnSync, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblCalsaTorLink, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(448, 105);
            this.tableLayoutPanel1.TabIndex = 34;
            // 
            // cbAutoSync
            // 
            this.cbAutoSync.AutoSize = true;
            this.cbAutoSync.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbAutoSync.Location = new System.Drawing.Point(4, 59);
            this.cbAutoSync.Margin = new System.Windows.Forms.Padding(4, 3, 3, 3);
            this.cbAutoSync.Name = "cbAutoSync";
            this.cbAutoSync.Size = new System.Drawing.Size(258, 17);
            this.cbAutoSync.TabIndex = 4;
            this.cbAutoSync.Text = "Beim Speichern automatisch synchronisieren.";
            this.cbAutoSync.UseVisualStyleBackColor = true;
            this.cbAutoSync.CheckedChanged += new System.EventHandler(this.cbAutoSync_CheckedChanged);
            // 
            // btnSchliessen
            // 
            this.btnSchliessen.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.btnSchliessen.AutoSize = true;
            this.btnSchliessen.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnSchliessen.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.btnSchliessen.Location = new System.Drawing.Point(363, 59);
            this.btnSchliessen.Name = "btnSchliessen";
            this.btnSchliessen.Padding = new System.Windows.Forms.Padding(7, 3, 7, 3);
            this.tableLayoutPanel1.SetRowSpan(this.btnSchliessen, 2);
            this.btnSchliessen.Size = new System.Drawing.Size(82, 43);
            this.btnSchliessen.TabIndex = 0;
            this.btnSchliessen.Text = "Schließen";
            this.btnSchliessen.UseVisualStyleBackColor = true;
            this.btnSchliessen.Click += new System.EventHandler(this.btnSchliessen_Click);
            // 
            // btnSync
            // 
            this.btnSync.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnSync.AutoSize = true;
            this.btnSync.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            this.tableLayoutPanel1.SetColumnSpan(this.btnSync, 2);
            this.btnSync.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.btnSync.Location = new System.Drawing.Point(162, 3);
            this.btnSync.Name = "btnSync";
            this.btnSync.Padding = new System.Windows.Forms.Padding(7, 3, 7, 3);
            this.btnSync.Size = new System.Drawing.Size(123, 50);
            this.btnSync.Style.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            this.btnSync.TabIndex = 1;
            this.btnSync.Text = "Synchronisieren\r\n---------->";
            this.btnSync.UseVisualStyleBackColor = false;
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // lblCalsaTorLink
            // 
            this.lblCalsaTorLink.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblCalsaTorLink.AutoSize = true;
            this.lblCalsaTorLink.Location = new System.Drawing.Point(0, 86);
            this.lblCalsaTorLink.Margin = new System.Windows.Forms.Padding(0);
            this.lblCalsaTorLink.Name = "lblCalsaTorLink";
            this.lblCalsaTorLink.Padding = new System.Windows.Forms.Padding(3);
            this.lblCalsaTorLink.Size = new System.Drawing.Size(132, 19);
            this.lblCalsaTorLink.TabIndex = 33;
            this.lblCalsaTorLink.TabStop = true;
            this.lblCalsaTorLink.Text = "www.cad-addins.example";
            this.lblCalsaTorLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblCalsaTorLink_LinkClicked);
            // 
            // frmIPropSync
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(454, 568);
            this.Controls.Add(this.splitContainer2);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HelpButton = true;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(470, 300);
            this.Name = "frmIPropSync";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 20);
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Style.MdiChild.IconHorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.Style.MdiChild.IconVerticalAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment.Center;
            this.Text = "iProperties synchronisieren";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.frmIPropSync_HelpButtonClicked);
            this.Load += new System.EventHandler(this.frmIPropSync_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.frmIPropSync_HelpRequested);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private Syncfusion.WinForms.Controls.SfButton btnSchliessen;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.CheckBox cbAutoSync;
        /// <summary>
        /// Public, unlike the other controls, so code outside the form can reach the sync button.
        /// </summary>
        public Syncfusion.WinForms.Controls.SfButton btnSync;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.LinkLabel lblCalsaTorLink;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.ComboBox comboBox1;
    }
}
