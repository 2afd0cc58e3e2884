using System.Windows.Forms;

namespace LicenceApiClient
{
    /// <summary>
    /// Tells that the licence ends soon: the text, the days left, the software and the licence server.
    /// </summary>
    public class frmLizenzende : Form
    {
        public frmLizenzende(string text, int daysLeft, string software, string serverName)
        {
            Text = software;
            Width = 460;
            Height = 220;
            StartPosition = FormStartPosition.CenterParent;
            var label = new Label { Dock = DockStyle.Fill, Padding = new Padding(12), Text = $"{text}\r\n\r\n{software}: {daysLeft} Tage\r\n{serverName}" };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
