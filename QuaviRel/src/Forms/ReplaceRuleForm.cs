/*
 * Edits a replace rule: the texts to find joined by '|', the replacement, how to replace, a count
 * used only for RandomOccourrence, and two check boxes. On OK, BuildRule builds a new ReplaceClass
 * from the controls.
 */
using System;
using System.Windows.Forms;
using QuaviRel.RuleClasses;
using QuaviRel.SharedClasses;

namespace QuaviRel.Forms
{
	public class ReplaceRuleForm : RuleForm
	{
		readonly TextBox what;
		readonly TextBox with;
		readonly ComboBox how;
		readonly NumericUpDown count;
		readonly CheckBox caseSensitive;
		readonly CheckBox ignoreExtension;

		public ReplaceRuleForm(RenamerUtilities.DialogShowType showType, object rule) : base("Replace", showType)
		{
			ReplaceClass replace = rule as ReplaceClass ?? new ReplaceClass();
			what = NewTextBox(string.Join("|", replace.WhatToReplace), true);
			with = NewTextBox(replace.ReplaceWith, false);
			how = NewComboBox(typeof(ReplaceClass.HowToReplace), replace.HowToReplaceFields);
			// The count runs from 1 to 1000; a stored count below 1 is shown as 1, so the
			// control's Minimum is not broken.
			count = new NumericUpDown { Minimum = 1, Maximum = 1000, Value = Math.Max(replace.TotalCountForRandom, 1), Width = 80 };
			caseSensitive = NewCheckBox("Case sensitive", replace.CaseSensitive);
			ignoreExtension = NewCheckBox("Ignore extension", replace.IgnoreExtension);
			// Greys out the count unless RandomOccourrence is chosen; the call below sets the
			// starting state.
			EventHandler enable = (s, e) => RenamerUtilities.EnableOrDisableControls(new Control[] { count }, how.SelectedIndex == (int)ReplaceClass.HowToReplace.RandomOccourrence);
			how.SelectedIndexChanged += enable;
			enable(null, null);
			AddRow("Replace:", what, NewSplitButton(what));
			AddRow("With:", with, NewTagsButton(with));
			AddRow("How:", how);
			AddRow("How many (random):", count);
			AddRow(null, caseSensitive, ignoreExtension);
			AddOkCancel();
		}

		protected override object BuildRule()
		{
			// The case-sensitive box is passed to ParameterFilter along with the search texts, as
			// well as being stored in CaseSensitive.
			return new ReplaceClass
			{
				WhatToReplace = RenamerUtilities.ParameterFilter(what.Text, caseSensitive.Checked),
				ReplaceWith = with.Text,
				HowToReplaceFields = (ReplaceClass.HowToReplace)how.SelectedIndex,
				TotalCountForRandom = (int)count.Value,
				CaseSensitive = caseSensitive.Checked,
				IgnoreExtension = ignoreExtension.Checked
			};
		}
	}
}
