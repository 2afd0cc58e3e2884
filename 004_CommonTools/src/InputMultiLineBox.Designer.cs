namespace CommonTools
{
    partial class InputMultiLineBox
    {
        private System.ComponentModel.IContainer components = null;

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
            this.label1 = new System.Windows.Forms.Label();
            this.sfBtnAbbrechen = new Syncfusion.WinForms.Controls.SfButton();
            this.sfBtnÜbernehmen = new Syncfusion.WinForms.Controls.SfButton();
            this.textBoxExt1 = new Syncfusion.Windows.Forms.Tools.TextBoxExt();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxExt1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.label1, 3);
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(374, 32);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // sfBtnAbbrechen
            // 
            this.sfBtnAbbrechen.AccessibleName = "Button";
            this.sfBtnAbbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sfBtnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.sfBtnAbbrechen.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.sfBtnAbbrechen.Location = new System.Drawing.Point(281, 158);
            this.sfBtnAbbrechen.Name = "sfBtnAbbrechen";
            this.sfBtnAbbrechen.Size = new System.Drawing.Size(96, 28);
            this.sfBtnAbbrechen.TabIndex = 1;
            this.sfBtnAbbrechen.Text = "Abbrechen";
            this.sfBtnAbbrechen.Click += new System.EventHandler(this.sfBtnAbbrechen_Click);
            // 
            // sfBtnÜbernehmen
            // 
            this.sfBtnÜbernehmen.AccessibleName = "Button";
            this.sfBtnÜbernehmen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sfBtnÜbernehmen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.sfBtnÜbernehmen.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.sfBtnÜbernehmen.Location = new System.Drawing.Point(154, 158);
            this.sfBtnÜbernehmen.Name = "sfBtnÜbernehmen";
            this.sfBtnÜbernehmen.Size = new System.Drawing.Size(121, 28);
            this.sfBtnÜbernehmen.TabIndex = 1;
            this.sfBtnÜbernehmen.Text = "Übernehmen";
            this.sfBtnÜbernehmen.Click += new System.EventHandler(this.sfBtnÜbernehmen_Click);
            // 
            // textBoxExt1
            // 
            this.textBoxExt1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxExt1.BeforeTouchSize = new System.Drawing.Size(374, 96);
            this.tableLayoutPanel1.SetColumnSpan(this.textBoxExt1, 3);
            this.textBoxExt1.Location = new System.Drawing.Point(3, 47);
            this.textBoxExt1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
            this.textBoxExt1.Multiline = true;
            this.textBoxExt1.Name = "textBoxExt1";
            this.textBoxExt1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxExt1.Size = new System.Drawing.Size(374, 96);
            this.textBoxExt1.TabIndex = 2;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBoxExt1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.sfBtnAbbrechen, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.sfBtnÜbernehmen, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(2, 6);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(380, 189);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // InputMultiLineBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.sfBtnAbbrechen;
            this.ClientSize = new System.Drawing.Size(384, 207);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 246);
            this.Name = "InputMultiLineBox";
            this.Padding = new System.Windows.Forms.Padding(2, 6, 2, 12);
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Style.BackColor = System.Drawing.SystemColors.Window;
            this.Style.MdiChild.IconHorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.Style.MdiChild.IconVerticalAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment.Center;
            this.Load += new System.EventHandler(this.InputBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.textBoxExt1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private Syncfusion.WinForms.Controls.SfButton sfBtnAbbrechen;
        private Syncfusion.WinForms.Controls.SfButton sfBtnÜbernehmen;
        private Syncfusion.Windows.Forms.Tools.TextBoxExt textBoxExt1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
