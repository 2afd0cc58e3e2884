/*
 * Modal prompt for one line of text: the caller sets Title, Message and InputText, Load copies
 * them into caption, label and box, and Übernehmen writes the edited text back to InputText with
 * DialogResult OK.
 */
using System;
using System.Windows.Forms;
using Syncfusion.WinForms.Controls;

namespace CommonLib
{
	public class InputTextBox : SfForm
	{
		private System.ComponentModel.IContainer components;
		private Label label1;
		private SfButton sfBtnAbbrechen;
		private SfButton sfBtnÜbernehmen;
		private Syncfusion.Windows.Forms.Tools.TextBoxExt textBoxExt1;
		private TableLayoutPanel tableLayoutPanel1;

		public string Title { get; set; }
		public string Message { get; set; }
		public string InputText { get; set; }

		public InputTextBox()
		{
			InitializeComponent();
		}

		private void InputBox_Load(object sender, EventArgs e)
		{
			Text = this.Title;
			label1.AutoSize = true;
			label1.Text = this.Message;
			textBoxExt1.Text = this.InputText;
			// The TextChanged handler is attached only after the preset text is set, so at load
			// any non-empty text, even spaces, enables Übernehmen.
			this.sfBtnÜbernehmen.Enabled = this.textBoxExt1.TextLength > 0;
			textBoxExt1.TextChanged += TextBoxExt1_TextChanged;
		}

		private void TextBoxExt1_TextChanged(object sender, EventArgs e)
		{
			sfBtnÜbernehmen.Enabled = !string.IsNullOrWhiteSpace(textBoxExt1.Text);
		}

		private void sfBtnAbbrechen_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void sfBtnÜbernehmen_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			// InputText is updated only here; cancelling leaves the caller's preset value.
			InputText = textBoxExt1.Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			label1 = new Label();
			sfBtnAbbrechen = new SfButton();
			sfBtnÜbernehmen = new SfButton();
			textBoxExt1 = new Syncfusion.Windows.Forms.Tools.TextBoxExt();
			tableLayoutPanel1 = new TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)textBoxExt1).BeginInit();
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// label1
			// 
			label1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tableLayoutPanel1.SetColumnSpan(label1, 3);
			label1.Location = new System.Drawing.Point(3, 0);
			label1.Margin = new Padding(3, 0, 3, 12);
			label1.Name = "label1";
			label1.Padding = new Padding(3);
			label1.Size = new System.Drawing.Size(374, 77);
			label1.TabIndex = 0;
			label1.Text = "label1";
			// 
			// sfBtnAbbrechen
			// 
			sfBtnAbbrechen.AccessibleName = "Button";
			sfBtnAbbrechen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			sfBtnAbbrechen.DialogResult = DialogResult.Cancel;
			sfBtnAbbrechen.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
			sfBtnAbbrechen.Location = new System.Drawing.Point(281, 129);
			sfBtnAbbrechen.Name = "sfBtnAbbrechen";
			sfBtnAbbrechen.Size = new System.Drawing.Size(96, 28);
			sfBtnAbbrechen.TabIndex = 1;
			sfBtnAbbrechen.Text = "Abbrechen";
			sfBtnAbbrechen.Click += sfBtnAbbrechen_Click;
			// 
			// sfBtnÜbernehmen
			// 
			sfBtnÜbernehmen.AccessibleName = "Button";
			sfBtnÜbernehmen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			sfBtnÜbernehmen.DialogResult = DialogResult.Cancel;
			sfBtnÜbernehmen.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
			sfBtnÜbernehmen.Location = new System.Drawing.Point(129, 129);
			sfBtnÜbernehmen.Name = "sfBtnÜbernehmen";
			sfBtnÜbernehmen.Size = new System.Drawing.Size(120, 28);
			sfBtnÜbernehmen.TabIndex = 1;
			sfBtnÜbernehmen.Text = "Übernehmen";
			sfBtnÜbernehmen.Click += sfBtnÜbernehmen_Click;
			// 
			// textBoxExt1
			// 
			textBoxExt1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textBoxExt1.BeforeTouchSize = new System.Drawing.Size(374, 22);
			tableLayoutPanel1.SetColumnSpan(textBoxExt1, 3);
			textBoxExt1.Location = new System.Drawing.Point(3, 92);
			textBoxExt1.Margin = new Padding(3, 3, 3, 12);
			textBoxExt1.Name = "textBoxExt1";
			textBoxExt1.Size = new System.Drawing.Size(374, 22);
			textBoxExt1.TabIndex = 2;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 3;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.333332F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.333336F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.333336F));
			tableLayoutPanel1.Controls.Add(label1, 0, 0);
			tableLayoutPanel1.Controls.Add(sfBtnAbbrechen, 2, 2);
			tableLayoutPanel1.Controls.Add(sfBtnÜbernehmen, 1, 2);
			tableLayoutPanel1.Controls.Add(textBoxExt1, 0, 1);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new System.Drawing.Point(2, 6);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.Size = new System.Drawing.Size(380, 160);
			tableLayoutPanel1.TabIndex = 3;
			// 
			// InputTextBox
			// 
			AcceptButton = sfBtnÜbernehmen;
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = System.Drawing.SystemColors.Window;
			CancelButton = sfBtnAbbrechen;
			ClientSize = new System.Drawing.Size(384, 178);
			Controls.Add(tableLayoutPanel1);
			Font = new System.Drawing.Font("Segoe UI", 8.25F);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "InputTextBox";
			Padding = new Padding(2, 6, 2, 12);
			ShowIcon = false;
			StartPosition = FormStartPosition.CenterParent;
			Style.BackColor = System.Drawing.SystemColors.Window;
			Style.MdiChild.IconHorizontalAlignment = HorizontalAlignment.Center;
			Style.MdiChild.IconVerticalAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment.Center;
			Load += InputBox_Load;
			((System.ComponentModel.ISupportInitialize)textBoxExt1).EndInit();
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			ResumeLayout(false);
		}
	}
}
