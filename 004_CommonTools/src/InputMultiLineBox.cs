/*
 * A modal multi-line text prompt. The caller sets Title, Message and InputText, shows the dialog,
 * and on OK reads the edited InputText back.
 */
using System;
using System.Windows.Forms;

namespace CommonTools
{
    public partial class InputMultiLineBox : Syncfusion.WinForms.Controls.SfForm
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string InputText { get; set; }
        public InputMultiLineBox()
        {
            InitializeComponent();
        }

        private void InputBox_Load(object sender, EventArgs e)
        {
            Text = Title;
            label1.AutoSize = true;
            label1.Text = Message;
            textBoxExt1.Text = InputText;
            sfBtnÜbernehmen.Enabled = false;
            // The handler is attached after the initial text is filled in, so prefilled text
            // leaves Übernehmen disabled until the user edits it.
            textBoxExt1.TextChanged += TextBoxExt1_TextChanged;
        }

        private void TextBoxExt1_TextChanged(object sender, EventArgs e)
        {
            sfBtnÜbernehmen.Enabled = !string.IsNullOrWhiteSpace(textBoxExt1.Text);
        }

        private void sfBtnAbbrechen_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void sfBtnÜbernehmen_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, so no Close call is needed here.
            DialogResult = DialogResult.OK;
            InputText = textBoxExt1.Text;
        }
    }
}
