/*
 * Modal prompt that shows a title, a message and one text field, and hands back the entered text.
 * The caller sets Title, Message and InputText before showing the form. The Load handler copies
 * them into the controls once, and the OK handler writes the field back into InputText and sets
 * DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace LicenceApiClient
{
public class InputTextBox : Syncfusion.WinForms.Controls.SfForm
{
	
	//Form overrides dispose to clean up the component list.
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	
	//Required by the Windows Form Designer
	private IContainer components;
	
    private Label lblMessage;
	private Syncfusion.WinForms.Controls.SfButton cmdCancel;
	private Syncfusion.WinForms.Controls.SfButton CmdOK;
	private TextBoxExt txtInput;
    private TableLayoutPanel _tableLayoutpanel;
    /// <summary>
    /// Hidden keeps the designer from writing these values into InitializeComponent. They are read
    /// only in the Load handler, so later changes do not reach the controls.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]public string Title { get; set; }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] public string Message { get; set; }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] public string InputText { get; set; }

    public InputTextBox()
	{
		InitializeComponent();
	}

    private void InputBox_Load(object sender, EventArgs e)
    {
        Text = Title;
        // Subscribed here, before the preset text is assigned, so the OK button follows every
        // later edit and turns off while the field is blank.
        this.txtInput.TextChanged += new System.EventHandler(this.txtInput_TextChanged);
        lblMessage.Text = Message;
        txtInput.Text = InputText;
        // OK starts enabled only for a preset InputText that is not blank.
        CmdOK.Enabled = !(string.IsNullOrWhiteSpace(txtInput.Text));
        lblMessage.AutoSize = true;
    }

    private void txtInput_TextChanged(object sender, EventArgs e)
    {
        CmdOK.Enabled = !(string.IsNullOrWhiteSpace(txtInput.Text));
    }

    private void cmdCancel_Click(object sender, EventArgs e)
    {
        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.Close();
    }

    private void CmdOK_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.OK;
        // InputText changes only on OK; after Cancel it still holds the value the caller set.
        InputText = txtInput.Text;
    }

    private void InitializeComponent()
    {
        this.lblMessage = new System.Windows.Forms.Label();
        this.cmdCancel = new Syncfusion.WinForms.Controls.SfButton();
        this.CmdOK = new Syncfusion.WinForms.Controls.SfButton();
        this.txtInput = new Syncfusion.Windows.Forms.Tools.TextBoxExt();
        this._tableLayoutpanel = new System.Windows.Forms.TableLayoutPanel();
        ((System.ComponentModel.ISupportInitialize)(this.txtInput)).BeginInit();
        this._tableLayoutpanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // lblMessage
        // 
        this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this._tableLayoutpanel.SetColumnSpan(this.lblMessage, 3);
        this.lblMessage.Location = new System.Drawing.Point(3, 0);
        this.lblMessage.Margin = new System.Windows.Forms.Padding(3, 0, 3, 12);
        this.lblMessage.Name = "lblMessage";
        this.lblMessage.Padding = new System.Windows.Forms.Padding(3);
        this.lblMessage.Size = new System.Drawing.Size(374, 77);
        this.lblMessage.TabIndex = 0;
        this.lblMessage.Text = "lblMessage";
        // 
        // cmdCancel
        // 
        this.cmdCancel.AccessibleName = "Button";
        this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cmdCancel.Font = new System.Drawing.Font("Tahoma", 9F);
        this.cmdCancel.Location = new System.Drawing.Point(281, 129);
        this.cmdCancel.Name = "cmdCancel";
        this.cmdCancel.Size = new System.Drawing.Size(96, 28);
        this.cmdCancel.TabIndex = 1;
        this.cmdCancel.Text = "Abbrechen";
        this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
        // 
        // CmdOK
        // 
        this.CmdOK.AccessibleName = "Button";
        this.CmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.CmdOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.CmdOK.Font = new System.Drawing.Font("Tahoma", 9F);
        this.CmdOK.Location = new System.Drawing.Point(129, 129);
        this.CmdOK.Name = "CmdOK";
        this.CmdOK.Size = new System.Drawing.Size(120, 28);
        this.CmdOK.TabIndex = 1;
        this.CmdOK.Text = "&OK";
        this.CmdOK.Click += new System.EventHandler(this.CmdOK_Click);
        // 
        // txtInput
        // 
        this.txtInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txtInput.BeforeTouchSize = new System.Drawing.Size(374, 22);
        this._tableLayoutpanel.SetColumnSpan(this.txtInput, 3);
        this.txtInput.Location = new System.Drawing.Point(3, 92);
        this.txtInput.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
        this.txtInput.Name = "txtInput";
        this.txtInput.Size = new System.Drawing.Size(374, 22);
        this.txtInput.TabIndex = 2;
        // 
        // _tableLayoutpanel
        // 
        this._tableLayoutpanel.ColumnCount = 3;
        this._tableLayoutpanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
        this._tableLayoutpanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
        this._tableLayoutpanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
        this._tableLayoutpanel.Controls.Add(this.lblMessage, 0, 0);
        this._tableLayoutpanel.Controls.Add(this.CmdOK, 1, 2);
        this._tableLayoutpanel.Controls.Add(this.cmdCancel, 2, 2);
        this._tableLayoutpanel.Controls.Add(this.txtInput, 0, 1);
        this._tableLayoutpanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tableLayoutpanel.Location = new System.Drawing.Point(2, 6);
        this._tableLayoutpanel.Name = "_tableLayoutpanel";
        this._tableLayoutpanel.RowCount = 3;
        this._tableLayoutpanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tableLayoutpanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutpanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutpanel.Size = new System.Drawing.Size(380, 160);
        this._tableLayoutpanel.TabIndex = 3;
        // 
        // InputTextBox
        // 
        this.AcceptButton = this.CmdOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.SystemColors.Window;
        this.CancelButton = this.cmdCancel;
        this.ClientSize = new System.Drawing.Size(384, 178);
        this.Controls.Add(this._tableLayoutpanel);
        this.Font = new System.Drawing.Font("Tahoma", 8.25F);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "InputTextBox";
        this.Padding = new System.Windows.Forms.Padding(2, 6, 2, 12);
        this.ShowIcon = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Style.BackColor = System.Drawing.SystemColors.Window;
        this.Style.MdiChild.IconHorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Center;
        this.Style.MdiChild.IconVerticalAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment.Center;
        this.Load += new System.EventHandler(this.InputBox_Load);
        ((System.ComponentModel.ISupportInitialize)(this.txtInput)).EndInit();
        this._tableLayoutpanel.ResumeLayout(false);
        this._tableLayoutpanel.PerformLayout();
        this.ResumeLayout(false);

    }

}
}
