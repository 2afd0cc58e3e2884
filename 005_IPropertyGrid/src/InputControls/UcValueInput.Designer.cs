using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IPropertyGrid.Properties;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.WinForms.Controls;

namespace IPropertyGrid.InputControls;

partial class UcValueInput
{
    private IContainer components;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
        tableLayoutPanel1 = new TableLayoutPanel();
        pbModelStatesIndicator = new PictureBox();
        textBox1 = new TextBoxExt();
        btnAction = new SfButton();
        btnOK = new SfButton();
        pbStatus = new PictureBox();
        checkBox1 = new CheckBox();
        tableLayoutPanel1.SuspendLayout();
        ((ISupportInitialize)pbModelStatesIndicator).BeginInit();
        ((ISupportInitialize)textBox1).BeginInit();
        ((ISupportInitialize)pbStatus).BeginInit();
        SuspendLayout();
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.BackColor = SystemColors.Window;
        tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
        tableLayoutPanel1.ColumnCount = 6;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.Controls.Add(pbModelStatesIndicator, 5, 0);
        tableLayoutPanel1.Controls.Add(textBox1, 0, 0);
        tableLayoutPanel1.Controls.Add(btnAction, 4, 0);
        tableLayoutPanel1.Controls.Add(btnOK, 2, 0);
        tableLayoutPanel1.Controls.Add(pbStatus, 3, 0);
        tableLayoutPanel1.Controls.Add(checkBox1, 1, 0);
        tableLayoutPanel1.Dock = DockStyle.Fill;
        tableLayoutPanel1.Location = new Point(0, 0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 1;
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanel1.Size = new Size(263, 26);
        tableLayoutPanel1.TabIndex = 0;
        // 
        // pbModelStatesIndicator
        // 
        pbModelStatesIndicator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        pbModelStatesIndicator.Image = Resources.qs;
        pbModelStatesIndicator.Location = new Point(244, 1);
        pbModelStatesIndicator.Margin = new Padding(0);
        pbModelStatesIndicator.Name = "pbModelStatesIndicator";
        pbModelStatesIndicator.Size = new Size(18, 24);
        pbModelStatesIndicator.SizeMode = PictureBoxSizeMode.CenterImage;
        pbModelStatesIndicator.TabIndex = 4;
        pbModelStatesIndicator.TabStop = false;
        pbModelStatesIndicator.Visible = false;
        // 
        // textBox1
        // 
        textBox1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        textBox1.BeforeTouchSize = new Size(142, 23);
        textBox1.BorderStyle = BorderStyle.FixedSingle;
        textBox1.Location = new Point(1, 1);
        textBox1.Margin = new Padding(0);
        textBox1.Name = "textBox1";
        textBox1.Size = new Size(142, 23);
        textBox1.TabIndex = 1;
        textBox1.Resize += textBox1_Resize;
        // 
        // btnAction
        // 
        btnAction.BackColor = SystemColors.Window;
        btnAction.Font = new Font("Segoe UI Semibold", 9F);
        btnAction.ImageMargin = new Padding(0);
        btnAction.ImageSize = new Size(16, 16);
        btnAction.Location = new Point(219, 1);
        btnAction.Margin = new Padding(0);
        btnAction.Name = "btnAction";
        btnAction.Size = new Size(24, 24);
        btnAction.Style.BackColor = SystemColors.Window;
        btnAction.Style.Image = Resources.qh;
        btnAction.TabIndex = 6;
        btnAction.UseVisualStyleBackColor = false;
        btnAction.Visible = false;
        // 
        // btnOK
        // 
        btnOK.Font = new Font("Segoe UI Semibold", 9F);
        btnOK.ImageSize = new Size(16, 16);
        btnOK.Location = new Point(169, 1);
        btnOK.Margin = new Padding(0);
        btnOK.Name = "btnOK";
        btnOK.Size = new Size(24, 24);
        btnOK.Style.Image = Resources.qt;
        btnOK.TabIndex = 0;
        btnOK.UseVisualStyleBackColor = true;
        btnOK.Visible = false;
        btnOK.VisibleChanged += btnOK_VisibleChanged;
        btnOK.Click += BtnOK_Click;
        // 
        // pbStatus
        // 
        pbStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        pbStatus.Image = Resources.qa;
        pbStatus.Location = new Point(194, 1);
        pbStatus.Margin = new Padding(0);
        pbStatus.Name = "pbStatus";
        pbStatus.Size = new Size(24, 24);
        pbStatus.SizeMode = PictureBoxSizeMode.CenterImage;
        pbStatus.TabIndex = 2;
        pbStatus.TabStop = false;
        pbStatus.Visible = false;
        // 
        // checkBox1
        // 
        checkBox1.Appearance = Appearance.Button;
        checkBox1.Image = Resources.px;
        checkBox1.Location = new Point(144, 1);
        checkBox1.Margin = new Padding(0);
        checkBox1.Name = "checkBox1";
        checkBox1.Size = new Size(24, 24);
        checkBox1.TabIndex = 7;
        checkBox1.UseVisualStyleBackColor = true;
        checkBox1.Visible = false;
        // 
        // UcValueInput
        // 
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BackColor = SystemColors.Window;
        Controls.Add(tableLayoutPanel1);
        Name = "UcValueInput";
        Size = new Size(263, 26);
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        ((ISupportInitialize)pbModelStatesIndicator).EndInit();
        ((ISupportInitialize)textBox1).EndInit();
        ((ISupportInitialize)pbStatus).EndInit();
        ResumeLayout(false);
    }

    #endregion

    private TableLayoutPanel tableLayoutPanel1;
    private SfButton btnOK;
    private TextBoxExt textBox1;
    private PictureBox pbStatus;
    private SfButton btnAction;
    private CheckBox checkBox1;
    private PictureBox pbModelStatesIndicator;
}
