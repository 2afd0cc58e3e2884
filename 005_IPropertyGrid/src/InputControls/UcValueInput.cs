/*
 * Shows the value of one property collection in a text box, with optional OK, action,
 * formula-toggle, status and model-state parts around it. The constructor applies the theme
 * colours and images, routes the children's mouse and focus events to this control's own
 * enter/leave events, and fills the text from the first property mapping according to its kind:
 * file or directory path, mass, property value or prompt text. ApplyReadOnly, called after
 * construction, wires the editing handlers. An edit shows the OK button, which sets IsInEditMode,
 * and confirming with OK or Return raises OnValueChanged with the new text. LinkOnClick and
 * _fullText are set in the constructor and read later by the link click and resize handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IPropertyGrid.ITPropertyDef;
using IPropertyGrid.MISC;
using IPropertyGrid.MyToolTip;
using IPropertyGrid.Properties;
using IPropertyGrid.UIAppearance;
using Syncfusion.WinForms.Controls;
using static IPropertyGrid.UIAppearance.AppearanceManager;

namespace IPropertyGrid.InputControls;

public partial class UcValueInput : UserControl
{
    /// <summary>
    /// Raised by BtnOK_Click with the typed text, and by ResetMassOverridden with the name of the
    /// action enum value as text, so a subscriber can tell the two apart only by the string.
    /// </summary>
    public event MyUcValueInputHandler OnValueChanged;

    /// <summary>
    /// Set only by btnOK_VisibleChanged, so it is true exactly while the OK button is shown, that
    /// is while an edit is not yet confirmed.
    /// </summary>
    public bool IsInEditMode;
    /// <summary>
    /// Holds the same collection as _pColl, but is assigned only after Misc.SetStatus has run.
    /// </summary>
    public readonly ITPropertyCollection iTPropertyCollection;
    /// <summary>
    /// Updated by TextBox1_TextChanged, which is subscribed only when ApplyReadOnly leaves the text
    /// box editable.
    /// </summary>
    public string value;
    private readonly ITPropertyCollection _pColl;
    public bool IsOccurrenceProperty;

    public bool IsMouseOnControl;

    /// <summary>
    /// Filled only for definitions that are both FromOccurrence and Uniquely, and stays null
    /// otherwise.
    /// </summary>
    private readonly List<string> existingValues;

    /// <summary>
    /// Target opened by TextBox1_LinkClick: a directory, a full file path or the URL text of a URL
    /// property.
    /// </summary>
    public string LinkOnClick = string.Empty;
    private readonly ToolTip toolTip1 = new();
    /// <summary>
    /// Unshortened text that textBox1_Resize shortens to fit the box, and an empty value turns that
    /// shortening off.
    /// </summary>
    private string _fullText = string.Empty;

    public event MyUcValueMouseEnterHandler MyUcValueOnMouseEnter;
    public event MyUcValueMouseLeaveHandler MyUcValueOnMouseLeave;
    /// <summary>
    /// Builds only the designer layout, so _pColl stays null and no theme or value is applied.
    /// </summary>
    public UcValueInput()
    {
        InitializeComponent();
    }

    public UcValueInput(ITPropertyCollection pColl)
    {
        InitializeComponent();

        Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        BackColor = ControlColors.BackColor;
        ForeColor = ControlColors.ForeColor;

        tableLayoutPanel1.BackColor = ControlColors.BackColor;
        tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;


        textBox1.BackColor = ControlColors.TextBoxColor;
        textBox1.ForeColor = ControlColors.ForeColor;
        textBox1.BorderStyle = BorderStyle.FixedSingle;
        textBox1.BorderColor = Color.Black;
        textBox1.BorderSides = Border3DSide.All;

        checkBox1.FlatStyle = FlatStyle.Flat;
        checkBox1.FlatAppearance.BorderSize = 0;
        checkBox1.BackColor = ControlColors.TextBoxColor;
        checkBox1.ForeColor = ControlColors.ForeColor;
        // Dark-theme variants are picked here. GetResourceImageSafe returns null when loading
        // fails, so the control loses its image instead of throwing.
        if (CurrentTheme == InventorTheme.Dunkel)
        {
            checkBox1.Image = GetResourceImageSafe(() => Resources.py, "fX_DM");
        }
        else
        {
            checkBox1.Image = GetResourceImageSafe(() => Resources.px, "fX");
        }

        ControlColors.SetSyncFusionButtonStyle(btnOK);
        if (CurrentTheme == InventorTheme.Dunkel)
        {
            btnOK.Image = GetResourceImageSafe(() => Resources.qu, "ok_DM");
        }
        else
        {
            btnOK.Image = GetResourceImageSafe(() => Resources.qt, "ok");
        }

        pbStatus.BackColor = ControlColors.TextBoxColor;
        ControlColors.SetSyncFusionButtonStyle(btnAction);
        pbModelStatesIndicator.BackColor = ControlColors.TextBoxColor;

        // Focus changes on the text box reuse the mouse handlers, so tabbing in and out also
        // raises MyUcValueOnMouseEnter and MyUcValueOnMouseLeave.
        textBox1.MouseEnter += X_MouseEnter;
        textBox1.MouseLeave += X_MouseLeave;

        textBox1.Enter += X_MouseEnter;
        textBox1.Leave += X_MouseLeave;

        pbStatus.MouseEnter += X_MouseEnter;
        pbStatus.MouseLeave += X_MouseLeave;

        btnAction.MouseEnter += X_MouseEnter;
        btnAction.MouseLeave += X_MouseLeave;

        btnOK.MouseEnter += X_MouseEnter;
        btnOK.MouseLeave += X_MouseLeave;

        checkBox1.MouseEnter += X_MouseEnter;
        checkBox1.MouseLeave += X_MouseLeave;

        _pColl = pColl;

        // For example, an InternalName of "Part" gives the control name "UC_Part".
        Name = $"UC_{_pColl.InternalName}";

        if (_pColl.ITPropertyDisplayDef.FromOccurrence && _pColl.ITPropertyDisplayDef.Uniquely)
        {
            _pColl.InitializeInvApp();
            existingValues ??= _pColl.GetUniquelySelection();
        }

        // The status is computed before the text is filled because the mass branches below read it
        // to decide on the reset button.
        var status = Misc.SetStatus(pbStatus, pColl, toolTip1);
        iTPropertyCollection = pColl;
        // Only the first mapping drives the display, even when the collection holds several. An
        // empty list throws here, and the catch below logs it and leaves the control without a
        // value.
        NamePropMapping firstMapping = pColl.ITProperties[0];
        try
        {
            var prop = firstMapping.Prop;
            if (prop == null)
            {
                var def = pColl.ITPropertyDisplayDef;
                // A document gives its own FullFileName, and an unsuppressed, non-virtual
                // occurrence gives its definition document's file name. Any other object leaves
                // fullPath empty, so nothing is shown.
                if (firstMapping.DocOrOcc != null &&
                    def.DataType is
                        DataTypeEnum.FullFilenameProperty or
                        DataTypeEnum.FilenameProperty or
                        DataTypeEnum.DirectoryProperty)
                {
                    var fullPath = string.Empty;
                    if (firstMapping.DocOrOcc is Inventor.Document document)
                    {
                        fullPath = document.FullFileName;
                    }
                    else if (firstMapping.DocOrOcc is Inventor.ComponentOccurrence { Suppressed: false } occurrence)
                    {
                        if (occurrence.Definition is not Inventor.VirtualComponentDefinition && occurrence.Definition.Document is Inventor.Document document1)
                        {
                            fullPath = document1.FullFileName;
                        }
                    }

                    if (!string.IsNullOrEmpty(fullPath))
                    {
                        string text;

                        // Example with fullPath C:\Work\A.ipt: DirectoryProperty shows and links
                        // C:\Work, FilenameProperty shows A.ipt but links the full path, and
                        // FullFilenameProperty shows and links C:\Work\A.ipt.
                        if (def.DataType == DataTypeEnum.DirectoryProperty)
                        {
                            text = LinkOnClick = Path.GetDirectoryName(fullPath);
                        }
                        else if (def.DataType == DataTypeEnum.FilenameProperty)
                        {
                            text = Path.GetFileName(fullPath);
                            LinkOnClick = fullPath;
                        }
                        else
                        {
                            text = LinkOnClick = fullPath;
                        }

                        if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(LinkOnClick))
                        {
                            // The box stays editable only when the text is an absolute http or
                            // https URL, so local paths are read-only. ApplyReadOnly later forces
                            // all three path types to read-only anyway.
                            var isUrlProp = Uri.TryCreate(text, UriKind.Absolute, out var uri)
                                            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
                            textBox1.ReadOnly = !isUrlProp || string.IsNullOrEmpty(text);

                            _fullText = text;
                            textBox1.Text = text;
                            textBox1.Click += TextBox1_LinkClick;
                        }
                    }
                }
                else
                {
                    // Without a property object and outside the path types, the placeholder
                    // constant is shown, and the check after the branches gives it the
                    // not-available font.
                    textBox1.Text = Constants._NICHT_VORHANDEN_;
                }
            }
            else if (prop is Inventor.MassProperties massProperties)
            {
                // For assemblies the mass is shown only when the setting is on, and otherwise the
                // box shows "---" and is disabled.
                if (firstMapping.DocOrOcc is Inventor.AssemblyDocument)
                {
                    if (Settings.Default.MasseeigenschaftZuletztAN)
                    {
                        textBox1.Text = Helper.GetMassStringWithUnit(massProperties);

                        // The reset button appears only for an overridden mass, and its click
                        // reports the reset action through OnValueChanged.
                        if (status == Misc.Status.MassOverridden)
                        {
                            btnAction.Image = GetResourceImageSafe(() => Resources.qh, "Löschen");
                            btnAction.Visible = true;
                            toolTip1.SetToolTip(btnAction, "Massenüberschreibung aufheben");
                            btnAction.Click += ResetMassOverridden;
                        }
                    }
                    else
                    {
                        textBox1.Text = "---";
                        textBox1.Enabled = false;
                    }
                }
                else
                {
                    textBox1.Text = Helper.GetMassStringWithUnit(massProperties);
                    if (status == Misc.Status.MassOverridden)
                    {
                        btnAction.Image = GetResourceImageSafe(() => Resources.qh, "Löschen");
                        btnAction.Visible = true;
                        toolTip1.SetToolTip(btnAction, "Massenüberschreibung aufheben");
                        btnAction.Click += ResetMassOverridden;
                    }
                }
            }
            else
            {
                //Fill UI with value of property
                if (prop is Inventor.Property ip)
                {
                    // Text properties with a formula start in value view, and UpdateScope.Value
                    // records that view, which ToggleFormulaValue switches back and forth.
                    if (firstMapping.HasFormula && pColl.ITPropertyDisplayDef.DataType == DataTypeEnum.TextProperty)
                    {
                        pColl.UpdateScope = UpdateScope.Value;
                        textBox1.Text = ip.Value?.ToString() ?? string.Empty;

                        checkBox1.Image = GetResourceImageSafe(() => Resources.px, "fX");
                        checkBox1.Visible = true;
                        toolTip1.SetToolTip(checkBox1, "Anzeige Formel<>Wert");
                        checkBox1.CheckedChanged += ToggleFormulaValue;
                    }
                    else
                    {
                        // Numbers are formatted with the current culture, and all other values
                        // show the property's Expression instead of its Value.
                        if (ip.Value is double d)
                        {
                            textBox1.Text = d.ToString(CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            textBox1.Text = ip.Expression ?? string.Empty;

                            // URL properties open their text on click, and _fullText is cleared so
                            // resizing never shortens a URL.
                            if (pColl.ITPropertyDisplayDef.DataType == DataTypeEnum.URLProperty)
                            {
                                _fullText = string.Empty;
                                LinkOnClick = textBox1.Text;
                                textBox1.Click += TextBox1_LinkClick;
                            }
                        }
                    }

                    // The indicator appears only when the collection has a single mapping whose
                    // model-state values number more than one, and the tooltip object is created
                    // for the picture box.
                    if (pColl.ITProperties.Count == 1 && firstMapping.ModelStatesValues?.Count > 1)
                    {
                        pbModelStatesIndicator.Visible = true;
                        _ = new MyToolTip.MyToolTip(pbModelStatesIndicator, ip.DisplayName, firstMapping.ModelStatesValues);
                    }
                }
                else if (prop is PromptDefinition pd)
                {
                    textBox1.Text = pd.ValueInTB;
                }
            }

            if (textBox1.Text == Constants._NICHT_VORHANDEN_)
            {
                textBox1.Font = PaintEventFonts.GetNotAvailableFont(textBox1);
            }
        }
        catch (Exception ex)
        {
            // Any failure above is logged, and the control keeps whatever was already set before
            // the exception.
            Logger.WriteLine($"UcValueInput: {ex.GetType().Name} {ex.Message}");
            return;
        }
    }

    /// <summary>
    /// Path types are forced read-only on the shared display definition itself. Each call
    /// subscribes the edit handlers again, so this is called once per control.
    /// </summary>
    public void ApplyReadOnly()
    {
        switch (_pColl.ITPropertyDisplayDef.DataType)
        {
            case DataTypeEnum.FullFilenameProperty:
            case DataTypeEnum.FilenameProperty:
            case DataTypeEnum.DirectoryProperty:
                _pColl.ITPropertyDisplayDef.ReadOnly = true;
                break;
        }

        textBox1.ReadOnly = _pColl.ITPropertyDisplayDef.ReadOnly;

        if (!textBox1.ReadOnly)
        {
            textBox1.Click += TextBox1_Click;
            textBox1.TextChanged += TextBox1_TextChanged;

            textBox1.Enter += TextBox1_Enter;
            textBox1.KeyUp += TextBox1_KeyUp;
        }
    }


    #region Events

    private void TextBox1_LinkClick(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(LinkOnClick))
        {
            // A directory opens in the shell, and an existing file opens Explorer with that file
            // selected. A target that is neither does nothing.
            if (Directory.Exists(LinkOnClick))
            {
                var psi = new ProcessStartInfo { FileName = LinkOnClick, UseShellExecute = true };
                _ = Process.Start(psi);
            }
            else if (File.Exists(LinkOnClick))
            {
                var explorerArgs = $"/e, /select, \"{LinkOnClick}\"";
                var psi = new ProcessStartInfo { FileName = "explorer.exe", Arguments = explorerArgs, UseShellExecute = true };
                _ = Process.Start(psi);
            }
        }
    }

    private void TextBox1_Enter(object sender, EventArgs e)
    {
        //Bei ITPropertyDef zu textElement springen
        if (sender is TextBox { ReadOnly: false } tb)
        {
            // BeginInvoke defers SelectAll until focus handling is done, so the click that gave
            // focus does not undo the selection.
            tb?.BeginInvoke(tb.SelectAll);
        }

        // For a single prompt belonging to a sketched symbol, entering the box selects that symbol
        // alone in its document. This happens only when the symbol's grandparent is a Document.
        if (_pColl?.ITProperties.Count == 1)
        {
            if (_pColl.ITProperties[0].Prop is PromptDefinition pd)
            {
                if (pd.Parent is Inventor.SketchedSymbol ss)
                {
                    Inventor.Document document = ss.Parent.Parent as Inventor.Document;

                    if (document != null)
                    {
                        document.SelectSet.Clear();
                        document.SelectSet.Select(pd.Parent);
                    }
                }
            }
        }
    }

    private void TextBox1_Click(object sender, EventArgs e)
    {
        // The "differing values" placeholder is cleared on the first click, and normal font and
        // colour are restored for typing.
        if (textBox1.Text == Constants._VERSCHIEDEN_)
        {
            textBox1.Clear();
            textBox1.Font = PaintEventFonts.GetFontNormal(textBox1);
            textBox1.ForeColor = ControlColors.ForeColor;
        }
    }

    private void TextBox1_TextChanged(object sender, EventArgs e)
    {
        btnOK.Visible = true;
        value = textBox1.Text;

        // Numeric input is checked with the current culture, and red text marks it invalid, which
        // blocks both OK and Return.
        if (_pColl?.ITPropertyDisplayDef?.DataType == DataTypeEnum.NumProperty)
        {
            if (double.TryParse(textBox1.Text, out _))
            {
                textBox1.ForeColor = ControlColors.ForeColor;
            }
            else
            {
                textBox1.ForeColor = Color.Red;
            }
        }
    }

    private void TextBox1_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return && textBox1.ForeColor != Color.Red)
        {
            btnOK.PerformClick();
        }
        else if (e.KeyCode == Keys.Escape)
        {
            // Escape reverts the last edit and hides OK, which also clears IsInEditMode.
            textBox1.Undo();
            btnOK.Visible = false;
        }
    }

    private void textBox1_Resize(object sender, EventArgs e)
    {
        if (string.IsNullOrEmpty(_fullText))
        {
            return;
        }
        // Keeps the end of the path and drops the left part to fit, so the file or folder name
        // stays visible in a narrow box.
        textBox1.Text = PathEllipsizer.LeftEllipsisPath(_fullText, Path.DirectorySeparatorChar, textBox1.Font, textBox1.Width);
    }

    private void btnOK_VisibleChanged(object sender, EventArgs e)
    {
        IsInEditMode = btnOK.Visible;
    }

    private void BtnOK_Click(object sender, EventArgs e)
    {
        // Red text means invalid numeric input, so the click is ignored and OK stays visible.
        if (textBox1.ForeColor != Color.Red)
        {
            btnOK.Visible = false;
            if (_pColl != null)
            {
                OnValueChanged?.Invoke(this, new MyUcValueInputArgs(_pColl, textBox1.Text));
            }
        }
    }

    private void ResetMassOverridden(object sender, EventArgs e)
    {
        // Sends the enum value's name as the value string instead of user text.
        OnValueChanged?.Invoke(this, new MyUcValueInputArgs(_pColl, $"{Misc.ActionButtonAction.ResetMassOverridden}"));
    }

    private void ToggleFormulaValue(object sender, EventArgs e)
    {
        if (_pColl?.ITProperties[0].Prop is Inventor.Property ip)
        {
            // Switching the text fires TextChanged, which shows OK. The saved visibility is
            // restored through BeginInvoke, after pending messages, so a toggle alone does not
            // look like an edit.
            var okVisibility = btnOK.Visible;
            if (_pColl.UpdateScope == UpdateScope.Expression)
            {
                textBox1.Text = ip.Value?.ToString() ?? string.Empty;
                _pColl.UpdateScope = UpdateScope.Value;
            }
            else
            {
                textBox1.Text = ip.Expression;
                _pColl.UpdateScope = UpdateScope.Expression;
            }

            _ = BeginInvoke(() => { btnOK.Visible = okVisibility; });
        }
    }

    private void X_MouseEnter(object sender, EventArgs e)
    {
        // Every child's enter and leave is reported with this control as the sender, not the
        // child.
        MyUcValueOnMouseEnter?.Invoke(this);
    }

    private void X_MouseLeave(object sender, EventArgs e)
    {
        MyUcValueOnMouseLeave?.Invoke(this);
    }
    #endregion

    #region Resource & Exception handling helpers

    /// <summary>
    /// Führt den übergebenen Lambda aus und loggt eine eventuell auftretende Exception.
    /// </summary>
    private static Image GetResourceImageSafe(Func<Image> getter, string name)
    {
        // Returns null both when the getter throws and when it yields null, and logs either case.
        try
        {
            var img = getter();
            if (img == null)
            {
                LogException(new InvalidOperationException($"Resource '{name}' kam als null zurück (GetObject hat den Key nicht gefunden)."), "Resource-Lookup");
            }
            return img;
        }
        catch (Exception ex)
        {
            LogException(ex, $"Fehler beim Laden von Resource '{name}'");
            return null;
        }
    }

    /// <summary>
    /// Schreibt die Exception (inkl. InnerExceptions) in eine Log-Datei im LocalApplicationData-Ordner.
    /// </summary>
    private static void LogException(Exception ex, string context)
    {
        if (ex == null)
        {
            return;
        }

        try
        {
            // Logging happens only when this folder already exists, because it is never created
            // here.
            string logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ITiPropertyBrowser");
            if (!Directory.Exists(logDir))
            {
                return;
            }

            var sb = new StringBuilder();
            sb.AppendLine($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] {context}");
            sb.AppendLine($"Typ: {ex.GetType().FullName}");
            sb.AppendLine($"Message: {ex.Message}");
            sb.AppendLine($"Source: {ex.Source}");
            sb.AppendLine($"TargetSite: {ex.TargetSite}");
            sb.AppendLine($"StackTrace: {ex.StackTrace}");

            var inner = ex.InnerException;
            while (inner != null)
            {
                sb.AppendLine($"--- InnerException: {inner.GetType().FullName}: {inner.Message}");
                sb.AppendLine(inner.StackTrace);
                inner = inner.InnerException;
            }

            // Zusatzinfo: alle angeschlossenen Monitore
            try
            {
                // In its own try, so a failure while reading screens does not lose the rest of the
                // entry.
                sb.AppendLine("Screens: " + string.Join(" | ", Screen.AllScreens.Select(r => $"{r.DeviceName} {r.Bounds} Primary={r.Primary}")));
            }
            catch
            {
                // ignorieren
            }

            // The file name uses the sortable timestamp with colons replaced by hyphens, so
            // entries from the same second append to the same file.
            string file = Path.Combine(logDir, $"UcValueInput_{DateTime.Now:s}".Replace(':', '-') + ".log");
            File.AppendAllText(file, sb + Environment.NewLine);
        }
        catch
        {
            // Wenn selbst Logging fehlschlägt, nichts weiter tun
        }
    }
    #endregion

}
