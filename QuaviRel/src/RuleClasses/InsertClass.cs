/*
 * Serializable settings of an insert rule; a new rule inserts empty text at Start, at position 0,
 * with no read texts.
 */
using System;

namespace QuaviRel.RuleClasses
{
	[Serializable]
	public class InsertClass
	{
		public enum WhereToInsert
		{
			Start,
			End,
			RandomPosition,
			SpecificPosition,
			BeforeText,
			AfterText
		}

		public string Parameter = "";
		public WhereToInsert WhereToInsertText;
		public int Position;
		public string[] ReadTextParameters = new string[0];
		public bool IgnoreExtension;
	}
}
