/*
 * A rules-list row that keeps its rule object and derives both of its columns from it: the first
 * names the kind of rule and the second lists its settings. The AssociatedRule setter rebuilds
 * this text every time a rule is assigned, including from the constructor, so giving a row a new
 * rule also updates what the row shows.
 */
using System;
using System.Windows.Forms;
using QuaviRel.RuleClasses;

namespace QuaviRel.SharedClasses
{
	/// <summary>
	/// A row of the rules list: which rule it is, and its settings.
	/// </summary>
	public class ListViewItemRule : ListViewItem
	{
		object associatedRule;

		/// <summary>
		/// Two empty columns are created first, so SubItems[1] exists when the setter writes to it.
		/// </summary>
		public ListViewItemRule(object rule) : base(new string[] { "", "" })
		{
			AssociatedRule = rule;
		}

		/// <summary>
		/// The rule of this row; setting it rewrites the row's text.
		/// </summary>
		public object AssociatedRule
		{
			get { return associatedRule; }
			set
			{
				associatedRule = value;
				string settings = "";
				bool ignoreExtension = false;
				if (value is InsertClass)
				{
					InsertClass insert = (InsertClass)value;
					Text = "Insert";
					settings = "\"" + insert.Parameter + "\" " + insert.WhereToInsertText;
					// Position is shown only for SpecificPosition, and the read texts only for
					// BeforeText or AfterText; for example, "x" at position 3 with ignore
					// extension set reads "x" SpecificPosition 3, ignore extension.
					if (insert.WhereToInsertText == InsertClass.WhereToInsert.SpecificPosition)
					{
						settings += " " + insert.Position;
					}
					else if (insert.WhereToInsertText == InsertClass.WhereToInsert.BeforeText || insert.WhereToInsertText == InsertClass.WhereToInsert.AfterText)
					{
						settings += " \"" + string.Join("|", insert.ReadTextParameters) + "\"";
					}
					ignoreExtension = insert.IgnoreExtension;
				}
				else if (value is ReplaceClass)
				{
					ReplaceClass replace = (ReplaceClass)value;
					Text = "Replace";
					// For example, a|b replaced with c as RandomOccourrence, with count 2 and case
					// sensitive, reads "a|b" with "c", RandomOccourrence 2, case sensitive.
					settings = "\"" + string.Join("|", replace.WhatToReplace) + "\" with \"" + replace.ReplaceWith + "\", " + replace.HowToReplaceFields;
					if (replace.HowToReplaceFields == ReplaceClass.HowToReplace.RandomOccourrence)
					{
						settings += " " + replace.TotalCountForRandom;
					}
					settings += replace.CaseSensitive ? ", case sensitive" : "";
					ignoreExtension = replace.IgnoreExtension;
				}
				else if (value is ChangeCaseClass)
				{
					Text = "Change case";
					settings = ((ChangeCaseClass)value).CaseTypeChange.ToString();
					ignoreExtension = ((ChangeCaseClass)value).IgnoreExtension;
				}
				else if (value is ExtensionClass)
				{
					Text = "Extension";
					// Extension rules have no ignore-extension flag, so the flag stays false here.
					settings = "\"" + ((ExtensionClass)value).NewExtension + "\"" + (((ExtensionClass)value).AppendToEnd ? ", append to end" : "");
				}
				else if (value is IncrementalClass)
				{
					Text = "Incremental";
					settings = ((IncrementalClass)value).PositionOfIncrementalNumber.ToString();
					ignoreExtension = ((IncrementalClass)value).IgnoreExtension;
				}
				// An object of none of the five types leaves Text as it was and sets the settings
				// column to empty.
				SubItems[1].Text = settings + (ignoreExtension ? ", ignore extension" : "");
			}
		}
	}
}
