/*
 * Modal dialog that asks for the name and value type of a user-defined iProperty. A caller may
 * preset InputText, calls ShowInputDialog and, on OK, reads InputText and iPropWertTyp back. OK
 * stays disabled until a real type is picked and rejects names PropertiesIO reports as system
 * iProperties; closing the window other than by OK or Abbrechen returns DialogResult.None.
 */
using CommonTools;
using TR = IT2023Translate.Translator;
using Syncfusion.WinForms.Controls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IPropertyGrid
{
	public class frmBenDefIpropDefinieren : Form
	{
		public string InputText = "";
		public Type iPropWertTyp = null;
		/// <summary>
		/// Set only by the two buttons; stays None when the window is closed otherwise.
		/// </summary>
		private DialogResult retVal = DialogResult.None;
		private IContainer components;
		private Label label1;
		private TextBox textBox1;
		private SfButton btnOK;
		private SfButton btnAbbrechen;
		private Label label2;
		private ComboBox coboTyp;

		public frmBenDefIpropDefinieren()
		{
			InitializeComponent();
			this.Text = TR.Translate("Ben.-def. iProperty");
			label1.Text = TR.Translate("Ben.-def. iProperty hinzufügen:");
			btnOK.Text = TR.Translate("OK");
			btnAbbrechen.Text = TR.Translate("Abbrechen");
			label2.Text = TR.Translate("Typ:");

			// Replaces the designer items with translated text. btnOK_Click and
			// coboTyp_SelectedIndexChanged compare against the same TR.Translate strings, so all three
			// places must match.
			coboTyp.Items.Clear();
			coboTyp.Items.AddRange(
			[
				TR.Translate("Typ auswählen"),
				TR.Translate("Text"),
				TR.Translate("Datum"),
				TR.Translate("Anzahl"),
				TR.Translate("Ja oder Nein")
			]);
		}

		private void frmBenDefIprop_Load(object sender, EventArgs e)
		{
			// Shows a preset InputText; OK starts disabled because the type list starts with
			// nothing selected.
			textBox1.Text = InputText;
			btnOK.Enabled = false;
		}

		public DialogResult ShowInputDialog()
		{
			base.ShowDialog();
			// The result of ShowDialog is ignored; retVal carries the answer.
			return retVal;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			bool isSystemInternalName;

			// The name is checked twice, as typed and after mapping to its internal name, so
			// neither a system label nor a system internal name can be reused.
			PropertiesIO.GetDialogLabelFromInternalName(textBox1.Text, out isSystemInternalName);

			string internalName = PropertiesIO.GetInternalIpropName(textBox1.Text);

			bool isSystemLabel;

			PropertiesIO.GetDialogLabelFromInternalName(internalName, out isSystemLabel);

			if (isSystemInternalName || isSystemLabel)
			{
				MessageBox.Show(this, textBox1.Text + " ist ein System-iProperty. Die Verwendung des Namens als benutzerdefiniertes iProperty wird nicht unterstützt.", "iProperty-Browser", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			InputText = textBox1.Text;

			// Any selection other than Text, Datum or Anzahl, in practice Ja oder Nein, maps to
			// bool.
			if (coboTyp.SelectedItem?.ToString() == TR.Translate("Text"))
				this.iPropWertTyp = typeof(string);
			else if (coboTyp.SelectedItem?.ToString() == TR.Translate("Datum"))
				this.iPropWertTyp = typeof(DateTime);
			else if (coboTyp.SelectedItem?.ToString() == TR.Translate("Anzahl"))
				this.iPropWertTyp = typeof(double);
			else
				this.iPropWertTyp = typeof(bool);

			retVal = DialogResult.OK;
			Close();
		}

		private void btnAbbrechen_Click(object sender, EventArgs e)
		{
			retVal = DialogResult.Cancel;
			Close();
		}

		private void coboTyp_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Only the placeholder entry disables OK; every real type enables it.
			if (coboTyp.SelectedItem != null
				&& coboTyp.SelectedItem.ToString() == TR.Translate("Typ auswählen"))
			{
				btnOK.Enabled = false;
			}
			else
			{
				btnOK.Enabled = true;
			}
		}
		#region Vom Designer generierter Code

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			label1 = new Label();
			textBox1 = new TextBox();
			btnOK = new SfButton();
			btnAbbrechen = new SfButton();
			label2 = new Label();
			coboTyp = new ComboBox();
			SuspendLayout();
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(13, 13);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(168, 13);
			label1.TabIndex = 0;
			label1.Text = "Ben.-def. iProperty hinzufügen:";
			// 
			// textBox1
			// 
			textBox1.Location = new System.Drawing.Point(16, 30);
			textBox1.Name = "textBox1";
			textBox1.Size = new System.Drawing.Size(256, 22);
			textBox1.TabIndex = 1;
			// 
			// btnOK
			// 
			btnOK.Location = new System.Drawing.Point(116, 92);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.TabIndex = 4;
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += btnOK_Click;
			// 
			// btnAbbrechen
			// 
			btnAbbrechen.Location = new System.Drawing.Point(197, 92);
			btnAbbrechen.Name = "btnAbbrechen";
			btnAbbrechen.Size = new System.Drawing.Size(75, 23);
			btnAbbrechen.TabIndex = 3;
			btnAbbrechen.Text = "Abbrechen";
			btnAbbrechen.UseVisualStyleBackColor = true;
			btnAbbrechen.Click += btnAbbrechen_Click;
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(13, 62);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(27, 13);
			label2.TabIndex = 17;
			label2.Text = "Typ:";
			// 
			// coboTyp
			// 
			coboTyp.DropDownStyle = ComboBoxStyle.DropDownList;
			coboTyp.FormattingEnabled = true;
			coboTyp.Items.AddRange(new object[] { "Typ auswählen", "Text", "Datum", "Anzahl", "Ja oder Nein" });
			coboTyp.Location = new System.Drawing.Point(59, 59);
			coboTyp.Margin = new Padding(6);
			coboTyp.Name = "coboTyp";
			coboTyp.Size = new System.Drawing.Size(213, 21);
			coboTyp.TabIndex = 16;
			coboTyp.SelectedIndexChanged += coboTyp_SelectedIndexChanged;
			// 
			// frmBenDefIpropDefinieren
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			ClientSize = new System.Drawing.Size(284, 127);
			Controls.Add(label2);
			Controls.Add(coboTyp);
			Controls.Add(btnOK);
			Controls.Add(btnAbbrechen);
			Controls.Add(textBox1);
			Controls.Add(label1);
			DoubleBuffered = true;
			Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmBenDefIpropDefinieren";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Ben.-def. iProperty";
			Load += frmBenDefIprop_Load;
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
	}
}
