using System;
using System.IO;
using System.Windows.Forms;
using QuaviRel.RuleClasses;
using QuaviRel.SharedClasses;
using Xunit;

namespace QuaviRel.Tests
{
	public class RenameTests : IDisposable
	{
		readonly TempFolder folder = new TempFolder();
		readonly ListView files = new ListView { SmallImageList = new ImageList() };
		readonly ListView rules = new ListView();

		public void Dispose()
		{
			folder.Dispose();
		}

		[Fact]
		public void RenameAppliesTheRulesInOrderOnDiskAndInTheList()
		{
			RenamerUtilities.LoadSpecifiedFilesIntoListView(new object[] { folder.File("a.txt", new byte[1]), folder.File("b.txt", new byte[1]) }, files);
			RuleListViewManager.AddRuleToListView(new InsertClass { Parameter = "[[FILE_OldName]]_", WhereToInsertText = InsertClass.WhereToInsert.Start }, rules);
			RuleListViewManager.AddRuleToListView(new IncrementalClass { PositionOfIncrementalNumber = IncrementalClass.InsertIncrementalNumber.After, IgnoreExtension = true }, rules);

			Assert.Equal("", RenamerUtilities.RenameFiles(files, rules));

			Assert.True(File.Exists(Path.Combine(folder.Path, "a.txt_a1.txt")));
			Assert.Equal(2, Directory.GetFiles(folder.Path).Length);
			Assert.Equal("a.txt_a1.txt", files.Items[0].Text);
			Assert.Equal(Path.Combine(folder.Path, "b.txt_b2.txt"), files.Items[1].Tag);
		}

		[Fact]
		public void AFileWhoseTargetExistsStaysAndTheOthersAreRenamed()
		{
			string a = folder.File("a.txt", new byte[1]);
			string b = folder.File("b.txt", new byte[1]);
			folder.File("x_a.txt", new byte[1]);
			RenamerUtilities.LoadSpecifiedFilesIntoListView(new object[] { a, b }, files);
			RuleListViewManager.AddRuleToListView(new InsertClass { Parameter = "x_" }, rules);

			Assert.Equal(a + "\n", RenamerUtilities.RenameFiles(files, rules));

			Assert.True(File.Exists(a));
			Assert.Equal(a, files.Items[0].Tag);
			Assert.True(File.Exists(Path.Combine(folder.Path, "x_b.txt")));
			Assert.Equal("x_b.txt", files.Items[1].Text);
		}

		[Fact]
		public void RulesSurviveAPresetRoundTrip()
		{
			object[] preset = { new ReplaceClass { WhatToReplace = new[] { "a", "b" }, ReplaceWith = "c", HowToReplaceFields = ReplaceClass.HowToReplace.Last }, new ExtensionClass { NewExtension = ".bak" } };
			MemoryStream stream = new MemoryStream();
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, preset);
			stream.Position = 0;
			foreach (object rule in (object[])new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(stream))
			{
				RuleListViewManager.AddRuleToListView(rule, rules);
			}
			Assert.Equal("\"a|b\" with \"c\", Last", rules.Items[0].SubItems[1].Text);
			Assert.Equal("\".bak\"", rules.Items[1].SubItems[1].Text);
		}
	}
}
