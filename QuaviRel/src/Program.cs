/*
 * Loads the forbidden file-name characters before the main window is created and its message loop
 * runs.
 */
using System;
using System.Windows.Forms;
using QuaviRel.Forms;
using QuaviRel.SharedClasses;

namespace QuaviRel
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			RenamerUtilities.LoadForbiddenChars();
			Application.Run(new MainForm());
		}
	}
}
