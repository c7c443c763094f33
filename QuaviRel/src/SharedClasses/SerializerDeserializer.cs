/*
 * Saves and loads rule presets, file lists and whole sessions as binary-formatted object arrays,
 * each through a save or open dialog filtered to its own extension. Saving writes the given array
 * as it is, while loading reads it back through RuleClassesBinder, which limits the types the
 * formatter may build. A session is a two-element array, with the file view tags first and the
 * rule objects second. Loading a session clears both list views before refilling them in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


namespace QuaviRel.SharedClasses
{
	public class SerializerDeserializer
	{
		public static void SerializeRuleViewItems(object[] Rules)
		{
			SaveFileDialog SFDialog = new SaveFileDialog();
			SFDialog.Title = "Save preset...";
			SFDialog.Filter = "Preset File|*.jgpreset";
			
			if (SFDialog.ShowDialog() == DialogResult.OK) {
				// FileMode.Create overwrites any existing file of the chosen name, so saving again
				// replaces the file rather than adding to it.
				Stream serializedStream = File.Open(SFDialog.FileName, FileMode.Create);
				BinaryFormatter binFormatter = new BinaryFormatter();
				binFormatter.Serialize(serializedStream, Rules);
				serializedStream.Close();
			}
		}
		
		/// <summary>
		/// Returns null when the dialog is cancelled, so callers must check before using the array;
		/// a file whose root is not an object array fails the cast below.
		/// </summary>
		public static object[] DeSerializeRuleViewItems()
		{
			OpenFileDialog OFDialog = new OpenFileDialog();
			OFDialog.Title = "Open preset...";
			OFDialog.Filter = "Preset File|*.jgpreset";

			if (OFDialog.ShowDialog() == DialogResult.OK) {
				Object[] DeserializedItems;
				using (Stream deserializedStream = File.Open(OFDialog.FileName, FileMode.Open))
				{
					BinaryFormatter binFormatter = new BinaryFormatter();
					binFormatter.Binder = new RuleClassesBinder();
					DeserializedItems = (object[])(binFormatter.Deserialize(deserializedStream));
				}
				return DeserializedItems;
			}
			
			return null;
		}
		
		public static void SerializeFileViewItems(object[] files)
		{
			SaveFileDialog SFDialog = new SaveFileDialog();
			SFDialog.Filter = "List File|*.jglist";
			SFDialog.Title = "Save files list...";
			
			if (SFDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				Stream serializedStream = File.Open(SFDialog.FileName, FileMode.Create);
				BinaryFormatter binFormatter = new BinaryFormatter();
				binFormatter.Serialize(serializedStream, files);
				serializedStream.Close();
			}
		}
		
		/// <summary>
		/// Works like the preset loader but for list files: it returns null on cancel and uses the
		/// same binder.
		/// </summary>
		public static Object[] DeSerializeFileViewItems()
		{
			OpenFileDialog OFDialog = new OpenFileDialog();
			OFDialog.Title = "Open files lists...";
			OFDialog.Filter = "List File|*.jglist";
			
			if (OFDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				Object[] DeserializedItems;
				using (Stream deserializedStream = File.Open(OFDialog.FileName, FileMode.Open))
				{
					BinaryFormatter binFormatter = new BinaryFormatter();
					binFormatter.Binder = new RuleClassesBinder();
					DeserializedItems = (object[])(binFormatter.Deserialize(deserializedStream));
				}
				return DeserializedItems;
			}
			
			return null;
		}

		public static void SerializeCurrentSession(ListView filelistview, ListView rulelistview)
		{
			// When both views are empty, nothing is saved and no dialog appears; if only one is
			// empty, its slot still holds a zero-length array, so the two-element layout stays
			// fixed.
			if (filelistview.Items.Count > 0 || rulelistview.Items.Count > 0)
			{
				SaveFileDialog SFDialog = new SaveFileDialog();
				SFDialog.Title = "Save current session...";
				SFDialog.Filter = "Session File|*.jgsession";
				
				object[] file, rule;
				file = new Object[filelistview.Items.Count];
				rule = new Object[rulelistview.Items.Count];

				for (int i = 0; i < filelistview.Items.Count; i++)
				{
					// Each file item's Tag is stored rather than the item itself, so what gets
					// saved is whatever object the file view keeps there.
					file[i] = filelistview.Items[i].Tag;
				}
				
				for (int i = 0; i < rulelistview.Items.Count; i++)
				{
					// Every rule item must be a ListViewItemRule, or this cast throws before any
					// dialog is shown.
					rule[i] = ((ListViewItemRule)rulelistview.Items[i]).AssociatedRule;
				}
				
				if (SFDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					Stream serializedStream = File.Open(SFDialog.FileName, FileMode.Create);
					BinaryFormatter binFormatter = new BinaryFormatter();
					
					// Index 0 holds the files and index 1 the rules, and the session loader reads
					// the same positions.
					Object[] serializeList = new Object[] {file, rule};
					binFormatter.Serialize(serializedStream, serializeList);
					serializedStream.Close();
				}
			}
			else
			{
				RenamerUtilities.BoxInfo("Nothing to save!");
			}
		}
		
		public static void DeSerializeSelectedSession(ListView filelistview, ListView rulelistview)
		{
			OpenFileDialog OFDialog = new OpenFileDialog();
			OFDialog.Title = "Load session...";
			OFDialog.Filter = "Session File|*.jgsession";

			if (OFDialog.ShowDialog() == DialogResult.OK) {
				Object[] DeserializedItems;
				using (Stream deserializedStream = File.Open(OFDialog.FileName, FileMode.Open))
				{
					BinaryFormatter binFormatter = new BinaryFormatter();
					binFormatter.Binder = new RuleClassesBinder();
					DeserializedItems = (object[])(binFormatter.Deserialize(deserializedStream));
				}
				
				// Both views are cleared only after deserializing succeeds, so a file that fails
				// to load leaves the current session untouched.
				filelistview.Items.Clear();
				rulelistview.Items.Clear();
				RenamerUtilities.ClearList();
				RenamerUtilities.LoadSpecifiedFilesIntoListView((Object[])DeserializedItems[0], filelistview);
				foreach (Object tmprule in (Object[])DeserializedItems[1])
				{
					RuleListViewManager.AddRuleToListView(tmprule, rulelistview);
				}
			}
		}
	}

	/// <summary>
	/// Lets the binary formatter build only the rule classes and their enums; arrays, strings and
	/// numbers need no binding. Any other type in a preset, list or session file is refused.
	/// </summary>
	public class RuleClassesBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// The assembly name from the stream is ignored, and the type is looked up only in the
			// assembly that defines InsertClass.
			Type type = typeof(RuleClasses.InsertClass).Assembly.GetType(typeName);
			if (type == null || type.Namespace != typeof(RuleClasses.InsertClass).Namespace)
			{
				throw new SerializationException("The file holds a type that is not a rule: " + typeName);
			}
			return type;
		}
	}
}
