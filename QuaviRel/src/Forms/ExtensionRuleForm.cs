/*
 * Edits an extension rule with a text box for the new extension and an append-to-end box. The text
 * box is built with splitterAllowed false, so '|' is refused there too. On OK, BuildRule copies
 * both into a new ExtensionClass.
 */
using System;
using System.Windows.Forms;
using QuaviRel.RuleClasses;
using QuaviRel.SharedClasses;

namespace QuaviRel.Forms
{
	public class ExtensionRuleForm : RuleForm
	{
		readonly TextBox newExtension;
		readonly CheckBox appendToEnd;

		public ExtensionRuleForm(RenamerUtilities.DialogShowType showType, object rule) : base("Extension", showType)
		{
			ExtensionClass extension = rule as ExtensionClass ?? new ExtensionClass();
			newExtension = NewTextBox(extension.NewExtension, false);
			appendToEnd = NewCheckBox("Append to end", extension.AppendToEnd);
			AddRow("New extension:", newExtension);
			AddRow(null, appendToEnd);
			AddOkCancel();
		}

		protected override object BuildRule()
		{
			return new ExtensionClass { NewExtension = newExtension.Text, AppendToEnd = appendToEnd.Checked };
		}
	}
}
