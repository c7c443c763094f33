/*
 * Serializable settings of an incremental rule; a new rule places the number Before.
 */
using System;

namespace QuaviRel.RuleClasses
{
	[Serializable]
	public class IncrementalClass
	{
		public enum InsertIncrementalNumber
		{
			Before,
			After,
			Random
		}

		public InsertIncrementalNumber PositionOfIncrementalNumber;
		public bool IgnoreExtension;
	}
}
