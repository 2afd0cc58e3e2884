/*
 * Builds and shows a modal multiple-choice box. It is a two-column table holding an optional
 * system icon, a bold heading, a text, and one button per definition with its description beside
 * it, plus an optional remember checkbox. Show returns the index of the clicked button. The
 * checkbox's state lives in a static property: it sets the box's initial tick and is written back
 * when the box closes.
 */
namespace MessageBoxMc
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// IconOf maps None to no picture and each other member to the system icon of the same name.
    /// </summary>
    public enum MessageBoxAdvIcon
    {
        None,
        Information,
        Question,
        Warning,
        Error,
        Shield,
    }

    /// <summary>
    /// One choice of the box: a button with its text, a description beside it and an optional image.
    /// </summary>
    public class MessageBoxMcButtonDefinition
    {
        public Image Image { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Message box whose answers are a list of custom choices (multiple choice).
    /// </summary>
    public static class MessageBoxMc
    {
        /// <summary>
        /// The state of the "remember selection" box when the last box was closed.
        /// </summary>
        public static bool RememberSelection { get; set; }

        /// <summary>
        /// Shows the box modally; returns the index of the chosen button, or -1 when it was closed without a choice.
        /// </summary>
        public static int Show(IWin32Window source, MessageBoxAdvIcon icon, string title, string mainInstruction,
            string mainInstructionContent, MessageBoxMcButtonDefinition[] buttonDefinitions, bool showRememberSelection)
        {
            // Stays -1 unless a button's click handler sets it, so closing the box without a
            // button, e.g. from the title bar, returns -1.
            int choice = -1;
            // The using block disposes the form and its controls once ShowDialog returns; the form
            // sizes itself to the table.
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, ShowIcon = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, StartPosition = FormStartPosition.CenterParent })
            {
                var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(12) };
                var iconImage = IconOf(icon);
                if (iconImage != null)
                    table.Controls.Add(new PictureBox { Image = iconImage.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize }, 0, 0);
                table.Controls.Add(new Label { Text = mainInstruction, AutoSize = true, MaximumSize = new Size(400, 0), Font = new Font(form.Font.FontFamily, 11f, FontStyle.Bold) }, 1, 0);
                table.Controls.Add(new Label { Text = mainInstructionContent, AutoSize = true, MaximumSize = new Size(400, 0) }, 1, 1);
                for (int i = 0; i < buttonDefinitions.Length; i++)
                {
                    var definition = buttonDefinitions[i];
                    // The loop variable is copied so each click handler captures its own index;
                    // capturing i itself would give every button the value the loop ends with.
                    int index = i;
                    var button = new Button { Text = definition.Text, Image = definition.Image, ImageAlign = ContentAlignment.MiddleLeft, TextImageRelation = TextImageRelation.ImageBeforeText, AutoSize = true, Dock = DockStyle.Fill };
                    // Setting DialogResult closes the modal form, and ShowDialog returns.
                    button.Click += (s, e) => { choice = index; form.DialogResult = DialogResult.OK; };
                    // Rows 0 and 1 hold the heading and the text, so definition i goes to row i +
                    // 2; with three definitions, rows 2 to 4 hold the buttons and the checkbox
                    // takes row 5.
                    table.Controls.Add(button, 0, i + 2);
                    table.Controls.Add(new Label { Text = definition.Description, AutoSize = true, MaximumSize = new Size(400, 0), Anchor = AnchorStyles.Left }, 1, i + 2);
                }
                var remember = new CheckBox { Text = "Auswahl merken", AutoSize = true, Visible = showRememberSelection, Checked = RememberSelection };
                table.Controls.Add(remember, 1, buttonDefinitions.Length + 2);
                form.Controls.Add(table);
                form.ShowDialog(source);
                // When the checkbox was hidden, the stored state becomes false, whatever tick it
                // had.
                RememberSelection = showRememberSelection && remember.Checked;
            }
            return choice;
        }

        /// <summary>
        /// Any value not listed, None included, gives null, and then no picture is placed in cell
        /// 0,0.
        /// </summary>
        private static Icon IconOf(MessageBoxAdvIcon icon)
        {
            switch (icon)
            {
                case MessageBoxAdvIcon.Information: return SystemIcons.Information;
                case MessageBoxAdvIcon.Question: return SystemIcons.Question;
                case MessageBoxAdvIcon.Warning: return SystemIcons.Warning;
                case MessageBoxAdvIcon.Error: return SystemIcons.Error;
                case MessageBoxAdvIcon.Shield: return SystemIcons.Shield;
                default: return null;
            }
        }
    }
}
