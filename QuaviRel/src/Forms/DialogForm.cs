using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviRel.Forms
{
	/// <summary>
	/// A dialog laid out in rows of a label and controls, closed by OK or Cancel.
	/// </summary>
	public class DialogForm : CustumForm.CustumForm
	{
		int top = 12;
		int right;

		protected DialogForm(string title)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// Adds a row: the label (none when null), then the controls from left to right.
		/// </summary>
		protected void AddRow(string label, params Control[] controls)
		{
			if (label != null)
			{
				Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), AutoSize = true });
			}
			int left = 150;
			foreach (Control control in controls)
			{
				control.Location = new Point(left, top);
				Controls.Add(control);
				left += control.Width + 6;
			}
			right = Math.Max(right, left);
			top += 30;
		}

		/// <summary>
		/// Adds OK and Cancel as the last row and sizes the dialog.
		/// </summary>
		protected void AddOkCancel()
		{
			Button ok = new Button { Text = "OK" };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			ok.Click += (s, e) =>
			{
				if (Accept())
				{
					DialogResult = DialogResult.OK;
				}
			};
			AcceptButton = ok;
			CancelButton = cancel;
			top += 6;
			AddRow(null, ok, cancel);
			ClientSize = new Size(right + 6, top);
		}

		/// <summary>
		/// Called on OK; false keeps the dialog open.
		/// </summary>
		protected virtual bool Accept()
		{
			return true;
		}
	}
}
