using System;
using System.Windows.Forms;

namespace QuaviRel.SharedClasses
{
	/// <summary>
	/// A row of the files list: Name / Size / Folder, with the file's icon.
	/// </summary>
	public class ListViewItemFile : ListViewItem
	{
		public ListViewItemFile(string name, string size, string folder, int imageIndex) : base(new string[] { name, size, folder }, imageIndex)
		{
		}
	}
}
