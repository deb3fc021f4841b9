/*
 * Shows a Google Drive account in a Windows Forms window: a folder tree, a file list, and menus
 * that create, rename, star, trash, move, copy, upload, download and open items through one
 * GDriveAPI wrapper. Selecting a tree node, opening a folder, searching and moving through history
 * all end in FillListAsync, which pages results into the list. m_viewedFolderId is the state they
 * share: it tells refresh, paste, upload and new items which folder is shown, and it is null for a
 * search. Files opened for editing go to a temp path and into s_editingFiles, and editTimer sends
 * them back when their write time moves forward.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

using Google.Apis.Drive.v2.Data;

using File = Google.Apis.Drive.v2.Data.File;

namespace GarvaNia
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// The files opened for editing; their users lock the list itself.
        /// </summary>
        public static List<FileInEdit> s_editingFiles = new List<FileInEdit>();

        /// <summary>
        /// The fixed views. Each is a top-level tree node keyed by its own name, and IsView tells a
        /// view id from a folder id by membership in this array.
        /// </summary>
        private static readonly string[] s_viewNames = { GlobalVars.LATEST100, GlobalVars.SHAREDWITHME, GlobalVars.STARRED, GlobalVars.TRASH,
                                                          GlobalVars.GOOGLE_DOCS, GlobalVars.GOOGLE_SHEETS, GlobalVars.GOOGLE_SLIDES };

        // The child of a folder node whose subfolders are not loaded yet.
        private const string NOT_LOADED_NODE = "";

        /// <summary>
        /// Every Drive call goes through this one wrapper, which the constructor builds with this
        /// form.
        /// </summary>
        private readonly GDriveAPI m_driveApi;
        /// <summary>
        /// Keeps the column and the order across clicks, and is handed to the list view only on the
        /// first column click.
        /// </summary>
        private readonly ListViewColumnSorter m_columnSorter = new ListViewColumnSorter();

        private string m_viewedFolderId = null;     // the folder or view in the list; null for a search
        /// <summary>
        /// FillListAsync claims a number. If it takes 4 and a later listing raises the counter to 5
        /// while the page for 4 is awaited, that page is thrown away when it arrives.
        /// </summary>
        private int m_listGeneration = 0;           // a newer listing drops the pages of an older one
        /// <summary>
        /// Set while a tick runs. A tick that fires during an awaited upload returns at once, so
        /// the same file is not sent twice in parallel.
        /// </summary>
        private bool m_checkingEdits = false;

        /// <summary>
        /// Ids of the folders and views visited, oldest first. m_historyIndex points at the one
        /// shown and is -1 while the list is empty.
        /// </summary>
        private readonly List<string> m_history = new List<string>();
        private int m_historyIndex = -1;
        /// <summary>
        /// Off while history navigation selects a tree node, so AfterSelect lists that node without
        /// adding the move as a new entry.
        /// </summary>
        private bool m_recordHistory = true;

        /// <summary>
        /// Raised by Back and Forward with the folder id to show.
        /// </summary>
        public event EventHandler<HistoryEventArgs<string>> HistoryNavigated;

        public MainForm()
        {
            InitializeComponent();

            // Blank placeholders for the eight icons that GetImgIndex numbers.
            for (int i = 0; i < 8; i++)
            {
                fileImageList.Images.Add(new Bitmap(16, 16));
            }
            // Mono lays a tool strip text box out with no width; a minimum size keeps it usable.
            searchTextBox.TextBox.MinimumSize = new Size(200, 0);
            // Back and Forward only raise this event, and the form handles it itself by selecting
            // the node or listing the folder.
            HistoryNavigated += MainForm_HistoryNavigated;

            // Built after InitializeComponent, so the controls exist when GDriveAPI receives the
            // form.
            m_driveApi = new GDriveAPI(this);
        }

        #region Sign in, title and window

        /// <summary>
        /// The edit timer starts before sign-in is awaited, so files open for editing are checked
        /// while sign-in is still in progress.
        /// </summary>
        private async void MainForm_Load(object sender, EventArgs e)
        {
            // Setting Checked raises CheckedChanged when the value differs, and that handler
            // writes the value it was just read from back to the setting.
            convertUploadMenuItem.Checked = HelperUtilities.GetConvertUploadSetting();
            UpdateTitle();
            editTimer.Start();
            await SignInAsync();
        }

        private void UpdateTitle()
        {
            // A day of 99 shows the plain name. Any other day is shown against fifteen; for
            // example, 3 gives "GarvaNia - trial day 3 of 15".
            int trialDay = HelperUtilities.GetDayOfTrialPeriod();
            Text = trialDay == 99 ? "GarvaNia" : "GarvaNia - trial day " + trialDay + " of 15";
        }

        internal async Task SignInAsync()
        {
            await m_driveApi.OAuthInit();

            // The access token is set only when this sign-in succeeded; a revoked one stays null.
            GlobalVars.UserAccountEmail = m_driveApi.OAuthAccessToken == null ? null : await m_driveApi.GetUserAccountAsync();
            bool signedIn = GlobalVars.UserAccountEmail != null;
            accountStatusLabel.Text = signedIn ? GlobalVars.UserAccountEmail : "Not signed in";
            signInMenuItem.Enabled = !signedIn;
            signOutMenuItem.Enabled = signedIn;

            if (signedIn)
            {
                // My Drive is keyed by GlobalVars.ROOT and gets a placeholder child. The
                // placeholder makes it show an expander, and its folders load on the first expand.
                TreeNode rootNode = driveTreeView.Nodes.Add(GlobalVars.ROOT, GlobalVars.MYDRIVE, 1, 1);
                rootNode.Nodes.Add(NOT_LOADED_NODE, "...");
                // Views get no placeholder child, so they never show an expander.
                foreach (string viewName in s_viewNames)
                {
                    driveTreeView.Nodes.Add(viewName, viewName, 0, 0);
                }
                // Selecting the root raises AfterSelect, which records it as the first history
                // entry and lists it.
                driveTreeView.SelectedNode = rootNode;
            }
        }

        private async void signInMenuItem_Click(object sender, EventArgs e)
        {
            await SignInAsync();
        }

        private async void signOutMenuItem_Click(object sender, EventArgs e)
        {
            await m_driveApi.RevokeOAuthToken();
            GlobalVars.UserAccountEmail = null;
            // Clearing the tree can select a node on its way out; the listing that starts is dropped.
            driveTreeView.Nodes.Clear();
            m_listGeneration++;
            fileListView.Items.Clear();
            m_viewedFolderId = null;
            // History is emptied so Back and Forward cannot return to folders of the account that
            // signed out.
            m_history.Clear();
            m_historyIndex = -1;
            UpdateHistoryButtons();
            accountStatusLabel.Text = "Not signed in";
            signInMenuItem.Enabled = true;
            signOutMenuItem.Enabled = false;
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            editTimer.Stop();
            FileUtilities.CleanGarvaNiaTmpFolder();
        }

        protected override void WndProc(ref Message m)
        {
            // A second start asks the first one to come to the front.
            if (m.Msg == SingleInstance.WM_SHOWFIRSTINSTANCE)
            {
                if (WindowState == FormWindowState.Minimized)
                {
                    WindowState = FormWindowState.Normal;
                }
                Activate();
                // Turning TopMost on and then off lifts the window above the others once without
                // keeping it on top.
                TopMost = true;
                TopMost = false;
            }
            base.WndProc(ref m);
        }

        private void licenseMenuItem_Click(object sender, EventArgs e)
        {
            LicenseForm licenseForm = new LicenseForm();
            licenseForm.ShowDialog(this);
            if (licenseForm.isLicenseSucceed)
            {
                UpdateTitle();
            }
        }

        private void updateMenuItem_Click(object sender, EventArgs e)
        {
            AutoUpdater updater = new AutoUpdater();
            // An empty answer means the check could not be made.
            string newVersionText = updater.GetNewVersionForUpdate().Trim();
            if (string.IsNullOrEmpty(newVersionText))
            {
                MessageBox.Show("The check for updates could not be made. Please try again later.", "GarvaNia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // A version of one number still needs a minor part for System.Version.
            Version newVersion = new Version(newVersionText.Contains(".") ? newVersionText : newVersionText + ".0");
            // Only a version strictly greater than the running assembly's version is offered. An
            // equal or older one gives the up-to-date message.
            if (newVersion <= Assembly.GetExecutingAssembly().GetName().Version)
            {
                MessageBox.Show("You have the latest version of GarvaNia.", "GarvaNia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (MessageBox.Show("GarvaNia " + newVersionText + " is available. Do you want to update now?", "GarvaNia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (updater.DoUpdate())
                {
                    // The updater replaces the files once this instance has ended.
                    Close();
                }
                else
                {
                    MessageBox.Show("The update failed.", "GarvaNia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #endregion

        #region Folder tree, list, history and search

        private static bool IsView(string folderId)
        {
            return s_viewNames.Contains(folderId);
        }

        private TreeNode FindNode(string folderId)
        {
            // A view id goes straight to its top-level node. Any other id is searched in the tree,
            // and the result is null for a folder that has no node yet, such as one under an
            // unloaded parent or one outside My Drive.
            return driveTreeView.Nodes.ContainsKey(folderId) && IsView(folderId)
                ? driveTreeView.Nodes[folderId]
                : UIHelper.GetTreeNodeByFolderId(driveTreeView, folderId);
        }

        private static bool IsNotLoaded(TreeNode node)
        {
            // A node that holds only the placeholder child is unloaded. A loaded folder with no
            // subfolders has no children at all, so it counts as loaded.
            return node.Nodes.Count == 1 && node.Nodes[0].Name == NOT_LOADED_NODE;
        }

        private static void AddFolderNode(TreeNode parentNode, File folder)
        {
            TreeNode node = parentNode.Nodes.Add(folder.Id, folder.Title, 1, 1);
            // Every new folder node starts with a placeholder child, so it shows an expander until
            // its subfolders are loaded.
            node.Nodes.Add(NOT_LOADED_NODE, "...");
        }

        /// <summary>
        /// The node's Name is used as the folder id. All pages are gathered first and merged in one
        /// step, which also removes the placeholder because its name matches no folder. A null page
        /// ends the loop, and only the pages gathered so far are merged.
        /// </summary>
        private async Task LoadSubFoldersAsync(TreeNode node)
        {
            List<File> folders = new List<File>();
            string pageToken = null;
            do
            {
                FileList page = await m_driveApi.GetSubFoldersAsync(node.Name, pageToken);
                if (page == null)
                {
                    break;
                }
                folders.AddRange(page.Items);
                pageToken = page.NextPageToken;
            } while (pageToken != null);

            SetSubFolderNodes(node, folders);
        }

        private async Task ReloadSubFoldersAsync(TreeNode node)
        {
            // Fetches all subfolders in one call. A null answer leaves the node's children as they
            // were.
            FileList folders = await m_driveApi.GetAllSubFoldersAsync(node.Name);
            if (folders == null)
            {
                return;
            }
            SetSubFolderNodes(node, folders.Items);
        }

        /// <summary>
        /// Keeps the nodes of folders that are still there, so a selected or expanded node stays.
        /// </summary>
        private static void SetSubFolderNodes(TreeNode node, IList<File> folders)
        {
            // Children whose Name matches no folder id are removed, and this includes the
            // placeholder. ToList copies the matches first, because removing nodes while
            // enumerating the collection would fail. Example: children A, B and the placeholder
            // with folders B and C. A and the placeholder go, B is retitled, and C is added with
            // its own placeholder.
            foreach (TreeNode child in node.Nodes.Cast<TreeNode>().Where(c => !folders.Any(f => f.Id == c.Name)).ToList())
            {
                child.Remove();
            }
            foreach (File folder in folders)
            {
                if (node.Nodes.ContainsKey(folder.Id))
                {
                    // A kept node keeps its children and its expanded state; only its title is
                    // refreshed.
                    node.Nodes[folder.Id].Text = folder.Title;
                }
                else
                {
                    AddFolderNode(node, folder);
                }
            }
        }

        private async void driveTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // The handler is async void, so the expansion is not held back. The loaded nodes
            // replace the placeholder when the calls finish.
            if (IsNotLoaded(e.Node))
            {
                await LoadSubFoldersAsync(e.Node);
            }
        }

        private async void driveTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // AfterSelect also fires when code sets SelectedNode, so opening a folder and history
            // navigation both pass through here.
            if (m_recordHistory)
            {
                RecordHistory(e.Node.Name);
            }
            await ListFolderAsync(e.Node.Name);
        }

        internal async Task ListFolderAsync(string folderId)
        {
            // Set before listing starts, so refresh, paste and upload see the new target even
            // while pages are still loading.
            m_viewedFolderId = folderId;
            await FillListAsync(pageToken => m_driveApi.GetFilesAsync(folderId, pageToken));
        }

        /// <summary>
        /// getPage takes a page token, which is null for the first page, and returns that page or
        /// null. Paging stops when NextPageToken is null.
        /// </summary>
        private async Task FillListAsync(Func<string, Task<FileList>> getPage)
        {
            // Claiming a new generation and clearing the list together makes any older listing
            // still awaiting a page stop at its next check.
            int generation = ++m_listGeneration;
            fileListView.Items.Clear();
            string pageToken = null;
            do
            {
                FileList page = await getPage(pageToken);
                // A null page ends the listing quietly, and the items already added stay.
                if (page == null || generation != m_listGeneration)
                {
                    return;
                }
                // The list redraws once per page instead of once per item.
                fileListView.BeginUpdate();
                foreach (File file in page.Items)
                {
                    AddListItem(file);
                }
                fileListView.EndUpdate();
                pageToken = page.NextPageToken;
            } while (pageToken != null);
        }

        private static string GetDisplayText(File file)
        {
            // Null Labels, or a Starred value that is null or false, count as unstarred. A starred
            // title gets STARSUFFIX, which AfterLabelEdit strips again.
            bool starred = file.Labels != null && file.Labels.Starred == true;
            return file.Title + (starred ? GlobalVars.STARSUFFIX : string.Empty);
        }

        private ListViewItem AddListItem(File file)
        {
            ListViewItem item = new ListViewItem(GetDisplayText(file), HelperUtilities.GetImgIndex(file.MimeType));
            // The file id is the item's Name, and Tag holds the File that every handler casts
            // back. Subitems follow the column order: size, owners, modified date.
            item.Name = file.Id;
            item.SubItems.Add(HelperUtilities.GetEasyReadFileSize(file.FileSize));
            item.SubItems.Add(file.OwnerNames == null ? string.Empty : string.Join(", ", file.OwnerNames));
            // Shown in local time in the current culture's short "g" pattern.
            item.SubItems.Add(file.ModifiedDate == null ? string.Empty : file.ModifiedDate.Value.ToLocalTime().ToString("g"));
            item.Tag = file;
            return fileListView.Items.Add(item);
        }

        private void fileListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the sorted column flips its order. Another column, or any click while the
            // order is None, starts ascending. Example: column 2 clicked twice goes ascending and
            // then descending, and column 0 clicked next sorts ascending on column 0.
            if (e.Column == m_columnSorter.SortColumn && m_columnSorter.order != SortOrder.None)
            {
                m_columnSorter.order = m_columnSorter.order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                m_columnSorter.SortColumn = e.Column;
                m_columnSorter.order = SortOrder.Ascending;
            }
            // Set only now: Mono sorts again after each added item, and an order of None
            // would jumble the server's order.
            fileListView.ListViewItemSorter = m_columnSorter;
            fileListView.Sort();
        }

        private async void fileListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (fileListView.SelectedItems.Count == 1)
            {
                await OpenItemAsync((File)fileListView.SelectedItems[0].Tag);
            }
        }

        internal async Task OpenItemAsync(File file)
        {
            // Anything but a folder is opened for editing. A folder is shown by selecting its tree
            // node, and AfterSelect then lists it.
            if (file.MimeType != DocsMimeType.FOLDER)
            {
                await OpenFileForEditAsync(file);
                return;
            }

            TreeNode viewedNode = driveTreeView.SelectedNode;
            // Loading the shown node's subfolders first makes the child's node exist, so the
            // search below finds it. This is the case when opening a folder from the list of a
            // node that was never expanded.
            if (viewedNode != null && IsNotLoaded(viewedNode))
            {
                await LoadSubFoldersAsync(viewedNode);
            }
            TreeNode folderNode = UIHelper.GetTreeNodeByFolderId(driveTreeView, file.Id);
            if (folderNode != null)
            {
                driveTreeView.SelectedNode = folderNode;
            }
            else
            {
                // A folder outside My Drive, such as one shared with the user, has no tree node.
                driveTreeView.SelectedNode = null;
                // History is recorded here because no tree node is selected for this folder.
                RecordHistory(file.Id);
                await ListFolderAsync(file.Id);
            }
        }

        internal async Task RefreshAsync()
        {
            // A search has no folder to reload, so refresh does nothing.
            if (m_viewedFolderId == null)
            {
                return;
            }
            TreeNode node = FindNode(m_viewedFolderId);
            // Views have no subfolder nodes. A folder in the tree has its subfolder nodes merged
            // again before its list is reloaded.
            if (node != null && !IsView(m_viewedFolderId))
            {
                await ReloadSubFoldersAsync(node);
            }
            await ListFolderAsync(m_viewedFolderId);
        }

        private async void refreshMenuItem_Click(object sender, EventArgs e)
        {
            await RefreshAsync();
        }

        private async void searchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
            {
                return;
            }
            // Stops the Enter key from going on to the text box.
            e.SuppressKeyPress = true;
            // Signed out, the service of the last sign-in is still there; the list stays empty.
            if (GlobalVars.UserAccountEmail == null)
            {
                return;
            }
            // The text is read once, so typing during the paging does not change later pages.
            string searchText = searchTextBox.Text;
            driveTreeView.SelectedNode = null;
            // With no node selected and no viewed id, the list counts as search results. New
            // items, uploads and pastes are then refused, and refresh does nothing.
            m_viewedFolderId = null;
            await FillListAsync(pageToken => m_driveApi.searchFiles(searchText, pageToken));
        }

        private void RecordHistory(string folderId)
        {
            // Selecting the entry already shown adds nothing.
            if (m_historyIndex >= 0 && m_history[m_historyIndex] == folderId)
            {
                return;
            }
            // Opening a folder after going back drops the forward part.
            m_history.RemoveRange(m_historyIndex + 1, m_history.Count - m_historyIndex - 1);
            m_history.Add(folderId);
            m_historyIndex = m_history.Count - 1;
            UpdateHistoryButtons();
        }

        private void UpdateHistoryButtons()
        {
            // Back needs an entry before the current one, and Forward needs one after it.
            backButton.Enabled = backMenuItem.Enabled = m_historyIndex > 0;
            forwardButton.Enabled = forwardMenuItem.Enabled = m_historyIndex < m_history.Count - 1;
        }

        private void MoveInHistory(int step)
        {
            int index = m_historyIndex + step;
            // A step that would leave the list is ignored, and the index and buttons stay
            // unchanged.
            if (index < 0 || index >= m_history.Count)
            {
                return;
            }
            m_historyIndex = index;
            UpdateHistoryButtons();
            HistoryNavigated?.Invoke(this, new HistoryEventArgs<string>(m_history[index]));
        }

        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Mono does not always pass these menu shortcuts to their items.
            ToolStripMenuItem shortcutItem = new[] { backMenuItem, forwardMenuItem, refreshMenuItem }.FirstOrDefault(item => item.ShortcutKeys == e.KeyData);
            if (shortcutItem != null)
            {
                shortcutItem.PerformClick();
                e.Handled = true;
            }
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            MoveInHistory(-1);
        }

        private void forwardButton_Click(object sender, EventArgs e)
        {
            MoveInHistory(1);
        }

        private async void MainForm_HistoryNavigated(object sender, HistoryEventArgs<string> e)
        {
            TreeNode node = FindNode(e.Item);
            // Otherwise, when the folder has no node or its node is already selected, the list is
            // loaded directly and history is not touched.
            if (node != null && driveTreeView.SelectedNode != node)
            {
                // AfterSelect runs synchronously up to its first await, and RecordHistory comes
                // before that await. The flag is therefore still off when the handler checks it,
                // even though it is restored right after the assignment.
                m_recordHistory = false;
                driveTreeView.SelectedNode = node;
                m_recordHistory = true;
            }
            else
            {
                await ListFolderAsync(e.Item);
            }
        }

        #endregion

        #region Working on items

        private List<ListViewItem> SelectedItems()
        {
            // A copy, so callers can remove list items while they loop over it.
            return fileListView.SelectedItems.Cast<ListViewItem>().ToList();
        }

        // New items, uploads and pastes go into a folder, not into a view or a search.
        private bool IsFolderViewed()
        {
            return m_viewedFolderId != null && !IsView(m_viewedFolderId);
        }

        private void fileListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Each key runs the same menu item as its shortcut. Other keys are left unhandled.
            switch (e.KeyData)
            {
                case Keys.Control | Keys.X:
                    cutMenuItem.PerformClick();
                    break;
                case Keys.Control | Keys.C:
                    copyMenuItem.PerformClick();
                    break;
                case Keys.Control | Keys.V:
                    pasteMenuItem.PerformClick();
                    break;
                case Keys.F2:
                    renameMenuItem.PerformClick();
                    break;
                case Keys.Delete:
                    trashMenuItem.PerformClick();
                    break;
                case Keys.Enter:
                    openMenuItem.PerformClick();
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        internal async Task NewFolderAsync()
        {
            // Refused in a view or a search.
            if (!IsFolderViewed())
            {
                return;
            }
            File folder = await m_driveApi.CreateFolderAsync("New folder", m_viewedFolderId);
            if (folder == null)
            {
                MessageBox.Show("The folder could not be created.", "GarvaNia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The new folder is added to the list at once, without listing again.
            ListViewItem item = AddListItem(folder);
            TreeNode parentNode = UIHelper.GetTreeNodeByFolderId(driveTreeView, m_viewedFolderId);
            // An unloaded parent is loaded, and the load brings in the new folder. A loaded parent
            // gets the new node directly. A parent with no node is left alone.
            if (parentNode != null && IsNotLoaded(parentNode))
            {
                await LoadSubFoldersAsync(parentNode);
            }
            else if (parentNode != null)
            {
                AddFolderNode(parentNode, folder);
            }
            fileListView.SelectedItems.Clear();
            item.Selected = true;
            // The new folder starts in rename, with only it selected.
            BeginRename(item);
        }

        private async void newFolderMenuItem_Click(object sender, EventArgs e)
        {
            await NewFolderAsync();
        }

        private async void newGoogleFileMenuItem_Click(object sender, EventArgs e)
        {
            if (!IsFolderViewed())
            {
                return;
            }
            // The browser that it opens is not always there; the file is made all the same.
            await m_driveApi.CreateNewFileAsync((string)((ToolStripItem)sender).Tag, m_viewedFolderId);
            // Lists the folder again so the new file appears.
            await ListFolderAsync(m_viewedFolderId);
        }

        private void renameMenuItem_Click(object sender, EventArgs e)
        {
            if (fileListView.SelectedItems.Count == 1)
            {
                BeginRename(fileListView.SelectedItems[0]);
            }
        }

        /// <summary>
        /// LabelEdit is on only for this edit: Mono begins one on a click on a selected item,
        /// even the first click of a double-click.
        /// </summary>
        private void BeginRename(ListViewItem item)
        {
            fileListView.LabelEdit = true;
            item.BeginEdit();
        }

        private async void fileListView_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // Turned off first, so later clicks do not start another edit.
            fileListView.LabelEdit = false;
            ListViewItem item = fileListView.Items[e.Item];
            // e.Label is null when the edit was cancelled.
            string newTitle = e.Label;
            if (newTitle != null)
            {
                // The edit starts with the suffix of a starred item, and text may be typed after it.
                newTitle = newTitle.Replace(GlobalVars.STARSUFFIX, string.Empty);
            }
            // The item's text is set from the answer, not from the edit.
            e.CancelEdit = true;
            File file = (File)item.Tag;
            // An empty label, a cancelled edit or an unchanged title sends nothing.
            if (string.IsNullOrEmpty(newTitle) || newTitle == file.Title)
            {
                return;
            }
            await RenameItemAsync(item, newTitle);
        }

        internal async Task RenameItemAsync(ListViewItem item, string newTitle)
        {
            File file = (File)item.Tag;
            string oldTitle = file.Title;
            // The File in Tag stays the item's data until an answer comes back.
            File renamed = await m_driveApi.RenameFileAsync(file, newTitle);
            if (renamed == null)
            {
                // On failure the old title is written back to the cached File, and the item's text
                // is redrawn from it.
                file.Title = oldTitle;
                item.Text = GetDisplayText(file);
                MessageBox.Show("'" + oldTitle + "' could not be renamed.", "GarvaNia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The returned File replaces the cached one, so later operations use the server's
            // copy. A folder's tree node is renamed as well.
            item.Tag = renamed;
            item.Text = GetDisplayText(renamed);
            TreeNode folderNode = renamed.MimeType == DocsMimeType.FOLDER ? UIHelper.GetTreeNodeByFolderId(driveTreeView, renamed.Id) : null;
            if (folderNode != null)
            {
                folderNode.Text = renamed.Title;
            }
        }

        internal async Task StarSelectedAsync(bool starOrUnstar)
        {
            // One call per selected item, in order. A failure does not stop the rest.
            foreach (ListViewItem item in SelectedItems())
            {
                File file = (File)item.Tag;
                File updated = await m_driveApi.StarFileAsync(file, starOrUnstar);
                if (updated == null)
                {
                    // On failure the cached File is set to the opposite of the requested state.
                    // The item's text is not redrawn.
                    file.Labels.Starred = !starOrUnstar;
                    MessageBox.Show("'" + file.Title + "' could not be changed.", "GarvaNia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }
                item.Tag = updated;
                item.Text = GetDisplayText(updated);
            }
        }

        private async void starMenuItem_Click(object sender, EventArgs e)
        {
            await StarSelectedAsync(true);
        }

        private async void unstarMenuItem_Click(object sender, EventArgs e)
        {
            await StarSelectedAsync(false);
        }

        /// <summary>
        /// Runs a trash, restore or delete call on each selected item and takes the item out of
        /// the list, and a folder out of the tree. These calls throw: the error is logged and shown.
        /// </summary>
        internal async Task RemoveSelectedAsync(Func<string, Task> removeCall, string operation)
        {
            // The first exception ends the loop. Items already handled stay removed, and the rest
            // keep their place.
            try
            {
                foreach (ListViewItem item in SelectedItems())
                {
                    File file = (File)item.Tag;
                    await removeCall(file.Id);
                    fileListView.Items.Remove(item);
                    TreeNode folderNode = file.MimeType == DocsMimeType.FOLDER ? UIHelper.GetTreeNodeByFolderId(driveTreeView, file.Id) : null;
                    if (folderNode != null)
                    {
                        folderNode.Remove();
                    }
                }
            }
            catch (Exception exp)
            {
                ErrorLogHelper.LogErrorMsg(operation + " failed.", exp);
                MessageBox.Show(operation + " failed: " + exp.Message, "GarvaNia", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async void trashMenuItem_Click(object sender, EventArgs e)
        {
            // Moving to trash is refused while the trash view is shown.
            if (m_viewedFolderId != GlobalVars.TRASH)
            {
                await RemoveSelectedAsync(m_driveApi.TrashFileAsync, "Move to trash");
            }
        }

        private async void restoreMenuItem_Click(object sender, EventArgs e)
        {
            // Restore and delete forever work only in the trash view.
            if (m_viewedFolderId == GlobalVars.TRASH)
            {
                await RemoveSelectedAsync(m_driveApi.UnTrashFileAsync, "Restore");
            }
        }

        private async void deleteForeverMenuItem_Click(object sender, EventArgs e)
        {
            // Delete forever needs a selection and a Yes to the warning.
            if (m_viewedFolderId == GlobalVars.TRASH && fileListView.SelectedItems.Count > 0 &&
                MessageBox.Show("Delete the selected items forever? This cannot be undone.", "GarvaNia", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                await RemoveSelectedAsync(m_driveApi.DeleteFilePermanentlyAsync, "Delete forever");
            }
        }

        private void PutSelectedOnClipboard(bool isCopy)
        {
            if (fileListView.SelectedItems.Count == 0)
            {
                return;
            }
            DataForClipboard data = new DataForClipboard();
            // true marks a copy, and false a cut that PasteAsync moves.
            data.isCopy = isCopy;
            // A view or a search is no folder; there each item leaves its own parent.
            data.originalParentFolderId = IsFolderViewed() ? m_viewedFolderId : null;
            // Each entry carries its own source folder: the viewed folder when one is shown,
            // otherwise the file's first parent, or null for a file with no parents.
            data.fileList = SelectedItems().Select(item => (File)item.Tag)
                                           .Select(file => new FileItemForCopy
                                           {
                                               FileId = file.Id, Title = file.Title, MimeType = file.MimeType,
                                               ParentFolderId = data.originalParentFolderId ?? file.Parents?.Select(p => p.Id).FirstOrDefault(),
                                           })
                                           .ToList();
            Clipboard.SetData(GlobalVars.LISTVIEW_CLIPBOARD_FORMAT, data);
        }

        private void cutMenuItem_Click(object sender, EventArgs e)
        {
            PutSelectedOnClipboard(false);
        }

        private void copyMenuItem_Click(object sender, EventArgs e)
        {
            PutSelectedOnClipboard(true);
        }

        internal async Task PasteAsync()
        {
            // Anything else on the clipboard, or a view or search being shown, ends the paste.
            DataForClipboard data = Clipboard.GetData(GlobalVars.LISTVIEW_CLIPBOARD_FORMAT) as DataForClipboard;
            if (data == null || !IsFolderViewed())
            {
                return;
            }
            // The target is read once, before any await, so a change of folder during the paste
            // does not redirect it.
            string targetFolderId = m_viewedFolderId;
            foreach (FileItemForCopy fileItem in data.fileList)
            {
                if (data.isCopy)
                {
                    // The copy is made beside the original; pasted into that same folder it stays there.
                    File copiedFile = await m_driveApi.CopyAFile(fileItem.FileId, fileItem.Title);
                    if (copiedFile != null)
                    {
                        // The copy is moved from the original's parent into the target. A failed
                        // copy is skipped silently.
                        await m_driveApi.MoveFileToAnotherFolderAsync(copiedFile.Id, fileItem.ParentFolderId, targetFolderId, false);
                    }
                }
                else
                {
                    // A cut moves the original itself.
                    await m_driveApi.MoveFileToAnotherFolderAsync(fileItem.FileId, fileItem.ParentFolderId, targetFolderId, false);
                }
            }
            if (!data.isCopy)
            {
                // Clearing the clipboard keeps a second paste from moving the same items again.
                Clipboard.Clear();
                // Each distinct source folder that has a loaded node is reloaded, so moved
                // subfolders leave it in the tree.
                foreach (string originalParentFolderId in data.fileList.Select(f => f.ParentFolderId).Where(id => id != null).Distinct())
                {
                    TreeNode originalNode = UIHelper.GetTreeNodeByFolderId(driveTreeView, originalParentFolderId);
                    if (originalNode != null && !IsNotLoaded(originalNode))
                    {
                        await ReloadSubFoldersAsync(originalNode);
                    }
                }
            }
            // The target is refreshed last, so the list shows the pasted items.
            await RefreshAsync();
        }

        private async void pasteMenuItem_Click(object sender, EventArgs e)
        {
            await PasteAsync();
        }

        #endregion

        #region Transfers

        private void convertUploadMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Each change of the check mark is saved at once and read again on every upload.
            HelperUtilities.SaveConvertUploadSetting(convertUploadMenuItem.Checked);
        }

        private async void uploadFilesMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = true;
                dialog.Title = "Upload files";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    await UploadAsync(dialog.FileNames);
                }
            }
        }

        private async void uploadFolderMenuItem_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = "Upload folder";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    await UploadAsync(new[] { dialog.SelectedPath });
                }
            }
        }

        private void fileListView_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) && IsFolderViewed() ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private async void fileListView_DragDrop(object sender, DragEventArgs e)
        {
            string[] paths = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (paths != null)
            {
                await UploadAsync(paths);
            }
        }

        /// <summary>
        /// Uploads files and whole folders into the viewed folder with one progress form.
        /// </summary>
        internal async Task UploadAsync(string[] paths)
        {
            if (!IsFolderViewed())
            {
                return;
            }
            UploadDownloadProgressForm progressForm = new UploadDownloadProgressForm(0);
            // The total number of local files, with folders counted through their contents, is set
            // before the form is shown.
            progressForm.m_transferringFileCount = FileUtilities.GetFileCountForFilesAndFolders(paths);
            progressForm.Show(this);

            int errorCount = 0;
            try
            {
                // Failures are summed over the paths. A cancel from any upload ends the loop, and
                // the form is still told the count so far.
                foreach (string path in paths)
                {
                    errorCount += await UploadPathAsync(path, m_viewedFolderId, progressForm);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancel stops the rest of the transfer.
            }
            progressForm.UploadOrDownloadFinished(errorCount);
            // Refreshes the viewed folder so the uploads appear.
            await RefreshAsync();
        }

        /// <summary>
        /// Returns the number of failures. A local folder becomes a Drive folder of the same name,
        /// and its files, then its subfolders, are uploaded into it. If the Drive folder cannot be
        /// made, it counts once and its whole content is skipped.
        /// </summary>
        private async Task<int> UploadPathAsync(string path, string parentFolderId, UploadDownloadProgressForm progressForm)
        {
            if (Directory.Exists(path))
            {
                // Trimming the trailing separator keeps the name: a path ending in "\Photos\"
                // gives "Photos".
                File folder = await m_driveApi.CreateFolderAsync(Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar)), parentFolderId);
                if (folder == null)
                {
                    return 1;
                }
                int errorCount = 0;
                foreach (string entry in Directory.GetFiles(path).Concat(Directory.GetDirectories(path)))
                {
                    errorCount += await UploadPathAsync(entry, folder.Id, progressForm);
                }
                return errorCount;
            }

            try
            {
                File uploaded = await m_driveApi.UploadFileAsync(path, parentFolderId, HelperUtilities.GetConvertUploadSetting(), progressForm);
                return uploaded == null ? 1 : 0;
            }
            catch (OperationCanceledException)
            {
                // A cancel is passed up so that every level of the recursion stops.
                throw;
            }
            catch (Exception exp)
            {
                // Any other error is logged and counted as one failure, and the walk goes on.
                ErrorLogHelper.LogErrorMsg("Uploading " + path + " failed.", exp);
                return 1;
            }
        }

        private async void downloadMenuItem_Click(object sender, EventArgs e)
        {
            // The File objects are taken before the dialog opens, so the selection is fixed.
            List<File> files = SelectedItems().Select(item => (File)item.Tag).ToList();
            if (files.Count == 0)
            {
                return;
            }
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = "Download to";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    await DownloadAsync(files, dialog.SelectedPath);
                }
            }
        }

        /// <summary>
        /// Downloads files and whole folders into a local folder with one progress form.
        /// </summary>
        internal async Task DownloadAsync(List<File> files, string localFolderPath)
        {
            UploadDownloadProgressForm progressForm = new UploadDownloadProgressForm(1);
            progressForm.Show(this);

            int errorCount = 0;
            foreach (File file in files)
            {
                // Cancel is checked between items, and the items left are skipped.
                if (progressForm.m_cancelTokenSource.IsCancellationRequested)
                {
                    break;
                }
                if (file.MimeType == DocsMimeType.FOLDER)
                {
                    errorCount += await DownloadFolderAsync(file, localFolderPath, progressForm);
                }
                else
                {
                    errorCount += await DownloadOneFileAsync(file, localFolderPath, progressForm);
                }
            }
            progressForm.UploadOrDownloadFinished(errorCount);
        }

        /// <summary>
        /// Returns 1 for a failure, and 0 for a success or a cancel.
        /// </summary>
        private async Task<int> DownloadOneFileAsync(File file, string localFolderPath, UploadDownloadProgressForm progressForm)
        {
            try
            {
                progressForm.UpdateFileDisplayInfo(file.Title);
                // A null size is shown as 0.
                progressForm.ShowFileSize(file.FileSize ?? 0);
                return await m_driveApi.DownloadFileToLocalFolderWithProgress(file, localFolderPath, progressForm) ? 0 : 1;
            }
            catch (OperationCanceledException)
            {
                // Cancel is no error; the callers see the token and stop.
                return 0;
            }
            catch (Exception exp)
            {
                ErrorLogHelper.LogErrorMsg("Downloading " + file.Title + " failed.", exp);
                return 1;
            }
        }

        private async Task<int> DownloadFolderAsync(File folder, string localFolderPath, UploadDownloadProgressForm progressForm)
        {
            int errorCount = 0;
            // Only the top folder's name is normalized and made not to clash with an existing
            // local folder. Names below it are normalized only.
            string topFolderPath = HelperUtilities.GetUnconflictFolderNameIfNameExist(Path.Combine(localFolderPath, HelperUtilities.GetNormalizedFolderName(folder.Title)));

            Queue<FolderPathInfo> folderQueue = new Queue<FolderPathInfo>();
            // Breadth-first walk. Each entry holds a folder's id and local name and the chain of
            // its ancestors under localFolderPath.
            folderQueue.Enqueue(new FolderPathInfo
            {
                FolderIdName = new FolderIdAndName { FolderId = folder.Id, FolderName = Path.GetFileName(topFolderPath) },
                FolderPath = new List<FolderIdAndName>(),
            });
            while (folderQueue.Count > 0 && !progressForm.m_cancelTokenSource.IsCancellationRequested)
            {
                FolderPathInfo folderInfo = folderQueue.Dequeue();
                List<FolderIdAndName> pathWithFolder = new List<FolderIdAndName>(folderInfo.FolderPath) { folderInfo.FolderIdName };
                // Example: top folder "Docs" with subfolder "A" gives localFolderPath\Docs\A.
                string localPath = pathWithFolder.Aggregate(localFolderPath, (parent, f) => Path.Combine(parent, f.FolderName));
                try
                {
                    Directory.CreateDirectory(localPath);
                }
                catch (Exception exp)
                {
                    ErrorLogHelper.LogErrorMsg("Creating the folder " + localPath + " failed.", exp);
                    // A folder that cannot be created counts once, and its files and subfolders
                    // are skipped.
                    errorCount++;
                    continue;
                }

                FileList subFolders = await m_driveApi.GetAllSubFoldersAsync(folderInfo.FolderIdName.FolderId);
                if (subFolders == null)
                {
                    // A failed subfolder listing counts once and also skips this folder's files.
                    errorCount++;
                    continue;
                }
                foreach (File subFolder in subFolders.Items)
                {
                    // Siblings share the same ancestor list. It is never changed after this point,
                    // and each child builds a new list from it.
                    folderQueue.Enqueue(new FolderPathInfo
                    {
                        FolderIdName = new FolderIdAndName { FolderId = subFolder.Id, FolderName = HelperUtilities.GetNormalizedFolderName(subFolder.Title) },
                        FolderPath = pathWithFolder,
                    });
                }

                string pageToken = null;
                do
                {
                    FileList page = await m_driveApi.GetFilesInFolderAsync(folderInfo.FolderIdName.FolderId, pageToken);
                    if (page == null)
                    {
                        errorCount++;
                        break;
                    }
                    // Folders are left out here because the queue handles them.
                    foreach (File file in page.Items.Where(f => f.MimeType != DocsMimeType.FOLDER))
                    {
                        if (progressForm.m_cancelTokenSource.IsCancellationRequested)
                        {
                            // A cancel returns the failures counted so far.
                            return errorCount;
                        }
                        errorCount += await DownloadOneFileAsync(file, localPath, progressForm);
                    }
                    pageToken = page.NextPageToken;
                } while (pageToken != null);
            }
            return errorCount;
        }

        private async void openMenuItem_Click(object sender, EventArgs e)
        {
            if (fileListView.SelectedItems.Count == 1)
            {
                await OpenItemAsync((File)fileListView.SelectedItems[0].Tag);
            }
        }

        /// <summary>
        /// Downloads the file to the temp folder, records it, and opens it; editTimer sends it back
        /// when it changes.
        /// </summary>
        private async Task OpenFileForEditAsync(File file)
        {
            string localPath = await m_driveApi.DownloadFileToTmpPathAsync(file);
            // A failed download records nothing and opens nothing.
            if (localPath == null)
            {
                return;
            }
            // The record is made before the file is opened, so changes to the saved file are sent
            // even when no application opens it. Opening the same file twice adds a second record.
            lock (s_editingFiles)
            {
                s_editingFiles.Add(new FileInEdit
                {
                    FileLocalPath = localPath,
                    FileId = file.Id,
                    MimeType = file.MimeType,
                    ETag = file.ETag,
                    LastWriteTime = System.IO.File.GetLastWriteTime(localPath),
                });
            }
            try
            {
                Process.Start(localPath);
            }
            catch (Exception exp)
            {
                ErrorLogHelper.LogErrorMsg("Opening " + localPath + " failed.", exp);
                MessageBox.Show("No application could open '" + file.Title + "'. It was saved as " + localPath + "; changes saved there are sent to the Drive.",
                                "GarvaNia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private async void editTimer_Tick(object sender, EventArgs e)
        {
            if (m_checkingEdits)
            {
                return;
            }
            m_checkingEdits = true;
            try
            {
                List<FileInEdit> changedFiles;
                lock (s_editingFiles)
                {
                    // Under the lock only the changed records are copied out; the uploads run
                    // after it is released. A record whose local file is gone is skipped.
                    changedFiles = s_editingFiles.Where(f => System.IO.File.Exists(f.FileLocalPath) &&
                                                             System.IO.File.GetLastWriteTime(f.FileLocalPath) > f.LastWriteTime).ToList();
                }
                foreach (FileInEdit fileInEdit in changedFiles)
                {
                    // The time is read before the upload. A save made during the upload leaves the
                    // file newer than the stored time, so the next tick sends it again.
                    DateTime lastWriteTime = System.IO.File.GetLastWriteTime(fileInEdit.FileLocalPath);
                    if (await m_driveApi.UpdateFileAsync(fileInEdit.FileLocalPath, fileInEdit.FileId))
                    {
                        fileInEdit.LastWriteTime = lastWriteTime;
                    }
                    else
                    {
                        // The record keeps its old time, so a later tick tries again.
                        GlobalVars.ErrorLogger.Error("Sending the edited file " + fileInEdit.FileLocalPath + " failed.");
                    }
                }
            }
            finally
            {
                m_checkingEdits = false;
            }
        }

        #endregion
    }
}
