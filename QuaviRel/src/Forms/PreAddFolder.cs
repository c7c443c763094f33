/*
 * A dialog that asks for a folder, typed or picked with Browse, and whether to include its
 * subfolders. Browse opens the picker at the typed folder and changes the text only on OK. OK does
 * not check the path; callers read ValidPath after the dialog closes.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace QuaviRel.Forms
{
	/// <summary>
	/// Asks for the folder whose files are added, and whether its subfolders are included.
	/// </summary>
	public class PreAddFolder : DialogForm
	{
		readonly TextBox folder = new TextBox { Width = 300 };
		readonly CheckBox subfolders = new CheckBox { Text = "Include subfolders", AutoSize = true };

		public PreAddFolder() : base("Add folder...")
		{
			Button browse = new Button { Text = "Browse...", Width = 80 };
			browse.Click += (s, e) =>
			{
				FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = folder.Text };
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					folder.Text = dialog.SelectedPath;
				}
			};
			AddRow("Folder:", folder, browse);
			AddRow(null, subfolders);
			AddOkCancel();
		}

		public string FolderPath
		{
			get { return folder.Text; }
		}

		public bool IncludeSubfolder
		{
			get { return subfolders.Checked; }
		}

		public bool ValidPath
		{
			// Evaluated on each read, so it tells whether the folder exists at the time of the
			// call.
			get { return Directory.Exists(FolderPath); }
		}
	}
}
