/*
 * Builds the main window in code. A horizontal split holds the files list above and the rules list
 * below; each list has a column of Remove, Up and Down plus its own buttons, with the menus on top
 * and a status bar below. Every File command and Rename run through Work, which shows a text in
 * the status bar, runs the action at once and then marks the bar done. NewRuleForm picks each rule
 * dialog by type, and on OK the dialog's Rule is added as a new row or stored in the selected row.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaviRel.RuleClasses;
using QuaviRel.SharedClasses;

namespace QuaviRel.Forms
{
	/// <summary>
	/// The main window: the files to rename, the rules to apply, and Rename.
	/// </summary>
	public class MainForm : CustumForm.CustumForm
	{
		/// <summary>
		/// The files list; Save files list writes out the Tag of each of its rows.
		/// </summary>
		readonly ListView files = NewListView("Name", "Size", "Folder");
		/// <summary>
		/// Every row of this list is a ListViewItemRule, because preset saving and EditRule cast
		/// the rows to that type.
		/// </summary>
		readonly ListView rules = NewListView("Rule", "Settings");
		readonly ToolStripStatusLabel status = new ToolStripStatusLabel("Ready.");

		public MainForm()
		{
			Text = "QuaviRel";
			ClientSize = new Size(860, 640);
			files.SmallImageList = new ImageList();
			rules.DoubleClick += (s, e) => EditRule();

			SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
			AddWithButtons(split.Panel1, files,
				NewButton("Clear", (s, e) =>
				{
					files.Items.Clear();
					// The files Clear also calls RenamerUtilities.ClearList, which the rules Clear
					// does not.
					RenamerUtilities.ClearList();
				}));
			AddWithButtons(split.Panel2, rules,
				NewButton("Clear", (s, e) => rules.Items.Clear()),
				NewButton("Rename", (s, e) => Rename()));

			ToolStripMenuItem fileMenu = new ToolStripMenuItem("&File");
			// Each command goes through Work, so the status bar shows its text while the action
			// runs and is marked done afterwards.
			fileMenu.DropDownItems.Add("Add files...", null, (s, e) => Work("Adding files...", () => RenamerUtilities.LoadFileIntoListView(files)));
			fileMenu.DropDownItems.Add("Add folder...", null, (s, e) => Work("Adding folder...", () => RenamerUtilities.LoadFolderFilesIntoListView(files)));
			fileMenu.DropDownItems.Add(new ToolStripSeparator());
			fileMenu.DropDownItems.Add("Load files list...", null, (s, e) => Work("Loading files list...", () =>
			{
				// A null result loads nothing and leaves the files list as it is.
				object[] loaded = SerializerDeserializer.DeSerializeFileViewItems();
				if (loaded != null)
				{
					RenamerUtilities.LoadSpecifiedFilesIntoListView(loaded, files);
				}
			}));
			// Only each row's Tag object is saved, in list order; the shown columns are not.
			fileMenu.DropDownItems.Add("Save files list...", null, (s, e) => Work("Saving files list...", () => SerializerDeserializer.SerializeFileViewItems(files.Items.Cast<ListViewItem>().Select(item => item.Tag).ToArray())));
			fileMenu.DropDownItems.Add("Load preset...", null, (s, e) => Work("Loading preset...", () =>
			{
				object[] loaded = SerializerDeserializer.DeSerializeRuleViewItems();
				if (loaded != null)
				{
					// A loaded preset replaces every current rule, whereas the Rules menu appends;
					// a null result keeps the current rules.
					rules.Items.Clear();
					foreach (object rule in loaded)
					{
						RuleListViewManager.AddRuleToListView(rule, rules);
					}
				}
			}));
			// The preset is the AssociatedRule of each row from top to bottom, so the order the
			// rules are listed in is kept.
			fileMenu.DropDownItems.Add("Save preset...", null, (s, e) => Work("Saving preset...", () => SerializerDeserializer.SerializeRuleViewItems(rules.Items.Cast<ListViewItemRule>().Select(item => item.AssociatedRule).ToArray())));
			fileMenu.DropDownItems.Add("Load session...", null, (s, e) => Work("Loading session...", () => SerializerDeserializer.DeSerializeSelectedSession(files, rules)));
			fileMenu.DropDownItems.Add("Save session...", null, (s, e) => Work("Saving session...", () => SerializerDeserializer.SerializeCurrentSession(files, rules)));
			fileMenu.DropDownItems.Add(new ToolStripSeparator());
			fileMenu.DropDownItems.Add("Exit", null, (s, e) => Close());

			ToolStripMenuItem rulesMenu = new ToolStripMenuItem("&Rules");
			AddRuleMenu(rulesMenu, "Insert...", typeof(InsertClass));
			AddRuleMenu(rulesMenu, "Replace...", typeof(ReplaceClass));
			AddRuleMenu(rulesMenu, "Change case...", typeof(ChangeCaseClass));
			AddRuleMenu(rulesMenu, "Extension...", typeof(ExtensionClass));
			AddRuleMenu(rulesMenu, "Incremental...", typeof(IncrementalClass));

			MenuStrip menu = new MenuStrip();
			menu.Items.Add(fileMenu);
			menu.Items.Add(rulesMenu);
			StatusStrip statusStrip = new StatusStrip();
			statusStrip.Items.Add(status);
			Controls.Add(split);
			Controls.Add(menu);
			Controls.Add(statusStrip);
			MainMenuStrip = menu;
			// Set after the split is docked into the form, which gives the files panel the top 330
			// pixels.
			split.SplitterDistance = 330;
		}

		static ListView NewListView(params string[] columns)
		{
			ListView listView = new ListView { View = View.Details, FullRowSelect = true, HideSelection = false, Dock = DockStyle.Fill };
			foreach (string column in columns)
			{
				listView.Columns.Add(column, 150);
			}
			return listView;
		}

		static Button NewButton(string text, EventHandler click)
		{
			Button button = new Button { Text = text, Width = 90 };
			button.Click += click;
			return button;
		}

		/// <summary>
		/// Puts the list into the panel with a column of Remove, Up, Down and the buttons given.
		/// </summary>
		static void AddWithButtons(Control panel, ListView listView, params Button[] more)
		{
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 100, FlowDirection = FlowDirection.TopDown };
			buttons.Controls.Add(NewButton("Remove", (s, e) => RenamerUtilities.RemoveListViewItems(listView.SelectedItems, listView)));
			buttons.Controls.Add(NewButton("Up", (s, e) =>
			{
				if (listView.SelectedItems.Count > 0)
				{
					RenamerUtilities.MoveListViewItemUp(listView.SelectedItems[0], listView);
				}
			}));
			buttons.Controls.Add(NewButton("Down", (s, e) =>
			{
				if (listView.SelectedItems.Count > 0)
				{
					RenamerUtilities.MoveListViewItemDown(listView.SelectedItems[0], listView);
				}
			}));
			buttons.Controls.AddRange(more);
			panel.Controls.Add(listView);
			panel.Controls.Add(buttons);
		}

		/// <summary>
		/// A null rule opens the dialog as New with blank fields; any other rule opens it as Edit
		/// with that rule's values.
		/// </summary>
		static RuleForm NewRuleForm(Type type, object rule)
		{
			RenamerUtilities.DialogShowType showType = rule == null ? RenamerUtilities.DialogShowType.New : RenamerUtilities.DialogShowType.Edit;
			if (type == typeof(InsertClass))
			{
				return new InsertRuleForm(showType, rule);
			}
			if (type == typeof(ReplaceClass))
			{
				return new ReplaceRuleForm(showType, rule);
			}
			if (type == typeof(ChangeCaseClass))
			{
				return new ChangeCaseRuleForm(showType, rule);
			}
			if (type == typeof(ExtensionClass))
			{
				return new ExtensionRuleForm(showType, rule);
			}
			// Any type not matched above, IncrementalClass included, gets the incremental dialog.
			return new IncrementalRuleForm(showType, rule);
		}

		void AddRuleMenu(ToolStripMenuItem menu, string text, Type type)
		{
			menu.DropDownItems.Add(text, null, (s, e) =>
			{
				// Only OK adds a row; by then RuleForm.Accept has checked the text boxes and set
				// form.Rule.
				RuleForm form = NewRuleForm(type, null);
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					RuleListViewManager.AddRuleToListView(form.Rule, rules);
				}
			});
		}

		void EditRule()
		{
			if (rules.SelectedItems.Count == 0)
			{
				return;
			}
			// Only the first selected row is edited, even when several are selected.
			ListViewItemRule item = (ListViewItemRule)rules.SelectedItems[0];
			// The dialog is chosen by the rule's runtime type, so an edited rule keeps its kind.
			RuleForm form = NewRuleForm(item.AssociatedRule.GetType(), item.AssociatedRule);
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				// The setter rewrites the row's settings text from the new rule, and the columns
				// are then refitted to it.
				item.AssociatedRule = form.Rule;
				RenamerUtilities.ResizeColumnsListView(rules);
			}
		}

		/// <summary>
		/// Runs the action synchronously on the calling thread, between setting the status text in
		/// blue and marking the bar done.
		/// </summary>
		void Work(string text, Action action)
		{
			RenamerUtilities.SetStatusBar(text, Color.Blue, status);
			action();
			RenamerUtilities.SetStatusBarDone(status);
		}

		void Rename()
		{
			// RenameFiles returns the names that failed as one string, and an empty string means
			// there is nothing to report.
			string failed = "";
			Work("Renaming files...", () => failed = RenamerUtilities.RenameFiles(files, rules));
			RenamerUtilities.ResizeColumnsListView(files);
			if (failed != "")
			{
				RenamerUtilities.BoxError("The following file(s) could not be renamed:\n\n" + failed);
			}
		}
	}
}
