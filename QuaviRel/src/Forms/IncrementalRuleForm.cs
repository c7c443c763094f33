/*
 * Edits an incremental rule. The combo box offers Before, After and Random in enum order, so
 * BuildRule casts its SelectedIndex straight back to InsertIncrementalNumber. A null or
 * other-typed rule starts from a blank IncrementalClass, which places the number Before.
 */
using System;
using System.Windows.Forms;
using QuaviRel.RuleClasses;
using QuaviRel.SharedClasses;

namespace QuaviRel.Forms
{
	public class IncrementalRuleForm : RuleForm
	{
		readonly ComboBox where;
		readonly CheckBox ignoreExtension;

		public IncrementalRuleForm(RenamerUtilities.DialogShowType showType, object rule) : base("Incremental", showType)
		{
			IncrementalClass incremental = rule as IncrementalClass ?? new IncrementalClass();
			where = NewComboBox(typeof(IncrementalClass.InsertIncrementalNumber), incremental.PositionOfIncrementalNumber);
			ignoreExtension = NewCheckBox("Ignore extension", incremental.IgnoreExtension);
			AddRow("Number goes:", where);
			AddRow(null, ignoreExtension);
			AddOkCancel();
		}

		protected override object BuildRule()
		{
			return new IncrementalClass { PositionOfIncrementalNumber = (IncrementalClass.InsertIncrementalNumber)where.SelectedIndex, IgnoreExtension = ignoreExtension.Checked };
		}
	}
}
