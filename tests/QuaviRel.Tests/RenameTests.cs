/*
 * Drives renaming, preset loading and session loading end to end against a real temporary folder
 * and two ListView controls, one for files and one for rules. xUnit builds a fresh instance for
 * each test, so each test gets its own folder and empty lists, and Dispose deletes the folder
 * afterwards. Before each loader is called, a timer is armed to answer the program's file dialog,
 * because the loader blocks until that dialog closes.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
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
			// [[FILE_OldName]] expands to the old name with its extension, so a.txt first becomes
			// a.txt_a.txt. The incremental rule then puts 1 before the extension, giving
			// a.txt_a1.txt, and b.txt gets 2.
			RuleListViewManager.AddRuleToListView(new InsertClass { Parameter = "[[FILE_OldName]]_", WhereToInsertText = InsertClass.WhereToInsert.Start }, rules);
			RuleListViewManager.AddRuleToListView(new IncrementalClass { PositionOfIncrementalNumber = IncrementalClass.InsertIncrementalNumber.After, IgnoreExtension = true }, rules);

			// An empty result means that no file failed.
			Assert.Equal("", RenamerUtilities.RenameFiles(files, rules));

			Assert.True(File.Exists(Path.Combine(folder.Path, "a.txt_a1.txt")));
			Assert.Equal(2, Directory.GetFiles(folder.Path).Length);
			Assert.Equal("a.txt_a1.txt", files.Items[0].Text);
			// After a rename, Text holds the new file name and Tag the new full path.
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

			// The result lists each path that could not be renamed, one per line. a.txt stays
			// because x_a.txt already exists, yet b.txt is still renamed.
			Assert.Equal(a + "\n", RenamerUtilities.RenameFiles(files, rules));

			Assert.True(File.Exists(a));
			Assert.Equal(a, files.Items[0].Tag);
			Assert.True(File.Exists(Path.Combine(folder.Path, "x_b.txt")));
			Assert.Equal("x_b.txt", files.Items[1].Text);
		}

		/// <summary>
		/// Answers the next file dialog of the program, which Mono draws as a form of its own: opens
		/// path, or cancels when path is null.
		/// </summary>
		static void AnswerFileDialog(string path)
		{
			// The timer ticks inside the modal loop that the dialog call starts next. Disposing it
			// in the handler makes it fire only once.
			Timer timer = new Timer { Interval = 100, Enabled = true };
			timer.Tick += (s, e) =>
			{
				timer.Dispose();
				Form dialog = Application.OpenForms.Cast<Form>().Last();
				if (path == null)
				{
					dialog.Close();
					return;
				}
				// The first combo box with DropDown style serves as the file-name field.
				dialog.Controls.OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				dialog.Controls.OfType<Button>().First(button => button.Text == "Open").PerformClick();
			};
		}

		/// <summary>
		/// Writes content with BinaryFormatter, the format the loaders read, and returns the full
		/// path.
		/// </summary>
		string Saved(string name, object content)
		{
			using (Stream stream = File.Create(Path.Combine(folder.Path, name)))
			{
				new BinaryFormatter().Serialize(stream, content);
			}
			return Path.Combine(folder.Path, name);
		}

		[Fact]
		public void RulesSurviveAPresetRoundTripAndOtherTypesAreRefused()
		{
			object[] preset = { new ReplaceClass { WhatToReplace = new[] { "a", "b" }, ReplaceWith = "c", HowToReplaceFields = ReplaceClass.HowToReplace.Last }, new ExtensionClass { NewExtension = ".bak" } };
			AnswerFileDialog(Saved("rules.jgpreset", preset));
			foreach (object rule in SerializerDeserializer.DeSerializeRuleViewItems())
			{
				RuleListViewManager.AddRuleToListView(rule, rules);
			}
			// Column 1 shows the rule's settings, with the two search items joined by '|'.
			Assert.Equal("\"a|b\" with \"c\", Last", rules.Items[0].SubItems[1].Text);
			Assert.Equal("\".bak\"", rules.Items[1].SubItems[1].Text);

			// An array that holds a non-rule object is refused with SerializationException instead
			// of being loaded.
			AnswerFileDialog(Saved("other.jgpreset", new object[] { new ArrayList() }));
			Assert.Throws<SerializationException>(() => SerializerDeserializer.DeSerializeRuleViewItems());
		}

		[Fact]
		public void ASessionLoadThatIsCancelledOrRefusedKeepsTheLists()
		{
			RenamerUtilities.LoadSpecifiedFilesIntoListView(new object[] { folder.File("a.txt", new byte[1]) }, files);
			RuleListViewManager.AddRuleToListView(new ExtensionClass(), rules);

			// Cancelling returns without touching either list.
			AnswerFileDialog(null);
			SerializerDeserializer.DeSerializeSelectedSession(files, rules);
			// A session whose rule array holds a non-rule object must throw and leave both lists
			// as they were, which the asserts below check.
			AnswerFileDialog(Saved("other.jgsession", new object[] { new object[0], new object[] { new ArrayList() } }));
			Assert.Throws<SerializationException>(() => SerializerDeserializer.DeSerializeSelectedSession(files, rules));

			Assert.Single(files.Items);
			Assert.Single(rules.Items);
		}

		[Fact]
		public void ARemovedFileCanBeAddedAgain()
		{
			object[] file = { folder.File("a.txt", new byte[1]) };
			RenamerUtilities.LoadSpecifiedFilesIntoListView(file, files);
			IntPtr handle = files.Handle; // Mono keeps a selection only once the handle exists
			files.Items[0].Selected = true;
			// The reload below checks that removal also lets the same path be added again.
			RenamerUtilities.RemoveListViewItems(files.SelectedItems, files);
			Assert.Empty(files.Items);
			RenamerUtilities.LoadSpecifiedFilesIntoListView(file, files);
			Assert.Single(files.Items);
		}
	}
}
