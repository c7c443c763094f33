/*
 * Edits a change-case rule. The combo box lists the CaseType names, and BuildRule casts its index
 * back to the enum; this works because CaseType's values run 0 to 6 in declaration order. A null
 * or other-typed rule starts from a blank ChangeCaseClass.
 */
using System;
using System.Windows.Forms;
using QuaviRel.RuleClasses;
using QuaviRel.SharedClasses;

namespace QuaviRel.Forms
{
	public class ChangeCaseRuleForm : RuleForm
	{
		readonly ComboBox caseType;
		readonly CheckBox ignoreExtension;

		public ChangeCaseRuleForm(RenamerUtilities.DialogShowType showType, object rule) : base("Change case", showType)
		{
			ChangeCaseClass changeCase = rule as ChangeCaseClass ?? new ChangeCaseClass();
			caseType = NewComboBox(typeof(ChangeCaseClass.CaseType), changeCase.CaseTypeChange);
			ignoreExtension = NewCheckBox("Ignore extension", changeCase.IgnoreExtension);
			AddRow("Case:", caseType);
			AddRow(null, ignoreExtension);
			AddOkCancel();
		}

		protected override object BuildRule()
		{
			return new ChangeCaseClass { CaseTypeChange = (ChangeCaseClass.CaseType)caseType.SelectedIndex, IgnoreExtension = ignoreExtension.Checked };
		}
	}
}
