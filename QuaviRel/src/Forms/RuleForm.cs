using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaviRel.SharedClasses;

namespace QuaviRel.Forms
{
	/// <summary>
	/// The dialog of one rule kind: New starts from a blank rule, Edit from the rule given to the
	/// dialog. On OK, Rule holds the rule built from the fields.
	/// </summary>
	public abstract class RuleForm : DialogForm
	{
		public object Rule;
		// Each checked text box, and whether '|' is allowed in it as a separator.
		readonly Dictionary<TextBox, bool> textBoxes = new Dictionary<TextBox, bool>();

		protected RuleForm(string name, RenamerUtilities.DialogShowType showType) : base((showType == RenamerUtilities.DialogShowType.New ? "New " : "Edit ") + name + " rule")
		{
		}

		/// <summary>
		/// A text box that refuses, as typed, the chars not allowed in file names.
		/// </summary>
		protected TextBox NewTextBox(string text, bool splitterAllowed)
		{
			TextBox textBox = new TextBox { Text = text, Width = 200 };
			textBox.KeyPress += (s, e) =>
			{
				if (splitterAllowed)
				{
					RenamerUtilities.CheckIllegalCharOnTheFly(e, textBox);
				}
				else
				{
					RenamerUtilities.CheckIllegalCharOnTheFlyIncludingSplitter(e, textBox);
				}
			};
			textBoxes[textBox] = splitterAllowed;
			return textBox;
		}

		protected Button NewSplitButton(TextBox textBox)
		{
			Button button = new Button { Text = "|", Width = 24 };
			button.Click += (s, e) => RenamerUtilities.AddSplitChar(textBox);
			return button;
		}

		/// <summary>
		/// A button whose menu puts a meta tag at the text box's caret.
		/// </summary>
		protected Button NewTagsButton(TextBox textBox)
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			AddTags(menu, textBox, "File", RenamerUtilities.FILEvalues);
			AddTags(menu, textBox, "MP3", RenamerUtilities.MP3values);
			AddTags(menu, textBox, "EXIF", RenamerUtilities.EXIFvalues);
			AddTags(menu, textBox, "SWF", RenamerUtilities.SWFvalues);
			Button button = new Button { Text = "Tags", Width = 50 };
			button.Click += (s, e) => menu.Show(button, 0, button.Height);
			return button;
		}

		static void AddTags(ContextMenuStrip menu, TextBox textBox, string group, string[] values)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(group);
			foreach (string value in values)
			{
				item.DropDownItems.Add(value, null, (s, e) => textBox.SelectedText = "[[" + value + "]]");
			}
			menu.Items.Add(item);
		}

		protected static ComboBox NewComboBox(Type enumType, object value)
		{
			ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
			comboBox.Items.AddRange(Enum.GetNames(enumType));
			comboBox.SelectedIndex = Convert.ToInt32(value);
			return comboBox;
		}

		protected static CheckBox NewCheckBox(string text, bool value)
		{
			return new CheckBox { Text = text, Checked = value, AutoSize = true };
		}

		protected override bool Accept()
		{
			// Typing is checked as it happens; this catches pasted text.
			foreach (KeyValuePair<TextBox, bool> textBox in textBoxes)
			{
				if (textBox.Value ? RenamerUtilities.HasIllegalChars(textBox.Key.Text) : RenamerUtilities.HasIllegalCharsIncludingSplitter(textBox.Key.Text))
				{
					RenamerUtilities.BoxError("The text \"" + textBox.Key.Text + "\" has chars that cannot be used in filenames.");
					textBox.Key.Focus();
					return false;
				}
			}
			Rule = BuildRule();
			return true;
		}

		protected abstract object BuildRule();
	}
}
