/*
 * A list view column header that also carries a public ascending flag, set by its constructor.
 */
using System.Windows.Forms;

namespace LCSWin
{
	/// <summary>
	/// Summary description for ColHeader.
	/// </summary>
	public class ColHeader : ColumnHeader
	{
		public bool ascending;

		public ColHeader (string text, int width, HorizontalAlignment align, bool asc)
		{
			this.Text = text;
			this.Width = width;
			this.TextAlign = align;
			this.ascending = asc;
		}
	}
}
