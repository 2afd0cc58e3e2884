/*
 * Compares ListView items by the text of one sub-item column, case-insensitively, in the direction
 * given by Order; the caller sets SortColumn and Order before sorting.
 */
using System.Collections;
using System.Windows.Forms;

namespace CommonLib
{
	public class ListViewColumnSorter : IComparer
	{
		private int ColumnToSort;
		private SortOrder OrderOfSort;
		private readonly CaseInsensitiveComparer ObjectCompare;

		public ListViewColumnSorter()
		{
			ColumnToSort = 0;
			OrderOfSort = SortOrder.None;
			ObjectCompare = new CaseInsensitiveComparer();
		}

		public int Compare(object x, object y)
		{
			int compareResult;
			ListViewItem listviewX, listviewY;

			listviewX = (ListViewItem)x;
			listviewY = (ListViewItem)y;

			// SortColumn must be a valid sub-item index for both items.
			compareResult = ObjectCompare.Compare(
				listviewX.SubItems[ColumnToSort].Text,
				listviewY.SubItems[ColumnToSort].Text);

			if (OrderOfSort == SortOrder.Ascending)
				return compareResult;
			if (OrderOfSort == SortOrder.Descending)
				return -compareResult;
			// With SortOrder.None every pair counts as equal, so no order is imposed.
			return 0;
		}

		public int SortColumn
		{
			set { ColumnToSort = value; }
			get { return ColumnToSort; }
		}

		public SortOrder Order
		{
			set { OrderOfSort = value; }
			get { return OrderOfSort; }
		}
	}
}
