namespace GarvaNia
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.backButton = new System.Windows.Forms.ToolStripButton();
            this.forwardButton = new System.Windows.Forms.ToolStripButton();
            this.searchLabel = new System.Windows.Forms.ToolStripLabel();
            this.searchTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.driveTreeView = new System.Windows.Forms.TreeView();
            this.fileListView = new System.Windows.Forms.ListView();
            this.nameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.sizeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ownerColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.modifiedColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.fileContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.fileImageList = new System.Windows.Forms.ImageList(this.components);
            this.mainStatusStrip = new System.Windows.Forms.StatusStrip();
            this.TransferStatusBarLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.accountStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.editTimer = new System.Windows.Forms.Timer(this.components);
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newDocsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newSheetsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newSlidesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newFormsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newDrawingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uploadFilesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uploadFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.signInMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.signOutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.renameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.starMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unstarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.trashMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restoreMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteForeverMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.forwardMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.convertUploadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.licenseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxOpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxDownloadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxCutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxPasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxRenameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxStarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxUnstarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTrashMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxRestoreMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxDeleteForeverMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxNewFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxNewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxNewDocsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxNewSheetsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxNewSlidesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxNewFormsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxNewDrawingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            this.mainMenuStrip.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.fileContextMenuStrip.SuspendLayout();
            this.mainStatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenuStrip
            // 
            this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.editMenuItem,
            this.viewMenuItem,
            this.toolsMenuItem,
            this.helpMenuItem});
            this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.mainMenuStrip.Name = "mainMenuStrip";
            this.mainMenuStrip.Size = new System.Drawing.Size(884, 24);
            this.mainMenuStrip.TabIndex = 0;
            // 
            // newFolderMenuItem
            // 
            this.newFolderMenuItem.Name = "newFolderMenuItem";
            this.newFolderMenuItem.Text = "New folder";
            this.newFolderMenuItem.Click += new System.EventHandler(this.newFolderMenuItem_Click);
            // 
            // newDocsMenuItem
            // 
            this.newDocsMenuItem.Name = "newDocsMenuItem";
            this.newDocsMenuItem.Text = "Google Docs";
            this.newDocsMenuItem.Tag = GarvaNia.DocsMimeType.DOCUMENT;
            this.newDocsMenuItem.Click += new System.EventHandler(this.newGoogleFileMenuItem_Click);
            // 
            // newSheetsMenuItem
            // 
            this.newSheetsMenuItem.Name = "newSheetsMenuItem";
            this.newSheetsMenuItem.Text = "Google Sheets";
            this.newSheetsMenuItem.Tag = GarvaNia.DocsMimeType.SPREADSHEET;
            this.newSheetsMenuItem.Click += new System.EventHandler(this.newGoogleFileMenuItem_Click);
            // 
            // newSlidesMenuItem
            // 
            this.newSlidesMenuItem.Name = "newSlidesMenuItem";
            this.newSlidesMenuItem.Text = "Google Slides";
            this.newSlidesMenuItem.Tag = GarvaNia.DocsMimeType.PRESENTATION;
            this.newSlidesMenuItem.Click += new System.EventHandler(this.newGoogleFileMenuItem_Click);
            // 
            // newFormsMenuItem
            // 
            this.newFormsMenuItem.Name = "newFormsMenuItem";
            this.newFormsMenuItem.Text = "Google Forms";
            this.newFormsMenuItem.Tag = GarvaNia.DocsMimeType.FORM;
            this.newFormsMenuItem.Click += new System.EventHandler(this.newGoogleFileMenuItem_Click);
            // 
            // newDrawingsMenuItem
            // 
            this.newDrawingsMenuItem.Name = "newDrawingsMenuItem";
            this.newDrawingsMenuItem.Text = "Google Drawings";
            this.newDrawingsMenuItem.Tag = GarvaNia.DocsMimeType.DRAWING;
            this.newDrawingsMenuItem.Click += new System.EventHandler(this.newGoogleFileMenuItem_Click);
            // 
            // newMenuItem
            // 
            this.newMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newDocsMenuItem,
            this.newSheetsMenuItem,
            this.newSlidesMenuItem,
            this.newFormsMenuItem,
            this.newDrawingsMenuItem});
            this.newMenuItem.Name = "newMenuItem";
            this.newMenuItem.Text = "New";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // uploadFilesMenuItem
            // 
            this.uploadFilesMenuItem.Name = "uploadFilesMenuItem";
            this.uploadFilesMenuItem.Text = "Upload files...";
            this.uploadFilesMenuItem.Click += new System.EventHandler(this.uploadFilesMenuItem_Click);
            // 
            // uploadFolderMenuItem
            // 
            this.uploadFolderMenuItem.Name = "uploadFolderMenuItem";
            this.uploadFolderMenuItem.Text = "Upload folder...";
            this.uploadFolderMenuItem.Click += new System.EventHandler(this.uploadFolderMenuItem_Click);
            // 
            // downloadMenuItem
            // 
            this.downloadMenuItem.Name = "downloadMenuItem";
            this.downloadMenuItem.Text = "Download...";
            this.downloadMenuItem.Click += new System.EventHandler(this.downloadMenuItem_Click);
            // 
            // openMenuItem
            // 
            this.openMenuItem.Name = "openMenuItem";
            this.openMenuItem.Text = "Open";
            this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // signInMenuItem
            // 
            this.signInMenuItem.Name = "signInMenuItem";
            this.signInMenuItem.Text = "Sign in";
            this.signInMenuItem.Click += new System.EventHandler(this.signInMenuItem_Click);
            // 
            // signOutMenuItem
            // 
            this.signOutMenuItem.Name = "signOutMenuItem";
            this.signOutMenuItem.Text = "Sign out";
            this.signOutMenuItem.Click += new System.EventHandler(this.signOutMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Text = "Exit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newFolderMenuItem,
            this.newMenuItem,
            this.toolStripSeparator1,
            this.uploadFilesMenuItem,
            this.uploadFolderMenuItem,
            this.downloadMenuItem,
            this.openMenuItem,
            this.toolStripSeparator2,
            this.signInMenuItem,
            this.signOutMenuItem,
            this.toolStripSeparator3,
            this.exitMenuItem});
            this.fileMenuItem.Name = "fileMenuItem";
            this.fileMenuItem.Text = "&File";
            // 
            // cutMenuItem
            // 
            this.cutMenuItem.Name = "cutMenuItem";
            this.cutMenuItem.Text = "Cut";
            this.cutMenuItem.ShortcutKeyDisplayString = "Ctrl+X";
            this.cutMenuItem.Click += new System.EventHandler(this.cutMenuItem_Click);
            // 
            // copyMenuItem
            // 
            this.copyMenuItem.Name = "copyMenuItem";
            this.copyMenuItem.Text = "Copy";
            this.copyMenuItem.ShortcutKeyDisplayString = "Ctrl+C";
            this.copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // pasteMenuItem
            // 
            this.pasteMenuItem.Name = "pasteMenuItem";
            this.pasteMenuItem.Text = "Paste";
            this.pasteMenuItem.ShortcutKeyDisplayString = "Ctrl+V";
            this.pasteMenuItem.Click += new System.EventHandler(this.pasteMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // renameMenuItem
            // 
            this.renameMenuItem.Name = "renameMenuItem";
            this.renameMenuItem.Text = "Rename";
            this.renameMenuItem.ShortcutKeyDisplayString = "F2";
            this.renameMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
            // 
            // starMenuItem
            // 
            this.starMenuItem.Name = "starMenuItem";
            this.starMenuItem.Text = "Star";
            this.starMenuItem.Click += new System.EventHandler(this.starMenuItem_Click);
            // 
            // unstarMenuItem
            // 
            this.unstarMenuItem.Name = "unstarMenuItem";
            this.unstarMenuItem.Text = "Unstar";
            this.unstarMenuItem.Click += new System.EventHandler(this.unstarMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // trashMenuItem
            // 
            this.trashMenuItem.Name = "trashMenuItem";
            this.trashMenuItem.Text = "Move to trash";
            this.trashMenuItem.ShortcutKeyDisplayString = "Del";
            this.trashMenuItem.Click += new System.EventHandler(this.trashMenuItem_Click);
            // 
            // restoreMenuItem
            // 
            this.restoreMenuItem.Name = "restoreMenuItem";
            this.restoreMenuItem.Text = "Restore";
            this.restoreMenuItem.Click += new System.EventHandler(this.restoreMenuItem_Click);
            // 
            // deleteForeverMenuItem
            // 
            this.deleteForeverMenuItem.Name = "deleteForeverMenuItem";
            this.deleteForeverMenuItem.Text = "Delete forever";
            this.deleteForeverMenuItem.Click += new System.EventHandler(this.deleteForeverMenuItem_Click);
            // 
            // editMenuItem
            // 
            this.editMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutMenuItem,
            this.copyMenuItem,
            this.pasteMenuItem,
            this.toolStripSeparator4,
            this.renameMenuItem,
            this.starMenuItem,
            this.unstarMenuItem,
            this.toolStripSeparator5,
            this.trashMenuItem,
            this.restoreMenuItem,
            this.deleteForeverMenuItem});
            this.editMenuItem.Name = "editMenuItem";
            this.editMenuItem.Text = "&Edit";
            // 
            // backMenuItem
            // 
            this.backMenuItem.Name = "backMenuItem";
            this.backMenuItem.Text = "Back";
            this.backMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Left));
            this.backMenuItem.Click += new System.EventHandler(this.backButton_Click);
            // 
            // forwardMenuItem
            // 
            this.forwardMenuItem.Name = "forwardMenuItem";
            this.forwardMenuItem.Text = "Forward";
            this.forwardMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Right));
            this.forwardMenuItem.Click += new System.EventHandler(this.forwardButton_Click);
            // 
            // refreshMenuItem
            // 
            this.refreshMenuItem.Name = "refreshMenuItem";
            this.refreshMenuItem.Text = "Refresh";
            this.refreshMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.F5));
            this.refreshMenuItem.Click += new System.EventHandler(this.refreshMenuItem_Click);
            // 
            // viewMenuItem
            // 
            this.viewMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.backMenuItem,
            this.forwardMenuItem,
            this.refreshMenuItem});
            this.viewMenuItem.Name = "viewMenuItem";
            this.viewMenuItem.Text = "&View";
            // 
            // convertUploadMenuItem
            // 
            this.convertUploadMenuItem.Name = "convertUploadMenuItem";
            this.convertUploadMenuItem.Text = "Convert uploads to Google formats";
            this.convertUploadMenuItem.CheckOnClick = true;
            this.convertUploadMenuItem.CheckedChanged += new System.EventHandler(this.convertUploadMenuItem_CheckedChanged);
            // 
            // toolsMenuItem
            // 
            this.toolsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.convertUploadMenuItem});
            this.toolsMenuItem.Name = "toolsMenuItem";
            this.toolsMenuItem.Text = "&Tools";
            // 
            // licenseMenuItem
            // 
            this.licenseMenuItem.Name = "licenseMenuItem";
            this.licenseMenuItem.Text = "Enter license key...";
            this.licenseMenuItem.Click += new System.EventHandler(this.licenseMenuItem_Click);
            // 
            // updateMenuItem
            // 
            this.updateMenuItem.Name = "updateMenuItem";
            this.updateMenuItem.Text = "Check for updates";
            this.updateMenuItem.Click += new System.EventHandler(this.updateMenuItem_Click);
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.licenseMenuItem,
            this.updateMenuItem});
            this.helpMenuItem.Name = "helpMenuItem";
            this.helpMenuItem.Text = "&Help";
            // 
            // ctxOpenMenuItem
            // 
            this.ctxOpenMenuItem.Name = "ctxOpenMenuItem";
            this.ctxOpenMenuItem.Text = "Open";
            this.ctxOpenMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
            // 
            // ctxDownloadMenuItem
            // 
            this.ctxDownloadMenuItem.Name = "ctxDownloadMenuItem";
            this.ctxDownloadMenuItem.Text = "Download...";
            this.ctxDownloadMenuItem.Click += new System.EventHandler(this.downloadMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            // 
            // ctxCutMenuItem
            // 
            this.ctxCutMenuItem.Name = "ctxCutMenuItem";
            this.ctxCutMenuItem.Text = "Cut";
            this.ctxCutMenuItem.ShortcutKeyDisplayString = "Ctrl+X";
            this.ctxCutMenuItem.Click += new System.EventHandler(this.cutMenuItem_Click);
            // 
            // ctxCopyMenuItem
            // 
            this.ctxCopyMenuItem.Name = "ctxCopyMenuItem";
            this.ctxCopyMenuItem.Text = "Copy";
            this.ctxCopyMenuItem.ShortcutKeyDisplayString = "Ctrl+C";
            this.ctxCopyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // ctxPasteMenuItem
            // 
            this.ctxPasteMenuItem.Name = "ctxPasteMenuItem";
            this.ctxPasteMenuItem.Text = "Paste";
            this.ctxPasteMenuItem.ShortcutKeyDisplayString = "Ctrl+V";
            this.ctxPasteMenuItem.Click += new System.EventHandler(this.pasteMenuItem_Click);
            // 
            // ctxRenameMenuItem
            // 
            this.ctxRenameMenuItem.Name = "ctxRenameMenuItem";
            this.ctxRenameMenuItem.Text = "Rename";
            this.ctxRenameMenuItem.ShortcutKeyDisplayString = "F2";
            this.ctxRenameMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
            // 
            // ctxStarMenuItem
            // 
            this.ctxStarMenuItem.Name = "ctxStarMenuItem";
            this.ctxStarMenuItem.Text = "Star";
            this.ctxStarMenuItem.Click += new System.EventHandler(this.starMenuItem_Click);
            // 
            // ctxUnstarMenuItem
            // 
            this.ctxUnstarMenuItem.Name = "ctxUnstarMenuItem";
            this.ctxUnstarMenuItem.Text = "Unstar";
            this.ctxUnstarMenuItem.Click += new System.EventHandler(this.unstarMenuItem_Click);
            // 
            // ctxTrashMenuItem
            // 
            this.ctxTrashMenuItem.Name = "ctxTrashMenuItem";
            this.ctxTrashMenuItem.Text = "Move to trash";
            this.ctxTrashMenuItem.ShortcutKeyDisplayString = "Del";
            this.ctxTrashMenuItem.Click += new System.EventHandler(this.trashMenuItem_Click);
            // 
            // ctxRestoreMenuItem
            // 
            this.ctxRestoreMenuItem.Name = "ctxRestoreMenuItem";
            this.ctxRestoreMenuItem.Text = "Restore";
            this.ctxRestoreMenuItem.Click += new System.EventHandler(this.restoreMenuItem_Click);
            // 
            // ctxDeleteForeverMenuItem
            // 
            this.ctxDeleteForeverMenuItem.Name = "ctxDeleteForeverMenuItem";
            this.ctxDeleteForeverMenuItem.Text = "Delete forever";
            this.ctxDeleteForeverMenuItem.Click += new System.EventHandler(this.deleteForeverMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            // 
            // ctxNewFolderMenuItem
            // 
            this.ctxNewFolderMenuItem.Name = "ctxNewFolderMenuItem";
            this.ctxNewFolderMenuItem.Text = "New folder";
            this.ctxNewFolderMenuItem.Click += new System.EventHandler(this.newFolderMenuItem_Click);
            // 
            // ctxNewDocsMenuItem
            // 
            this.ctxNewDocsMenuItem.Name = "ctxNewDocsMenuItem";
            this.ctxNewDocsMenuItem.Text = "Google Docs";
            this.ctxNewDocsMenuItem.Tag = GarvaNia.DocsMimeType.DOCUMENT;
            this.ctxNewDocsMenuItem.Click += new System.EventHandler(this.newGoogleFileMenuItem_Click);
            // 
            // ctxNewSheetsMenuItem
            // 
            this.ctxNewSheetsMenuItem.Name = "ctxNewSheetsMenuItem";
            this.ctxNewSheetsMenuItem.Text = "Google Sheets";
            this.ctxNewSheetsMenuItem.Tag = GarvaNia.DocsMimeType.SPREADSHEET;
            this.ctxNewSheetsMenuItem.Click += new System.EventHandler(this.newGoogleFileMenuItem_Click);
            // 
            // ctxNewSlidesMenuItem
            // 
            this.ctxNewSlidesMenuItem.Name = "ctxNewSlidesMenuItem";
            this.ctxNewSlidesMenuItem.Text = "Google Slides";
            this.ctxNewSlidesMenuItem.Tag = GarvaNia.DocsMimeType.PRESENTATION;
            this.ctxNewSlidesMenuItem.Click += new System.EventHandler(this.newGoogleFileMenuItem_Click);
            // 
            // ctxNewFormsMenuItem
            // 
            this.ctxNewFormsMenuItem.Name = "ctxNewFormsMenuItem";
            this.ctxNewFormsMenuItem.Text = "Google Forms";
            this.ctxNewFormsMenuItem.Tag = GarvaNia.DocsMimeType.FORM;
            this.ctxNewFormsMenuItem.Click += new System.EventHandler(this.newGoogleFileMenuItem_Click);
            // 
            // ctxNewDrawingsMenuItem
            // 
            this.ctxNewDrawingsMenuItem.Name = "ctxNewDrawingsMenuItem";
            this.ctxNewDrawingsMenuItem.Text = "Google Drawings";
            this.ctxNewDrawingsMenuItem.Tag = GarvaNia.DocsMimeType.DRAWING;
            this.ctxNewDrawingsMenuItem.Click += new System.EventHandler(this.newGoogleFileMenuItem_Click);
            // 
            // ctxNewMenuItem
            // 
            this.ctxNewMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxNewDocsMenuItem,
            this.ctxNewSheetsMenuItem,
            this.ctxNewSlidesMenuItem,
            this.ctxNewFormsMenuItem,
            this.ctxNewDrawingsMenuItem});
            this.ctxNewMenuItem.Name = "ctxNewMenuItem";
            this.ctxNewMenuItem.Text = "New";
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.backButton,
            this.forwardButton,
            this.searchLabel,
            this.searchTextBox});
            this.mainToolStrip.Location = new System.Drawing.Point(0, 24);
            this.mainToolStrip.Name = "mainToolStrip";
            this.mainToolStrip.Size = new System.Drawing.Size(884, 25);
            this.mainToolStrip.TabIndex = 1;
            // 
            // backButton
            // 
            this.backButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.backButton.Enabled = false;
            this.backButton.Name = "backButton";
            this.backButton.Text = "Back";
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // forwardButton
            // 
            this.forwardButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.forwardButton.Enabled = false;
            this.forwardButton.Name = "forwardButton";
            this.forwardButton.Text = "Forward";
            this.forwardButton.Click += new System.EventHandler(this.forwardButton_Click);
            // 
            // searchLabel
            // 
            this.searchLabel.Name = "searchLabel";
            this.searchLabel.Text = "Search:";
            // 
            // searchTextBox
            // 
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.Size = new System.Drawing.Size(200, 25);
            this.searchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchTextBox_KeyDown);
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitContainer.Location = new System.Drawing.Point(0, 49);
            this.mainSplitContainer.Name = "mainSplitContainer";
            // 
            // mainSplitContainer.Panel1
            // 
            this.mainSplitContainer.Panel1.Controls.Add(this.driveTreeView);
            // 
            // mainSplitContainer.Panel2
            // 
            this.mainSplitContainer.Panel2.Controls.Add(this.fileListView);
            this.mainSplitContainer.Size = new System.Drawing.Size(884, 490);
            this.mainSplitContainer.SplitterDistance = 240;
            this.mainSplitContainer.TabIndex = 2;
            // 
            // driveTreeView
            // 
            this.driveTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.driveTreeView.HideSelection = false;
            this.driveTreeView.Location = new System.Drawing.Point(0, 0);
            this.driveTreeView.Name = "driveTreeView";
            this.driveTreeView.Size = new System.Drawing.Size(240, 490);
            this.driveTreeView.TabIndex = 0;
            this.driveTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.driveTreeView_BeforeExpand);
            this.driveTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.driveTreeView_AfterSelect);
            // 
            // fileListView
            // 
            this.fileListView.AllowDrop = true;
            this.fileListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColumnHeader,
            this.sizeColumnHeader,
            this.ownerColumnHeader,
            this.modifiedColumnHeader});
            this.fileListView.ContextMenuStrip = this.fileContextMenuStrip;
            this.fileListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileListView.FullRowSelect = true;
            this.fileListView.HideSelection = false;
            this.fileListView.Location = new System.Drawing.Point(0, 0);
            this.fileListView.Name = "fileListView";
            this.fileListView.Size = new System.Drawing.Size(640, 490);
            this.fileListView.SmallImageList = this.fileImageList;
            this.fileListView.TabIndex = 0;
            this.fileListView.UseCompatibleStateImageBehavior = false;
            this.fileListView.View = System.Windows.Forms.View.Details;
            this.fileListView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.fileListView_AfterLabelEdit);
            this.fileListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.fileListView_ColumnClick);
            this.fileListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.fileListView_DragDrop);
            this.fileListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.fileListView_DragEnter);
            this.fileListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.fileListView_KeyDown);
            this.fileListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.fileListView_MouseDoubleClick);
            // 
            // nameColumnHeader
            // 
            this.nameColumnHeader.Text = "Name";
            this.nameColumnHeader.Width = 280;
            // 
            // sizeColumnHeader
            // 
            this.sizeColumnHeader.Text = "Size";
            this.sizeColumnHeader.Width = 80;
            // 
            // ownerColumnHeader
            // 
            this.ownerColumnHeader.Text = "Owner";
            this.ownerColumnHeader.Width = 120;
            // 
            // modifiedColumnHeader
            // 
            this.modifiedColumnHeader.Text = "Last modified";
            this.modifiedColumnHeader.Width = 150;
            // 
            // fileContextMenuStrip
            // 
            this.fileContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxOpenMenuItem,
            this.ctxDownloadMenuItem,
            this.toolStripSeparator6,
            this.ctxCutMenuItem,
            this.ctxCopyMenuItem,
            this.ctxPasteMenuItem,
            this.ctxRenameMenuItem,
            this.ctxStarMenuItem,
            this.ctxUnstarMenuItem,
            this.ctxTrashMenuItem,
            this.ctxRestoreMenuItem,
            this.ctxDeleteForeverMenuItem,
            this.toolStripSeparator7,
            this.ctxNewFolderMenuItem,
            this.ctxNewMenuItem});
            this.fileContextMenuStrip.Name = "fileContextMenuStrip";
            // 
            // fileImageList
            // 
            this.fileImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.fileImageList.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // mainStatusStrip
            // 
            this.mainStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TransferStatusBarLabel,
            this.accountStatusLabel});
            this.mainStatusStrip.Location = new System.Drawing.Point(0, 539);
            this.mainStatusStrip.Name = "mainStatusStrip";
            this.mainStatusStrip.Size = new System.Drawing.Size(884, 22);
            this.mainStatusStrip.TabIndex = 3;
            // 
            // TransferStatusBarLabel
            // 
            this.TransferStatusBarLabel.Name = "TransferStatusBarLabel";
            this.TransferStatusBarLabel.Spring = true;
            this.TransferStatusBarLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // accountStatusLabel
            // 
            this.accountStatusLabel.Name = "accountStatusLabel";
            this.accountStatusLabel.Text = "Not signed in";
            // 
            // editTimer
            // 
            this.editTimer.Interval = 2000;
            this.editTimer.Tick += new System.EventHandler(this.editTimer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 561);
            this.Controls.Add(this.mainSplitContainer);
            this.Controls.Add(this.mainStatusStrip);
            this.Controls.Add(this.mainToolStrip);
            this.Controls.Add(this.mainMenuStrip);
            this.KeyPreview = true;
            this.MainMenuStrip = this.mainMenuStrip;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GarvaNia";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            this.mainMenuStrip.ResumeLayout(false);
            this.mainMenuStrip.PerformLayout();
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.fileContextMenuStrip.ResumeLayout(false);
            this.mainStatusStrip.ResumeLayout(false);
            this.mainStatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.MenuStrip mainMenuStrip;
        internal System.Windows.Forms.ToolStrip mainToolStrip;
        internal System.Windows.Forms.ToolStripButton backButton;
        internal System.Windows.Forms.ToolStripButton forwardButton;
        private System.Windows.Forms.ToolStripLabel searchLabel;
        internal System.Windows.Forms.ToolStripTextBox searchTextBox;
        private System.Windows.Forms.SplitContainer mainSplitContainer;
        internal System.Windows.Forms.TreeView driveTreeView;
        internal System.Windows.Forms.ListView fileListView;
        private System.Windows.Forms.ColumnHeader nameColumnHeader;
        private System.Windows.Forms.ColumnHeader sizeColumnHeader;
        private System.Windows.Forms.ColumnHeader ownerColumnHeader;
        private System.Windows.Forms.ColumnHeader modifiedColumnHeader;
        internal System.Windows.Forms.ContextMenuStrip fileContextMenuStrip;
        internal System.Windows.Forms.ImageList fileImageList;
        private System.Windows.Forms.StatusStrip mainStatusStrip;
        public System.Windows.Forms.ToolStripStatusLabel TransferStatusBarLabel;
        internal System.Windows.Forms.ToolStripStatusLabel accountStatusLabel;
        internal System.Windows.Forms.Timer editTimer;
        internal System.Windows.Forms.ToolStripMenuItem fileMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem newFolderMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem newMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem newDocsMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem newSheetsMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem newSlidesMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem newFormsMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem newDrawingsMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        internal System.Windows.Forms.ToolStripMenuItem uploadFilesMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem uploadFolderMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem downloadMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem openMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        internal System.Windows.Forms.ToolStripMenuItem signInMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem signOutMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        internal System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem editMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem cutMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem copyMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem pasteMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        internal System.Windows.Forms.ToolStripMenuItem renameMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem starMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem unstarMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        internal System.Windows.Forms.ToolStripMenuItem trashMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem restoreMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem deleteForeverMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem viewMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem backMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem forwardMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem refreshMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem toolsMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem convertUploadMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem helpMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem licenseMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem updateMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxOpenMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxDownloadMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        internal System.Windows.Forms.ToolStripMenuItem ctxCutMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxCopyMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxPasteMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxRenameMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxStarMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxUnstarMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxTrashMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxRestoreMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxDeleteForeverMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        internal System.Windows.Forms.ToolStripMenuItem ctxNewFolderMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxNewMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxNewDocsMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxNewSheetsMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxNewSlidesMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxNewFormsMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ctxNewDrawingsMenuItem;
    }
}
