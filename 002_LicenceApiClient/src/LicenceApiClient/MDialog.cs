/*
 * Asks a yes/no question in a modal message box owned by the given control and titled with the
 * application's product name, then maps the box's answer onto the two-value MDialogResult.
 */
using System.Windows.Forms;

namespace LicenceApiClient
{
    /// <summary>
    /// A yes/no question.
    /// </summary>
    public static class MDialog
    {
        public enum MDialogResult
        {
            Yes,
            No,
        }

        public static MDialogResult Ask(string question, Control parent)
        {
            return MessageBox.Show(parent, question, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes
                ? MDialogResult.Yes
                : MDialogResult.No;
        }
    }
}
