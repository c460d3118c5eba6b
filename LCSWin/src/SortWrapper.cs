using System;
using System.Windows.Forms;
using System.Collections;

namespace LCSWin
{
	/// <summary>
	/// Pairs a row with the column index so the comparers can read the cell being sorted.
	/// </summary>
	public class SortWrapper
	{
		// Holds the item in the ListView
		internal System.Windows.Forms.ListViewItem sortItem;
		// Holds the current sorted column
		internal int sortColumn;

		public SortWrapper(System.Windows.Forms.ListViewItem Item, int iColumn)
		{
			sortItem = Item;
			sortColumn = iColumn;
		}

		public string Text
		{
			get
			{
				// Throws if the row has fewer subitems than sortColumn + 1.
				return sortItem.SubItems[sortColumn].Text;
			}
		}

		public class SortComparer : System.Collections.IComparer
		{
			private bool ascending = false;

			public SortComparer(bool asc)
			{
				// The flag is stored inverted, so passing true yields a descending sort and false
				// an ascending one.
				ascending = !asc;
			}

			public int Compare(object x, object y)
			{
				// Cast the objects to be compared to
				// SortWrappers, then read their subitems.
				SortWrapper item1 = (SortWrapper)x;
				SortWrapper item2 = (SortWrapper)y;

				// Compare the 2 items using the column collection
				string string1 = item1.sortItem.SubItems[item1.sortColumn].Text;
				string string2 = item2.sortItem.SubItems[item2.sortColumn].Text;

				// Uses culture-sensitive string comparison, so "10" sorts before "9"; use
				// SortComparer2 for numeric columns.
				return string1.CompareTo(string2) * (ascending ? 1 : -1);
			}
		}

		public class SortComparer2 : System.Collections.IComparer
		{
			private bool ascending = false;

			public SortComparer2(bool asc)
			{
				ascending = !asc;
			}

			public int Compare(object x, object y)
			{
				// Cast the objects to be compared to
				// SortWrappers, then read their subitems.
				// Since you know these should be (essentially) numbers, use
				// double.Parse to convert the item text for the comparison
				SortWrapper item1 = (SortWrapper)x;
				SortWrapper item2 = (SortWrapper)y;

				// Get the subitem values (again)
				double value1 = double.Parse(item1.sortItem.SubItems[item1.sortColumn].Text);
				double value2 = double.Parse(item2.sortItem.SubItems[item2.sortColumn].Text);

				// Compare the 2 double values
				return value1.CompareTo(value2) * (ascending ? 1 : -1);
			}
		}
	}
}
