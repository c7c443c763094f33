/*
 * Serializable settings of a replace rule; a new rule replaces All of no texts with an empty
 * string, with a random count of 1.
 */
using System;

namespace QuaviRel.RuleClasses
{
	[Serializable]
	public class ReplaceClass
	{
		public enum HowToReplace
		{
			All,
			First,
			Last,
			RandomOccourrence
		}

		public string[] WhatToReplace = new string[0];
		public string ReplaceWith = "";
		public HowToReplace HowToReplaceFields;
		public int TotalCountForRandom = 1;
		public bool CaseSensitive;
		public bool IgnoreExtension;
	}
}
