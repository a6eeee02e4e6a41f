/*
 * Runs a find-in-files search in a window: OnFind checks the inputs, lists the files that match
 * the filter under the chosen folder, and adds the find text and folder to their recent-items
 * dropdowns. It then starts a BackgroundWorker. The worker reads each file, counts matches with
 * Count, and posts each hit as a ResultFile to the shared resultFiles collection through the
 * Dispatcher. The list view shows whatever collection BindListView last placed in the
 * colViewSourceKey view source, so keyword filtering and header sorting both act on that view. The
 * Find button doubles as a Stop button through the forceStop flag, which the worker checks between
 * files. At startup the window may replace its own executable from an update share, and it loads
 * and saves its dropdown history and check boxes in an XML file in the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.IO;
using System.Diagnostics;
using System.Xml;

namespace FindInFiles
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //Application version
        public static string Version = "1.0";
        /// <summary>
        /// Folder that CheckForUpdates reads update.txt from and joins the new executable's file
        /// name onto; if the folder can't be read, no update happens and no message is shown.
        /// </summary>
        public static string updateLocation = @"\\updates.example\Public\FindInFiles";

        /// <summary>
        /// Holds the matches of the current search. OnFind replaces it with a new instance for each
        /// search, the worker fills it through the Dispatcher, and keyword filtering narrows it
        /// into a separate collection without changing it.
        /// </summary>
        private ObservableCollection<ResultFile> resultFiles = new ObservableCollection<ResultFile>();
        /// <summary>
        /// Set by the Stop button and checked by worker_DoWork before each file; the worker clears
        /// it when it stops, and OnFind clears it again before starting a new worker.
        /// </summary>
        private bool forceStop = false;

        /// <summary>
        /// Bundles the search inputs so they reach the worker as a single DoWorkEventArgs.Argument;
        /// when caseSensitive is false, textToFind has already been lower-cased.
        /// </summary>
        private class Argument
        {
            public string[] files;
            public string textToFind;
            public bool caseSensitive;
            public bool matchWholeWord;

            public Argument(string[] files, string textToFind, bool caseSensitive, bool matchWholeWord)
            {
                this.files = files;
                this.textToFind=textToFind;
                this.caseSensitive=caseSensitive;
                this.matchWholeWord=matchWholeWord;
            }
        }

        /// <summary>
        /// Assigned from BindListView in OnFind; OnSort looks the resource up again into a local
        /// variable instead of using this field.
        /// </summary>
        CollectionViewSource cvs;

        /// <summary>
        /// The executable's name decides whether an update check runs: a copy that CheckForUpdates
        /// renamed with the old_ prefix never checks. If reading the path throws, exeName stays
        /// empty and the check runs.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            string exeName = String.Empty;
            try
            {
                exeName = System.IO.Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath);
            }
            catch { }

            //no software update searched for "old_" version
            if (!exeName.StartsWith("old_"))
            {
                CheckForUpdates();
            }
            
        }

        /// <summary>
        /// Direction of the last header sort; OnFind resets it to Descending, so the first header
        /// click after a search sorts ascending.
        /// </summary>
        ListSortDirection direction = ListSortDirection.Descending;

        /// <summary>
        /// The first line of update.txt holds the available version and the new executable's file
        /// name, separated by a tab, and the remaining lines are release notes. The outer catch
        /// swallows every exception, including an unreachable share, so startup continues with no
        /// message.
        /// </summary>
        private void CheckForUpdates()
        {
            //read update.txt file
            // the first line is the current available version and the path to the new executable
            // newline = release notes
            //no software update if the network share is currently down

            string updateFile = updateLocation + @"\update.txt";

            try
            {
                string[] updateFileLines = File.ReadAllLines(updateFile);
                if (updateFileLines.Length > 0)
                {
                    string firstLine = updateFileLines[0];
                    string[] tokens = firstLine.Split('\t');
                    // A first line with fewer than two tab-separated tokens is ignored, and no
                    // update happens.
                    if (tokens.Length >= 2)
                    {
                        string newVersion = tokens[0];
                        string newExecutable = tokens[1];

                        // Plain string inequality, so any version string that differs from Version
                        // counts as new.
                        if (newVersion != MainWindow.Version)
                        {
                            //parse release notes
                            string appDirectory = System.Windows.Forms.Application.StartupPath;

                            string newExecutablePath = updateLocation + @"\" + newExecutable;
                            string appPath = System.Windows.Forms.Application.ExecutablePath;

                            string notes = string.Empty;
                            // Joins every line after the first with newlines; the empty check
                            // keeps a newline from being added before the first note line.
                            for (int i = 1; i < updateFileLines.Length; i++)
                            {
                                string line = updateFileLines[i];
                                if (notes != string.Empty)
                                    notes += System.Environment.NewLine;

                                notes += line;
                            }

                            MessageBox.Show("A new version is available. The new executable will replace the existing one." + System.Environment.NewLine + System.Environment.NewLine + notes, "Find In Files update");

                            //create old executable name
                            string oldName = "old_" + Path.GetFileNameWithoutExtension(appPath) + "_v" + MainWindow.Version + ".exe";
                            // The running executable is renamed in its own folder; for example,
                            // with Version 1.0 and FindInFiles.exe the name is
                            // old_FindInFiles_v1.0.exe, and while that name exists further old_
                            // prefixes are added, giving old_old_FindInFiles_v1.0.exe and so on.
                            // The old_ prefix is what stops the constructor from checking for
                            // updates in that copy.
                            string oldPath = appDirectory + "\\" + oldName;
                            while (System.IO.File.Exists(oldPath))
                            {
                                oldName = "old_" + oldName;
                                oldPath = appDirectory + "\\" + oldName;
                            }
                           
                            bool updateFailed = false;
                            try
                            {
                                // Moving the running file aside first frees its path, so the new
                                // executable can be copied under the original name.
                                File.Move(appPath, oldPath);
                                File.Copy(newExecutablePath, appPath, true);
                            }
                            catch
                            {
                                updateFailed = true;

                                //the rename succeeded: restore the executable under its own name
                                if (File.Exists(oldPath))
                                {
                                    // Removing whatever the copy may have left at appPath lets the
                                    // move back succeed, because File.Move throws when the
                                    // destination exists.
                                    File.Delete(appPath);
                                    File.Move(oldPath, appPath);
                                }
                            }

                            if (updateFailed == false)
                            {
                                // Launches the newly copied executable from the original path;
                                // this process then ends.
                                Process.Start(appPath);
                                if (System.Windows.Forms.Application.MessageLoop)
                                {
                                    // WinForms app
                                    System.Windows.Forms.Application.Exit();
                                }
                                else
                                {
                                    // Console app
                                    System.Environment.Exit(0);
                                }
                            }
                            else
                            {
                                MessageBox.Show("Executable could not be copied. Update failed. Continue working with this version.", "Find In Files update");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the folder picker at the typed folder when that folder exists, and writes the
        /// chosen path back only when the dialog returns OK.
        /// </summary>
        private void OnBrowse(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.FolderBrowserDialog();
            if (Directory.Exists(cmbFolder.Text))
                dlg.SelectedPath = cmbFolder.Text;

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                cmbFolder.Text = dlg.SelectedPath;
            }
        }

        private void OnFind(object sender, RoutedEventArgs e)
        {
            // The button caption serves as the run state: while it reads Stop, a click only raises
            // forceStop, and the worker ends before its next file.
            if (btnFind.Content.ToString() == "Stop")
            {
                forceStop = true;
                return;
            }

            if (cmbFind.Text == "")
            {
                MessageBox.Show(this, "Please enter text to find");
                return;
            }

            if (txtFilter.Text == "")
            {
                MessageBox.Show(this, "Filter should not be empty");
                return;
            }
            if (!System.IO.Directory.Exists(cmbFolder.Text))
            {
                MessageBox.Show(this, "Not a valid folder");
                return;
            }

            //find all files in folder
            SearchOption so = SearchOption.TopDirectoryOnly;
            if (chkIncludeSubdirectories.IsChecked == true)
                so = SearchOption.AllDirectories;

            string[] files = null;
            try
            {
                // The filter text is used as a wildcard pattern. A bad folder or pattern, or an
                // unreadable subfolder during a recursive listing, throws and aborts the search
                // with the exception's message.
                files = System.IO.Directory.GetFiles(cmbFolder.Text, txtFilter.Text, so);
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message);
                return;
            }

            var resultCollection = lvResults.ItemsSource as ObservableCollection<ResultFile>;

            //reset results
            if (resultCollection != null)
            {
                // Clears the previous result collection and the count; a fresh collection is
                // created and bound further down.
                resultFiles.Clear();
                resultCollection.Clear();
                lblCount.Text = "";
            }

            txtKeyword.Text = "";

            //search for text in files then update ui in realtime as we find more
            //append each new file found into observablecollection and have the listview ui bind to it
            bool caseSensitive = ((bool)chkCaseSensitive.IsChecked);
            
            resultFiles = new ObservableCollection<ResultFile>();

            string textToFind = cmbFind.Text;

            //memorize find text combobox items
            if (cmbFind.Items.Count == 0)
            {
                cmbFind.Items.Add(textToFind);
            }
            else
                if (cmbFind.Items[0].ToString() != textToFind)
                {
                    // Keeps a most-recent-first history: an existing copy is removed so the text
                    // appears once, the text is inserted at the top, and the list is capped at 20.
                    // If the text is already first, nothing changes.
                    if (cmbFind.Items.Contains(textToFind) == true)
                        cmbFind.Items.Remove(textToFind);

                    cmbFind.Items.Insert(0, textToFind);
                    cmbFind.SelectedIndex = 0;

                    // Each search inserts at most one item, so dropping the last entry brings the
                    // count back to 20.
                    if (cmbFind.Items.Count > 20)
                        cmbFind.Items.RemoveAt(cmbFind.Items.Count - 1);
                }

            //memorize folder combobox items
            string folder = cmbFolder.Text;
            if (cmbFolder.Items.Count == 0)
            {
                cmbFolder.Items.Add(folder);
            }
            else
                if (cmbFolder.Items[0].ToString() != folder)
                {

                    // Same history rule as the find text, applied to the folder dropdown.
                    if (cmbFolder.Items.Contains(folder) == true)
                        cmbFolder.Items.Remove(folder);

                    cmbFolder.Items.Insert(0, folder);
                    cmbFolder.SelectedIndex = 0;

                    if (cmbFolder.Items.Count > 20)
                        cmbFolder.Items.RemoveAt(cmbFolder.Items.Count - 1);
                }

            // Works together with worker_DoWork lower-casing each file's contents, so both sides
            // are compared in lower case when the search ignores case.
            if (caseSensitive == false)
                textToFind = textToFind.ToLower();

            bool matchWholeWord = false;
            // IsChecked is a nullable bool; an indeterminate (null) check box counts as unchecked.
            if (chkMatchWholeWord.IsChecked != null)
                matchWholeWord = (bool)chkMatchWholeWord.IsChecked;

            //setup ui
            btnFind.Content = "Stop";
            lblStatus.Content = "Searching...";
            // The keyword box stays disabled during the search, so filtering can't rebind the view
            // while the worker is still adding results.
            txtKeyword.IsEnabled = false;
            //bind collection to listview
            cvs = BindListView(resultFiles);
            // BindListView returns null when the view source resource is missing; in that case the
            // sort isn't reset.
            if (cvs != null)
            {
                cvs.SortDescriptions.Clear();
                //reset sorting for header
                direction = System.ComponentModel.ListSortDirection.Descending;
            }

            //execute search in background
            forceStop = false;
            BackgroundWorker bw = new BackgroundWorker();
            Argument arg = new Argument(files, textToFind, caseSensitive, matchWholeWord);
            bw.DoWork += new DoWorkEventHandler(worker_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            // DoWork runs off the UI thread; results and the final UI reset return to the UI
            // thread through Dispatcher.Invoke.
            bw.RunWorkerAsync(arg);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs whether the worker finished or was stopped early. The label reports whether
            // anything was found up to that point, the Storyboard1 animation plays if the resource
            // exists, and the button goes back to Find.
            Dispatcher.Invoke(new Action(() =>
                {
                    if (resultFiles.Count > 0)
                    {
                        lblNotFound.Content = "Ready";
                        lblNotFound.Foreground = Brushes.Blue;
                    }
                    else
                    {
                        lblNotFound.Content = "Not found";
                        lblNotFound.Foreground = Brushes.Red;
                    }

                    Storyboard storyboard = this.Resources["Storyboard1"] as Storyboard;
                    if (null != storyboard)
                    {
                        storyboard.Begin();
                    }

                    // Shows the full result count, which replaces the running count that the
                    // worker updated after each hit.
                    lblCount.Text = resultFiles.Count().ToString();
                    btnFind.Content = "Find";
                    lblStatus.Content = "";
                    txtKeyword.IsEnabled = true;

                })
            );
        }


	    /// <summary>
	    /// Reads each file whole, lower-cases its contents when the search ignores case, and counts
	    /// matches; only files with at least one match are added. Unreadable files, and any other
	    /// exception raised for a file, are skipped without notice.
	    /// </summary>
	    private void worker_DoWork(object sender, DoWorkEventArgs e)
	    {
        	//GET THE PASSED ARGUMENT
        	Argument arg = e.Argument as Argument;
        	if(arg == null)
        		return;
        	string [] files = arg.files;
        	bool caseSensitive = arg.caseSensitive;
            string textToFind = arg.textToFind;
            bool matchWholeWord = arg.matchWholeWord;

        	foreach(string file in files)
        	{
                // Checked once per file, so a stop takes effect only after the current file is
                // finished; clearing the flag here lets the next search start without stopping at
                // once.
                if (forceStop == true)
                {
                    forceStop = false;
                    return;
                }

                try
                {
                    string contents = "";
                    if (caseSensitive == true)
                    {
                        contents = File.ReadAllText(file);
                    }
                    else
                    {
                        contents = File.ReadAllText(file).ToLower();
                    }

                    int count = Count(contents, textToFind, matchWholeWord);
                    if (count > 0)
                    {
                        // The ResultFile is built on the worker thread; only the collection change
                        // and the count label run on the UI thread, which owns the bound
                        // collection.
                        ResultFile f = new ResultFile(file, count);

                        // Invoke waits until the UI thread has added the item, so the running
                        // count never falls behind the collection.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            resultFiles.Add(f);
                            lblCount.Text = resultFiles.Count().ToString();
                        })
                        );
                    }
                }
                catch
                {
                }
            }
        }

        # region Count letters
        /// <summary>
        /// http://stackoverflow.com/questions/1025349/how-to-count-the-number-of-occurances-of-the-letter-a-in-a-string
        /// </summary>
        private int Count(string s, string v, bool matchWord=false)
        {
            // Whole-word mode wraps the escaped text in regex word boundaries; for example, v =
            // cat matches in "a cat." but not in "concat". If building or running the regex
            // throws, counting falls through to plain substring search.
            if (matchWord)
            {
                try
                {
                    //word boundaries
                    Regex r = new Regex(@"\b" + Regex.Escape(v) + @"\b");
                    MatchCollection m = r.Matches(s);
                    return m.Count;
                }
                catch { }
            }

            // Counts non-overlapping occurrences because each search resumes after the end of the
            // previous hit: s = aaaa and v = aa gives 2, not 3. v must not be empty, because the
            // position would then never advance; OnFind's empty-text check guarantees this.
            int count = 0;
            int i = s.IndexOf(v);
            while (i >= 0)
            {
                count++;
                i = s.IndexOf(v, i + v.Length);
            }
            return count;
        }
#endregion Count letters


        private void OnOpenFile(object sender, RoutedEventArgs e)
        {
            OpenFile();
        }

        /// <summary>
        /// Opens the first selected result with its associated program through the shell,
        /// rebuilding the full path from Directory and Name; launch failures are ignored.
        /// </summary>
        private void OpenFile()
        {
            if (lvResults.SelectedItems.Count == 0)
                return;
            ResultFile rf = lvResults.SelectedItems[0] as ResultFile;
            if (rf == null)
                return;

            try
            {
                string path = rf.Directory + "\\" + rf.Name;
                System.Diagnostics.Process.Start(path);
            }
            catch
            {
            }

        }

        //http://www.codeproject.com/Articles/99752/ListView-Item-Double-Click-in-WPF
        private void lvResults_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //Mouse Double Click 
            DependencyObject dep = e.OriginalSource as DependencyObject;

            // Uses the clicked element's visual parent to tell a row from a header. A ListViewItem
            // or GridViewRowPresenter parent counts as a row. A Grid parent counts as a row unless
            // its own parent is a column header, so double-clicking a header doesn't open a file.
            if (dep == null)
                return;

            DependencyObject parent = VisualTreeHelper.GetParent(dep);

            if (parent.GetType() == typeof(ListViewItem) || parent.GetType() == typeof(GridViewRowPresenter))
            {
                OpenFile();
            }
            else
                if (parent.GetType() == typeof(Grid))
                {
                    DependencyObject grandParent = VisualTreeHelper.GetParent(parent);
                    if (grandParent.GetType() != typeof(GridViewColumnHeader))
                        OpenFile();
                }
        }

        private void OnOpenFolderLocation(object sender, RoutedEventArgs e)
        {
            if (lvResults.SelectedItems.Count == 0)
                return;
            ResultFile rf = lvResults.SelectedItems[0] as ResultFile;
            if (rf == null)
                return;

            try
            {
                // Explorer's /select switch opens the containing folder with the file highlighted;
                // the quotes keep paths with spaces intact.
                System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + rf.Directory + "\\" + rf.Name + "\"");
            }
            catch
            {
            }
        }

        private void OnAbout(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(this, "My Find In Files v1.2.1" + Environment.NewLine + "©2017 Developed by Alex Sample", "About");
        }

        /// <summary>
        /// Each header click flips the direction, starting from the view's current sort when there
        /// is one; for example, a view sorted Ascending becomes Descending. The sort property comes
        /// from the string Tag on the header's TextBlock.
        /// </summary>
        private void OnSort(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            if (header == null)
                return;

            CollectionViewSource cvs = this.Resources["colViewSourceKey"] as CollectionViewSource;
            if (cvs == null)
                return;

            // Sorting proceeds only when the view holds a ResultFile collection, which is the case
            // after a search or a keyword filter.
            var files = cvs.Source as ObservableCollection<ResultFile>;
            if (files == null)
                return;

            TextBlock tb = header.Content as TextBlock;
            if (tb == null)
                return;

            if (cvs.SortDescriptions.Count > 0)
                direction = cvs.SortDescriptions[0].Direction;

            if (direction == ListSortDirection.Descending)
                direction = ListSortDirection.Ascending;
            else
                direction = ListSortDirection.Descending;
            
            // The old sort is cleared before the Tag is read, so clicking a header without a
            // string Tag leaves the list unsorted.
            cvs.SortDescriptions.Clear();

            string prop = tb.Tag as string;
            if (prop == null)
                return;

            if (cvs.SortDescriptions.Count == 0)
            {
                SortDescription sd = new SortDescription(prop, direction);
                cvs.SortDescriptions.Add(sd);
            }
            else
            {
                SortDescription newsd = cvs.SortDescriptions[0];
                newsd.PropertyName = "Count";
                newsd.Direction = ListSortDirection.Descending;
            }

        }

        //search "keyword" pattern for file name
        //and displays all found file's names
        private void txtKeyword_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Narrows the full result set to the files whose names contain the keyword, ignoring
            // case, and binds the matches as a new collection. Because resultFiles is left
            // unchanged, clearing the box shows every result again, and the count label shows the
            // filtered number.
            if (resultFiles == null)
                return;

            //search 'keyword' filter inside collection                        
            //http://forums.asp.net/p/1621044/3571329.aspx
            var filter = from x in resultFiles
                         where (x.Name.ToLower().Contains(txtKeyword.Text.ToLower()))
                         select x;

            ObservableCollection<ResultFile> files = new ObservableCollection<ResultFile>(filter);
            BindListView(files);
            lblCount.Text = files.Count().ToString();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Loading preferences is best effort; any error leaves the dropdowns and check boxes at
        /// their defaults.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadPreferences();
            }
            catch 
            {
            }
        }

        # region Load/Save preferences
        /// <summary>
        /// Reads back what SavePreferences wrote, from a fixed file name in the user's temp folder.
        /// A missing or unparsable file means nothing is loaded.
        /// </summary>
        private void LoadPreferences()
        {
            string folderName = System.IO.Path.GetTempPath();
            string fileName = folderName + "\\" + "MyFindInFiles_F0BE11BF.xml";

            //http://www.codeproject.com/Messages/2647282/Load-Preferences-in-an-xml-file.aspx
            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs or entities that the file references are not fetched from
            // outside.
            doc.XmlResolver = null;
            try
            {
                doc.Load(fileName); 
            }
            catch
            {
                return;
            }

            // Every findText and folder element is appended in document order, which restores the
            // most-recent-first order in which they were saved.
            XmlNodeList list = doc.GetElementsByTagName("findText");
            foreach (XmlNode node in list)
            {
                cmbFind.Items.Add(node.InnerText);
            }

            list = doc.GetElementsByTagName("folder");
            foreach (XmlNode node in list)
            {
                cmbFolder.Items.Add(node.InnerText);
            }

            // Only the first element of each check-box tag is read. A missing Checked attribute,
            // or a value Convert.ToBoolean can't parse, leaves that box unchanged.
            list = doc.GetElementsByTagName("includeSubdirectories");
            if (list.Count > 0)
            {
                XmlNode node = list[0];
                try
                {
                    chkIncludeSubdirectories.IsChecked = Convert.ToBoolean(node.Attributes["Checked"].Value);
                }
                catch
                {
                }
            }

            list = doc.GetElementsByTagName("caseSensitive");
            if (list.Count > 0)
            {
                XmlNode node = list[0];
                try
                {
                    chkCaseSensitive.IsChecked = Convert.ToBoolean(node.Attributes["Checked"].Value);
                }
                catch
                {
                }
            }

            list = doc.GetElementsByTagName("matchWholeWord");
            if (list.Count > 0)
            {
                XmlNode node = list[0];
                try
                {
                    chkMatchWholeWord.IsChecked = Convert.ToBoolean(node.Attributes["Checked"].Value);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Changing the Source of the colViewSourceKey resource is how the list view switches
        /// between the full results and a keyword-filtered copy; returns null when the resource is
        /// missing.
        /// </summary>
        private CollectionViewSource BindListView(object collection)
        {
            CollectionViewSource cvs = this.Resources["colViewSourceKey"] as CollectionViewSource;

            if (cvs == null)
                return null;

            cvs.Source = collection;

            return cvs;
        }

        /// <summary>
        /// Saving is best effort, and an error never cancels closing.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                SavePreferences();
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Writes a preferences root containing findTexts/findText and folders/folder lists, plus
        /// three check-box elements that each carry a Checked attribute. This is the shape
        /// LoadPreferences reads by tag name, from the same temp-folder file.
        /// </summary>
        private void SavePreferences()
        {
            //http://www.codeproject.com/Messages/2647282/Load-Preferences-in-an-xml-file.aspx

            string folderName = System.IO.Path.GetTempPath();
            string fileName = folderName + "\\" + "MyFindInFiles_F0BE11BF.xml";

            XmlDocument doc = new XmlDocument();

            //create root node
            XmlNode prefNode = doc.CreateNode(XmlNodeType.Element, "preferences", null);
            XmlNode findTextsNode = doc.CreateNode(XmlNodeType.Element, "findTexts", null);
            XmlNode folderNode = doc.CreateNode(XmlNodeType.Element, "folders", null);

            prefNode.AppendChild(findTextsNode);
            prefNode.AppendChild(folderNode);

            doc.AppendChild(prefNode); 

            //create mru nodes
            XmlNode node = null;
            // Items are written in dropdown order, most recent first, so loading reproduces the
            // same order.
            foreach (string txt in cmbFind.Items)
            {
                node = doc.CreateNode(XmlNodeType.Element, "findText", null);
                node.InnerText = txt;
                findTextsNode.AppendChild(node);
            }

            foreach (string txt in cmbFolder.Items)
            {
                node = doc.CreateNode(XmlNodeType.Element, "folder", null);
                node.InnerText = txt;
                folderNode.AppendChild(node);
            }

            node = doc.CreateNode(XmlNodeType.Element, "includeSubdirectories", null);
            XmlAttribute attr = doc.CreateAttribute("Checked");
            // A nullable IsChecked gives True or False here, or an empty string when null;
            // LoadPreferences can't parse the empty string and leaves that box unchanged.
            attr.Value = chkIncludeSubdirectories.IsChecked.ToString();
            node.Attributes.Append(attr);
            prefNode.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, "caseSensitive", null);
            attr = doc.CreateAttribute("Checked");
            attr.Value = chkCaseSensitive.IsChecked.ToString();
            node.Attributes.Append(attr);
            prefNode.AppendChild(node);

            node = doc.CreateNode(XmlNodeType.Element, "matchWholeWord", null);
            attr = doc.CreateAttribute("Checked");
            attr.Value = chkMatchWholeWord.IsChecked.ToString();
            node.Attributes.Append(attr);
            prefNode.AppendChild(node);

            try
            {
                // No XML declaration node is added, so the file begins directly with the
                // preferences element; write errors are ignored.
                File.WriteAllText(fileName, doc.InnerXml);
            }
            catch 
            {
            }

        }
        #endregion Load/Save preferences


        //http://stackoverflow.com/questions/2953635/select-all-text-on-focus-in-combobox
        //ComboBox contains EditableTextBox in its visual tree and to access this control you can simply use Name
        private void cmbFind_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selects all the text in the combo box's editable part on focus, so typing replaces
            // the previous search; the named part is only found in an editable combo box's
            // template.
            var textBox = cmbFind.Template.FindName("PART_EditableTextBox", cmbFind) as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
            }
        }

        private void txtKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            //Avoid the annoying sound generated by the Enter key when not handled in the keydown event
            if (e.Key == Key.Return)
            {
                e.Handled = true;
            }

        }
    }

    // Represent a result in the listview control
    public class ResultFile
    {
        /// <summary>
        /// Backing fields keep their defaults when the constructor finds no file at the given path.
        /// </summary>
        private int count;
        private double fileSize;
        private string name = "";
        private string directory = "";
        /// <summary>
        /// Starts as the time the item is created and keeps that value if reading the file's last
        /// write time fails.
        /// </summary>
        private DateTime dateModified = DateTime.Now;

        /// <summary>
        /// Collects display data from the file system when the item is created. If the path no
        /// longer exists, Name and Directory stay empty, Count stays 0 even though a count was
        /// passed in, and Size is 0.
        /// </summary>
        public ResultFile(string file, int count)
        {
            if (!File.Exists(file))
                return;

            this.name = Path.GetFileName(file);
            this.directory = Path.GetDirectoryName(file);
            this.count = count;
            try
            {
                FileInfo fi = new FileInfo(file);
                // Stored in kilobytes; for example, 1536 bytes becomes 1.5. If reading the length
                // fails, the size stays 0.
                this.fileSize = fi.Length / 1024.0;
            }
            catch
            {
            }

            try
            {
                this.dateModified = File.GetLastWriteTime(file);
            }
            catch
            {
            }

        }

        public string Name
        {
            get { return name; }
            set { this.name = value; }
        }

        public string Directory
        {
            get { return directory; }
            set { this.directory = value; }
        }

        public int Count
        {
            get { return count; }
            set { this.count = value; }
        }

        /// <summary>
        /// Rounded to two decimals for display; for example, 1000 bytes is 0.9765625 KB and shows
        /// as 0.98.
        /// </summary>
        public double Size
        {
            get
            {
                return Math.Round(fileSize, 2);
            }
        }

        public DateTime DateModified
        {
            get { return dateModified; }
        }


    }
}
