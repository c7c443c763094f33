/*
 * Serializable settings of an extension rule; NewExtension starts empty, not null.
 */
using System;

namespace QuaviRel.RuleClasses
{
	[Serializable]
	public class ExtensionClass
	{
		public string NewExtension = "";
		public bool AppendToEnd;
	}
}
