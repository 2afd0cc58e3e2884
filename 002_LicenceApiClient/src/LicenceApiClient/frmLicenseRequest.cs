/*
 * A WinForms dialog that either sends the user's contact details to request a trial licence
 * extension, or checks an entered licence key against a licence server. The constructor fills the
 * contact fields from the server's licence table when the request already carries a key, and
 * otherwise from saved user settings. Both radio buttons sit in one layout panel, so checking
 * either one fires the single CheckedChanged handler, which switches between the contact panel and
 * the key controls. The OK button checks the key and closes the form. Closing checks the key
 * again, sets the final DialogResult and LicenseID, and saves the contact fields. Every server
 * call blocks the UI thread until it returns.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Syncfusion.WinForms.Controls;

namespace LicenceApiClient;

public class frmLicenseRequest : SfForm
{
    private string _licenseID;

    /// <summary>
    /// The caller's request object is shared rather than copied. The handlers write its LicenseID
    /// and Contact, so the caller sees those changes.
    /// </summary>
    private LicenceRequest _request;

    private string _result;

    private System.ComponentModel.IContainer components = null;

    private TableLayoutPanel formLayoutPanel;

    private Label hsvornameLabel;

    private Label nachnameLabel;

    private Label telefonLabel;

    private Label adresseLabel;

    private Label emailLabel;

    private Label firmaLabel;

    private Label funktionLabel;

    private Label nachrichsLabel;

    private TextBox siVorname;

    private TextBox siNachname;

    private TextBox siFunktion;

    private TextBox siFirma;

    private TextBox siEmail;

    private TextBox siTelefon;

    private TextBox siAdresse;

    private TextBox siNachricht;

    private Button btnPruefeLizenz;

    private Label hinweisLizenzTextLabel;

    private RadioButton rdbKundenlizenz;

    private TableLayoutPanel FirstGBLayout;

    private RadioButton rdbTestlizenz;

    private TextBox txbLicenseKey;

    private Button btnCreate;

    private PictureBox pbLink;

    private LinkLabel linkLabel1;

    private Label hsgbTestLizenzLabel;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string LicenseID
    {
        get
        {
            return _licenseID;
        }
        set
        {
            _licenseID = value;
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string Result
    {
        get
        {
            return _result;
        }
        set
        {
            _result = value;
        }
    }

    /// <summary>
    /// Setting rdbTestlizenz.Checked here unchecks rdbKundenlizenz, which runs
    /// rdbKundenlizenz_CheckedChanged. That handler already enables the key box and the link.
    /// </summary>
    public frmLicenseRequest(LicenceRequest licenceRequest, bool allowRequestLicenceKey = true)
    {
        _request = licenceRequest;
        InitializeComponent();
        hsgbTestLizenzLabel.Text = "App:" + licenceRequest.Software;
        DataTable FullLicenceInfo = null;
        if (!string.IsNullOrEmpty(_request.LicenseID))
        {
            rdbTestlizenz.Checked = true;
            txbLicenseKey.Text = _request.LicenseID;
            // Called only when the request already has a key. An empty key leaves FullLicenceInfo
            // null, so the fields come from settings instead.
            FullLicenceInfo = GetFullLicenceInfo(_request.LicenseID);
        }

        formLayoutPanel.Enabled = rdbKundenlizenz.Checked;
        btnCreate.Enabled = rdbTestlizenz.Checked;
        // Cancel is the default result if the user closes the form without pressing OK, but
        // FormClosing replaces it whenever the key box is not blank.
        base.DialogResult = DialogResult.Cancel;
        if (FullLicenceInfo != null && FullLicenceInfo.Rows.Count > 0)
        {
            // These casts need each column to exist and to hold a string. A missing column, or a
            // DBNull cell, throws here and the constructor fails.
            siVorname.Text = (string)FullLicenceInfo.Rows[0]["Vorname"];
            siNachname.Text = (string)FullLicenceInfo.Rows[0]["Nachname"];
            siFunktion.Text = (string)FullLicenceInfo.Rows[0]["Beruf"];
            siFirma.Text = (string)FullLicenceInfo.Rows[0]["Abteilung"];
            siEmail.Text = (string)FullLicenceInfo.Rows[0]["Email"];
            siTelefon.Text = (string)FullLicenceInfo.Rows[0]["Telefon"];
            siAdresse.Text = (string)FullLicenceInfo.Rows[0]["Anmerkungen"];
        }
        else
        {
            siVorname.Text = LicenceApiClient.Properties.Settings.Default.Vorname;
            siNachname.Text = LicenceApiClient.Properties.Settings.Default.Nachname;
            siFunktion.Text = LicenceApiClient.Properties.Settings.Default.Funktion;
            siFirma.Text = LicenceApiClient.Properties.Settings.Default.Firma;
            siEmail.Text = LicenceApiClient.Properties.Settings.Default.Email;
            siTelefon.Text = LicenceApiClient.Properties.Settings.Default.Telefon;
            siAdresse.Text = LicenceApiClient.Properties.Settings.Default.Adresse;
        }

        siNachricht.Text = LicenceApiClient.Properties.Settings.Default.Nachricht;
        // When licence-key requests are not allowed, the test option is forced on and the other
        // option is locked.
        if (!allowRequestLicenceKey)
        {
            rdbTestlizenz.Checked = true;
            rdbKundenlizenz.Enabled = false;
        }
    }

    private void frmLicenceRequest_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// This is the only CheckedChanged handler. It also runs when rdbTestlizenz is checked, because
    /// that unchecks this button. Exactly one side stays enabled: the contact panel or the key
    /// controls.
    /// </summary>
    private void rdbKundenlizenz_CheckedChanged(object sender, EventArgs e)
    {
        formLayoutPanel.Enabled = rdbKundenlizenz.Checked;
        txbLicenseKey.Enabled = rdbTestlizenz.Checked;
        linkLabel1.Enabled = rdbTestlizenz.Checked;
        btnCreate.Enabled = rdbTestlizenz.Checked;
    }

    /// <summary>
    /// Wired to btnPruefeLizenz, not to btnCreate. An empty e-mail field returns without any
    /// message.
    /// </summary>
    private void hsbntCreate_Click(object sender, EventArgs e)
    {
        if (string.IsNullOrEmpty(siEmail.Text))
        {
            return;
        }

        // Every field except Email has '<' replaced by '[', so typed text cannot open a new tag in
        // the Contact string.
        _request.Contact = $"<Vorname>{siVorname.Text.Replace("<", "[")}</Vorname><Nachname>{siNachname.Text.Replace("<", "[")}</Nachname>" + $"<Beruf>{siFunktion.Text.Replace("<", "[")}</Beruf><Abteilung>{siFirma.Text.Replace("<", "[")}</Abteilung>" + $"<Email>{siEmail.Text}</Email><Telefon>{siTelefon.Text.Replace("<", "[")}</Telefon>" + $"<Anmerkungen>{siAdresse.Text.Replace("<", "[")}</Anmerkungen><Word>{siNachricht.Text.Replace("<", "[")}";
        string result;
        string text;
        WebApiClient.Initialize("YOUR_API_KEY", "https://licenceserver.example", "****");
        result = WebApiClient.CheckLicence(_request).GetAwaiter().GetResult().Replace("\"", "");

        // Only a reply that starts with "200", after quotes are removed, counts as success. For
        // example, "500|error" shows the failure text followed by the raw reply.
        text = ((!result.StartsWith("200"))
            ? ("Lizenztest mit folgendem Rückgabewert fehlgeschlagen:\r\n" + result)
            : "Lizenztest erfolgreich. Lizenz wurde verlängert.");
        MessageBox.Show(this, text, base.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    /// <summary>
    /// Wired to the OK button, and does nothing while the key box is blank.
    /// </summary>
    private void hsbntOK_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrWhiteSpace(txbLicenseKey.Text))
        {
            _request.LicenseID = txbLicenseKey.Text;
            WebApiClient.Initialize("YOUR_API_KEY", "https://licenceserver-de.example", "****");
            Result = WebApiClient.CheckLicence(_request).GetAwaiter().GetResult().Replace("\"", "");

            if (Result == "Not activated yet")
            {
                LicenseID = txbLicenseKey.Text;
                base.DialogResult = DialogResult.OK;
            }
            else if (Result != "invalid")
            {
                LicenseID = Result;
                base.DialogResult = DialogResult.OK;
            }
            else if (Result == txbLicenseKey.Text)
            {
                base.DialogResult = DialogResult.OK;
            }
            else
            {
                LicenseID = string.Empty;
                base.DialogResult = DialogResult.Abort;
            }
            // Close raises FormClosing, which calls the server again with the same key and sets
            // DialogResult anew. The result chosen above is therefore replaced.
            Close();
        }
    }

    private void frmLicenceRequest_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (!string.IsNullOrWhiteSpace(txbLicenseKey.Text))
        {
            _request.LicenseID = txbLicenseKey.Text;
            WebApiClient.Initialize("YOUR_API_KEY", "https://licenceserver.example", "****");
            Result = WebApiClient.CheckLicence(_request).GetAwaiter().GetResult().Replace("\"", "");

            if (Result == "invalid")
            {
                LicenseID = txbLicenseKey.Text;
                base.DialogResult = DialogResult.OK;
            }
            else if (Result.Length > 3 && int.TryParse(Result.Substring(0, 3), out var _) && Result[3] == '|')
            {
                Result = Result.Substring(4);
                base.DialogResult = DialogResult.Abort;
            }
            else
            {
                LicenseID = string.Empty;
                base.DialogResult = DialogResult.Abort;
            }
        }
        // The contact fields are saved on every close, including Cancel and a blank key. The
        // constructor reads them back the next time the form is opened.
        LicenceApiClient.Properties.Settings.Default.Vorname = siVorname.Text;
        LicenceApiClient.Properties.Settings.Default.Nachname = siNachname.Text;
        LicenceApiClient.Properties.Settings.Default.Funktion = siFunktion.Text;
        LicenceApiClient.Properties.Settings.Default.Firma = siFirma.Text;
        LicenceApiClient.Properties.Settings.Default.Email = siEmail.Text;
        LicenceApiClient.Properties.Settings.Default.Telefon = siTelefon.Text;
        LicenceApiClient.Properties.Settings.Default.Adresse = siAdresse.Text;
        LicenceApiClient.Properties.Settings.Default.Nachricht = siNachricht.Text;
        LicenceApiClient.Properties.Settings.Default.Save();
    }

    private void hsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Length is checked, not whitespace, so a key of spaces is still sent to the server.
        if (txbLicenseKey.Text.Length != 0)
        {
            new frmLizenzenTabelle(GetFullLicenceInfo(txbLicenseKey.Text)).ShowDialog();
        }
    }

    /// <summary>
    /// The server reply has its quotes removed and each "|:|" turned into a line break. It is then
    /// read as semicolon-separated CSV whose first line is the header. For example,
    /// "Vorname;Email|:|A;a@b" gives one row. Parse errors are shown in a message box and an empty
    /// or partial table is returned, never null. Errors from the server call itself are not caught
    /// here.
    /// </summary>
    public static DataTable GetFullLicenceInfo(string licKey)
    {
        DataTable dataTable = new DataTable();
        WebApiClient.Initialize("YOUR_API_KEY", "https://licenceserver.example", "****");
        string s = WebApiClient.GetAllLicenses(licKey).GetAwaiter().GetResult().Replace("\"", "");
        s = s.Replace("|:|", "\r\n");
        try
        {
            using StringReader reader = new StringReader(s);
            CsvHelper.Configuration.CsvConfiguration config = new CsvHelper.Configuration.CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture)
            {
                Delimiter = ";"
            };
            using CsvHelper.CsvReader csv = new CsvHelper.CsvReader(reader, config);
            using CsvHelper.CsvDataReader dr = new CsvHelper.CsvDataReader(csv);
            dataTable.Load(dr);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
        return dataTable;
    }

    /// <summary>
    /// Returns null when there are no rows, no Ablaufdatum column, or a DBNull cell, or when the
    /// text fails to parse in the current culture. Only the first row is read.
    /// </summary>
    public static DateTime? GetExpiryDate(string licKey)
    {
        DateTime result2 = default(DateTime);
        DataTable fullLicenceInfo = GetFullLicenceInfo(licKey);
        if (fullLicenceInfo.Rows.Count > 0 && fullLicenceInfo.Columns.Contains("Ablaufdatum") && fullLicenceInfo.Rows[0]["Ablaufdatum"] != DBNull.Value && DateTime.TryParse(fullLicenceInfo.Rows[0]["Ablaufdatum"].ToString(), out result2))
        {
            return result2;
        }
        return null;
    }

    private void hstxbLicenceKey_TextChanged(object sender, EventArgs e)
    {
    }

    private void siAdresse_DoubleClick(object sender, EventArgs e)
    {
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Only rdbKundenlizenz starts checked, and the key box and link start disabled.
    /// btnPruefeLizenz is wired to hsbntCreate_Click and btnCreate to hsbntOK_Click.
    /// </summary>
    private void InitializeComponent()
    {
        this.formLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.hsvornameLabel = new System.Windows.Forms.Label();
        this.nachnameLabel = new System.Windows.Forms.Label();
        this.telefonLabel = new System.Windows.Forms.Label();
        this.adresseLabel = new System.Windows.Forms.Label();
        this.emailLabel = new System.Windows.Forms.Label();
        this.firmaLabel = new System.Windows.Forms.Label();
        this.funktionLabel = new System.Windows.Forms.Label();
        this.nachrichsLabel = new System.Windows.Forms.Label();
        this.siVorname = new System.Windows.Forms.TextBox();
        this.siNachname = new System.Windows.Forms.TextBox();
        this.siFunktion = new System.Windows.Forms.TextBox();
        this.siFirma = new System.Windows.Forms.TextBox();
        this.siEmail = new System.Windows.Forms.TextBox();
        this.siTelefon = new System.Windows.Forms.TextBox();
        this.siAdresse = new System.Windows.Forms.TextBox();
        this.siNachricht = new System.Windows.Forms.TextBox();
        this.pbLink = new System.Windows.Forms.PictureBox();
        this.btnPruefeLizenz = new System.Windows.Forms.Button();
        this.hinweisLizenzTextLabel = new System.Windows.Forms.Label();
        this.rdbKundenlizenz = new System.Windows.Forms.RadioButton();
        this.FirstGBLayout = new System.Windows.Forms.TableLayoutPanel();
        this.btnCreate = new System.Windows.Forms.Button();
        this.rdbTestlizenz = new System.Windows.Forms.RadioButton();
        this.txbLicenseKey = new System.Windows.Forms.TextBox();
        this.linkLabel1 = new System.Windows.Forms.LinkLabel();
        this.hsgbTestLizenzLabel = new System.Windows.Forms.Label();
        this.formLayoutPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbLink)).BeginInit();
        this.FirstGBLayout.SuspendLayout();
        base.SuspendLayout();
        this.formLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.formLayoutPanel.ColumnCount = 3;
        this.FirstGBLayout.SetColumnSpan(this.formLayoutPanel, 2);
        this.formLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.formLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.formLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.formLayoutPanel.Controls.Add(this.hsvornameLabel, 0, 0);
        this.formLayoutPanel.Controls.Add(this.nachnameLabel, 0, 1);
        this.formLayoutPanel.Controls.Add(this.telefonLabel, 0, 6);
        this.formLayoutPanel.Controls.Add(this.adresseLabel, 0, 5);
        this.formLayoutPanel.Controls.Add(this.emailLabel, 0, 4);
        this.formLayoutPanel.Controls.Add(this.firmaLabel, 0, 3);
        this.formLayoutPanel.Controls.Add(this.funktionLabel, 0, 2);
        this.formLayoutPanel.Controls.Add(this.nachrichsLabel, 0, 7);
        this.formLayoutPanel.Controls.Add(this.siVorname, 1, 0);
        this.formLayoutPanel.Controls.Add(this.siNachname, 1, 1);
        this.formLayoutPanel.Controls.Add(this.siFunktion, 1, 2);
        this.formLayoutPanel.Controls.Add(this.siFirma, 1, 3);
        this.formLayoutPanel.Controls.Add(this.siEmail, 1, 4);
        this.formLayoutPanel.Controls.Add(this.siTelefon, 1, 5);
        this.formLayoutPanel.Controls.Add(this.siAdresse, 1, 6);
        this.formLayoutPanel.Controls.Add(this.siNachricht, 1, 7);
        this.formLayoutPanel.Controls.Add(this.pbLink, 2, 0);
        this.formLayoutPanel.Controls.Add(this.btnPruefeLizenz, 2, 8);
        this.formLayoutPanel.Controls.Add(this.hinweisLizenzTextLabel, 0, 8);
        this.formLayoutPanel.Location = new System.Drawing.Point(3, 61);
        this.formLayoutPanel.Name = "formLayoutPanel";
        this.formLayoutPanel.RowCount = 9;
        this.formLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.formLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.formLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.formLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.formLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.formLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.formLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.formLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.formLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.formLayoutPanel.Size = new System.Drawing.Size(490, 452);
        this.formLayoutPanel.TabIndex = 0;
        this.hsvornameLabel.AutoSize = true;
        this.hsvornameLabel.Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.hsvornameLabel.Location = new System.Drawing.Point(3, 5);
        this.hsvornameLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        this.hsvornameLabel.Name = "hsvornameLabel";
        this.hsvornameLabel.Size = new System.Drawing.Size(54, 15);
        this.hsvornameLabel.TabIndex = 0;
        this.hsvornameLabel.Text = "Vorname";
        this.nachnameLabel.AutoSize = true;
        this.nachnameLabel.Location = new System.Drawing.Point(3, 45);
        this.nachnameLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        this.nachnameLabel.Name = "nachnameLabel";
        this.nachnameLabel.Size = new System.Drawing.Size(70, 17);
        this.nachnameLabel.TabIndex = 1;
        this.nachnameLabel.Text = "Nachname";
        this.telefonLabel.AutoSize = true;
        this.telefonLabel.Location = new System.Drawing.Point(3, 245);
        this.telefonLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        this.telefonLabel.Name = "telefonLabel";
        this.telefonLabel.Size = new System.Drawing.Size(55, 17);
        this.telefonLabel.TabIndex = 5;
        this.telefonLabel.Text = "Telefon";
        this.adresseLabel.AutoSize = true;
        this.adresseLabel.Location = new System.Drawing.Point(3, 205);
        this.adresseLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        this.adresseLabel.Name = "adresseLabel";
        this.adresseLabel.Size = new System.Drawing.Size(50, 17);
        this.adresseLabel.TabIndex = 4;
        this.adresseLabel.Text = "Adresse";
        this.emailLabel.AutoSize = true;
        this.emailLabel.Location = new System.Drawing.Point(3, 165);
        this.emailLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        this.emailLabel.Name = "emailLabel";
        this.emailLabel.Size = new System.Drawing.Size(44, 17);
        this.emailLabel.TabIndex = 3;
        this.emailLabel.Text = "E-Mail";
        this.firmaLabel.AutoSize = true;
        this.firmaLabel.Location = new System.Drawing.Point(3, 125);
        this.firmaLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        this.firmaLabel.Name = "firmaLabel";
        this.firmaLabel.Size = new System.Drawing.Size(40, 17);
        this.firmaLabel.TabIndex = 2;
        this.firmaLabel.Text = "Firma";
        this.funktionLabel.AutoSize = true;
        this.funktionLabel.Location = new System.Drawing.Point(3, 85);
        this.funktionLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        this.funktionLabel.Name = "funktionLabel";
        this.funktionLabel.Size = new System.Drawing.Size(109, 17);
        this.funktionLabel.TabIndex = 6;
        this.funktionLabel.Text = "Funktion";
        this.nachrichsLabel.AutoSize = true;
        this.nachrichsLabel.Location = new System.Drawing.Point(3, 285);
        this.nachrichsLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        this.nachrichsLabel.Name = "nachrichsLabel";
        this.nachrichsLabel.Size = new System.Drawing.Size(89, 17);
        this.nachrichsLabel.TabIndex = 7;
        this.nachrichsLabel.Text = "Nachricht";
        this.siVorname.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.siVorname.Location = new System.Drawing.Point(118, 3);
        this.siVorname.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
        this.siVorname.Name = "siVorname";
        this.siVorname.Size = new System.Drawing.Size(274, 25);
        this.siVorname.TabIndex = 8;
        this.siNachname.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.siNachname.Location = new System.Drawing.Point(118, 43);
        this.siNachname.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
        this.siNachname.Name = "siNachname";
        this.siNachname.Size = new System.Drawing.Size(274, 25);
        this.siNachname.TabIndex = 9;
        this.siFunktion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.siFunktion.Location = new System.Drawing.Point(118, 83);
        this.siFunktion.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
        this.siFunktion.Name = "siFunktion";
        this.siFunktion.Size = new System.Drawing.Size(274, 25);
        this.siFunktion.TabIndex = 10;
        this.siFirma.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.siFirma.Location = new System.Drawing.Point(118, 123);
        this.siFirma.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
        this.siFirma.Name = "siFirma";
        this.siFirma.Size = new System.Drawing.Size(274, 25);
        this.siFirma.TabIndex = 11;
        this.siEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.siEmail.Location = new System.Drawing.Point(118, 163);
        this.siEmail.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
        this.siEmail.Name = "siEmail";
        this.siEmail.Size = new System.Drawing.Size(274, 25);
        this.siEmail.TabIndex = 12;
        this.siTelefon.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.siTelefon.Location = new System.Drawing.Point(118, 203);
        this.siTelefon.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
        this.siTelefon.Name = "siTelefon";
        this.siTelefon.Size = new System.Drawing.Size(274, 25);
        this.siTelefon.TabIndex = 13;
        this.siAdresse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.formLayoutPanel.SetColumnSpan(this.siAdresse, 2);
        this.siAdresse.Location = new System.Drawing.Point(118, 243);
        this.siAdresse.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
        this.siAdresse.Name = "siAdresse";
        this.siAdresse.Size = new System.Drawing.Size(369, 25);
        this.siAdresse.TabIndex = 14;
        this.siNachricht.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.formLayoutPanel.SetColumnSpan(this.siNachricht, 2);
        this.siNachricht.Location = new System.Drawing.Point(118, 283);
        this.siNachricht.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
        this.siNachricht.MinimumSize = new System.Drawing.Size(4, 64);
        this.siNachricht.Multiline = true;
        this.siNachricht.Name = "siNachricht";
        this.siNachricht.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.siNachricht.Size = new System.Drawing.Size(369, 86);
        this.siNachricht.TabIndex = 15;
        this.pbLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.pbLink.Image = LicenceApiClient.Properties.Resources.ImageTwo;
        this.pbLink.Location = new System.Drawing.Point(402, 3);
        this.pbLink.Name = "pbLink";
        this.formLayoutPanel.SetRowSpan(this.pbLink, 4);
        this.pbLink.Size = new System.Drawing.Size(85, 133);
        this.pbLink.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.pbLink.TabIndex = 18;
        this.pbLink.TabStop = false;
        this.btnPruefeLizenz.Anchor = System.Windows.Forms.AnchorStyles.Top;
        this.btnPruefeLizenz.AutoSize = true;
        this.btnPruefeLizenz.Font = new System.Drawing.Font("Segoe UI", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.btnPruefeLizenz.Location = new System.Drawing.Point(398, 384);
        this.btnPruefeLizenz.Name = "btnPruefeLizenz";
        this.btnPruefeLizenz.Size = new System.Drawing.Size(89, 45);
        this.btnPruefeLizenz.TabIndex = 16;
        this.btnPruefeLizenz.Text = "Test-Lizenz Verlängern";
        this.btnPruefeLizenz.UseVisualStyleBackColor = true;
        this.btnPruefeLizenz.Click += new System.EventHandler(hsbntCreate_Click);
        this.hinweisLizenzTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.hinweisLizenzTextLabel.AutoSize = true;
        this.formLayoutPanel.SetColumnSpan(this.hinweisLizenzTextLabel, 2);
        this.hinweisLizenzTextLabel.Location = new System.Drawing.Point(3, 384);
        this.hinweisLizenzTextLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
        this.hinweisLizenzTextLabel.Name = "hinweisLizenzTextLabel";
        this.hinweisLizenzTextLabel.Size = new System.Drawing.Size(389, 68);
        this.hinweisLizenzTextLabel.TabIndex = 17;
        this.hinweisLizenzTextLabel.Text = "Ich möchte einen Testzeitraum für meine Lizenz beantragen.";
        this.hinweisLizenzTextLabel.DoubleClick += new System.EventHandler(siAdresse_DoubleClick);
        this.rdbKundenlizenz.AutoSize = true;
        this.rdbKundenlizenz.Checked = true;
        this.rdbKundenlizenz.Font = new System.Drawing.Font("Segoe UI", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.rdbKundenlizenz.Location = new System.Drawing.Point(3, 30);
        this.rdbKundenlizenz.Name = "rdbKundenlizenz";
        this.rdbKundenlizenz.Size = new System.Drawing.Size(203, 25);
        this.rdbKundenlizenz.TabIndex = 1;
        this.rdbKundenlizenz.TabStop = true;
        this.rdbKundenlizenz.Text = "Eine gültige Lizenz besitze ich bereits.";
        this.rdbKundenlizenz.UseVisualStyleBackColor = true;
        this.rdbKundenlizenz.CheckedChanged += new System.EventHandler(rdbKundenlizenz_CheckedChanged);
        this.FirstGBLayout.AutoScroll = true;
        this.FirstGBLayout.ColumnCount = 2;
        this.FirstGBLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.FirstGBLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.FirstGBLayout.Controls.Add(this.rdbKundenlizenz, 0, 1);
        this.FirstGBLayout.Controls.Add(this.formLayoutPanel, 0, 2);
        this.FirstGBLayout.Controls.Add(this.btnCreate, 1, 4);
        this.FirstGBLayout.Controls.Add(this.rdbTestlizenz, 0, 3);
        this.FirstGBLayout.Controls.Add(this.txbLicenseKey, 0, 4);
        this.FirstGBLayout.Controls.Add(this.linkLabel1, 1, 3);
        this.FirstGBLayout.Controls.Add(this.hsgbTestLizenzLabel, 0, 0);
        this.FirstGBLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.FirstGBLayout.Location = new System.Drawing.Point(6, 6);
        this.FirstGBLayout.Name = "hsFirstGBLayout";
        this.FirstGBLayout.RowCount = 5;
        this.FirstGBLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.FirstGBLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.FirstGBLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.FirstGBLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.FirstGBLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.FirstGBLayout.Size = new System.Drawing.Size(496, 594);
        this.FirstGBLayout.TabIndex = 2;
        this.btnCreate.AutoSize = true;
        this.btnCreate.Font = new System.Drawing.Font("Segoe UI", 9.75f, System.Drawing.FontStyle.Bold);
        this.btnCreate.Location = new System.Drawing.Point(380, 564);
        this.btnCreate.Margin = new System.Windows.Forms.Padding(3, 2, 3, 3);
        this.btnCreate.Name = "btnCreate";
        this.btnCreate.Size = new System.Drawing.Size(97, 27);
        this.btnCreate.TabIndex = 1;
        this.btnCreate.Text = "OK";
        this.btnCreate.UseVisualStyleBackColor = true;
        this.btnCreate.Click += new System.EventHandler(hsbntOK_Click);
        this.rdbTestlizenz.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.rdbTestlizenz.AutoSize = true;
        this.rdbTestlizenz.Font = new System.Drawing.Font("Segoe UI", 12f);
        this.rdbTestlizenz.Location = new System.Drawing.Point(3, 528);
        this.rdbTestlizenz.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
        this.rdbTestlizenz.Name = "rdbTestlizenz";
        this.rdbTestlizenz.Size = new System.Drawing.Size(240, 25);
        this.rdbTestlizenz.TabIndex = 2;
        this.rdbTestlizenz.TabStop = true;
        this.rdbTestlizenz.Text = "Für meine Test-Lizenz eine Verlängerung anfragen.";
        this.rdbTestlizenz.UseVisualStyleBackColor = true;
        this.txbLicenseKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txbLicenseKey.Enabled = false;
        this.txbLicenseKey.Location = new System.Drawing.Point(9, 565);
        this.txbLicenseKey.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
        this.txbLicenseKey.Name = "txbLicenseKey";
        this.txbLicenseKey.Size = new System.Drawing.Size(365, 25);
        this.txbLicenseKey.TabIndex = 0;
        this.txbLicenseKey.TextChanged += new System.EventHandler(hstxbLicenceKey_TextChanged);
        this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.linkLabel1.AutoSize = true;
        this.linkLabel1.Enabled = false;
        this.linkLabel1.Location = new System.Drawing.Point(380, 522);
        this.linkLabel1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
        this.linkLabel1.Name = "hslinkLabel1";
        this.linkLabel1.Size = new System.Drawing.Size(113, 34);
        this.linkLabel1.TabIndex = 3;
        this.linkLabel1.TabStop = true;
        this.linkLabel1.Text = "Kundenstatus prüfen";
        this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(hsLinkLabel_LinkClicked);
        this.hsgbTestLizenzLabel.AutoSize = true;
        this.FirstGBLayout.SetColumnSpan(this.hsgbTestLizenzLabel, 2);
        this.hsgbTestLizenzLabel.Font = new System.Drawing.Font("Segoe UI", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.hsgbTestLizenzLabel.ForeColor = System.Drawing.Color.RoyalBlue;
        this.hsgbTestLizenzLabel.Location = new System.Drawing.Point(3, 0);
        this.hsgbTestLizenzLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 6);
        this.hsgbTestLizenzLabel.Name = "lblApp";
        this.hsgbTestLizenzLabel.Size = new System.Drawing.Size(212, 21);
        this.hsgbTestLizenzLabel.TabIndex = 4;
        this.hsgbTestLizenzLabel.Text = "label1";
        base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        base.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.BackColor = System.Drawing.SystemColors.Window;
        base.ClientSize = new System.Drawing.Size(508, 612);
        base.Controls.Add(this.FirstGBLayout);
        this.Font = new System.Drawing.Font("Segoe UI", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(524, 618);
        base.Name = "frmLicenseRequest";
        base.Padding = new System.Windows.Forms.Padding(6, 6, 6, 12);
        base.ShowIcon = false;
        base.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        base.Style.BackColor = System.Drawing.SystemColors.Window;
        base.Style.MdiChild.IconHorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Center;
        base.Style.MdiChild.IconVerticalAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment.Center;
        this.Text = "Lizenzanfrage";
        base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(frmLicenceRequest_FormClosing);
        base.Load += new System.EventHandler(frmLicenceRequest_Load);
        this.formLayoutPanel.ResumeLayout(false);
        this.formLayoutPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbLink)).EndInit();
        this.FirstGBLayout.ResumeLayout(false);
        this.FirstGBLayout.PerformLayout();
        base.ResumeLayout(false);
    }
}
