/*
 * Shows the licence table it is given in a read-only grid filling a fixed-size window centred on
 * its parent; the grid's columns come from the bound table.
 */
using System.Data;
using System.Windows.Forms;

namespace LicenceApiClient
{
    /// <summary>
    /// Shows the licence table it is given.
    /// </summary>
    public class frmLizenzenTabelle : Form
    {
        public frmLizenzenTabelle(DataTable licences)
        {
            Text = "Lizenzen";
            Width = 800;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, DataSource = licences });
        }
    }
}
