/*
 * Checks each RuleParser transform, plus RenamerUtilities.ParameterFilter, on plain path strings
 * without touching the disk. Each rule changes only the file name and keeps the directory. The
 * expected values show where the extension is changed and where it is left alone.
 */
using System.Threading.Tasks;
using QuaviRel.RuleClasses;
using QuaviRel.SharedClasses;
using Xunit;

namespace QuaviRel.Tests
{
	public class RuleParserTests
	{
		[Theory]
		[InlineData(InsertClass.WhereToInsert.BeforeText, 0, false, "/d/aX-bX_cX-d.txt")]
		[InlineData(InsertClass.WhereToInsert.AfterText, 0, false, "/d/a-Xb_Xc-Xd.txt")]
		[InlineData(InsertClass.WhereToInsert.SpecificPosition, 99, true, "/d/a-b_c-dX.txt")]
		[InlineData(InsertClass.WhereToInsert.Start, 0, false, "/d/Xa-b_c-d.txt")]
		public void InsertPutsTheTextWhereTheRuleSays(InsertClass.WhereToInsert where, int position, bool ignoreExtension, string expected)
		{
			// With the markers '-' and '_', BeforeText puts X before each marker in a-b_c-d and
			// AfterText puts it after each one. Position 99 lies past the end of the name, so with
			// IgnoreExtension the X lands just before .txt.
			InsertClass insert = new InsertClass { Parameter = "X", WhereToInsertText = where, Position = position, ReadTextParameters = new[] { "-", "_" }, IgnoreExtension = ignoreExtension };
			Assert.Equal(expected, RuleParser.ParseInsertRule(insert, "/d/a-b_c-d.txt", "/d/a-b_c-d.txt"));
		}

		[Theory]
		[InlineData(ReplaceClass.HowToReplace.All, false, "/d/AXcAXCaXc.txt")]
		[InlineData(ReplaceClass.HowToReplace.All, true, "/d/AXcABCaXc.txt")]
		[InlineData(ReplaceClass.HowToReplace.First, false, "/d/AXcABCabc.txt")]
		[InlineData(ReplaceClass.HowToReplace.Last, false, "/d/AbcABCaXc.txt")]
		public void ReplaceSwapsTheMatchesTheRuleSays(ReplaceClass.HowToReplace how, bool caseSensitive, string expected)
		{
			// In the case-insensitive runs the search item is 'B', so matching across case is
			// tested. On AbcABCabc, All replaces all three b's, the case-sensitive All skips the
			// capital B, and First or Last change only that one match.
			ReplaceClass replace = new ReplaceClass { WhatToReplace = new[] { caseSensitive ? "b" : "B" }, ReplaceWith = "X", HowToReplaceFields = how, CaseSensitive = caseSensitive };
			Assert.Equal(expected, RuleParser.ParseReplaceRule(replace, "/d/AbcABCabc.txt", "/d/AbcABCabc.txt"));
		}

		[Fact]
		public void ReplaceAllWithoutCaseEndsWhenTheItemIsInTheMarker()
		{
			ReplaceClass replace = new ReplaceClass { WhatToReplace = new[] { "*" }, ReplaceWith = "-" };
			// Runs on a task with a 5 second limit, so a parser that never ends fails the test
			// instead of hanging it.
			Task<string> parse = Task.Run(() => RuleParser.ParseReplaceRule(replace, "/d/a*b*.txt", "/d/a*b*.txt"));
			Assert.True(parse.Wait(5000));
			Assert.Equal("/d/a-b-.txt", parse.Result);
		}

		[Theory]
		[InlineData(ChangeCaseClass.CaseType.AllToLowerCase, "/d/my file name.txt")]
		[InlineData(ChangeCaseClass.CaseType.AllToUpperCase, "/d/MY FILE NAME.TXT")]
		[InlineData(ChangeCaseClass.CaseType.FirstLetterUpperCase, "/d/My fIle name.txt")]
		[InlineData(ChangeCaseClass.CaseType.AllFirstLetterOfEveryWordUpperCase, "/d/My FIle Name.txt")]
		[InlineData(ChangeCaseClass.CaseType.AlternateCase, "/d/My fIlE NaMe.tXt")]
		[InlineData(ChangeCaseClass.CaseType.InvertCase, "/d/MY FiLE NAME.TXT")]
		public void ChangeCaseGivesTheCaseTheRuleSays(ChangeCaseClass.CaseType caseType, string expected)
		{
			ChangeCaseClass changeCase = new ChangeCaseClass { CaseTypeChange = caseType };
			// The extension counts as part of the name here, since upper and inverted case also
			// change .txt. AlternateCase uppercases the even indices across every character,
			// spaces and dot included, so index 14 turns the middle t of txt into X.
			Assert.Equal(expected, RuleParser.ParseChangeCaseRule(changeCase, "/d/my fIle name.txt"));
		}

		[Fact]
		public void ExtensionReplacesOrAppends()
		{
			Assert.Equal("/d/a.bak", RuleParser.ParseExtensionRule(new ExtensionClass { NewExtension = ".bak" }, "/d/a.txt"));
			Assert.Equal("/d/a.txt.bak", RuleParser.ParseExtensionRule(new ExtensionClass { NewExtension = ".bak", AppendToEnd = true }, "/d/a.txt"));
		}

		[Fact]
		public void IncrementalPutsTheNumberBeforeOrAfter()
		{
			IncrementalClass before = new IncrementalClass { PositionOfIncrementalNumber = IncrementalClass.InsertIncrementalNumber.Before };
			IncrementalClass after = new IncrementalClass { PositionOfIncrementalNumber = IncrementalClass.InsertIncrementalNumber.After, IgnoreExtension = true };
			// Before puts the number at the start of the name; After with IgnoreExtension puts it
			// just before .txt.
			Assert.Equal("/d/7a.txt", RuleParser.ParseIncrementalRule(before, "/d/a.txt", 7));
			Assert.Equal("/d/a12.txt", RuleParser.ParseIncrementalRule(after, "/d/a.txt", 12));
		}

		[Fact]
		public void RulesKeepTheRootAndANameWithoutExtension()
		{
			IncrementalClass after = new IncrementalClass { PositionOfIncrementalNumber = IncrementalClass.InsertIncrementalNumber.After, IgnoreExtension = true };
			Assert.Equal("/tmp/a/x1.txt", RuleParser.ParseIncrementalRule(after, "/tmp/a/x.txt", 1));
			// A name with no extension still takes the number at its end.
			Assert.Equal("/tmp/README1", RuleParser.ParseIncrementalRule(after, "/tmp/README", 1));
		}

		[Fact]
		public void ParameterFilterSplitsAndDropsOnlyRepeatedParts()
		{
			Assert.Equal(new[] { "abc", "ab" }, RenamerUtilities.ParameterFilter("abc|ab", true));
			// Empty parts and the repeated a are dropped, while abc and ab both stay because only
			// exact repeats count.
			Assert.Equal(new[] { "a", "b" }, RenamerUtilities.ParameterFilter("a|b||a|", true));
			// With false the parts are lowercased, so Ab and aB become a single item.
			Assert.Equal(new[] { "ab" }, RenamerUtilities.ParameterFilter("Ab|aB", false));
		}
	}
}
