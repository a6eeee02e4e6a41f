/*
 * xUnit tests that build the real main window, type into its controls, press its buttons and pump
 * messages until a search ends, then check the result lists, the status text and the stored
 * settings. Each test writes its files to a fresh temp folder and starts with the settings key
 * emptied, and Open must come after the files are written and before any control lookup. Modal
 * dialogs are answered from a form timer that ticks inside their message loop, and some steps rely
 * on a shell script placed first on PATH, on chmod, or on xdotool.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace FindInFiles.Tests
{
	/// <summary>
	/// Drives the real MainForm as a user does. The README's test command runs this under Xvfb, with
	/// the stand-ins from stubs/ and a registry of its own (a new HOME).
	/// </summary>
	public class MainFormTests : IDisposable
	{
		/// <summary>
		/// The window under test; each Open replaces it and Dispose releases the last one.
		/// </summary>
		MainForm form;
		/// <summary>
		/// A randomly named folder under the temp path, made anew for each test and deleted with
		/// all its contents by Dispose.
		/// </summary>
		readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

		public MainFormTests()
		{
			// Each test starts with no stored settings
			Registry.CurrentUser.DeleteSubKeyTree("Software\\Find In Files", false);
		}

		public void Dispose()
		{
			if (form != null) form.Dispose();
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// The name may include a subfolder, as in "sub/d.txt", and that subfolder is created
		/// first.
		/// </summary>
		void Write(string name, string text)
		{
			string path = Path.Combine(folder, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
		}

		void Open()
		{
			// Disposing first lets a test open a second window that reads the stored settings
			// afresh.
			if (form != null) form.Dispose();
			// Installs the WinForms synchronization context on the test thread, as Application.Run
			// would, so work the form posts through it runs when Pump lets messages through.
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			form = new MainForm();
			form.Show();
		}

		T Get<T>(string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}

		// Raises a control's event as the control itself does on user input
		static void Raise(Control control, string method, EventArgs e)
		{
			// Invokes a protected On method such as OnColumnClick, which raises the event to the
			// form's handlers; a wrong method name gives a null reference error.
			control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
		}

		// Lets the window's messages run until the condition holds
		static void Pump(Func<bool> done)
		{
			// The condition is checked before each round, so one already true costs no wait;
			// otherwise messages are pumped every 10 ms, failing after 30 seconds.
			for (DateTime end = DateTime.Now.AddSeconds(30); !done(); Thread.Sleep(10))
			{
				Assert.True(DateTime.Now < end, "timed out");
				Application.DoEvents();
			}
		}

		string Status
		{
			get { return Get<StatusStrip>("statusStrip").Items["statusLabel"].Text; }
		}

		// Types a new text into a combo box's edit field, which leaves no list item selected
		void Type(string name, string text)
		{
			ComboBox box = Get<ComboBox>(name);
			if (box.Text == text) return;
			box.SelectedIndex = -1;
			box.Text = text;
		}

		/// <summary>
		/// Sets all four options, ticked only when named, so no search inherits the last one's
		/// options; e.g. Search("beta", "*.txt", "caseCheckBox") clears the other three.
		/// </summary>
		void Search(string what, string types = "", params string[] ticked)
		{
			Type("whatComboBox", what);
			Type("folderComboBox", folder);
			Type("typesComboBox", types);
			foreach (string box in new[] { "caseCheckBox", "wordCheckBox", "regExpCheckBox", "subDirsCheckBox" })
				Get<CheckBox>(box).Checked = ticked.Contains(box);

			Find();
		}

		// Presses Find All and waits for the search to end
		void Find()
		{
			Get<Button>("findBtn").PerformClick();
			// Waits only while the status starts with "Working"; the final text, such as
			// "Complete, 2 files found." or an "Error: " message, is left for the test to check.
			Pump(() => !Status.StartsWith("Working"));
		}

		// The matched files as "name:matches", in list order
		string Results()
		{
			return string.Join(" ", Get<ListView>("matchedFilesList").Items.Cast<ListViewItem>().Select(i => Path.GetFileName(i.Text) + ":" + i.SubItems[1].Text));
		}

		// A notepad.exe first on PATH that notes the file it is given, then stays open a moment
		string RecordNotepad()
		{
			string bin = Directory.CreateDirectory(Path.Combine(folder, "bin")).FullName;
			string log = Path.Combine(bin, "notepad.log");
			// A shell script that appends its arguments to the log, then sleeps so the process
			// stays alive a moment.
			File.WriteAllText(Path.Combine(bin, "notepad.exe"), "#!/bin/sh\necho \"$*\" >> '" + log + "'\nsleep 2\n");
			Process.Start("chmod", "+x " + Path.Combine(bin, "notepad.exe")).WaitForExit();
			// Prepended with a colon, the Unix separator, so this script is the first notepad.exe
			// found.
			Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
			return log;
		}

		// Does what opens a modal dialog and, if it shows, answers it as the user would
		static bool Answer(string dialog, Action open, Action<Form> answer)
		{
			bool shown = false;
			// A form timer created on this thread ticks inside the dialog's modal message loop
			// while open blocks.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += delegate
			{
				Form form = Application.OpenForms[dialog];
				if (form == null) return;
				shown = true;
				timer.Stop();
				answer(form);
			};
			timer.Start();
			open();
			// If open showed no dialog it has already returned, so the timer is stopped and false
			// reports that nothing appeared.
			timer.Stop();
			return shown;
		}

		// Answers the word-wrap notice, if it shows
		static bool AnswerNotice(Action open, bool dontShowAgain, string button)
		{
			return Answer("Notice", open, notice =>
			{
				((CheckBox)notice.Controls["dontShowCheckBox"]).Checked = dontShowAgain;
				((Button)notice.Controls[button]).PerformClick();
			});
		}

		[Fact]
		public void FindAll_ListsMatchingFilesWithTheirMatchCounts()
		{
			Write("a.txt", "hello world\nhello hello\n");
			Write("b.txt", "nothing here\n");
			Write("c.log", "Hello\n");
			Open();

			Search("hello");

			// a.txt counts each occurrence, two on its second line; c.log matches "Hello" because
			// the default search ignores case; b.txt is left out.
			Assert.Equal("a.txt:3 c.log:1", Results());
			Assert.Equal("Complete, 2 files found.", Status);
		}

		[Fact]
		public void SelectingAFile_ListsItsMatchingLinesWithLineAndColumn()
		{
			Write("a.txt", "one\ntwo hello\nhello there\n");
			Open();
			Search("hello");

			Get<ListView>("matchedFilesList").Items[0].Selected = true;
			Application.DoEvents();

			string lines = string.Join(" ", Get<ListView>("matchedLinesList").Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text + "|" + i.SubItems[2].Text));
			// Lines count from 1, columns from 0: "hello" starts at index 4 of "two hello".
			Assert.Equal("two hello|2|4 hello there|3|0", lines);
		}

		[Fact]
		public void ClickingAColumnHeader_SortsByIt_AndAgainReverses()
		{
			Write("a.txt", "x x");
			Write("b.txt", "x x x x x x x x x x");
			Write("c.txt", "x x x x x x x x x");
			Open();
			Search("x");
			ListView files = Get<ListView>("matchedFilesList");
			Assert.Equal("a.txt:2 b.txt:10 c.txt:9", Results());

			// Column 1 compares as numbers, giving 2, 9, 10; compared as text, "10" would sort
			// before "2".
			Raise(files, "OnColumnClick", new ColumnClickEventArgs(1));
			Assert.Equal("a.txt:2 c.txt:9 b.txt:10", Results());

			Raise(files, "OnColumnClick", new ColumnClickEventArgs(1));
			Assert.Equal("b.txt:10 c.txt:9 a.txt:2", Results());
		}

		[Fact]
		public void RecentSearches_ListNewestFirst_AndChoosingOneFillsTheControlPanel()
		{
			Write("a.txt", "alpha beta");
			Open();
			Search("alpha");
			Search("beta", "*.txt", "caseCheckBox");
			// Clearing the fields shows that choosing the recent search fills them in again.
			Get<ComboBox>("whatComboBox").Text = "";
			Get<ComboBox>("typesComboBox").Text = "";
			Get<CheckBox>("caseCheckBox").Checked = false;

			// The menu is modal: the first search in it (below its title and a separator) is clicked
			// with the X server's own pointer
			Button recent = Get<Button>("recentBtn");
			Point menu = recent.Parent.PointToScreen(new Point(recent.Right, recent.Top));
			new Thread(() =>
			{
				Thread.Sleep(1000);
				// Runs on another thread because PerformClick below blocks until the modal menu
				// closes.
				Process.Start("xdotool", string.Format("mousemove {0} {1} click 1", menu.X + 20, menu.Y + 38)).WaitForExit();
			}).Start();
			recent.PerformClick();

			Assert.Equal("beta", Get<ComboBox>("whatComboBox").Text);
			Assert.Equal(folder, Get<ComboBox>("folderComboBox").Text);
			Assert.Equal("*.txt", Get<ComboBox>("typesComboBox").Text);
			Assert.True(Get<CheckBox>("caseCheckBox").Checked);
		}

		[Fact]
		public void SettingsSurviveARestart()
		{
			Write("a.txt", "alpha beta");
			Open();
			form.Width = 700;
			Search("alpha", "*.txt;*.md");
			Search("beta", "", "subDirsCheckBox");
			form.Close();

			// The new window can get these values only from the registry, which the constructor
			// emptied before the test began.
			Open();

			Assert.Equal(700, form.Width);
			Assert.Equal(new object[] { "beta", "alpha" }, Get<ComboBox>("whatComboBox").Items.Cast<object>());
			Assert.Equal(new object[] { folder }, Get<ComboBox>("folderComboBox").Items.Cast<object>());
			Assert.Contains("*.txt;*.md", Get<ComboBox>("typesComboBox").Items.Cast<object>());
			Assert.Equal("beta", Get<ComboBox>("whatComboBox").Text);
			Assert.True(Get<CheckBox>("subDirsCheckBox").Checked);
		}

		[Fact]
		public void MinusButton_CollapsesTheControlPanel_AndAgainRestoresIt()
		{
			Open();
			Panel panel = Get<Panel>("ctlPanel");
			int height = panel.Height;

			// The first click collapses the panel to the status strip's height; the height saved
			// beforehand checks that the second click restores it exactly.
			Get<Button>("minMaxBtn").PerformClick();
			Assert.Equal(Get<StatusStrip>("statusStrip").Height, panel.Height);
			Assert.False(Get<GroupBox>("ctlPanelGroup").Enabled);

			Get<Button>("minMaxBtn").PerformClick();
			Assert.Equal(height, panel.Height);
			Assert.True(Get<GroupBox>("ctlPanelGroup").Enabled);
		}

		[Fact]
		public void EnterStartsTheSearch_OnlyWhenFindWhatAndLookInAreFilled()
		{
			Write("a.txt", "alpha");
			Open();
			ComboBox what = Get<ComboBox>("whatComboBox");
			Button find = Get<Button>("findBtn");

			what.Text = "alpha";
			// Find stays disabled until both Find what and Look in hold text, and Enter in that
			// state leaves the status at "Ready".
			Assert.False(find.Enabled);
			Raise(what, "OnKeyPress", new KeyPressEventArgs('\r'));
			Assert.Equal("Ready", Status);

			Get<ComboBox>("folderComboBox").Text = folder;
			what.Text = "";
			Assert.False(find.Enabled);
			what.Text = "alpha";
			Assert.True(find.Enabled);

			// Enter also works from the file types box, whose empty text means all files.
			Raise(Get<ComboBox>("typesComboBox"), "OnKeyPress", new KeyPressEventArgs('\r'));
			Pump(() => Status.StartsWith("Complete"));
			Assert.Equal("a.txt:1", Results());
		}

		[Fact]
		public void OpeningInNotepad_TheWordWrapNoticeCanBeCancelled_OrNotShownAgain()
		{
			Write("a.txt", "one\nalpha\n");
			Open();
			Search("alpha");
			string log = RecordNotepad();
			string file = Path.Combine(folder, "a.txt");
			ListView files = Get<ListView>("matchedFilesList");
			ListView lines = Get<ListView>("matchedLinesList");

			// A file opens in Notepad without the notice
			files.Items[0].Selected = true;
			// Activating a file row shows no notice, so AnswerNotice returns false, and the script
			// logs the file's path.
			Assert.False(AnswerNotice(() => Raise(files, "OnItemActivate", EventArgs.Empty), false, "cancelBtn"));
			Pump(() => File.Exists(log));
			Assert.Equal(file, File.ReadAllText(log).Trim());
			File.Delete(log);

			// A line shows the notice first: Cancel stops the open
			lines.Items[0].Selected = true;
			Assert.True(AnswerNotice(() => Raise(lines, "OnItemActivate", EventArgs.Empty), false, "cancelBtn"));
			Thread.Sleep(500);
			Assert.False(File.Exists(log));

			// "Don't show this again" and OK open it, and the notice stays away after that
			Assert.True(AnswerNotice(() => Raise(lines, "OnItemActivate", EventArgs.Empty), true, "okBtn"));
			Pump(() => File.Exists(log));
			Assert.False(AnswerNotice(() => Raise(lines, "OnItemActivate", EventArgs.Empty), false, "cancelBtn"));
			// The log was deleted after the file check, so its two lines come from the OK open and
			// this last one.
			Pump(() => File.ReadAllLines(log).Length == 2);
		}

		[Fact]
		public void HelpAbout_ShowsTheProductAndVersion()
		{
			Open();
			string text = null;
			ToolStripMenuItem help = (ToolStripMenuItem)form.MainMenuStrip.Items["helpToolStripMenuItem"];

			Assert.True(Answer("About", () => help.DropDownItems["aboutToolStripMenuItem"].PerformClick(), about =>
			{
				text = about.Controls["productLabel"].Text;
				((Button)about.Controls["okBtn"]).PerformClick();
			}));

			Assert.Equal("Find In Files 1.0.0.0", text);
			Assert.Equal(text, form.Text);
		}

		[Fact]
		public void SpecialCharacters_AreLiteral_UnlessRegularExpressionsAreOn()
		{
			Write("a.txt", "axb\n");
			Write("b.txt", "a.b\n");
			Open();

			Search("a.b");
			Assert.Equal("b.txt:1", Results());

			Search("a.b", "", "regExpCheckBox");
			// As a regular expression the dot matches any character, so "axb" counts too.
			Assert.Equal("a.txt:1 b.txt:1", Results());
		}

		[Fact]
		public void MatchCase_AndMatchWholeWord()
		{
			Write("a.txt", "Hello hello helloworld\n");
			Open();

			Search("hello", "", "caseCheckBox");
			// With case on, the "hello" inside "helloworld" counts but "Hello" does not.
			Assert.Equal("a.txt:2", Results());

			Search("hello", "", "wordCheckBox");
			// With whole word and case off, "Hello" and "hello" count but "helloworld" does not.
			Assert.Equal("a.txt:2", Results());
		}

		[Fact]
		public void FileTypes_SplitOnSemicolonOrComma_EmptyMeansAll_SubFoldersOnlyWhenTicked()
		{
			Write("a.txt", "x");
			Write("b.cs", "x");
			Write("c.md", "x");
			Write("sub/d.txt", "x");
			Open();

			Search("x", "*.txt;*.cs");
			Assert.Equal("a.txt:1 b.cs:1", Results());

			Search("x", "*.md,*.txt");
			Assert.Equal("a.txt:1 c.md:1", Results());

			Search("x", "*.md; *.cs");
			Assert.Equal("b.cs:1 c.md:1", Results());

			Search("x", "");
			Assert.Equal("a.txt:1 b.cs:1 c.md:1", Results());

			Search("x", "*.txt", "subDirsCheckBox");
			// Results show file names only; d.txt is the one in sub.
			Assert.Equal("a.txt:1 d.txt:1", Results());
		}

		[Fact]
		public void FilesWithNonPrintableCharactersAreSkipped_AndEmptyMatchesDoNotCount()
		{
			Write("a.txt", "xx y x\n");
			Write("b.dat", "xx\n\u0001\n");
			Write("c.txt", "x\u2019s\n");
			Open();

			Search("x*", "", "regExpCheckBox");

			// "x*" also matches empty text everywhere, which is not counted: a.txt has "xx" and
			// "x", b.dat is skipped for its control character, and c.txt is still searched
			// although it holds a non-ASCII character.
			Assert.Equal("a.txt:2 c.txt:1", Results());
		}

		[Fact]
		public void UnreadableSubFoldersAreSkipped_AFolderThatCannotBeSearchedIsAnError()
		{
			Write("a.txt", "x");
			Write("locked/b.txt", "x");
			Write("sub/c.txt", "x");
			string locked = Path.Combine(folder, "locked");
			Process.Start("chmod", "000 " + locked).WaitForExit();
			Open();

			// The test command takes from root its right to read any folder
			Assert.Throws<UnauthorizedAccessException>(() => Directory.GetFiles(locked));
			Search("x", "", "subDirsCheckBox");
			// Restoring access before asserting lets Dispose delete the folder even when an
			// assertion fails.
			Process.Start("chmod", "700 " + locked).WaitForExit();
			Assert.Equal("a.txt:1 c.txt:1", Results());
			Assert.Equal("Complete, 2 files found.", Status);

			Type("folderComboBox", Path.Combine(folder, "missing"));
			Find();
			Assert.StartsWith("Error: ", Status);
		}

		[Fact]
		public void RecentSearchesKeepTenWithoutRepeats_HistoriesKeepTwenty()
		{
			Open();
			for (int c = 0; c <= 20; c++)
				Search("w" + c);
			Search("w19");

			ComboBox what = Get<ComboBox>("whatComboBox");
			// The what history keeps 20 of the 21 terms, dropping w0, and repeating w19 leaves w20
			// first.
			Assert.Equal(20, what.Items.Count);
			Assert.Equal("w20", what.Items[0]);

			// Reads the private list by reflection; each entry's What field holds its search text.
			IList recent = (IList)typeof(MainForm).GetField("recentSearches", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
			string[] searches = recent.Cast<object>().Select(s => (string)s.GetType().GetField("What").GetValue(s)).ToArray();
			// Recent searches move the repeated w19 to the front without a second copy and keep
			// ten.
			Assert.Equal(new[] { "w19", "w20", "w18", "w17", "w16", "w15", "w14", "w13", "w12", "w11" }, searches);
		}
	}
}
