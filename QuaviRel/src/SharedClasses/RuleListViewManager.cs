/*
 * Adds a rule as a new last row of the list and refits the columns to the new text.
 */
using System;
using System.Windows.Forms;

namespace QuaviRel.SharedClasses
{
	public class RuleListViewManager
	{
		public static void AddRuleToListView(object rule, ListView listview)
		{
			listview.Items.Add(new ListViewItemRule(rule));
			RenamerUtilities.ResizeColumnsListView(listview);
		}
	}
}
