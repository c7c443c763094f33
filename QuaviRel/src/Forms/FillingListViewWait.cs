using System;
using System.Drawing;
using System.Windows.Forms;
using QuaviRel.SharedClasses;

namespace QuaviRel.Forms
{
	/// <summary>
	/// The wait window shown on its own thread while many files are added; it shows the progress
	/// of RenamerUtilities.processedFiles and goes away when that thread is aborted.
	/// </summary>
	public class FillingListViewWait : CustumForm.CustumForm
	{
		public int FilesCount;

		public FillingListViewWait()
		{
			Text = "Please wait...";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(320, 70);
			Label label = new Label { Location = new Point(10, 10), Size = new Size(300, 20), Text = "Adding files..." };
			ProgressBar progress = new ProgressBar { Location = new Point(10, 36), Size = new Size(300, 20) };
			Controls.Add(label);
			Controls.Add(progress);
			Timer timer = new Timer { Interval = 100, Enabled = true };
			timer.Tick += (s, e) =>
			{
				progress.Maximum = Math.Max(FilesCount, 1);
				progress.Value = Math.Min(RenamerUtilities.processedFiles, progress.Maximum);
				label.Text = "Adding files... " + progress.Value + " of " + FilesCount;
			};
			Disposed += (s, e) => timer.Dispose();
			// The loader ends the wait by aborting this thread, so the user may not close it.
			FormClosing += (s, e) => e.Cancel = e.CloseReason == CloseReason.UserClosing;
		}

		/// <summary>
		/// Under Mono a modal dialog on a thread that is then aborted leaves the main window
		/// disabled; a message loop of the wait window's own does not.
		/// </summary>
		public new DialogResult ShowDialog()
		{
			try
			{
				Application.Run(this);
			}
			finally
			{
				Dispose();
			}
			return DialogResult;
		}
	}
}
