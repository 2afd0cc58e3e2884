/*
 * Kinds of issue reported for property chains: duplicate or missing property names, gaps in a row,
 * duplicate paths or ChainIds, empty sheets and orphan rows.
 */
using System.Windows.Forms;
using IPropertyGrid.ITPropertyDef;
using System.Security.Policy;
using Syncfusion.Windows.Forms;

  
namespace IPropertyGrid.PropertyChain
{
    public enum ChainIssueKind
    {
        DuplicatePropertyName,
        MissingPropertyName,
        GapInRow,
        DuplicatePath,
        EmptySheet,
        OrphanRow,
        /// <summary>
        /// Mehrere Datenzeilen tragen dieselbe ChainId.
        /// </summary>
        DuplicateChainId
    }
}
