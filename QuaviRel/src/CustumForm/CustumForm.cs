/*
 * A Windows form whose Load event is wired to an empty handler.
 */
using System;
using System.Windows.Forms;

namespace QuaviRel.CustumForm {
	public class CustumForm : Form
	{
		public CustumForm()
		{
			this.Load += new System.EventHandler(FormLoad);
		}
		
		private void FormLoad(object sender, EventArgs e){}
	}
}
