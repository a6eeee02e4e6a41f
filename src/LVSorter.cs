using System;
using System.Collections;
using System.Windows.Forms;

namespace FindInFiles
{
	/// <summary>
	/// Sorts a ListView on the column whose header was clicked; clicking it again reverses the order.
	/// A header's Tag says how its column compares: "1" as text, "2" as a number.
	/// </summary>
	class LVSorter : IComparer
	{
		ListView listView;
		int column = 0;
		SortOrder order = SortOrder.Ascending;
		bool enabled = true;

		public LVSorter(ref ListView listView)
		{
			this.listView = listView;
			listView.ColumnClick += new ColumnClickEventHandler(listView_ColumnClick);
			listView.ListViewItemSorter = this;
		}

		/// <summary>
		/// The column sorted on
		/// </summary>
		public int Column
		{
			get { return column; }
			set
			{
				column = value;
				if (enabled) listView.Sort();
			}
		}

		/// <summary>
		/// When false, items stay in the order they are added
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				enabled = value;
				listView.ListViewItemSorter = enabled ? this : null;
			}
		}

		private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (e.Column == column)
				order = (order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
			else
			{
				column = e.Column;
				order = SortOrder.Ascending;
			}

			if (enabled) listView.Sort();
		}

		public int Compare(object x, object y)
		{
			string a = ((ListViewItem)x).SubItems[column].Text;
			string b = ((ListViewItem)y).SubItems[column].Text;
			int result;

			if ((string)listView.Columns[column].Tag == "2")
				result = Double.Parse(a).CompareTo(Double.Parse(b));
			else
				result = String.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);

			return (order == SortOrder.Descending) ? -result : result;
		}
	}
}
