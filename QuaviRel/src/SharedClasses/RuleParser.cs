/*
 * Builds a new full path for one file from one rename rule, changing only the file name and
 * keeping the directory. Each public method splits the path with RenamerUtilities helpers, edits
 * the name, and joins the result with the platform's directory separator. When a rule's
 * IgnoreExtension is set, the name is taken without its extension through
 * Path.GetFileNameWithoutExtension, edited, and then the extension read earlier is appended back.
 * Insert and replace rules first expand their text with RenamerUtilities.ParseMetaTag against
 * OldFile. Text matching goes through GetParametersIndexes. No state is kept between calls, and
 * each random choice uses a new Random seeded from the clock.
 */
using System;
using System.IO;
using System.Text;

namespace QuaviRel.SharedClasses
{

		public class RuleParser
		{

			/// <summary>
			/// Puts the expanded parameter text into the name at the place the rule selects. With
			/// IgnoreExtension, positions are counted in the name without its extension.
			/// </summary>
			public static string ParseInsertRule(RuleClasses.InsertClass insertClass, string FilePath, string OldFile)
			{
				string directory = RenamerUtilities.GetDirectoryName(FilePath);
				string fileName = RenamerUtilities.GetFileName(FilePath);
				string extension = RenamerUtilities.GetExtension(fileName);
				string text = RenamerUtilities.ParseMetaTag(insertClass.Parameter, OldFile);
				if (insertClass.IgnoreExtension)
				{
					fileName = Path.GetFileNameWithoutExtension(FilePath);
				}
				if (insertClass.WhereToInsertText == RuleClasses.InsertClass.WhereToInsert.Start)
				{
					fileName = fileName.Insert(0, text);
				}
				else if (insertClass.WhereToInsertText == RuleClasses.InsertClass.WhereToInsert.End)
				{
					fileName = fileName.Insert(fileName.Length, text);
				}
				else if (insertClass.WhereToInsertText == RuleClasses.InsertClass.WhereToInsert.RandomPosition)
				{
					// The seed is the clock ticks plus the name length, cut to int, plus a
					// constant. Next(0, Length) never returns Length, so the text never lands
					// after the last character, and for an empty name it goes at 0.
					Random random = new Random((int)(DateTime.Now.Ticks + fileName.Length) + 3123);
					fileName = fileName.Insert(random.Next(0, fileName.Length), text);
				}
				else if (insertClass.WhereToInsertText == RuleClasses.InsertClass.WhereToInsert.SpecificPosition)
				{
					// A position past the end is clamped to the end, so Position 10 on a
					// 4-character name appends the text.
					if (insertClass.Position > fileName.Length)
					{
						fileName = fileName.Insert(fileName.Length, text);
					}
					else
					{
						fileName = fileName.Insert(insertClass.Position, text);
					}
				}
				else if (insertClass.WhereToInsertText == RuleClasses.InsertClass.WhereToInsert.BeforeText)
				{
					string[] readTextParameters = insertClass.ReadTextParameters;
					foreach (string parameter in readTextParameters)
					{
						// Indexes are looked up in the name as already changed by earlier
						// parameters, so a later parameter can match text inserted before it.
						int[] parametersIndexes = RuleParser.GetParametersIndexes(fileName, parameter);
						for (int j = 0; j < parametersIndexes.Length; j++)
						{
							if (j == 0)
							{
								fileName = fileName.Insert(parametersIndexes[j], text);
							}
							else
							{
								// Each earlier insertion in this loop pushes later matches right
								// by text.Length. For example, name "a_b_c", parameter "_" and
								// text "X" give matches at 1 and 3, inserts at 1 and 3+1, and the
								// result "aX_bX_c".
								fileName = fileName.Insert(parametersIndexes[j] + text.Length * j, text);
							}
						}
					}
				}
				else if (insertClass.WhereToInsertText == RuleClasses.InsertClass.WhereToInsert.AfterText)
				{
					string[] readTextParameters = insertClass.ReadTextParameters;
					foreach (string parameter in readTextParameters)
					{
						int[] parametersIndexes = RuleParser.GetParametersIndexes(fileName, parameter);
						for (int j = 0; j < parametersIndexes.Length; j++)
						{
							if (j == 0)
							{
								// Adding parameter.Length places the text just past the match.
								// With the same example the inserts land at 2 and 3+1+1, giving
								// "a_Xb_Xc".
								fileName = fileName.Insert(parametersIndexes[j] + parameter.Length, text);
							}
							else
							{
								fileName = fileName.Insert(parametersIndexes[j] + parameter.Length + text.Length * j, text);
							}
						}
					}
				}
				if (insertClass.IgnoreExtension)
				{
					fileName += extension;
				}
				return directory + Path.DirectorySeparatorChar + fileName;
			}

			/// <summary>
			/// Replaces occurrences of each WhatToReplace item with the expanded ReplaceWith text,
			/// choosing all of them, the first, the last, or several picked at random.
			/// </summary>
			public static string ParseReplaceRule(RuleClasses.ReplaceClass replaceClass, string FilePath, string OldFile)
			{
				string directory = RenamerUtilities.GetDirectoryName(FilePath);
				string fileName = RenamerUtilities.GetFileName(FilePath);
				string extension = RenamerUtilities.GetExtension(fileName);
				string what = RenamerUtilities.ParseMetaTag(replaceClass.ReplaceWith, OldFile);
				if (replaceClass.IgnoreExtension)
				{
					fileName = Path.GetFileNameWithoutExtension(FilePath);
				}
				// Matches are first swapped for the three-character marker "<*>" and only turned
				// into the replacement text at the end. This keeps a later item from being
				// searched for inside text that an earlier item put in.
				string[] whatToReplace = replaceClass.WhatToReplace;
				foreach (string item in whatToReplace)
				{
					if (replaceClass.CaseSensitive)
					{
						int[] parametersIndexes = RuleParser.GetParametersIndexes(fileName, item);
						if (replaceClass.HowToReplaceFields == RuleClasses.ReplaceClass.HowToReplace.All)
						{
							fileName = fileName.Replace(item, "<*>");
						}
						else if (replaceClass.HowToReplaceFields == RuleClasses.ReplaceClass.HowToReplace.First)
						{
							if (parametersIndexes.Length > 0)
							{
								fileName = fileName.Remove(parametersIndexes[0], item.Length);
								fileName = fileName.Insert(parametersIndexes[0], "<*>");
							}
						}
						else if (replaceClass.HowToReplaceFields == RuleClasses.ReplaceClass.HowToReplace.Last)
						{
							if (parametersIndexes.Length > 0)
							{
								// The last match is the final entry of the left-to-right,
								// non-overlapping match list.
								fileName = fileName.Remove(parametersIndexes[parametersIndexes.Length - 1], item.Length);
								fileName = fileName.Insert(parametersIndexes[parametersIndexes.Length - 1], "<*>");
							}
						}
						else if (replaceClass.HowToReplaceFields == RuleClasses.ReplaceClass.HowToReplace.RandomOccourrence)
						{
							if (parametersIndexes.Length > 0)
							{
								Random random = new Random((int)(DateTime.Now.Ticks + fileName.Length) + 7868);
								// Each pass searches again, because the previous swap moved
								// positions and removed a match. Once no match is left the
								// remaining passes do nothing, so at most TotalCountForRandom
								// matches are swapped.
								for (int j = 0; j < replaceClass.TotalCountForRandom; j++)
								{
									parametersIndexes = RuleParser.GetParametersIndexes(fileName, item);
									if (parametersIndexes.Length > 0)
									{
										int randomIndex = random.Next(0, parametersIndexes.Length);
										fileName = fileName.Insert(parametersIndexes[randomIndex], "<*>");
										// The marker is inserted first, so the matched item now
										// starts 3 characters later, just past the marker.
										fileName = fileName.Remove(parametersIndexes[randomIndex] + 3, item.Length);
									}
								}
							}
						}
					}
					else
					{
						// Both strings are lowered only for the search. The removals below act on
						// the original name, so text outside the matches keeps its case.
						int[] parametersIndexes = RuleParser.GetParametersIndexes(fileName.ToLower(), item.ToLower());
						if (replaceClass.HowToReplaceFields == RuleClasses.ReplaceClass.HowToReplace.All)
						{
							// Indexes are searched again after each swap because the marker and
							// the item can differ in length, which moves every later match. The
							// search starts after the inserted marker, so an item found in "<*>"
							// is not swapped again.
							int start = 0;
							while (parametersIndexes.Length != 0)
							{
								// Indexes come from the substring that begins at start, so start
								// is added to map them back into the full name. For example,
								// "AbAb" with item "ab" becomes "<*>Ab" with start 3, then
								// "<*><*>" with start 6, and the empty remainder ends the loop.
								fileName = fileName.Remove(start + parametersIndexes[0], item.Length);
								fileName = fileName.Insert(start + parametersIndexes[0], "<*>");
								start += parametersIndexes[0] + 3;
								parametersIndexes = RuleParser.GetParametersIndexes(fileName.Substring(start).ToLower(), item.ToLower());
							}
						}
						else if (replaceClass.HowToReplaceFields == RuleClasses.ReplaceClass.HowToReplace.First)
						{
							if (parametersIndexes.Length != 0)
							{
								fileName = fileName.Remove(parametersIndexes[0], item.Length);
								fileName = fileName.Insert(parametersIndexes[0], "<*>");
							}
						}
						else if (replaceClass.HowToReplaceFields == RuleClasses.ReplaceClass.HowToReplace.Last)
						{
							if (parametersIndexes.Length != 0)
							{
								fileName = fileName.Remove(parametersIndexes[parametersIndexes.Length - 1], item.Length);
								fileName = fileName.Insert(parametersIndexes[parametersIndexes.Length - 1], "<*>");
							}
						}
						else if (replaceClass.HowToReplaceFields == RuleClasses.ReplaceClass.HowToReplace.RandomOccourrence && parametersIndexes.Length > 0)
						{
							Random random = new Random((int)(DateTime.Now.Ticks + fileName.Length) + 20783);
							for (int k = 0; k < replaceClass.TotalCountForRandom; k++)
							{
								parametersIndexes = RuleParser.GetParametersIndexes(fileName.ToLower(), item.ToLower());
								if (parametersIndexes.Length > 0)
								{
									int randomIndex = random.Next(0, parametersIndexes.Length);
									fileName = fileName.Insert(parametersIndexes[randomIndex], "<*>");
									fileName = fileName.Remove(parametersIndexes[randomIndex] + 3, item.Length);
								}
							}
						}
					}
				}
				// Turns every marker into the replacement text in a single pass.
				fileName = fileName.Replace("<*>", what);
				if (replaceClass.IgnoreExtension)
				{
					fileName += extension;
				}
				return directory + Path.DirectorySeparatorChar + fileName;
			}

			public static string ParseChangeCaseRule(RuleClasses.ChangeCaseClass ChangeCase, string FilePath)
			{
				string directory = RenamerUtilities.GetDirectoryName(FilePath);
				string fileName = RenamerUtilities.GetFileName(FilePath);
				string extension = RenamerUtilities.GetExtension(fileName);
				if (ChangeCase.IgnoreExtension)
				{
					fileName = Path.GetFileNameWithoutExtension(FilePath);
				}
				StringBuilder stringBuilder = new StringBuilder(fileName);
				// Upper-cases the first character if it is a letter, and each character that
				// follows whitespace. Other characters are left as they are, so "my file name"
				// becomes "My File Name".
				if (ChangeCase.CaseTypeChange == RuleClasses.ChangeCaseClass.CaseType.AllFirstLetterOfEveryWordUpperCase)
				{
					if (stringBuilder.Length > 0)
					{
						if (char.IsLetter(fileName[0]))
						{
							stringBuilder[0] = char.ToUpper(fileName[0]);
						}
						for (int j = 0; j < stringBuilder.Length; j++)
						{
							if (char.IsWhiteSpace(stringBuilder[j]) && j + 1 < stringBuilder.Length)
							{
								stringBuilder[j + 1] = char.ToUpper(stringBuilder[j + 1]);
							}
						}
					}
				}
				else if (ChangeCase.CaseTypeChange == RuleClasses.ChangeCaseClass.CaseType.AllToLowerCase)
				{
					if (stringBuilder.Length > 0)
					{
						// The builder holds exactly fileName here, so replacing fileName replaces
						// the whole text.
						stringBuilder.Replace(fileName, fileName.ToLower());
					}
				}
				else if (ChangeCase.CaseTypeChange == RuleClasses.ChangeCaseClass.CaseType.AllToUpperCase)
				{
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Replace(fileName, fileName.ToUpper());
					}
				}
				else if (ChangeCase.CaseTypeChange == RuleClasses.ChangeCaseClass.CaseType.AlternateCase)
				{
					if (stringBuilder.Length > 0)
					{
						stringBuilder[0] = char.ToUpper(fileName[0]);
						// Characters at even positions, counting from 0, are upper-cased and those
						// at odd positions lowered, so "abcd" becomes "AbCd".
						for (int j = 0; j < stringBuilder.Length; j++)
						{
							if (j % 2 == 0)
							{
								stringBuilder[j] = char.ToUpper(stringBuilder[j]);
							}
							else
							{
								stringBuilder[j] = char.ToLower(stringBuilder[j]);
							}
						}
					}
				}
				else if (ChangeCase.CaseTypeChange == RuleClasses.ChangeCaseClass.CaseType.FirstLetterUpperCase)
				{
					if (stringBuilder.Length > 0)
					{
						for (int j = 0; j < stringBuilder.Length; j++)
						{
							// Only the first letter or digit is upper-cased, and leading
							// punctuation is skipped, so "_abc" becomes "_Abc".
							if (char.IsLetterOrDigit(stringBuilder[j]))
							{
								stringBuilder[j] = char.ToUpper(stringBuilder[j]);
								break;
							}
						}
					}
				}
				else if (ChangeCase.CaseTypeChange == RuleClasses.ChangeCaseClass.CaseType.InvertCase)
				{
					if (stringBuilder.Length > 0)
					{
						for (int j = 0; j < stringBuilder.Length; j++)
						{
							// The test reads the unchanged fileName, which at index j still
							// matches the builder. Any character that is not upper case goes
							// through ToUpper, which leaves digits and symbols as they are.
							if (char.IsUpper(fileName[j]))
							{
								stringBuilder[j] = char.ToLower(stringBuilder[j]);
							}
							else
							{
								stringBuilder[j] = char.ToUpper(stringBuilder[j]);
							}
						}
					}
				}
				else if (ChangeCase.CaseTypeChange == RuleClasses.ChangeCaseClass.CaseType.RandomCase && stringBuilder.Length > 0)
				{
					Random random = new Random((int)(DateTime.Now.Ticks + fileName.Length) + 129345);
					for (int j = 0; j < stringBuilder.Length; j++)
					{
						// Next(-1000, 1000) returns a value from -1000 to 999. Half of those 2000
						// values are non-negative, so each character has an even chance of upper
						// or lower case.
						if (random.Next(-1000, 1000) >= 0)
						{
							stringBuilder[j] = char.ToUpper(stringBuilder[j]);
						}
						else
						{
							stringBuilder[j] = char.ToLower(stringBuilder[j]);
						}
					}
				}
				if (ChangeCase.IgnoreExtension)
				{
					stringBuilder.Append(extension);
				}
				return directory + Path.DirectorySeparatorChar + stringBuilder.ToString();
			}

			/// <summary>
			/// Replaces the extension, or with AppendToEnd adds one after the full name.
			/// Path.GetFileNameWithoutExtension drops the dot as well, and NewExtension is appended
			/// as given, so any dot must come from its value.
			/// </summary>
			public static string ParseExtensionRule(RuleClasses.ExtensionClass extensionClass, string FilePath)
			{
				string directory = RenamerUtilities.GetDirectoryName(FilePath);
				string fileName = RenamerUtilities.GetFileName(FilePath);
				string extension = RenamerUtilities.GetExtension(fileName);
				if (!extensionClass.AppendToEnd)
				{
					fileName = Path.GetFileNameWithoutExtension(FilePath);
				}
				fileName += extensionClass.NewExtension;
				return directory + Path.DirectorySeparatorChar + fileName;
			}

			/// <summary>
			/// Inserts the caller's CurrentIndex, as decimal digits, before the name, after it, or
			/// at a random position.
			/// </summary>
			public static string ParseIncrementalRule(RuleClasses.IncrementalClass incrementalClass, string FilePath, int CurrentIndex)
			{
				string directory = RenamerUtilities.GetDirectoryName(FilePath);
				string fileName = RenamerUtilities.GetFileName(FilePath);
				string extension = RenamerUtilities.GetExtension(fileName);

				if (incrementalClass.IgnoreExtension)
				{
					fileName = Path.GetFileNameWithoutExtension(FilePath);
				}

				if (incrementalClass.PositionOfIncrementalNumber == RuleClasses.IncrementalClass.InsertIncrementalNumber.Before)
				{
					fileName = fileName.Insert(0, CurrentIndex.ToString());
				}
				else if (incrementalClass.PositionOfIncrementalNumber == RuleClasses.IncrementalClass.InsertIncrementalNumber.After)
				{
					fileName = fileName.Insert(fileName.Length, CurrentIndex.ToString());
				}
				else if (incrementalClass.PositionOfIncrementalNumber == RuleClasses.IncrementalClass.InsertIncrementalNumber.Random)
				{
					Random random = new Random((int)(DateTime.Now.Ticks + fileName.Length) + 129365);
					// As in the insert rule, the random index is always below the name length, so
					// the number never goes after the last character.
					fileName = fileName.Insert(random.Next(0, fileName.Length), CurrentIndex.ToString());
				}

				if (incrementalClass.IgnoreExtension)
				{
					fileName += extension;
				}

				return directory + Path.DirectorySeparatorChar + fileName;
			}

			/// <summary>
			/// Returns the start indexes of non-overlapping matches of parameter in name, from left
			/// to right. A null or empty parameter gives an empty array.
			/// </summary>
			private static int[] GetParametersIndexes(string name, string parameter)
			{
				if (string.IsNullOrEmpty(parameter))
				{
					return new int[0];
				}
				int count = 0;
				for (int i = 0; i < name.Length; i++)
				{
					if (name.IndexOf(parameter, i) >= 0)
					{
						count++;
						// Jumping to the last matched character, together with the loop's
						// increment, resumes the search just past the match. So "aaaa" with "aa"
						// gives 2 matches, at 0 and 2, not 3.
						i = name.IndexOf(parameter, i) + parameter.Length - 1;
					}
				}
				int[] indexes = new int[count];
				count = 0;
				for (int i = 0; i < name.Length; i++)
				{
					// This pass repeats the first pass's walk to fill the array that pass sized,
					// and it stops once no match lies ahead.
					if (name.IndexOf(parameter, i) < 0)
					{
						break;
					}
					indexes[count] = name.IndexOf(parameter, i);
					i = name.IndexOf(parameter, i) + parameter.Length - 1;
					count++;
				}
				return indexes;
			}
		}
}
