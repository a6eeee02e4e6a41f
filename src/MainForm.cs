/*
 * Searches files in a folder, and optionally its subfolders, for text or a regular expression, and
 * shows the matching files and their matched lines in two linked lists. Find All packs the control
 * panel values into a FindOperation, puts it first in the recent-searches list and passes it to a
 * BackgroundWorker, which compiles one Regex, walks the folders and hands each file with matches
 * back to the UI thread. Picking a file fills the lines list from the FileResult stored in the
 * item's Tag. Window layout, combo box histories and recent searches are read from Settings on
 * load and written back on closing. Notepad opening, file drag-out and the shell icon lookups all
 * work from those stored results.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Drawing;
using FindInFiles.Shell;

namespace FindInFiles
{
	public class MainForm : Form
	{
		/// <summary>
		/// Owns the tooltips, image list and context menus built with it, so Dispose releases them
		/// together.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MenuStrip menuStrip;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.Panel ctlPanel;
		private System.Windows.Forms.GroupBox ctlPanelGroup;
		private System.Windows.Forms.Button minMaxBtn;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox regExpCheckBox;
		private System.Windows.Forms.CheckBox wordCheckBox;
		private System.Windows.Forms.CheckBox caseCheckBox;
		private System.Windows.Forms.ComboBox whatComboBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox typesComboBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox subDirsCheckBox;
		private System.Windows.Forms.Button browseBtn;
		private System.Windows.Forms.ComboBox folderComboBox;
		private System.Windows.Forms.Button recentBtn;
		private System.Windows.Forms.Button findBtn;
		private System.Windows.Forms.SplitContainer splitContainer;
		private System.Windows.Forms.ListView matchedFilesList;
		private System.Windows.Forms.ColumnHeader columnHeaderFilename;
		private System.Windows.Forms.ColumnHeader columnHeaderMatches;
		private System.Windows.Forms.ListView matchedLinesList;
		private System.Windows.Forms.ColumnHeader columnHeaderCol;
		private System.Windows.Forms.ColumnHeader columnHeaderText;
		private System.ComponentModel.BackgroundWorker backgroundWorker;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel statusLabel;
		private System.Windows.Forms.ToolStripProgressBar progressBar;
		private System.Windows.Forms.ColumnHeader columnHeaderLine;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.LinkLabel regExpLink;
		private System.Windows.Forms.ToolTip regExpToolTip;
		private System.Windows.Forms.PictureBox payPalImageBox;
		private System.Windows.Forms.ToolStripMenuItem supportToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem feedbackToolStripMenuItem;
		public System.Windows.Forms.ToolTip supportToolTip;
		private System.Windows.Forms.ToolStripMenuItem checkForUpdatesToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip fileContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem openWithNotepadToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openContainingFolderToolStripMenuItem;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.ContextMenuStrip lineContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem openInNotepadAndScrollToLineToolStripMenuItem;

		// Used to activate the MainForm object from other classes
		public static MainForm Instance;

		// Control Panel Minimize/Maximize States
		bool ctlPanelMinimized = false;
		/// <summary>
		/// Panel height captured right after InitializeComponent, so the expanded size can be
		/// restored after collapsing.
		/// </summary>
		int ctlPanelNormalHeight;

		/// <summary>
		/// Sorters for the two result lists, created in MainForm_Load once the list handles exist.
		/// </summary>
		LVSorter matchedFilesListSorter;
		LVSorter matchedLinesListSorter;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.menuStrip = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.supportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.feedbackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ctlPanel = new System.Windows.Forms.Panel();
			this.minMaxBtn = new System.Windows.Forms.Button();
			this.ctlPanelGroup = new System.Windows.Forms.GroupBox();
			this.payPalImageBox = new System.Windows.Forms.PictureBox();
			this.regExpLink = new System.Windows.Forms.LinkLabel();
			this.recentBtn = new System.Windows.Forms.Button();
			this.findBtn = new System.Windows.Forms.Button();
			this.typesComboBox = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.subDirsCheckBox = new System.Windows.Forms.CheckBox();
			this.browseBtn = new System.Windows.Forms.Button();
			this.folderComboBox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.regExpCheckBox = new System.Windows.Forms.CheckBox();
			this.wordCheckBox = new System.Windows.Forms.CheckBox();
			this.caseCheckBox = new System.Windows.Forms.CheckBox();
			this.whatComboBox = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.matchedFilesList = new System.Windows.Forms.ListView();
			this.columnHeaderFilename = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderMatches = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.matchedLinesList = new System.Windows.Forms.ListView();
			this.columnHeaderText = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderLine = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderCol = new System.Windows.Forms.ColumnHeader();
			this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.regExpToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.supportToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.fileContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.openWithNotepadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openContainingFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.lineContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.openInNotepadAndScrollToLineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStrip.SuspendLayout();
			this.ctlPanel.SuspendLayout();
			this.ctlPanelGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.payPalImageBox)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.statusStrip.SuspendLayout();
			this.fileContextMenuStrip.SuspendLayout();
			this.lineContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip
			// 
			this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.menuStrip.Location = new System.Drawing.Point(0, 0);
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.Size = new System.Drawing.Size(632, 24);
			this.menuStrip.TabIndex = 0;
			this.menuStrip.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
			this.exitToolStripMenuItem.Text = "E&xit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.supportToolStripMenuItem,
            this.feedbackToolStripMenuItem,
            this.checkForUpdatesToolStripMenuItem,
            this.toolStripMenuItem1,
            this.aboutToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
			this.helpToolStripMenuItem.Text = "&Help";
			// 
			// supportToolStripMenuItem
			// 
			this.supportToolStripMenuItem.Name = "supportToolStripMenuItem";
			this.supportToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.supportToolStripMenuItem.Text = "&Donate...";
			this.supportToolStripMenuItem.Click += new System.EventHandler(this.supportToolStripMenuItem_Click);
			// 
			// feedbackToolStripMenuItem
			// 
			this.feedbackToolStripMenuItem.Name = "feedbackToolStripMenuItem";
			this.feedbackToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.feedbackToolStripMenuItem.Text = "&Feedback...";
			this.feedbackToolStripMenuItem.Click += new System.EventHandler(this.feedbackToolStripMenuItem_Click);
			// 
			// checkForUpdatesToolStripMenuItem
			// 
			this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
			this.checkForUpdatesToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.checkForUpdatesToolStripMenuItem.Text = "&Website...";
			this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(140, 6);
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.aboutToolStripMenuItem.Text = "&About...";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
			// 
			// ctlPanel
			// 
			this.ctlPanel.Controls.Add(this.minMaxBtn);
			this.ctlPanel.Controls.Add(this.ctlPanelGroup);
			this.ctlPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ctlPanel.Location = new System.Drawing.Point(0, 430);
			this.ctlPanel.Name = "ctlPanel";
			this.ctlPanel.Padding = new System.Windows.Forms.Padding(1);
			this.ctlPanel.Size = new System.Drawing.Size(632, 154);
			this.ctlPanel.TabIndex = 2;
			// 
			// minMaxBtn
			// 
			this.minMaxBtn.Location = new System.Drawing.Point(0, 0);
			this.minMaxBtn.Name = "minMaxBtn";
			this.minMaxBtn.Size = new System.Drawing.Size(20, 20);
			this.minMaxBtn.TabIndex = 0;
			this.minMaxBtn.TabStop = false;
			this.minMaxBtn.Text = "-";
			this.minMaxBtn.UseVisualStyleBackColor = true;
			this.minMaxBtn.Click += new System.EventHandler(this.minMaxBtn_Click);
			// 
			// ctlPanelGroup
			// 
			this.ctlPanelGroup.Controls.Add(this.payPalImageBox);
			this.ctlPanelGroup.Controls.Add(this.regExpLink);
			this.ctlPanelGroup.Controls.Add(this.recentBtn);
			this.ctlPanelGroup.Controls.Add(this.findBtn);
			this.ctlPanelGroup.Controls.Add(this.typesComboBox);
			this.ctlPanelGroup.Controls.Add(this.label3);
			this.ctlPanelGroup.Controls.Add(this.subDirsCheckBox);
			this.ctlPanelGroup.Controls.Add(this.browseBtn);
			this.ctlPanelGroup.Controls.Add(this.folderComboBox);
			this.ctlPanelGroup.Controls.Add(this.label2);
			this.ctlPanelGroup.Controls.Add(this.regExpCheckBox);
			this.ctlPanelGroup.Controls.Add(this.wordCheckBox);
			this.ctlPanelGroup.Controls.Add(this.caseCheckBox);
			this.ctlPanelGroup.Controls.Add(this.whatComboBox);
			this.ctlPanelGroup.Controls.Add(this.label1);
			this.ctlPanelGroup.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlPanelGroup.Location = new System.Drawing.Point(1, 1);
			this.ctlPanelGroup.Name = "ctlPanelGroup";
			this.ctlPanelGroup.Padding = new System.Windows.Forms.Padding(24, 12, 3, 3);
			this.ctlPanelGroup.Size = new System.Drawing.Size(630, 152);
			this.ctlPanelGroup.TabIndex = 0;
			this.ctlPanelGroup.TabStop = false;
			this.ctlPanelGroup.Text = "     Control Panel";
			// 
			// payPalImageBox
			// 
			this.payPalImageBox.Cursor = System.Windows.Forms.Cursors.Hand;
			this.payPalImageBox.Image = ((System.Drawing.Image)(resources.GetObject("payPalImageBox.Image")));
			this.payPalImageBox.Location = new System.Drawing.Point(548, 108);
			this.payPalImageBox.Name = "payPalImageBox";
			this.payPalImageBox.Size = new System.Drawing.Size(60, 38);
			this.payPalImageBox.TabIndex = 13;
			this.payPalImageBox.TabStop = false;
			this.payPalImageBox.MouseLeave += new System.EventHandler(this.payPalImageBox_MouseLeave);
			this.payPalImageBox.Click += new System.EventHandler(this.payPalImageBox_Click);
			this.payPalImageBox.MouseHover += new System.EventHandler(this.payPalImageBox_MouseHover);
			// 
			// regExpLink
			// 
			this.regExpLink.AutoSize = true;
			this.regExpLink.Location = new System.Drawing.Point(164, 116);
			this.regExpLink.Name = "regExpLink";
			this.regExpLink.Size = new System.Drawing.Size(13, 13);
			this.regExpLink.TabIndex = 12;
			this.regExpLink.TabStop = true;
			this.regExpLink.Text = "?";
			this.regExpLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.regExpLink.UseMnemonic = false;
			this.regExpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.regExpLink_LinkClicked);
			this.regExpLink.MouseHover += new System.EventHandler(this.regExpLink_MouseHover);
			// 
			// recentBtn
			// 
			this.recentBtn.Location = new System.Drawing.Point(533, 70);
			this.recentBtn.Name = "recentBtn";
			this.recentBtn.Size = new System.Drawing.Size(75, 23);
			this.recentBtn.TabIndex = 11;
			this.recentBtn.Text = "Recent >";
			this.recentBtn.UseVisualStyleBackColor = true;
			this.recentBtn.Click += new System.EventHandler(this.recentBtn_Click);
			// 
			// findBtn
			// 
			this.findBtn.Enabled = false;
			this.findBtn.Location = new System.Drawing.Point(533, 41);
			this.findBtn.Name = "findBtn";
			this.findBtn.Size = new System.Drawing.Size(75, 23);
			this.findBtn.TabIndex = 10;
			this.findBtn.Text = "&Find All";
			this.findBtn.UseVisualStyleBackColor = true;
			this.findBtn.Click += new System.EventHandler(this.findBtn_Click);
			// 
			// typesComboBox
			// 
			this.typesComboBox.FormattingEnabled = true;
			this.typesComboBox.Items.AddRange(new object[] {
            "*.*",
            "*.txt",
            "*.cs;*.resx;*.xsd;*.wsdl;*.xml;*.htm;*.html;*.css",
            "*.c;*.cpp;*.cxx;*.cc;*.tli;*.tlh;*.h;*.hpp;*.hxx;*.hh;*.inl;*.rc;*.resx;*.idl;*.asm;*" +
                ".inc;*.cs",
            "*.php;*.pl;*.cgi;*.cfm"});
			this.typesComboBox.Location = new System.Drawing.Point(281, 113);
			this.typesComboBox.Name = "typesComboBox";
			this.typesComboBox.Size = new System.Drawing.Size(226, 21);
			this.typesComboBox.TabIndex = 9;
			this.typesComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.controlPanel_KeyPress);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(278, 97);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(119, 13);
			this.label3.TabIndex = 11;
			this.label3.Text = "Look at these file types:";
			// 
			// subDirsCheckBox
			// 
			this.subDirsCheckBox.AutoSize = true;
			this.subDirsCheckBox.Location = new System.Drawing.Point(281, 68);
			this.subDirsCheckBox.Name = "subDirsCheckBox";
			this.subDirsCheckBox.Size = new System.Drawing.Size(115, 17);
			this.subDirsCheckBox.TabIndex = 8;
			this.subDirsCheckBox.Text = "Include sub-folders";
			this.subDirsCheckBox.UseVisualStyleBackColor = true;
			this.subDirsCheckBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.controlPanel_KeyPress);
			// 
			// browseBtn
			// 
			this.browseBtn.Location = new System.Drawing.Point(483, 41);
			this.browseBtn.Name = "browseBtn";
			this.browseBtn.Size = new System.Drawing.Size(24, 23);
			this.browseBtn.TabIndex = 7;
			this.browseBtn.Text = "...";
			this.browseBtn.UseVisualStyleBackColor = true;
			this.browseBtn.Click += new System.EventHandler(this.browseBtn_Click);
			// 
			// folderComboBox
			// 
			this.folderComboBox.DropDownWidth = 226;
			this.folderComboBox.FormattingEnabled = true;
			this.folderComboBox.Location = new System.Drawing.Point(281, 41);
			this.folderComboBox.Name = "folderComboBox";
			this.folderComboBox.Size = new System.Drawing.Size(200, 21);
			this.folderComboBox.TabIndex = 6;
			this.folderComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.controlPanel_KeyPress);
			this.folderComboBox.TextChanged += new System.EventHandler(this.folderComboBox_TextChanged);
			this.folderComboBox.TextUpdate += new System.EventHandler(this.folderComboBox_TextUpdate);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(278, 25);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(45, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "Look in:";
			// 
			// regExpCheckBox
			// 
			this.regExpCheckBox.AutoSize = true;
			this.regExpCheckBox.Location = new System.Drawing.Point(30, 114);
			this.regExpCheckBox.Name = "regExpCheckBox";
			this.regExpCheckBox.Size = new System.Drawing.Size(138, 17);
			this.regExpCheckBox.TabIndex = 5;
			this.regExpCheckBox.Text = "Use regular expressions";
			this.regExpCheckBox.UseVisualStyleBackColor = true;
			this.regExpCheckBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.controlPanel_KeyPress);
			// 
			// wordCheckBox
			// 
			this.wordCheckBox.AutoSize = true;
			this.wordCheckBox.Location = new System.Drawing.Point(30, 91);
			this.wordCheckBox.Name = "wordCheckBox";
			this.wordCheckBox.Size = new System.Drawing.Size(113, 17);
			this.wordCheckBox.TabIndex = 4;
			this.wordCheckBox.Text = "Match whole word";
			this.wordCheckBox.UseVisualStyleBackColor = true;
			this.wordCheckBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.controlPanel_KeyPress);
			// 
			// caseCheckBox
			// 
			this.caseCheckBox.AutoSize = true;
			this.caseCheckBox.Location = new System.Drawing.Point(30, 68);
			this.caseCheckBox.Name = "caseCheckBox";
			this.caseCheckBox.Size = new System.Drawing.Size(82, 17);
			this.caseCheckBox.TabIndex = 3;
			this.caseCheckBox.Text = "Match case";
			this.caseCheckBox.UseVisualStyleBackColor = true;
			this.caseCheckBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.controlPanel_KeyPress);
			// 
			// whatComboBox
			// 
			this.whatComboBox.FormattingEnabled = true;
			this.whatComboBox.Location = new System.Drawing.Point(30, 41);
			this.whatComboBox.Name = "whatComboBox";
			this.whatComboBox.Size = new System.Drawing.Size(226, 21);
			this.whatComboBox.TabIndex = 1;
			this.whatComboBox.SelectedIndexChanged += new System.EventHandler(this.whatComboBox_TextUpdate);
			this.whatComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.controlPanel_KeyPress);
			this.whatComboBox.TextChanged += new System.EventHandler(this.whatComboBox_TextChanged);
			this.whatComboBox.TextUpdate += new System.EventHandler(this.whatComboBox_TextUpdate);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(27, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Find what:";
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.Location = new System.Drawing.Point(0, 24);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add(this.matchedFilesList);
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this.matchedLinesList);
			this.splitContainer.Size = new System.Drawing.Size(632, 406);
			this.splitContainer.SplitterDistance = 193;
			this.splitContainer.TabIndex = 3;
			this.splitContainer.TabStop = false;
			// 
			// matchedFilesList
			// 
			this.matchedFilesList.AutoArrange = false;
			this.matchedFilesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFilename,
            this.columnHeaderMatches});
			this.matchedFilesList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.matchedFilesList.FullRowSelect = true;
			this.matchedFilesList.GridLines = true;
			this.matchedFilesList.HideSelection = false;
			this.matchedFilesList.Location = new System.Drawing.Point(0, 0);
			this.matchedFilesList.MultiSelect = false;
			this.matchedFilesList.Name = "matchedFilesList";
			this.matchedFilesList.Size = new System.Drawing.Size(632, 193);
			this.matchedFilesList.SmallImageList = this.imageList;
			this.matchedFilesList.TabIndex = 0;
			this.matchedFilesList.UseCompatibleStateImageBehavior = false;
			this.matchedFilesList.View = System.Windows.Forms.View.Details;
			this.matchedFilesList.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.matchedFilesList_QueryContinueDrag);
			this.matchedFilesList.ItemActivate += new System.EventHandler(this.matchedFilesList_ItemActivate);
			this.matchedFilesList.SelectedIndexChanged += new System.EventHandler(this.matchedFilesList_SelectedIndexChanged);
			this.matchedFilesList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.matchedFilesList_MouseUp);
			this.matchedFilesList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.matchedFilesList_MouseMove);
			this.matchedFilesList.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.matchedFilesList_GiveFeedback);
			this.matchedFilesList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.matchedFilesList_MouseDown);
			// 
			// columnHeaderFilename
			// 
			this.columnHeaderFilename.Tag = "1";
			this.columnHeaderFilename.Text = "Filename";
			this.columnHeaderFilename.Width = 538;
			// 
			// columnHeaderMatches
			// 
			this.columnHeaderMatches.Tag = "2";
			this.columnHeaderMatches.Text = "Matches";
			this.columnHeaderMatches.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// matchedLinesList
			// 
			this.matchedLinesList.AllowDrop = true;
			this.matchedLinesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderText,
            this.columnHeaderLine,
            this.columnHeaderCol});
			this.matchedLinesList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.matchedLinesList.FullRowSelect = true;
			this.matchedLinesList.GridLines = true;
			this.matchedLinesList.HideSelection = false;
			this.matchedLinesList.Location = new System.Drawing.Point(0, 0);
			this.matchedLinesList.MultiSelect = false;
			this.matchedLinesList.Name = "matchedLinesList";
			this.matchedLinesList.Size = new System.Drawing.Size(632, 209);
			this.matchedLinesList.TabIndex = 0;
			this.matchedLinesList.UseCompatibleStateImageBehavior = false;
			this.matchedLinesList.View = System.Windows.Forms.View.Details;
			this.matchedLinesList.ItemActivate += new System.EventHandler(this.matchedLinesList_ItemActivate);
			this.matchedLinesList.SelectedIndexChanged += new System.EventHandler(this.matchedLinesList_SelectedIndexChanged);
			// 
			// columnHeaderText
			// 
			this.columnHeaderText.Tag = "1";
			this.columnHeaderText.Text = "Text";
			this.columnHeaderText.Width = 476;
			// 
			// columnHeaderLine
			// 
			this.columnHeaderLine.Tag = "2";
			this.columnHeaderLine.Text = "Line";
			this.columnHeaderLine.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// columnHeaderCol
			// 
			this.columnHeaderCol.Tag = "2";
			this.columnHeaderCol.Text = "Col";
			this.columnHeaderCol.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// backgroundWorker
			// 
			this.backgroundWorker.WorkerSupportsCancellation = true;
			this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
			this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.progressBar,
            this.statusLabel});
			this.statusStrip.Location = new System.Drawing.Point(0, 584);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.statusStrip.Size = new System.Drawing.Size(632, 22);
			this.statusStrip.TabIndex = 15;
			this.statusStrip.Text = "statusStrip1";
			// 
			// progressBar
			// 
			this.progressBar.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.progressBar.Name = "progressBar";
			this.progressBar.RightToLeftLayout = true;
			this.progressBar.Size = new System.Drawing.Size(100, 16);
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.progressBar.Visible = false;
			// 
			// statusLabel
			// 
			this.statusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(38, 17);
			this.statusLabel.Text = "Ready";
			// 
			// regExpToolTip
			// 
			this.regExpToolTip.ToolTipTitle = "Read about regular expressions:";
			// 
			// supportToolTip
			// 
			this.supportToolTip.ToolTipTitle = "Support Find In Files:";
			// 
			// fileContextMenuStrip
			// 
			this.fileContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openWithNotepadToolStripMenuItem,
            this.openContainingFolderToolStripMenuItem});
			this.fileContextMenuStrip.Name = "fileContextMenuStrip";
			this.fileContextMenuStrip.ShowImageMargin = false;
			this.fileContextMenuStrip.Size = new System.Drawing.Size(174, 48);
			// 
			// openWithNotepadToolStripMenuItem
			// 
			this.openWithNotepadToolStripMenuItem.Name = "openWithNotepadToolStripMenuItem";
			this.openWithNotepadToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
			this.openWithNotepadToolStripMenuItem.Text = "Open with Notepad";
			this.openWithNotepadToolStripMenuItem.Click += new System.EventHandler(this.openWithNotepadToolStripMenuItem_Click);
			// 
			// openContainingFolderToolStripMenuItem
			// 
			this.openContainingFolderToolStripMenuItem.Name = "openContainingFolderToolStripMenuItem";
			this.openContainingFolderToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
			this.openContainingFolderToolStripMenuItem.Text = "Open Containing Folder";
			this.openContainingFolderToolStripMenuItem.Click += new System.EventHandler(this.openContainingFolderToolStripMenuItem_Click);
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
			this.folderBrowserDialog.ShowNewFolderButton = false;
			// 
			// lineContextMenuStrip
			// 
			this.lineContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openInNotepadAndScrollToLineToolStripMenuItem});
			this.lineContextMenuStrip.Name = "lineContextMenuStrip";
			this.lineContextMenuStrip.ShowImageMargin = false;
			this.lineContextMenuStrip.Size = new System.Drawing.Size(198, 48);
			// 
			// openInNotepadAndScrollToLineToolStripMenuItem
			// 
			this.openInNotepadAndScrollToLineToolStripMenuItem.Name = "openInNotepadAndScrollToLineToolStripMenuItem";
			this.openInNotepadAndScrollToLineToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
			this.openInNotepadAndScrollToLineToolStripMenuItem.Text = "Open in Notepad and Locate";
			this.openInNotepadAndScrollToLineToolStripMenuItem.Click += new System.EventHandler(this.openInNotepadAndScrollToLineToolStripMenuItem_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(632, 606);
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.ctlPanel);
			this.Controls.Add(this.menuStrip);
			this.Controls.Add(this.statusStrip);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip;
			this.MinimumSize = new System.Drawing.Size(640, 34);
			this.Name = "MainForm";
			this.Text = "Find In Files";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.ctlPanel.ResumeLayout(false);
			this.ctlPanelGroup.ResumeLayout(false);
			this.ctlPanelGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.payPalImageBox)).EndInit();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.fileContextMenuStrip.ResumeLayout(false);
			this.lineContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Signature used by AddFileItem to re-invoke itself on the UI thread.
		/// </summary>
		delegate void AddFileItemCallback(ListViewItem fileItem);

		/// <summary>
		/// This class stores a complete find.
		/// A list of these is maintained for the recent searches feature.
		/// Recent searches are saved/restored from the settings.
		/// </summary>
		class FindOperation : IDisposable
		{
			/// <summary>
			/// Search parameters as the control panel held them when Find All was clicked; the
			/// worker reads only this copy.
			/// </summary>
			public string Folder;
			public string What;
			public string Types;
			public bool RegExp;
			public bool SubDirs;
			public bool Case;
			public bool Word;

			/// <summary>
			/// Holds no unmanaged resources, so there is nothing to release.
			/// </summary>
			public void Dispose()
			{
			}

			/// <summary>
			/// Lets the user know what they = "find folder \"x\" for what \"y\" in files \"z\""
			/// </summary>
			/// <returns>Description of all search parameters</returns>
			public string AsString()
			{
				// Example: What "foo", Case and SubDirs set, Folder "C:\src", Types "*.cs" gives:
				// Find "foo", Match case, Recursive, in "C:\src", *.cs.
				string result = "Find ";

				result += "\"" + What + "\"";
				if (Case) result += ", Match case";
				if (Word) result += ", Whole word only";
				if (SubDirs) result += ", Recursive";
				if (RegExp) result += ", using Regular expressions";
				if (Folder != null) result += ", in \"" + Folder + "\"";
				if (Types != null) result += ", " + Types;

				return result;
			}

			/// <summary>
			/// Compares for searches equality
			/// </summary>
			/// <param name="other"></param>
			/// <returns></returns>
			public bool EqualTo(FindOperation other)
			{
				// String == compares ordinally, so "Foo" and "foo" count as different searches in
				// the recent list.
				return ((this.Folder == other.Folder) &&
						(this.What == other.What) &&
						(this.Types == other.Types) &&
						(this.RegExp == other.RegExp) &&
						(this.SubDirs == other.SubDirs) &&
						(this.Case == other.Case) &&
						(this.Word == other.Word));
			}

			/// <summary>
			/// Each search lives in its own subkey "section\name"; missing values fall back to
			/// empty strings and false.
			/// </summary>
			public void ReadFromSettings(string section, string name)
			{
				Settings.ReadString(out Folder, section + "\\" + name, "Folder", "");
				Settings.ReadString(out What, section + "\\" + name, "What", "");
				Settings.ReadString(out Types, section + "\\" + name, "Types", "");
				Settings.ReadBool(out RegExp, section + "\\" + name, "RegExp", false);
				Settings.ReadBool(out SubDirs, section + "\\" + name, "SubDirs", false);
				Settings.ReadBool(out Case, section + "\\" + name, "Case", false);
				Settings.ReadBool(out Word, section + "\\" + name, "Word", false);
			}

			public void WriteToSettings(string section, string name)
			{
				Settings.WriteString(section + "\\" + name, "Folder", Folder);
				Settings.WriteString(section + "\\" + name, "What", What);
				// A null Types is stored as an empty string.
				Settings.WriteString(section + "\\" + name, "Types", Types == null ? "" : Types);
				Settings.WriteBool(section + "\\" + name, "RegExp", RegExp);
				Settings.WriteBool(section + "\\" + name, "SubDirs", SubDirs);
				Settings.WriteBool(section + "\\" + name, "Case", Case);
				Settings.WriteBool(section + "\\" + name, "Word", Word);
			}
		}

		/// <summary>
		/// This class stores a single match within a line of a file.
		/// </summary>
		class MatchedLine
		{
			public string Line;			// Text of the matched line
			public int LineNumber;		// Line number in file of matched line
			public int Index;			// position of match in matched line (0-based)
			/// <summary>
			/// Together with Index, gives the span selected in Notepad by OpenInNotepad.
			/// </summary>
			public int Length; // length of match
		}

		/// <summary>
		/// This class stores a file that was a match and
		/// all the lines in that file that matched.
		/// </summary>
		class FileResult
		{
			public string Filename;
			/// <summary>
			/// One entry per match, so a line with two matches appears twice, each with its own
			/// Index.
			/// </summary>
			public System.Collections.Generic.List<MatchedLine> MatchedLines = new System.Collections.Generic.List<MatchedLine>();
		}

		// Store the context of the mouse drag for drag-and-drop (see matchedFilesList_MouseDown)
		int mouseDragItemIndex = -1;
		/// <summary>
		/// Press area around the mouse-down point; Rectangle.Empty means no drag is armed.
		/// </summary>
		Rectangle mouseDragZone = Rectangle.Empty;
		Point mouseDragOffset = Point.Empty;

		/// <summary>
		/// Most recent first, capped at 10 entries by findBtn_Click and WriteSettings.
		/// </summary>
		List<FindOperation> recentSearches = new List<FindOperation>(10);

		/// <summary>
		/// Construct the MainForm
		/// </summary>
		public MainForm()
		{
			// Set before the controls exist so other classes can reach the form as soon as it is
			// built.
			Instance = this;
			InitializeComponent();
			ctlPanelNormalHeight = ctlPanel.Size.Height;
		}

		/// <summary>
		/// Initialize MainForm
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainForm_Load(object sender, EventArgs e)
		{
			// Settings go first so the saved panel and window sizes feed the minimum-size
			// calculation.
			ReadSettings();
			UpdateMinimumSize();

			// Appear to have proper version info even when debugging
			Text = Program.Product + " " + Program.Version;

			// Details of using a LinkLabel as an HTML style link
			regExpLink.TabStop = false;

			// Style custom ListView controls for enhanced Vista experience
			API.SendMessage(this.matchedFilesList.Handle, API.LVM_SETEXTENDEDLISTVIEWSTYLE, 0, API.SendMessage(this.matchedFilesList.Handle, API.LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0) | API.LVS_EX_DOUBLEBUFFER);
			// Reads the current extended style and ORs in double buffering, so styles set earlier
			// are kept.
			API.SendMessage(this.matchedLinesList.Handle, API.LVM_SETEXTENDEDLISTVIEWSTYLE, 0, API.SendMessage(this.matchedLinesList.Handle, API.LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0) | API.LVS_EX_DOUBLEBUFFER);

			// Setup "Click column header to sort feature"
			matchedFilesListSorter = new LVSorter(ref matchedFilesList);
			matchedLinesListSorter = new LVSorter(ref matchedLinesList);
			// The lines list starts out sorted by line number.
			matchedLinesListSorter.Column = this.columnHeaderLine.Index; // initial setting
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Every close path saves window layout, histories and recent searches.
			WriteSettings();
		}

		private void ReadSettings()
		{
			int Value;

			// Read Window Size/Location/Layout
			if (Settings.ReadInt(out Value, "Window", "Top", 0)) Top = Value;
			// Each value is applied only when ReadInt reports success, so a missing key leaves the
			// designer value in place.
			if (Settings.ReadInt(out Value, "Window", "Left", 0)) Left = Value;
			if (Settings.ReadInt(out Value, "Window", "Width", 0)) Width = Value;
			if (Settings.ReadInt(out Value, "Window", "Height", 0)) Height = Value;
			if (Settings.ReadInt(out Value, "Window", "Splitter", 0)) splitContainer.SplitterDistance = Value;
			if (Settings.ReadInt(out Value, "Window", "FilenameColumnWidth", 0)) columnHeaderFilename.Width = Value;
			if (Settings.ReadInt(out Value, "Window", "LineColumnWidth", 0)) columnHeaderLine.Width = Value;

			// Load Control Panel Search History
			string[] SearchHistory;
			if (Settings.GetStrings(out SearchHistory, "Control Panel", "Search History"))
			{
				for (int c = 0; c < SearchHistory.Length; c++)
				{
					// Contains skips duplicates, so history entries equal to designer presets such
					// as "*.*" are not added twice.
					if (!whatComboBox.Items.Contains(SearchHistory[c]))
						whatComboBox.Items.Add(SearchHistory[c]);
				}
			}

			// Load Control Panel Folder History
			string[] FolderHistory;
			if (Settings.GetStrings(out FolderHistory, "Control Panel", "Folder History"))
			{
				for (int c = 0; c < FolderHistory.Length; c++)
				{
					if (!folderComboBox.Items.Contains(FolderHistory[c]))
						folderComboBox.Items.Add(FolderHistory[c]);
				}
			}

			// Load Control Panel Types History
			string[] TypesHistory;
			if (Settings.GetStrings(out TypesHistory, "Control Panel", "Types History"))
			{
				for (int c = 0; c < TypesHistory.Length; c++)
				{
					if (!typesComboBox.Items.Contains(TypesHistory[c]))
						typesComboBox.Items.Add(TypesHistory[c]);
				}
			}

			// Load Recent Searches List
			string[] Searches;
			// Each key name under "Recent Searches" is one saved search, written by WriteSettings
			// as "0", "1" and so on.
			if (Settings.GetKeyNames(out Searches, "Recent Searches"))
			{
				for (int c = 0; c < Searches.Length; c++)
				{
					FindOperation Find = new FindOperation();
					// Entries with an empty What are dropped, so they never reach the recent menu.
					Find.ReadFromSettings("Recent Searches", Searches[c]);

					// Don't Add Bad Searches
					if (Find.What.Length > 0) recentSearches.Add(Find);
				}
			}

			// Initialize Settings
			if (recentSearches.Count > 0) FillInFindParameters(recentSearches[0]);
		}

		/// <summary>
		/// Each list key is deleted before rewriting, so entries removed in this session don't
		/// survive in the stored settings.
		/// </summary>
		private void WriteSettings()
		{
			// A minimized window sits off-screen at a tiny size, so its normal bounds are saved
			Rectangle bounds = WindowState == FormWindowState.Minimized ? RestoreBounds : Bounds;
			Settings.WriteInt("Window", "Top", bounds.Top);
			Settings.WriteInt("Window", "Left", bounds.Left);
			Settings.WriteInt("Window", "Width", bounds.Width);
			Settings.WriteInt("Window", "Height", bounds.Height);
			// Splitter and column widths are saved alongside the window bounds so ReadSettings can
			// restore the same layout.
			Settings.WriteInt("Window", "Splitter", splitContainer.SplitterDistance);
			Settings.WriteInt("Window", "FilenameColumnWidth", columnHeaderFilename.Width);
			Settings.WriteInt("Window", "LineColumnWidth", columnHeaderLine.Width);

			// Save Control Panel Search History
			Settings.DeleteKey("Control Panel", "Search History");
			// Only the first 20 entries are kept, matching the cap that findBtn_Click enforces.
			for (int c = 0; c < whatComboBox.Items.Count && c < 20; c++)
			{
				string what = whatComboBox.Items[c] as string;
				if (what.Length > 0) Settings.AddString("Control Panel", "Search History", what);
			}

			// Save Control Panel Folder History
			Settings.DeleteKey("Control Panel", "Folder History");
			for (int c = 0; c < folderComboBox.Items.Count && c < 20; c++)
			{
				string folder = folderComboBox.Items[c] as string;
				if (folder.Length > 0) Settings.AddString("Control Panel", "Folder History", folder);
			}

			// Save Control Panel Types History
			Settings.DeleteKey("Control Panel", "Types History");
			for (int c = 0; c < typesComboBox.Items.Count && c < 20; c++)
			{
				string types = typesComboBox.Items[c] as string;
				if (types.Length > 0) Settings.AddString("Control Panel", "Types History", types);
			}

			// Save Recent Searches List
			Settings.DeleteSection("Recent Searches");
			// Key names are the list positions, so index 0 is the newest search and is filled in
			// at the next start.
			for (int c = 0; c < recentSearches.Count && c < 10; c++)
				recentSearches[c].WriteToSettings("Recent Searches", c.ToString());
		}

		/// <summary>
		/// Keeps the form tall enough to show the menu, status strip and control panel with no room
		/// for results.
		/// </summary>
		private void UpdateMinimumSize()
		{
			// The last term is the window frame height. With designer sizes 24 + 22 + 154 and a
			// 30-pixel frame, the minimum height is 230.
			this.MinimumSize = new Size(640, menuStrip.Size.Height + statusStrip.Size.Height + ctlPanel.Size.Height + (this.Size.Height - this.ClientSize.Height));
		}

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Puts a backslash before each character from chars so a plain search text is matched
		/// literally.
		/// </summary>
		private void EscapeString(ref string str, char[] chars)
		{
			// After an insert the found character moves to c + 1, so the next search starts at c +
			// 2. Example: "a.b" becomes "a\.b" and the scan resumes at index 3.
			for (int c = str.IndexOfAny(chars); c >= 0; c = str.IndexOfAny(chars, c + 2))
			{
				str = str.Insert(c, "\\");
			}
		}

		// This function runs in a background thread and does the actual work
		private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			// Copy off the search parameters here so nothing changes while processing
			FindOperation find = e.Argument as FindOperation;

			// RegEx Compile Options 
			RegexOptions options = RegexOptions.None;
			// One compiled pattern is reused for every line of every file in this search.
			options = options | RegexOptions.Compiled; // Fastest but takes some time to compile pattern into memory (use for numerous searches and/or robust patterns)

			if (find.Case == false)
				options = options | RegexOptions.IgnoreCase;

			// Parse string for special characters
			string what = find.What;

			// Without the RegExp option, "1+1" is escaped to "1\+1" and matches that text
			// literally.
			if (find.RegExp == false)
				EscapeString(ref what, ".^$*+?{[]|\\()".ToCharArray());
			// "cat" becomes "\bcat\b", which matches in "the cat" but not in "concat".
			if (find.Word == true)
				what = "\\b" + what + "\\b";

			// Construct RegEx for Matching
			Regex regex;
			try
			{
				// An invalid pattern, such as an unbalanced "(" with RegExp on, throws
				// ArgumentException here, and no folder is scanned.
				regex = new Regex(what, options);
			}
			catch (ArgumentException err)
			{
				// Pass control of the UI to us
				Control.CheckForIllegalCrossThreadCalls = false;
				MessageBox.Show(this, "Error: " + err.Message);

				// Restore default
				Control.CheckForIllegalCrossThreadCalls = true;
				return;
			}

			// Start Processing Folders
			ProcessDirectory(find, find.Folder, regex);
		}

		/// <summary>
		/// Recursively scans all the files in a folder (and subfolders if needed)
		/// </summary>
		/// <param name="regex">Regular Expression to search</param>
		/// <param name="folder">The folder to look in</param>
		private void ProcessDirectory(FindOperation find, string folder, Regex regex)
		{
			// Search for the specified files in this folder
			string[] Types = find.Types.Split(",;".ToCharArray());
			// The types field may separate patterns with commas or semicolons, with or without
			// spaces. Each pattern is a separate GetFiles call on this folder only, and recursion is
			// handled below.
			for (int c = 0; c < Types.Length; c++)
			{
				// Searches this folder only. Exceptions from the starting folder reach
				// RunWorkerCompleted as e.Error.
				string[] Matches = Directory.GetFiles(folder, Types[c].Trim());

				// Process the files we found
				foreach (string file in Matches)
				{
					// FindOperation was canceled
					if (backgroundWorker.CancellationPending == true) return;

					// The cancel check before each file returns from this folder level, and the
					// parent loop's check then stops the rest.
					ProcessFile(find, file, regex);
				}
			}

			// If user wants subdirectories too, then recursively process them now
			if (find.SubDirs == true)
			{
				// Search for subfolders
				string[] Folders = Directory.GetDirectories(folder);

				// Process subfolders we found
				foreach (string subfolder in Folders)
				{
					// FindOperation was canceled
					if (backgroundWorker.CancellationPending == true) break;

					// A subfolder that throws UnauthorizedAccessException is skipped whole, files
					// and deeper folders included, and the scan goes on with its siblings.
					try
					{
						ProcessDirectory(find, subfolder, regex);
					}
					catch (UnauthorizedAccessException)
					{
						// skip subfolders that can't be read
					}
				}
			}
		}

		/// <summary>
		/// Treats a line as text unless it holds a character below 0x100, other than tab, whose low
		/// seven bits are a control code (below 32) or 127.
		/// </summary>
		private static bool IsPrintable(ref string line)
		{
			// Example: '\0' and 0x85 fail (their low bits are 0 and 5), 'é' (0xE9, low bits 105)
			// passes, and every character from 0x100 up passes.
			for (int i = 0; i < line.Length; i++)
				if (line[i] != '\t' && line[i] < 0x100 && ((line[i] & 0x7f) < 32 || (line[i] & 0x7f) > 126)) return false;

			return true;
		}

		/// <summary>
		/// Process a single file and render the results in the match list
		/// </summary>
		/// <param name="regex">Regular Expression to find</param>
		/// <param name="filename">The file to work on</param>
		private void ProcessFile(FindOperation find, string filename, Regex regex)
		{
			// Declared outside the try so the reader can be closed after any exception.
			StreamReader sr = null;

			try
			{
				// Get read access to file
				sr = File.OpenText(filename);

				FileResult Result = new FileResult();
				Result.Filename = filename;

				// Read each line in the file
				bool isBinaryFile = false;
				int lineNumber = 0;
				// ReadLine strips the line break, so only characters inside the line are checked.
				// A cancel stops reading mid-file.
				for (string line = sr.ReadLine(); line != null && backgroundWorker.CancellationPending == false; line = sr.ReadLine())
				{
					// Skip invalid files
					if (!IsPrintable(ref line))
					{
						// A single non-printable line marks the whole file as binary, and none of
						// its matches are reported.
						isBinaryFile = true;
						break;
					}

					// Line numbers are 1-based, counted over lines already read.
					lineNumber++;

					// Determine matches
					MatchCollection matches = regex.Matches(line);

					// Store each match for this line
					foreach (Match match in matches)
					{
						// Zero-length matches, such as "x*" at a position without an x, are not
						// recorded.
						if (match.Length > 0)
						{
							MatchedLine ml = new MatchedLine();
							
							ml.Index = match.Index;
							ml.Length = match.Length;
							ml.LineNumber = lineNumber;
							ml.Line = line;

							Result.MatchedLines.Add(ml);
						}
					}
				}

				// If there was a match, render it
				if(isBinaryFile == false && Result.MatchedLines.Count > 0)
					AddFileResult(Result);
			}
			catch (Exception)
			{
				// skip files that can't be read
			}

			// Runs after both success and the swallowed exception, so no reader is left open.
			if (sr != null) sr.Close();	// always close file
		}

		/// <summary>
		/// Add a matching file and number of matches to the matched files list
		/// </summary>
		private void AddFileResult(FileResult result)
		{
			ListViewItem item = new ListViewItem();
			// The Tag keeps the full result, so the lines list can be filled later without reading
			// the file again.
			item.Tag = result;
			item.Text = result.Filename;
			item.ToolTipText = result.Filename;
			// Second column holds the match count: the number of recorded matches, not of distinct
			// lines.
			item.SubItems.Add(String.Format("{0}", result.MatchedLines.Count));
			AddFileItem(item);
		}

		/// <summary>
		/// Add a matching file to the matched file list and synchronize with main user interface thread as needed
		/// </summary>
		/// <param name="fileItem">The file to add to the list</param>
		private void AddFileItem(ListViewItem fileItem)
		{
			// Check to see if the list is in a different thread (when called by this backgrounds worker thread it usually is)
			if (matchedFilesList.InvokeRequired)
			{
				// If called from a background thread, paramaters are queued and serviced at a later time by the main UI thread
				AddFileItemCallback addItem = new AddFileItemCallback(AddFileItem);
				// Control.Invoke blocks the worker until the UI thread has run the call, so items
				// arrive in scan order.
				matchedFilesList.Invoke(addItem, new object[] { fileItem });
			}
			else
			{
				// Determine Shell Icon Index
				IntPtr pidl;
				uint pchEaten;
				API.FILE_ATTRIBUTE dwAttributes = 0;
				API.SHGFI uFlags = API.SHGFI.ICON | API.SHGFI.PIDL | API.SHGFI.SYSICONINDEX;
				API.SHFILEINFO psfi = new API.SHFILEINFO();

				// Turns the file path into a shell item ID list, which the PIDL flag below tells
				// SHGetFileInfo to expect.
				API.SHParseDisplayName(fileItem.Text, IntPtr.Zero, out pidl, 0, out pchEaten);

				// Workaround for network files not found due to attribute constraints
				dwAttributes = API.FILE_ATTRIBUTE.NORMAL;

				// With SYSICONINDEX, iIcon is the system image list index. It becomes the cache
				// key, so each distinct icon is added once.
				API.SHGetFileInfo(pidl, dwAttributes, ref psfi, API.cbFileInfo, uFlags | API.SHGFI.USEFILEATTRIBUTES | API.SHGFI.SMALLICON);

				if (!imageList.Images.ContainsKey(psfi.iIcon.ToString()))
					imageList.Images.Add(psfi.iIcon.ToString(), Icon.FromHandle(psfi.hIcon));

				// Both new and cached icons are found by the same key, so files of one type share
				// a single image.
				fileItem.ImageIndex = imageList.Images.IndexOfKey(psfi.iIcon.ToString());

				// The image list keeps its own copy of the icon
				API.DestroyIcon(psfi.hIcon);
				// The ID list comes from the shell allocator and is released once the icon lookup
				// is done.
				System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pidl);

				// Add item and display result in user interface
				matchedFilesList.BeginUpdate();
				matchedFilesList.Items.Add(fileItem);
				matchedFilesList.EndUpdate();

				// Progress text shows the running count of files with matches, not of files
				// scanned.
				statusLabel.Text = String.Format("Working, {0} files found...", this.matchedFilesList.Items.Count);
			}
		}

		/// <summary>
		/// Toggles the control panel between full height and a strip that shows only the min/max
		/// button.
		/// </summary>
		private void minMaxBtn_Click(object sender, EventArgs e)
		{
			if (ctlPanelMinimized == true)
			{
				// Width is given as 0 because the panel is docked to the bottom and its width
				// follows the form.
				ctlPanel.Size = new Size(0, ctlPanelNormalHeight);
				this.ctlPanelGroup.Enabled = true;
			}
			else
			{
				// Collapsed height equals the status strip height, 22 pixels at design size,
				// enough for the 20-pixel button.
				ctlPanel.Size = new Size(0, statusStrip.Size.Height);
				// Disabled controls can't take focus, so the hidden fields can't be reached with
				// Tab.
				this.ctlPanelGroup.Enabled = false;
			}

			ctlPanelMinimized = !ctlPanelMinimized;

			// Recomputes the form's minimum height from the panel's new height.
			UpdateMinimumSize();
		}

		private void whatComboBox_TextUpdate(object sender, EventArgs e)
		{
		}

		private void folderComboBox_TextUpdate(object sender, EventArgs e)
		{
		}

		private void UpdateFindBtnStatus()
		{
			// Find All needs both a search text and a folder. File types may be empty and default
			// to "*.*".
			findBtn.Enabled = (whatComboBox.Text.Length > 0 && folderComboBox.Text.Length > 0);
		}

		private void findBtn_Click(object sender, EventArgs e)
		{
			// While a search runs, the same button stops it. It stays disabled until
			// RunWorkerCompleted resets it.
			if (this.backgroundWorker.IsBusy == true)
			{
				this.backgroundWorker.CancelAsync();
				findBtn.Text = "Stopping...";
				findBtn.Enabled = false;
				return;
			}

			// Update the MRU list on the find ComboBox
			if (whatComboBox.SelectedIndex < 0)
			{
				// A negative SelectedIndex means the text was typed, so it is put first in the
				// history and selected. Running it again finds it already selected.
				whatComboBox.Items.Insert(0, whatComboBox.Text);
				whatComboBox.SelectedIndex = 0;
			}
			if (folderComboBox.SelectedIndex < 0)
			{
				folderComboBox.Items.Insert(0, folderComboBox.Text);
				folderComboBox.SelectedIndex = 0;
			}
			if (typesComboBox.SelectedIndex < 0)
			{
				typesComboBox.Items.Insert(0, typesComboBox.Text);
				typesComboBox.SelectedIndex = 0;
			}
			// Removing index 20 repeatedly trims the list to 20 entries. For example, 21 items
			// lose only the last.
			while (whatComboBox.Items.Count > 20)
				whatComboBox.Items.RemoveAt(20);
			while (folderComboBox.Items.Count > 20)
				folderComboBox.Items.RemoveAt(20);
			while (typesComboBox.Items.Count > 20)
				typesComboBox.Items.RemoveAt(20);

			// Normalize search parameters
			FindOperation find = new FindOperation();
			// The worker gets this object, not the controls, so later edits in the panel don't
			// affect a running search.
			find.Folder = folderComboBox.Text;
			find.What = whatComboBox.Text;
			find.Types = typesComboBox.Text;
			find.Case = caseCheckBox.Checked;
			find.Word = wordCheckBox.Checked;
			find.RegExp = regExpCheckBox.Checked;
			find.SubDirs = subDirsCheckBox.Checked;

			// Protect against bad entry
			if (find.Types == null) find.Types = "";

			// Protect against unspecified types
			if (find.Types == "") find.Types = "*.*";

			// Manage recent searches list
			for (int c = 0; c < recentSearches.Count; c++)
				if (recentSearches[c].EqualTo(find))
				{
					// A search equal to an earlier one is moved to the front, not listed twice.
					recentSearches.RemoveAt(c);
					break;
				}

			recentSearches.Insert(0, find);

			// Enforce maximum size
			while (recentSearches.Count > 10)
				recentSearches.RemoveAt(10);

			// Both lists are cleared so results from the previous search don't mix with the new
			// ones.
			matchedFilesList.Items.Clear();
			matchedLinesList.Items.Clear();

			statusLabel.Text = "Working...";
			progressBar.Visible = true;
			findBtn.Text = "Stop";

			// Sorting stays off while items stream in and is turned back on in RunWorkerCompleted.
			matchedFilesListSorter.Enabled = false;

			// Start Background Thread
			this.backgroundWorker.RunWorkerAsync(find);
		}

		private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// The progress bar, button text and sorter go back to their idle state on every
			// finish.
			progressBar.Visible = false;
			// RunWorkerCompleted runs on the UI thread. This runs after a normal finish, a cancel,
			// an early return on a bad pattern, or an error such as a folder that can't be read.
			if (e.Error != null)
				statusLabel.Text = "Error: " + e.Error.Message;
			else
				statusLabel.Text = String.Format("Complete, {0} files found.", matchedFilesList.Items.Count);
			findBtn.Text = "Find All";
			findBtn.Enabled = true;

			matchedFilesListSorter.Enabled = true;
		}

		private void recentBtn_Click(object sender, EventArgs e)
		{
			// Menu items are numbered by position: title 0, separator 1, then recent searches from
			// 2.
			ContextMenu mnu = new ContextMenu();

			// Add Title
			MenuItem title = new MenuItem("Recent Searches");
			mnu.MenuItems.Add(title);

			// Add Separator
			MenuItem separator = new MenuItem("-");
			mnu.MenuItems.Add(separator);

			// Add List of Recent Searches
			foreach (FindOperation find in recentSearches)
			{
				// Every entry shares one handler, which finds its search from the item's position.
				MenuItem item = new MenuItem(find.AsString());
				item.Click += new EventHandler(recentSearch_Click);
				mnu.MenuItems.Add(item);
			}

			// Display Popup Recent Searches Menu
			mnu.Show(ctlPanelGroup, new Point(recentBtn.Right, recentBtn.Top));
		}

		private void recentSearch_Click(object sender, EventArgs e)
		{
			MenuItem item = sender as MenuItem;
			// Subtracting the two header items gives the list index. For example, menu item 4
			// loads recentSearches[2].
			int search = item.Index - 2;

			// Load the search by its position in the recent searches list
			FindOperation find = recentSearches[search];
			// Only fills in the panel; the user still has to start the search.
			FillInFindParameters(find);
		}

		/// <summary>
		/// Take the data from a FindOperation and pass it to the user interface
		/// </summary>
		/// <param name="find">FindOperation object to use</param>
		private void FillInFindParameters(FindOperation find)
		{
			// Setting the texts raises TextChanged, which updates whether Find All is enabled.
			whatComboBox.Text = find.What;
			folderComboBox.Text = find.Folder;
			typesComboBox.Text = find.Types;
			caseCheckBox.Checked = find.Case;
			wordCheckBox.Checked = find.Word;
			regExpCheckBox.Checked = find.RegExp;
			subDirsCheckBox.Checked = find.SubDirs;
		}

		private void whatComboBox_TextChanged(object sender, EventArgs e)
		{
			UpdateFindBtnStatus();
		}

		private void folderComboBox_TextChanged(object sender, EventArgs e)
		{
			UpdateFindBtnStatus();
		}

		/// <summary>
		/// The lines list is rebuilt from scratch for each selection change.
		/// </summary>
		private void matchedFilesList_SelectedIndexChanged(object sender, EventArgs e)
		{
			matchedLinesList.Items.Clear();

			if (matchedFilesList.SelectedItems.Count == 0)
			{
				// The context menu is attached only while a file is selected, so right-clicking
				// empty space shows nothing.
				matchedFilesList.ContextMenuStrip = null;
				return;
			}

			matchedFilesList.ContextMenuStrip = this.fileContextMenuStrip;

			// MultiSelect is off, so the first selected item is the only one.
			FileResult result = (FileResult)matchedFilesList.SelectedItems[0].Tag;

			foreach (MatchedLine ml in result.MatchedLines)
			{
				ListViewItem li = new ListViewItem();
				li.Text = ml.Line;				// Text column
				li.Tag = ml;

				li.SubItems.Add(String.Format("{0}", ml.LineNumber));	// Line column
				// The Col column shows the 0-based match position within the line.
				li.SubItems.Add(String.Format("{0}", ml.Index));		// Col column

				matchedLinesList.Items.Add(li);
			}
		}

		/// <summary>
		/// Arms a drag only when the press lands on an item.
		/// </summary>
		private void matchedFilesList_MouseDown(object sender, MouseEventArgs e)
		{
			ListViewItem item = this.matchedFilesList.GetItemAt(e.X, e.Y);

			if (item == null)
			{
				mouseDragZone = Rectangle.Empty;
				return;
			}

			// Record item details for dragging
			mouseDragItemIndex = item.Index;

			Size dragSize = SystemInformation.DragSize;
			// A zone of SystemInformation.DragSize centered on the press. With a 4x4 drag size at
			// (100, 50) it covers (98, 48) to (102, 52).
			mouseDragZone = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
		}

		/// <summary>
		/// Releasing the button disarms the drag zone.
		/// </summary>
		private void matchedFilesList_MouseUp(object sender, MouseEventArgs e)
		{
			// No Drag Yet
			mouseDragZone = Rectangle.Empty;
		}

		/// <summary>
		/// Starts a drag when the left button is held and the pointer leaves the zone set by
		/// MouseDown.
		/// </summary>
		private void matchedFilesList_MouseMove(object sender, MouseEventArgs e)
		{
			// Simple drag approach for files only
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left
				&& this.mouseDragZone != Rectangle.Empty // Left Mouse Button is down
				&& !this.mouseDragZone.Contains(e.X, e.Y)) // and they dragged far enough to activate DragDropEffect
			{
				// The full path of the pressed item is offered as a file drop, so other
				// applications get the file itself.
				StringCollection fileDropList = new StringCollection();
				fileDropList.Add(matchedFilesList.Items[mouseDragItemIndex].Text);

				DataObject d = new DataObject();
				d.SetFileDropList(fileDropList);

				DoDragDrop(d, DragDropEffects.Copy | DragDropEffects.Link);
			}
		}

		/// <summary>
		/// Decides, for each drag step, whether to cancel, drop or go on.
		/// </summary>
		private void matchedFilesList_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			// Allow escape to cancel a drag
			if (e.EscapePressed == true)
				e.Action = DragAction.Cancel;

			// Stop drag operation if no buttons
			if ((e.KeyState & 1) == 0)
				e.Action = DragAction.Drop;
		}

		/// <summary>
		/// Lets the system show the standard copy and link cursors during the drag.
		/// </summary>
		private void matchedFilesList_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			e.UseDefaultCursors = true;
		}

		/// <summary>
		/// The tooltip shows where the link leads before it is clicked.
		/// </summary>
		private void regExpLink_MouseHover(object sender, EventArgs e)
		{
			regExpToolTip.Show("http://en.wikipedia.org/wiki/Regular_expressions", regExpLink);
		}

		private void regExpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://en.wikipedia.org/wiki/Regular_expressions");
			regExpLink.LinkVisited = true;
		}

		/// <summary>
		/// Opens a file in Notepad and, when lineNo is above 0, moves the caret to the match by
		/// sending keystrokes.
		/// </summary>
		private void OpenInNotepad(string filename, int lineNo, int colNo, int length)
		{
			// Warn user of Notepad word-wrap limitation
			if (lineNo > 0)
			{
				// The notice applies only when a line is given. When Notice.Show returns false,
				// Notepad is not started.
				bool result = Notice.Show(this, true, "NotepadWordWrap", "Notice", "If Notepad's Word Wrap feature is enabled, Find In Files may not highlight the correct text due to Notepad's limited automation support.  For accuracy, please ensure this feature of notepad is disabled.");
				if (result == false) return; // User Canceled Operation
			}

			// Start Processing Notepad
			Process proc = new Process();
			// The path is passed as the whole argument string.
			proc.StartInfo.FileName = "notepad.exe";
			proc.StartInfo.Arguments = filename;

			// Launch successful
			if (proc.Start() == false) return;

			// Scroll to line
			if (lineNo <= 0) return;

			// Wait to finish loading
			if (proc.WaitForInputIdle(1000) == false) return;

			IntPtr hNotepad = API.FindWindow(null, String.Format("{0} - Notepad", Path.GetFileName(filename)));
			if (hNotepad == IntPtr.Zero) return;

			// Keystrokes go to the foreground window, so Notepad must be brought forward first.
			API.SetForegroundWindow(hNotepad);

			// Go to the specified line number
			if (lineNo > 1)
				SendKeys.SendWait("{DOWN " + (lineNo - 1) + "}");

			// Go to the specified column number
			if (colNo > 0)
				SendKeys.SendWait("{RIGHT " + colNo + "}");

			// Highlight the matching search text
			if (length > 0)
				SendKeys.SendWait("+({RIGHT " + length + "})");
		}

		/// <summary>
		/// Activating a file opens it without moving to a line.
		/// </summary>
		private void matchedFilesList_ItemActivate(object sender, EventArgs e)
		{
			OpenInNotepad(matchedFilesList.SelectedItems[0].Text, 0, 0, 0);
		}

		private void feedbackToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Process.Start("mailto:feedback@findtool.example?subject=Feedback");
		}

		/// <summary>
		/// The image and the Donate menu item open the same dialog.
		/// </summary>
		private void payPalImageBox_Click(object sender, EventArgs e)
		{
			Donate.Show(this);
		}

		private void supportToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Donate.Show(this);
		}

		private void payPalImageBox_MouseHover(object sender, EventArgs e)
		{
			supportToolTip.Show("Donate the amount of your choice via PayPal...", this.payPalImageBox, new Point(payPalImageBox.Width, 0));
		}

		/// <summary>
		/// Enter in any control panel field acts like Find All. PerformClick has no effect while
		/// the button is disabled.
		/// </summary>
		private void controlPanel_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				findBtn.PerformClick();
			}
		}

		/// <summary>
		/// Shown modally, with this form as owner.
		/// </summary>
		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			About about = new About();
			about.ShowDialog(this);
		}

		private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Process.Start("http://www.findtool.example/findinfiles/");
		}

		/// <summary>
		/// Opens the selected file without moving to a line, like activating it.
		/// </summary>
		private void openWithNotepadToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (matchedFilesList.SelectedItems.Count == 0)
				return;

			OpenInNotepad(matchedFilesList.SelectedItems[0].Text, 0, 0, 0);
		}

		private void openContainingFolderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (matchedFilesList.SelectedItems.Count == 0)
				return;

			// Strip off the filename (user may want to retype path into folder)
			string path = System.IO.Path.GetDirectoryName(matchedFilesList.SelectedItems[0].Text);
			// Starting a folder path opens it in the shell's folder window.
			Process.Start(path);
		}

		/// <summary>
		/// Opens the folder dialog at the folder already typed, if there is one.
		/// </summary>
		private void browseBtn_Click(object sender, EventArgs e)
		{
			if (folderComboBox.Text.Length > 0)
				folderBrowserDialog.SelectedPath = folderComboBox.Text;

			if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
				folderComboBox.Text = folderBrowserDialog.SelectedPath;
		}

		/// <summary>
		/// The lines list always shows the lines of the selected file, so its FileResult gives the
		/// path for the chosen match.
		/// </summary>
		private void matchedLinesList_ItemActivate(object sender, EventArgs e)
		{
			FileResult file = matchedFilesList.SelectedItems[0].Tag as FileResult;
			MatchedLine line = matchedLinesList.SelectedItems[0].Tag as MatchedLine;
			OpenInNotepad(file.Filename, line.LineNumber, line.Index, line.Length);
		}

		private void openInNotepadAndScrollToLineToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (matchedFilesList.SelectedItems.Count == 0)
				return;

			FileResult file = matchedFilesList.SelectedItems[0].Tag as FileResult;
			MatchedLine line = matchedLinesList.SelectedItems[0].Tag as MatchedLine;
			OpenInNotepad(file.Filename, line.LineNumber, line.Index, line.Length);
		}

		/// <summary>
		/// The line context menu is offered only while a matched line is selected.
		/// </summary>
		private void matchedLinesList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (matchedLinesList.SelectedItems.Count == 0)
			{
				matchedLinesList.ContextMenuStrip = null;
				return;
			}

			matchedLinesList.ContextMenuStrip = this.lineContextMenuStrip;
		}

		/// <summary>
		/// Hides the tooltip as soon as the pointer leaves the image.
		/// </summary>
		private void payPalImageBox_MouseLeave(object sender, EventArgs e)
		{
			supportToolTip.Hide(this.payPalImageBox);
		}
	}
}
