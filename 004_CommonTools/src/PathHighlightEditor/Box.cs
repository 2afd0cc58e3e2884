using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PathHighlightEditor
{
    /// <summary>
    /// The placeholder editor control (its source is not in the tree): a text box for paths with
    /// %placeholders%. Every box uses the static look set before it is created (see
    /// PathHighlightEditorTheme): the background colour, and placeholders in bold.
    /// </summary>
    public class Box : RichTextBox
    {
        public static Color ColorNormalBg = SystemColors.Window;
        public static bool BoldVariable;

        public Box()
        {
            BackColor = ColorNormalBg;
            Multiline = false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!BoldVariable)
                return;
            int start = SelectionStart, length = SelectionLength;
            SelectAll();
            SelectionFont = new Font(Font, FontStyle.Regular);
            foreach (Match m in Regex.Matches(Text, "%[^%]+%"))
            {
                Select(m.Index, m.Length);
                SelectionFont = new Font(Font, FontStyle.Bold);
            }
            Select(start, length);
        }
    }
}
