/*
 * Static helpers behind a batch renamer's Windows Forms screens: they load files into a list view,
 * keep a shared record of the loaded paths, apply rename rules and move files on disk, and expand
 * [[TAG]] placeholders in name templates from file, MP3, EXIF and SWF data. Every loader adds
 * paths to FileInList and skips paths already there, while RenameFiles and RemoveListViewItems
 * keep that record in step with the rows. Template expansion goes through ParseMetaTag, which puts
 * the text in the static filename field. Each Replace*Tag method then swaps a found tag for the
 * marker "<*>" through CheckIfTagIsPresent and replaces the marker with the value.
 * LoadForbiddenChars has to run before the illegal-character checks, since both character
 * collections start empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Reflection;
using QuaviRel.Forms;
using LevDan.Exif;
using Id3Lib;
using SwfHeaderReader;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using QuaviRel.RuleClasses;

namespace QuaviRel.SharedClasses
{
    public class RenamerUtilities
    {
        /// <summary>
        /// Status label saved by SetStatusBarDone so that the timer's Reset handler knows which
        /// label to set back to "Ready."; each later call replaces it.
        /// </summary>
        static ToolStripStatusLabel label;
        /// <summary>
        /// Working copy of the template while ParseMetaTag runs. Every Replace*Tag method reads and
        /// rewrites it, and ParseMetaTag sets it back to an empty string when it finishes.
        /// </summary>
        public static string filename;
        /// <summary>
        /// EXIF data of the file being expanded, set by ReplaceEXIFTag and read through TrimValue
        /// by tag ID.
        /// </summary>
        static ExifTagCollection exifTags;
        /// <summary>
        /// Full paths of every file in the file list, compared by exact, case-sensitive match in
        /// DoubleItem. The loaders add to it, RenameFiles swaps old paths for new ones, and
        /// RemoveListViewItems and ClearList take paths out.
        /// </summary>
        static List<string> FileInList = new List<string>();
        public enum DialogShowType
        {
            New,
            Edit
        }
        /// <summary>
        /// Goes up by one for each path a load walks through, duplicates and missing files
        /// included, and returns to zero when the load ends.
        /// </summary>
        public static int processedFiles = 0;

        /// <summary>
        /// Names of the file-info tags. In a template each one is written inside double brackets,
        /// as in [[FILE_OldName]].
        /// </summary>
        public static string[] FILEvalues = new string[]{
            "Date_Time",
            "FILE_SizeByte",
            "FILE_SizeKB", 
            "FILE_SizeMB", 
            "FILE_SizeGB", 
            "FILE_OldName", 
            "FILE_Created", 
            "FILE_LastModified", 
            "FILE_LastAccess" };
        public static string[] MP3values = new string[]{
            "MP3_Artist",
            "MP3_Year",
            "MP3_TrackNumber",
            "MP3_HasAttachedPicture",
            "MP3_Album",
            "MP3_Genre",
            "MP3_Comments",
            "MP3_Title",
            "MP3_Lyric"
        };

        /// <summary>
        /// ReplaceEXIFTag walks this list to strip every EXIF tag from the template when the file's
        /// EXIF data cannot be read.
        /// </summary>
        public static string[] EXIFvalues = new string[]{
            "EXIF_Height",
            "EXIF_Width",
            "EXIF_ImageDescription", 
            "EXIF_Brand", 
            "EXIF_Model", 
            "EXIF_XResolution", 
            "EXIF_YResolution",
            "EXIF_Software", 
            "EXIF_DateTime", 
            "EXIF_ExposureTime", 
            "EXIF_FNumber", 
            "EXIF_ExposureProgram", 
            "EXIF_ISOSpeedRatings", 
            "EXIF_ComponentsConfiguration",
            "EXIF_ExposureBiasValue", 
            "EXIF_MaxApertureValue", 
            "EXIF_MeteringMode", 
            "EXIF_Flash", 
            "EXIF_FocalLength"};

        /// <summary>
        /// ReplaceSWFTag walks this list to strip every SWF tag from the template of any file
        /// without the .swf extension.
        /// </summary>
        public static string[] SWFvalues = new string[]{
            "SWF_FrameCount",
            "SWF_FrameRate",
            "SWF_Width",
            "SWF_Height"
        };

        /// <summary>
        /// Filled by LoadForbiddenChars with what Path.GetInvalidFileNameChars returns, always
        /// including '|'. Used where text may not contain the splitter at all.
        /// </summary>
        static Collection<char> ForbiddenCharsWithSplitter = new Collection<char>();
        /// <summary>
        /// The same characters without '|', for text boxes where '|' separates several values.
        /// </summary>
        static Collection<char> ForbiddenCharsWithoutSplitter = new Collection<char>();
        /// <summary>
        /// The one balloon tip shown for a refused key. A new refusal disposes the old tip first,
        /// so at most one is on screen.
        /// </summary>
        static ToolTip tip = null;
        /// <summary>
        /// Paths gathered by LoadFolderFilesIntoListView and RecursiveFileAdd before they go into
        /// the list view; it is cleared before and after each folder load.
        /// </summary>
        static List<string> list = new List<string>();

        #region ListView functions
        /// <summary>
        /// Lets the user pick files and adds each new one as a row with its name, size text, folder
        /// and icon, then sizes the columns. Each row keeps the full path in Tag, which RenameFiles
        /// and RemoveListViewItems read back.
        /// </summary>
        public static void LoadFileIntoListView(ListView listview)
        {
            //
            //Opens a dialog filter to let the user to choose his file(s)...
            //
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Title = "Choose files...";
            openFile.Filter = "All files|*.*";
            openFile.Multiselect = true;

            //
            //Checks if the user has chosen the files correctly...
            //
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                if (openFile.FileNames.Length > 0)
                {
                    //
                    //Shows the form FillingListViewWait to let the user know that a little wait is required
                    //and creates a new thread
                    //
                    Thread waitThread = new Thread(new ParameterizedThreadStart(UpdateForm));
                    waitThread.Start(openFile.FileNames.Length);
                    // BeginUpdate stops the list view from redrawing after each added row until
                    // EndUpdate is called.
                    listview.BeginUpdate();

                    //
                    //Fills the parameters and the ImageList and then adds a new item with all the parameters's values into the listview
                    //
                    ListViewItemFile itemfile;
                    foreach (string file in openFile.FileNames)
                    {
                        // processedFiles counts the files handled, including skipped duplicates, and is
                        // reset to zero after each load.
                        processedFiles++;
                        //
                        //Skips files that are already in the list.
                        //
                        if (!DoubleItem(file))
                        {
                            FileInList.Add(file);
                            FileInfo finfo = new FileInfo(file);
                            // Icons are keyed by file name alone, so a second file with the same
                            // name in another folder reuses the first file's icon.
                            if (!listview.SmallImageList.Images.ContainsKey(Path.GetFileName(file)))
                            {
                                try
                                {
                                    // ExtractAssociatedIcon can throw for some files. The error is
                                    // swallowed, no icon is added, and IndexOfKey below then
                                    // returns -1, which leaves the row without an image.
                                    listview.SmallImageList.Images.Add(Path.GetFileName(file), Icon.ExtractAssociatedIcon(file));
                                }
                                catch
                                {
                                }
                            }
                            // The size text comes from CalculateDimensions; a 2048-byte file, for
                            // example, shows "2 KB".
                            itemfile = new ListViewItemFile(Path.GetFileName(file), CalculateDimensions(finfo.Length), Path.GetDirectoryName(file), listview.SmallImageList.Images.IndexOfKey(Path.GetFileName(file)));
                            itemfile.Tag = file;
                            listview.Items.Add(itemfile);
                        }
                    }
                    waitThread.Abort();     //Killing the thread
                    processedFiles = 0;
                    listview.EndUpdate();

                    // Runs after EndUpdate so that the widths are measured over the new rows.
                    ResizeColumnsListView(listview);
                }
            }
        }
        /// <summary>
        /// Runs on the wait thread and receives the file count boxed as an object. ShowDialog runs
        /// a message loop on this thread, so the form keeps drawing while the calling thread is
        /// busy adding rows.
        /// </summary>
        static void UpdateForm(object Max)
        {

            // Loads of 20 files or fewer show no wait form; loads of 21 or more do.
            if ((int)Max > 20)
            {
                FillingListViewWait waitForm = new FillingListViewWait();
                waitForm.FilesCount = (int)Max;
                waitForm.TopLevel = true;
                waitForm.TopMost = true;
                waitForm.Activate();
                waitForm.ShowDialog();
            }
        }

        /// <summary>
        /// Exact, case-sensitive match against FileInList, so the same file reached through a path
        /// written with different case counts as a new file.
        /// </summary>
        static bool DoubleItem(string file)
        {
            if (FileInList.Contains(file))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Loads the specified files
        /// </summary>
        /// <param name="files">Array of file paths to load</param>
        /// <param name="listview"></param>
        public static void LoadSpecifiedFilesIntoListView(object[] files, ListView listview)
        {
            // Collects the paths no longer on disk, one per line, after two leading line breaks
            // that set them apart from the first sentence of the message.
            string missingFiles = "\n\n";

            Thread waitThread = new Thread(new ParameterizedThreadStart(UpdateForm));
            // The wait form is chosen by the number of paths passed in, before missing files and
            // duplicates are left out.
            waitThread.Start(files.Length);
            listview.BeginUpdate();
            foreach (string file in files)
            {
                processedFiles++;
                // A path that exists but is already listed matches neither branch, so it is
                // skipped without a message; only missing paths are reported.
                if (File.Exists(file) && !DoubleItem(file))
                {
                    FileInList.Add(file);
                    FileInfo finfo = new FileInfo(file);
                    if (!listview.SmallImageList.Images.ContainsKey(Path.GetFileName(file)))
                    {
                        try
                        {
                            listview.SmallImageList.Images.Add(Path.GetFileName(file), Icon.ExtractAssociatedIcon(file));
                        }
                        catch
                        {
                        }
                    }
                    ListViewItemFile itemfile = new ListViewItemFile(Path.GetFileName(file), CalculateDimensions(finfo.Length), Path.GetDirectoryName(file), listview.SmallImageList.Images.IndexOfKey(Path.GetFileName(file)));
                    itemfile.Tag = file;
                    listview.Items.Add(itemfile);

                }
                else if (!File.Exists(file))
                {
                    missingFiles += file + "\n";
                }
            }
            // missingFiles starts as "\n\n", so being unchanged means every file existed.
            if (missingFiles != "\n\n")
            {
                missingFiles += "\n";
                // One dialog lists all missing paths, and it is shown only after the loop has
                // finished.
                BoxError("The following file(s) no longer exsist(s):" + missingFiles + "They can't be loaded in the list.");
            }
            listview.EndUpdate();
            processedFiles = 0;
            waitThread.Abort();

            ResizeColumnsListView(listview);

        }
        /// <summary>
        /// Applies the rules of rulelistview, in list order, to every file of filelistview and
        /// renames the files on disk; a file that cannot be moved is left as it is.
        /// </summary>
        /// <returns>The files that could not be renamed, one a line; empty when all were.</returns>
        public static string RenameFiles(ListView filelistview, ListView rulelistview)
        {
            // Collects one path and a line break for each file that could not be moved.
            string failed = "";
            for (int i = 0; i < filelistview.Items.Count; i++)
            {
                ListViewItem item = filelistview.Items[i];
                // Tag holds the full path, so the rules receive and return full paths, not bare
                // names.
                string oldFile = (string)item.Tag;
                string newFile = oldFile;
                // Each rule works on the result of the rule before it, so reordering the rule list
                // with MoveListViewItemUp or MoveListViewItemDown changes the outcome. A rule of a
                // type not named here passes the name through unchanged.
                foreach (ListViewItemRule ruleItem in rulelistview.Items)
                {
                    object rule = ruleItem.AssociatedRule;
                    if (rule is InsertClass)
                    {
                        // Insert and Replace rules also receive the path as it was before any rule
                        // ran.
                        newFile = RuleParser.ParseInsertRule((InsertClass)rule, newFile, oldFile);
                    }
                    else if (rule is ReplaceClass)
                    {
                        newFile = RuleParser.ParseReplaceRule((ReplaceClass)rule, newFile, oldFile);
                    }
                    else if (rule is ChangeCaseClass)
                    {
                        newFile = RuleParser.ParseChangeCaseRule((ChangeCaseClass)rule, newFile);
                    }
                    else if (rule is ExtensionClass)
                    {
                        newFile = RuleParser.ParseExtensionRule((ExtensionClass)rule, newFile);
                    }
                    else if (rule is IncrementalClass)
                    {
                        // i + 1 is the file's 1-based position in the list, so the first row gets
                        // 1 and the fifth row gets 5.
                        newFile = RuleParser.ParseIncrementalRule((IncrementalClass)rule, newFile, i + 1);
                    }
                }
                // A file whose name no rule changed is not moved at all.
                if (newFile != oldFile)
                {
                    try
                    {
                        // File.Move throws when the source cannot be moved, for example when the
                        // target already exists. Such a file goes into failed, and continue leaves
                        // its row and its FileInList entry as they were.
                        File.Move(oldFile, newFile);
                    }
                    catch (Exception)
                    {
                        failed += oldFile + "\n";
                        continue;
                    }
                    // The row and FileInList take the new path, so later renames start from it and
                    // the duplicate check knows the file under its new name.
                    item.Tag = newFile;
                    item.Text = Path.GetFileName(newFile);
                    FileInList.Remove(oldFile);
                    FileInList.Add(newFile);
                }
            }
            return failed;
        }
        /// <summary>
        /// Chooses the largest unit the size reaches and rounds to two decimals: 1536 bytes gives
        /// "1.5 KB", 1048576 bytes gives "1 MB", and 1023 bytes stays "1023 Byte". The thresholds
        /// equal 1024, 1024*1024 and 1024*1024*1024, the same divisors used below. The number text
        /// follows the current culture's decimal separator.
        /// </summary>
        public static string CalculateDimensions(long size)
        {
            if (size >= 1073741824)
            {
                double finalsize = Math.Round((double)size / 1024 / 1024 / 1024, 2);
                return finalsize.ToString() + " GB";
            }
            else if (size >= 1048576)
            {
                double finalsize = Math.Round((double)size / 1024 / 1024, 2);
                return finalsize.ToString() + " MB";
            }
            else if (size >= 1024)
            {
                double finalsize = Math.Round((double)size / 1024, 2);
                return finalsize.ToString() + " KB";
            }
            else
            {
                return size.ToString() + " Byte";
            }
        }
        /// <summary>
        /// Makes each column at least as wide as its header, and wider when its content needs more
        /// room.
        /// </summary>
        public static void ResizeColumnsListView(ListView listView)
        {
            int i;
            if (listView.Items.Count == 0)
            {
                // With no rows, the columns share the view's width evenly, minus 2 pixels each: a
                // 400-pixel view with 4 columns gives 98 pixels per column. With no columns the
                // loop does not run.
                for (i = 0; i < listView.Columns.Count; i++)
                {
                    listView.Columns[i].Width = listView.Width / listView.Columns.Count - 2;
                }
                return;
            }
            //This method fixes the listview column widths nicely. The initial step is to set them to a width
            //equal to or longer than the header text length. Then it looks if the data in each column is longer than that.
            //If it is longer, it sets the column to the width of the longest element.
            listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            // MinWidths holds each column's width from the header pass, index for index.
            int[] MinWidths = new int[listView.Columns.Count];
            for (int ListCounter = 0; ListCounter < listView.Columns.Count; ListCounter++)
            {


                MinWidths[ListCounter] = listView.Columns[ListCounter].Width;
            }
            // After this pass the widths fit the longest cell, which can be narrower than the
            // header; the loop below puts back the header width in that case.
            listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            for (int ListCounter = 0; ListCounter < listView.Columns.Count; ListCounter++)
            {
                if (listView.Columns[ListCounter].Width < MinWidths[ListCounter])
                {
                    listView.Columns[ListCounter].Width = MinWidths[ListCounter];
                }
            }
        }
        #endregion

        #region General controls
        /// <summary>
        /// Appends '|' at the end of the text, not at the caret, and gives the box focus again so
        /// that typing can continue.
        /// </summary>
        public static void AddSplitChar(TextBox textBox)
        {
            textBox.AppendText("|");
            textBox.Focus();
        }
        /// <summary>
        /// Enables or disables the controls
        /// </summary>
        /// <param name="control">Array of control to disable or enable</param>
        /// <param name="enable">Enable(true) or disable(false) it</param>
        public static void EnableOrDisableControls(Control[] control, bool enable)
        {
            // Sets each control's Enabled to the value of enable.
            foreach (Control c in control)
            {
                if (enable)
                {
                    c.Enabled = true;
                }
                else
                {
                    c.Enabled = false;
                }
            }
        }
        public static void BoxInfo(string message)
        {
            MessageBox.Show(message, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        public static void BoxError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        public static DialogResult BoxYesNo(string message)
        {
            return MessageBox.Show(message, "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
        #endregion

        #region ListView movements
        /// <summary>
        /// Removes the item and inserts it one place higher; the first item stays where it is.
        /// BeginUpdate and EndUpdate keep the removal and the insertion from being drawn
        /// separately.
        /// </summary>
        public static void MoveListViewItemUp(ListViewItem Item, ListView listView)
        {
            int index = listView.Items.IndexOf(Item);
            if (index != 0)
            {
                listView.BeginUpdate();
                listView.Items.Remove(Item);
                listView.Items.Insert(index - 1, Item);
                listView.EndUpdate();
            }
        }
        public static void MoveListViewItemDown(ListViewItem Item, ListView listView)
        {
            // Inserting at index + 1 after the removal puts the item one place lower; the last
            // item stays where it is.
            int index = listView.Items.IndexOf(Item);
            if (index != listView.Items.Count - 1)
            {
                listView.BeginUpdate();
                listView.Items.Remove(Item);
                listView.Items.Insert(index + 1, Item);
                listView.EndUpdate();
            }
        }
        /// <summary>
        /// Removes the selected rows and also their paths from FileInList, so that those files can
        /// be loaded again later.
        /// </summary>
        public static void RemoveListViewItems(ListView.SelectedListViewItemCollection Items, ListView listView)
        {
            listView.BeginUpdate();
            foreach (ListViewItem Item in Items)
            {
                listView.Items.Remove(Item);
                FileInList.Remove(Item.Tag as string);
            }
            listView.EndUpdate();
        }
        #endregion

        public static void SetStatusBar(string Text, Color Color, ToolStripStatusLabel Status)
        {
            Status.Text = Text;
            Status.ForeColor = Color;
        }
        /// <summary>
        /// True when the text holds any character of ForbiddenCharsWithoutSplitter, so '|' passes.
        /// Nothing is found until LoadForbiddenChars has run.
        /// </summary>
        public static bool HasIllegalChars(string Text)
        {
            foreach(char c in ForbiddenCharsWithoutSplitter)
            {
                if (Text.Contains(c.ToString()))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The same check as HasIllegalChars, except that '|' also counts as illegal.
        /// </summary>
        public static bool HasIllegalCharsIncludingSplitter(string Text)
        {
            foreach (char c in ForbiddenCharsWithSplitter)
            {
                if (Text.Contains(c.ToString()))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// For KeyPress handlers: a forbidden key is dropped by setting Handled to true, and a
        /// balloon tip tells the user why. '|' is let through, because in these boxes it separates
        /// values.
        /// </summary>
        public static void CheckIllegalCharOnTheFly(KeyPressEventArgs e, TextBox textBox)
        {
            if (ForbiddenCharsWithoutSplitter.Contains(e.KeyChar))
            {
                e.Handled = true;
                if (tip != null) //if there is an other tooltip still on the screen
                {
                    tip.UseFading = false;
                    tip.Active = false;
                    tip.UseFading = true;//this three lines is needed to fade out the other tooltip in 0 miliseconds
                    tip.Dispose();
                }
                tip = new ToolTip();
                tip.IsBalloon = true;
                tip.ToolTipTitle = "Information";
                tip.ToolTipIcon = ToolTipIcon.Info;
                // The tip appears near the box's right edge, 90 pixels above its top, and stays
                // for 10000 ms.
                tip.Show("The char you just typed '"+e.KeyChar+"' cannot be used in filenames.\n\nNote: a '|' char will be used as a separator. ", textBox, new Point(textBox.Width - 20, -90), 10000);
            }
        }
        /// <summary>
        /// Variant for boxes where '|' is refused too. Its shorter tip sits 60 pixels above the box
        /// instead of 90.
        /// </summary>
        public static void CheckIllegalCharOnTheFlyIncludingSplitter(KeyPressEventArgs e, TextBox textBox)
        {
            if (ForbiddenCharsWithSplitter.Contains(e.KeyChar))
            {
                e.Handled = true;
                if (tip != null) //if there is an other tooltip still on the screen
                {
                    tip.UseFading = false;
                    tip.Active = false;
                    tip.UseFading = true;//this three lines is needed to fade out the other tooltip in 0 miliseconds
                    tip.Dispose();
                }
                tip = new ToolTip();
                tip.IsBalloon = true;
                tip.ToolTipTitle = "Information";
                tip.ToolTipIcon = ToolTipIcon.Info;
                tip.Show("The char you just typed '"+e.KeyChar+ "' cannot be used in filenames.", textBox, new Point(textBox.Width - 20, -60), 10000);
            }
        }

        /// <summary>
        /// Appends " Done." to the label, and after 3000 ms a timer sets it back to "Ready." in
        /// black. Each call makes a new timer, but Reset always uses the label stored by the latest
        /// call.
        /// </summary>
        public static void SetStatusBarDone(ToolStripStatusLabel Status)
        {
            label = Status;
            Status.Text += " Done.";
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 3000;
            timer.Enabled = true;
            timer.Tick += new EventHandler(Reset);
        }
        /// <summary>
        /// Disabling the timer on its first tick makes the reset happen only once for each call to
        /// SetStatusBarDone.
        /// </summary>
        private static void Reset(object sender, EventArgs e)
        {
            ((System.Windows.Forms.Timer)sender).Enabled = false;
            RenamerUtilities.SetStatusBar("Ready.", Color.Black, label);
        }

        /// <summary>
        /// Splits the text on '|' and drops empty parts and repeats, keeping the order in which
        /// parts first appear. Example: "A|b||a" with casesensitive false becomes "a|b||a" and
        /// gives ["a","b"]; with casesensitive true it gives ["A","b","a"].
        /// </summary>
        public static string[] ParameterFilter(string text, bool casesensitive)
        {
            // Lowercasing makes parts that differ only in case equal, and the returned parts are
            // lowercase as well.
            if (!casesensitive) //remove doubles
            {
                text = text.ToLower();
            }
            string textEmbedded = "";
            foreach (string s in text.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Whole parts are compared, so "ab" after "abc" is kept.
                if (!("|" + textEmbedded).Contains("|" + s + "|"))
                {
                    // Each kept part is followed by '|', so textEmbedded always ends with '|' and
                    // the whole-part check above also matches the last part kept.
                    textEmbedded += s + "|";
                }
            }
            // Dropping the final '|' and splitting again turns the collected text back into an
            // array.
            return textEmbedded.TrimEnd('|').Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
        }

        #region RenameParameter
        /// <summary>
        /// Prepares a filename for renaming, taking the metatag format from the format of the tags.
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="FilePath"></param>
        public static string ParseMetaTag(string Text, string FilePath)
        {
            //
            //Pre-formats the text into a filename
            //
            filename = Text;

            // Expands every known [[TAG]] in Text for the file at FilePath, in the order file,
            // MP3, EXIF, SWF; bracketed text that matches no tag stays as it is. Example:
            // "[[FILE_OldName]]_[[FILE_SizeKB]]" for a 1536-byte "a.txt" gives "a.txt_1.5".
            ReplaceFileTag(FilePath);
            ReplaceMp3Tag(FilePath);
            ReplaceEXIFTag(FilePath);
            ReplaceSWFTag(FilePath);

            // The result is taken out of the shared field before the field is emptied, so the next
            // call starts from a clean value.
            Text = filename;
            filename = "";
            return Text;
        }
        /// <summary>
        /// Replace SWF Tag
        /// </summary>
        /// <param name="FilePath"></param>
        static void ReplaceSWFTag(string FilePath)
        {
            // For .swf files the header is read once, and each SWF tag found gets its value, or an
            // empty string when the header reader reports an error. For any other extension every
            // SWF tag is stripped. The extension test ignores case.
            if (Path.GetExtension(FilePath).ToLower() == ".swf")
            {
                //
                //Gets the file header informations
                //
                FlashHeaderReader header = new FlashHeaderReader(FilePath);
                //
                //Changes the filename
                //
                if (CheckIfTagIsPresent("[[SWF_FrameCount]]"))
                {
                    // On a header error the marker is replaced with an empty string so that it
                    // cannot stay in the text and be filled by the next tag's value.
                    if (!header.Error)
                    {
                        filename = filename.Replace("<*>", header.FrameCount.ToString());
                    }
                    else
                    {
                        filename = filename.Replace("<*>", "");
                    }
                }
                if (CheckIfTagIsPresent("[[SWF_FrameRate]]"))
                {
                    if (!header.Error)
                    {
                        filename = filename.Replace("<*>", header.FrameRate.ToString());
                    }
                    else
                    {
                        filename = filename.Replace("<*>", "");
                    }
                }
                if (CheckIfTagIsPresent("[[SWF_Width]]"))
                {
                    if (!header.Error)
                    {
                        filename = filename.Replace("<*>", header.Width.ToString());
                    }
                    else
                    {
                        filename = filename.Replace("<*>", "");
                    }
                }
                if (CheckIfTagIsPresent("[[SWF_Height]]"))
                {
                    if (!header.Error)
                    {
                        filename = filename.Replace("<*>", header.Height.ToString());
                    }
                    else
                    {
                        filename = filename.Replace("<*>", "");
                    }
                }
            }
            else
            {
                // The tags are removed directly, with no marker, because there is no value to put
                // in their place.
                foreach (string value in SWFvalues)
                {
                    filename = filename.Replace("[[" + value + "]]", "");
                }
            }
        }
        /// <summary>
        /// Replace EXIF Tag
        /// </summary>
        /// <param name="FilePath"></param>
        static void ReplaceEXIFTag(string FilePath)
        {
            // ExifTagCollection is built for every file, whatever its extension. If building it
            // throws, all EXIF tags are removed and no EXIF value is read.
            try
            {
                exifTags = new ExifTagCollection(FilePath);
            }
            catch
            {
                foreach (string value in EXIFvalues)
                {
                    filename = filename.Replace("[[" + value + "]]", "");
                }
                return;
            }
            if (CheckIfTagIsPresent("[[EXIF_Height]]"))
            {
                // Height and width come from decoding the image, not from EXIF fields. Dispose
                // releases the file, which Image.FromFile keeps open until then, so a later
                // File.Move on it is not blocked.
                Image img = Image.FromFile(FilePath);
                filename = filename.Replace("<*>", img.Height.ToString());
                img.Dispose();
            }
            if (CheckIfTagIsPresent("[[EXIF_Width]]"))
            {
                Image img = Image.FromFile(FilePath);
                filename = filename.Replace("<*>", img.Width.ToString());
                img.Dispose();
            }
            if (CheckIfTagIsPresent("[[EXIF_ImageDescription]]"))
            {
                // TrimValue reads the tag with the given ID from exifTags and drops any trailing
                // spaces.
                filename = filename.Replace("<*>", TrimValue(270));
            }
            if (CheckIfTagIsPresent("[[EXIF_Brand]]"))
            {
                filename = filename.Replace("<*>", TrimValue(271));
            }
            if (CheckIfTagIsPresent("[[EXIF_Model]]"))
            {
                filename = filename.Replace("<*>", TrimValue(272));
            }
            if (CheckIfTagIsPresent("[[EXIF_XResolution]]"))
            {
                filename = filename.Replace("<*>", TrimValue(282));
            }
            if (CheckIfTagIsPresent("[[EXIF_YResolution]]"))
            {
                filename = filename.Replace("<*>", TrimValue(283));
            }
            if (CheckIfTagIsPresent("[[EXIF_Software]]"))
            {
                filename = filename.Replace("<*>", TrimValue(305));
            }
            if (CheckIfTagIsPresent("[[EXIF_DateTime]]")) //fix filename date
            {
                // The date goes through FixDate so that characters such as ':' become '_'.
                filename = filename.Replace("<*>", FixDate(TrimValue(306)));
            }
            if (CheckIfTagIsPresent("[[EXIF_ExposureTime]]")) //fix fraction
            {
                // A '/' would split the name into folders, so the fraction's slash becomes '_': a
                // value written 1/60 gives 1_60.
                filename = filename.Replace("<*>", TrimValue(33434).Replace("/", "_"));
            }
            if (CheckIfTagIsPresent("[[EXIF_ExposureProgram]]"))
            {
                filename = filename.Replace("<*>", TrimValue(34850));
            }
            if (CheckIfTagIsPresent("[[EXIF_ISOSpeedRatings]]"))
            {
                filename = filename.Replace("<*>", TrimValue(34855));
            }
            if (CheckIfTagIsPresent("[[EXIF_ComponentsConfiguration]]"))
            {
                filename = filename.Replace("<*>", TrimValue(37121));
            }
            if (CheckIfTagIsPresent("[[EXIF_ExposureBiasValue]]"))
            {
                filename = filename.Replace("<*>", TrimValue(37380));
            }
            if (CheckIfTagIsPresent("[[EXIF_MaxApertureValue]]"))
            {
                filename = filename.Replace("<*>", TrimValue(37381).Replace("/", "_")); //fix fraction
            }
            if (CheckIfTagIsPresent("[[EXIF_MeteringMode]]"))
            {
                filename = filename.Replace("<*>", TrimValue(37383));
            }
            if (CheckIfTagIsPresent("[[EXIF_Flash]]"))
            {
                filename = filename.Replace("<*>", TrimValue(37385));
            }
            if (CheckIfTagIsPresent("[[EXIF_FocalLength]]"))
            {
                filename = filename.Replace("<*>", TrimValue(37386));
            }
            if (CheckIfTagIsPresent("[[EXIF_FNumber]]"))
            {
                filename = filename.Replace("<*>", TrimValue(33437).Replace("/", "_"));//fix fraction
            }
        }
        static string TrimValue(int ID)
        {
            // Reads the value for the given ID from the collection that ReplaceEXIFTag built for
            // the current file. Trailing spaces are cut so that they do not end up in the name.
            return exifTags[ID].Value.TrimEnd(' ');
        }
        /// <summary>
        /// Replace MP3 Tag
        /// </summary>
        /// <param name="FilePath"></param>
        static void ReplaceMp3Tag(string FilePath)
        {
            // Each MP3 tag found is looked up by its frame identifier. The helpers read the file
            // again for every tag, and they fill the marker with an empty string for files without
            // the .mp3 extension or when reading fails.
            if (CheckIfTagIsPresent("[[MP3_Artist]]"))
            {
                WriteMP3Value("TPE1", FilePath);
            }
            if (CheckIfTagIsPresent("[[MP3_Year]]"))
            {
                WriteMP3Value("TYER", FilePath);
            }
            if (CheckIfTagIsPresent("[[MP3_TrackNumber]]"))
            {
                WriteMP3Value("TRCK", FilePath);
            }
            if (CheckIfTagIsPresent("[[MP3_HasAttachedPicture]]"))
            {
                // The picture tag becomes "Yes" or "No" instead of the frame's text.
                SpecialWriteMP3Value("APIC", FilePath);
            }
            if (CheckIfTagIsPresent("[[MP3_Album]]"))
            {
                WriteMP3Value("TALB", FilePath);
            }
            if (CheckIfTagIsPresent("[[MP3_Genre]]"))
            {
                WriteMP3Value("TCON", FilePath);
            }
            if (CheckIfTagIsPresent("[[MP3_Comments]]"))
            {
                WriteMP3Value("COMM", FilePath);
            }
            if (CheckIfTagIsPresent("[[MP3_Title]]"))
            {
                WriteMP3Value("TIT2", FilePath);
            }
            if (CheckIfTagIsPresent("[[MP3_Lyric]]"))
            {
                WriteMP3Value("USLT", FilePath);
            }
        }
        /// <summary>
        /// Replace File info Tag
        /// </summary>
        /// <param name="FilePath"></param>
        static void ReplaceFileTag(string FilePath)
        {
            /***

            Name: Date_Time
            Description: Gets the current date and time.
            [[Date_Time]]
            
            ***/
            if (CheckIfTagIsPresent("[[Date_Time]]"))
            {
                // File-info tags work for any file type, and each one found is filled from the
                // file system or the clock. Date_Time takes the time of this call, so files in one
                // batch can get different values.
                filename = filename.Replace("<*>", FixDate(System.DateTime.Now.ToString()));
            }
            /***

            Name: FILE_SizeByte
            Description: Gets the file size in Byte.
            [[FILE_SizeByte]]
            
            ***/
            if (CheckIfTagIsPresent("[[FILE_SizeByte]]"))
            {
                FileInfo n = new FileInfo(FilePath);
                // The raw byte count, with no unit and no rounding.
                filename = filename.Replace("<*>", n.Length.ToString());
            }
            /***

            Name: FILE_SizeKB
            Description: Gets the file size in KB.
            [[FILE_SizeKB]]
            
            ***/
            if (CheckIfTagIsPresent("[[FILE_SizeKB]]"))
            {
                FileInfo n = new FileInfo(FilePath);
                // Rounded to two decimals: 1536 bytes gives 1.5, and 1000 bytes gives 0.98.
                double finalsize = System.Math.Round((double)n.Length / 1024, 2);
                filename = filename.Replace("<*>", finalsize.ToString());
            }
            /***

            Name: FILE_SizeMB
            Description: Gets the file size in MB.
            [[FILE_SizeMB]]
            
            ***/
            if (CheckIfTagIsPresent("[[FILE_SizeMB]]"))
            {
                FileInfo n = new FileInfo(FilePath);
                double finalsize = System.Math.Round((double)n.Length / 1024 / 1024, 2);
                filename = filename.Replace("<*>", finalsize.ToString());
            }
            /***

            Name: FILE_SizeGB
            Description: Gets the file size in GB.            
            [[FILE_SizeGB]]
            
            ***/
            if (CheckIfTagIsPresent("[[FILE_SizeGB]]"))
            {
                FileInfo n = new FileInfo(FilePath);
                double finalsize = System.Math.Round((double)n.Length / 1024 / 1024 / 1024, 2);
                filename = filename.Replace("<*>", finalsize.ToString());
            }
            /***

            Name: FILE_OldName
            Description: Gets the old file name.            
            [[FILE_OldName]]
            
            ***/
            if (CheckIfTagIsPresent("[[FILE_OldName]]"))
            {
                // The old name keeps its extension, so "a.txt" appears as "a.txt" inside the new
                // name.
                filename = filename.Replace("<*>", Path.GetFileName(FilePath));
            }
            /***

            Name: FILE_Created
            Description: Gets the file creation date
            [[FILE_Created]]
            
            ***/
            if (CheckIfTagIsPresent("[[FILE_Created]]"))
            {
                FileInfo n = new FileInfo(FilePath);
                // DateTime.ToString follows the current culture and can contain '/' and ':', which
                // FixDate turns into '_'.
                filename = filename.Replace("<*>", FixDate(n.CreationTime.ToString()));
            }
            /***

            Name: FILE_LastModified
            Description: Gets the file last modified date
            [[FILE_LastModified]]
            
            ***/
            if (CheckIfTagIsPresent("[[FILE_LastModified]]"))
            {
                FileInfo n = new FileInfo(FilePath);
                filename = filename.Replace("<*>", FixDate(n.LastWriteTime.ToString()));
            }
            /***

            Name: FILE_LastAccess
            Description: Gets the file last access date
            [[FILE_LastAccess]]
            
            ***/
            if (CheckIfTagIsPresent("[[FILE_LastAccess]]"))
            {
                FileInfo n = new FileInfo(FilePath);
                filename = filename.Replace("<*>", FixDate(n.LastAccessTime.ToString()));
            }
        }
        /// <summary>
        /// Fills the marker with the text of the first frame whose tag matches. The marker becomes
        /// empty when no frame matches, when the file lacks the .mp3 extension, or when reading
        /// throws.
        /// </summary>
        static void WriteMP3Value(string tag, string FilePath)
        {
            try
            {
                if (Path.GetExtension(FilePath).ToLower() == ".mp3")
                {
                    MP3File f = new MP3File();
                    // f.Read parses the file's tag into a FrameModel, whose Frames are searched in
                    // order.
                    FrameModel frame = f.Read(FilePath);
                    foreach (FrameBase fb in frame.Frames)
                    {
                        if (fb.Tag == tag)
                        {
                            // fb.ToString() supplies the frame's text, and break stops a later
                            // frame with the same tag from being used.
                            filename = filename.Replace("<*>", fb.ToString());
                            break;
                        }
                    }
                    // After a match this finds no marker left. Without a match it removes the
                    // marker, so that the next tag's value cannot fill it.
                    filename = filename.Replace("<*>", "");
                }
                else
                {
                    filename = filename.Replace("<*>", "");
                }
            }
            catch
            {
                filename = filename.Replace("<*>", "");
            }
        }
        /// <summary>
        /// Works like WriteMP3Value, but writes "Yes" when a frame with the tag exists and "No"
        /// when the .mp3 file has none.
        /// </summary>
        static void SpecialWriteMP3Value(string tag, string FilePath)
        {
            try
            {
                if (Path.GetExtension(FilePath).ToLower() == ".mp3")
                {
                    MP3File f = new MP3File();
                    FrameModel frame = f.Read(FilePath);
                    foreach (FrameBase fb in frame.Frames)
                    {
                        if (fb.Tag == tag)
                        {
                            filename = filename.Replace("<*>", "Yes");
                            break;
                        }
                    }
                    filename = filename.Replace("<*>", "No");
                }
                else
                {
                    filename = filename.Replace("<*>", "");
                }
            }
            catch
            {
                filename = filename.Replace("<*>", "");
            }
        }
        /// <summary>
        /// Swaps every occurrence of the tag in filename for the marker "&lt;*&gt;" and reports
        /// whether any was found. The caller must replace the marker before the next check, because
        /// a leftover marker would be filled by the next tag's value. A tag written twice in the
        /// template gets the same value in both places.
        /// </summary>
        static bool CheckIfTagIsPresent(string Text)
        {
            if (filename.Contains(Text))
            {
                filename = filename.Replace(Text, "<*>");
                return true;
            }
            return false;
        }
        internal static string GetDirectoryName(string FilePath)
        {
            // Example with '/' as separator: "/home/u/a.mp3" splits into home, u and a.mp3. The
            // leading "/" is kept, "home/" and "u/" are added, and the final separator is trimmed,
            // which gives "/home/u". A bare file name gives an empty string.
            string[] folders = FilePath.Split(new string[] { Path.DirectorySeparatorChar.ToString() }, StringSplitOptions.RemoveEmptyEntries);
            // Leading separators (the root "/" or a UNC "\\") are kept.
            string directory = FilePath.Substring(0, FilePath.Length - FilePath.TrimStart(Path.DirectorySeparatorChar).Length);
            // The last part is the file name and is excluded; empty parts are removed, so a
            // doubled separator inside the path is lost.
            for (int i = 0; i < folders.Length - 1; i++)
            {
                directory += folders[i] + Path.DirectorySeparatorChar;
            }
            return directory.TrimEnd(Path.DirectorySeparatorChar);
        }
        internal static string GetFileName(string FilePath)
        {
            // Takes the last non-empty part, so a trailing separator is ignored: "dir/sub/" gives
            // "sub". A path that is empty or made only of separators leaves no parts, and the
            // index then throws IndexOutOfRangeException.
            string[] filename = FilePath.Split(new string[] { Path.DirectorySeparatorChar.ToString() }, StringSplitOptions.RemoveEmptyEntries);
            return filename[filename.Length - 1];
        }
        internal static string GetExtension(string name)
        {
            // Only the text after the last dot counts: "a.tar.gz" gives ".gz", and a name that
            // starts with a dot, such as ".profile", gives ".profile".
            if (!name.Contains("."))
            {
                return "";
            }
            string[] Split = name.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            // Example: "song.mp3" gives ".mp3"; a name with no dot has no extension.
            return "." + Split[Split.Length - 1];
        }
        #endregion

        #region File System
        /// <summary>
        /// Loads all files inside a folder selected by the user with a FolderBrowserDialog.
        /// </summary>
        /// <param name="listView">ListView in use.</param>
        public static void LoadFolderFilesIntoListView(ListView listView)
        {
            // Asks PreAddFolder for a folder and for whether to include subfolders, gathers the
            // paths into list, then adds them to the view with the same steps as
            // LoadFileIntoListView.
            PreAddFolder preadd = new QuaviRel.Forms.PreAddFolder();
            if (preadd.ShowDialog() == DialogResult.OK)
            {
                // Cleared first so that list holds only the paths this load gathers.
                list.Clear();
                if (!preadd.ValidPath)
                {
                    BoxError("The path you've provided is not valid.");
                    return;
                }
                if (preadd.IncludeSubfolder)
                {
                    // Walks the folders one by one, so a subfolder that cannot be read is skipped
                    // and the rest still load.
                    RecursiveFileAdd(preadd.FolderPath);
                }
                else
                {
                    // Only the folder's own files, not the files of its subfolders.
                    foreach (string file in Directory.GetFiles(preadd.FolderPath))
                    {
                        list.Add(file);
                    }
                }
                // The wait form is chosen by the number of gathered paths, before duplicates are
                // skipped.
                Thread waitThread = new Thread(new ParameterizedThreadStart(UpdateForm));
                waitThread.Start(list.Count);
                listView.BeginUpdate();
                foreach (string file in list)
                {
                    processedFiles++;
                    //
                    //Skips files that are already in the list.
                    //
                    if (!DoubleItem(file))
                    {
                        FileInList.Add(file);
                        FileInfo finfo = new FileInfo(file);
                        if (!listView.SmallImageList.Images.ContainsKey(Path.GetFileName(file)))
                        {
                            try
                            {
                                listView.SmallImageList.Images.Add(Path.GetFileName(file), Icon.ExtractAssociatedIcon(file));
                            }
                            catch
                            {
                            }
                        }
                        ListViewItemFile itemfile = new ListViewItemFile(Path.GetFileName(file), CalculateDimensions(finfo.Length), Path.GetDirectoryName(file), listView.SmallImageList.Images.IndexOfKey(Path.GetFileName(file)));
                        itemfile.Tag = file;
                        listView.Items.Add(itemfile);
                    }

                }
                waitThread.Abort();     //Killing the thread
                processedFiles = 0;
                listView.EndUpdate();
                // Emptied after the load so that paths are not kept between loads.
                list.Clear();


                ResizeColumnsListView(listView);

            }
        }
        /// <summary>
        /// Adds dir's files to list, then goes down into each subfolder depth-first, so a folder's
        /// files come before its subfolders' files. Only UnauthorizedAccessException is caught
        /// here.
        /// </summary>
        static void RecursiveFileAdd(string dir)
        {
            try
            {
                // Both listings are read before any file is added, so a folder whose listing is
                // refused adds nothing at all.
                files = Directory.GetFiles(dir);
                directories = Directory.GetDirectories(dir);
            }
            catch (UnauthorizedAccessException)
            {
                return;
            }
            foreach (string file in files)
            {
                list.Add(file);
            }
            // The recursive calls overwrite the static files and directories fields. The file loop
            // above has already ended by then, and this foreach took the directories array when it
            // began, so reassigning the field does not change the running loop.
            foreach (string folder in directories)
            {
                RecursiveFileAdd(folder);
            }
        }
        /// <summary>
        /// Shared by every level of RecursiveFileAdd; they hold only the most recently read
        /// folder's listing.
        /// </summary>
        static string[] files;
        static string[] directories;
        #endregion

        /// <summary>
        /// Replaces path separators and characters not allowed in filenames with underscores.
        /// </summary>
        /// <param name="dateTime">The text to fix.</param>
        /// <returns></returns>
        internal static string FixDate(string dateTime)
        {
            // Example: a time shown as 10:05:30 becomes 10_05_30. Path.DirectorySeparatorChar is
            // '\' on Windows and '/' elsewhere, so on Windows both kinds of slash become '_'.
            return dateTime.Replace(Path.DirectorySeparatorChar.ToString(), "_").Replace("/", "_").Replace(":", "_").Replace("*", "_").Replace("?", "_").Replace("\"", "_").Replace("<", "_").Replace(">", "_").Replace("|", "_");
        }

        static int global_revision = -1;
        internal static void SetRevision()
        {
        }
        /// <summary>
        /// Reads the revision
        /// </summary>
        /// <returns>A value containg the revison.</returns>
        internal static int ReadRevision()
        {
            return global_revision;
        }

        internal static string GetAssemblyVersion()
        {
            // Loads QuaviRel.exe from the start-up folder and strips trailing ".0" groups from its
            // version number, so an x.y.0.0 version reads x.y, while a zero in the middle, as in
            // x.0.z, stays.
            return System.Text.RegularExpressions.Regex.Replace(Assembly.LoadFile(Application.StartupPath+ Path.DirectorySeparatorChar + "QuaviRel.exe").GetName().Version.ToString(), @"(\.0)+$", "");
        }

        /// <summary>
        /// Must run before any illegal-character check, which otherwise sees empty collections. A
        /// second call adds every character again, and the Contains checks give the same answers
        /// with repeats present.
        /// </summary>
        internal static void LoadForbiddenChars()
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                ForbiddenCharsWithSplitter.Add(c);
                if (c != '|') //added to avoid checking of splitter
                {
                    ForbiddenCharsWithoutSplitter.Add(c);
                }
            }
            // Path.GetInvalidFileNameChars has no '|' on Linux; the splitter is refused all the same.
            if (!ForbiddenCharsWithSplitter.Contains('|'))
            {
                ForbiddenCharsWithSplitter.Add('|');
            }
        }

        /// <summary>
        /// Empties only the path record. Rows in the list view stay, and their files can then be
        /// loaded again as new rows.
        /// </summary>
        internal static void ClearList()
        {
            FileInList.Clear();
        }
    }
}
