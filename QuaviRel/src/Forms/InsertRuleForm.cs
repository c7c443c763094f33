/*
 * Edits an insert rule. The text to insert, where it goes, a position, the texts to insert before
 * or after, and the ignore-extension box are read from the given rule, or from a blank
 * InsertClass. On OK, BuildRule copies them back into a new InsertClass.
 */
using System;
using System.Windows.Forms;
using QuaviRel.RuleClasses;
using QuaviRel.SharedClasses;

namespace QuaviRel.Forms
{
	public class InsertRuleForm : RuleForm
	{
		readonly TextBox text;
		readonly ComboBox where;
		readonly NumericUpDown position;
		readonly TextBox readText;
		readonly CheckBox ignoreExtension;

		public InsertRuleForm(RenamerUtilities.DialogShowType showType, object rule) : base("Insert", showType)
		{
			InsertClass insert = rule as InsertClass ?? new InsertClass();
			text = NewTextBox(insert.Parameter, false);
			where = NewComboBox(typeof(InsertClass.WhereToInsert), insert.WhereToInsertText);
			position = new NumericUpDown { Maximum = 1000, Value = insert.Position, Width = 80 };
			// The read texts are shown joined by '|', which this box allows, and BuildRule turns
			// the box's text back into an array through ParameterFilter.
			readText = NewTextBox(string.Join("|", insert.ReadTextParameters), true);
			Button split = NewSplitButton(readText);
			ignoreExtension = NewCheckBox("Ignore extension", insert.IgnoreExtension);
			// Only SpecificPosition uses the position, and only BeforeText or AfterText use the
			// read texts, so the unused controls are greyed out; the call below sets the starting
			// state before any change.
			EventHandler enable = (s, e) =>
			{
				InsertClass.WhereToInsert selected = (InsertClass.WhereToInsert)where.SelectedIndex;
				RenamerUtilities.EnableOrDisableControls(new Control[] { position }, selected == InsertClass.WhereToInsert.SpecificPosition);
				RenamerUtilities.EnableOrDisableControls(new Control[] { readText, split }, selected == InsertClass.WhereToInsert.BeforeText || selected == InsertClass.WhereToInsert.AfterText);
			};
			where.SelectedIndexChanged += enable;
			enable(null, null);
			AddRow("Text to insert:", text, NewTagsButton(text));
			AddRow("Where:", where);
			AddRow("Position:", position);
			AddRow("Before / after the text:", readText, split);
			AddRow(null, ignoreExtension);
			AddOkCancel();
		}

		protected override object BuildRule()
		{
			return new InsertClass
			{
				Parameter = text.Text,
				WhereToInsertText = (InsertClass.WhereToInsert)where.SelectedIndex,
				Position = (int)position.Value,
				ReadTextParameters = RenamerUtilities.ParameterFilter(readText.Text, true),
				IgnoreExtension = ignoreExtension.Checked
			};
		}
	}
}
