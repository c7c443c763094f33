/*
 * Serializable settings of a change-case rule; the dialog relies on CaseType running from 0 to 6
 * in this order.
 */
using System;

namespace QuaviRel.RuleClasses
{
	[Serializable]
	public class ChangeCaseClass
	{
		public enum CaseType
		{
			AllToLowerCase,
			AllToUpperCase,
			FirstLetterUpperCase,
			AllFirstLetterOfEveryWordUpperCase,
			AlternateCase,
			InvertCase,
			RandomCase
		}

		public CaseType CaseTypeChange;
		public bool IgnoreExtension;
	}
}
