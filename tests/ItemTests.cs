/*
 * Exercises the main form's item actions against the seeded drive: new folders and Google files,
 * rename, star, trash and restore, cut, copy and paste, and back and forward history. The last
 * test calls GDriveAPI directly for requests it should refuse. Each test opens a signed-in form,
 * moves with OpenItemAsync or tree selection, picks items with SelectOnly, and then fires menu
 * items or the form's async methods. Refresh clears the list and reloads it, so an assertion after
 * it sees what the server stored rather than the form's local update.
 */
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using File = Google.Apis.Drive.v2.Data.File;

namespace GarvaNia.Tests
{
    public class ItemTests : DriveTestBase
    {
        /// <summary>
        /// Opens a folder from My Drive's list and waits for one known child, so the returned form
        /// is showing that folder.
        /// </summary>
        private MainForm OpenFolder(string folderTitle, string shownTitle)
        {
            MainForm form = OpenSignedInForm();
            WaitFor(() => Item(form, folderTitle) != null, folderTitle);
            Run(form.OpenItemAsync((File)Item(form, folderTitle).Tag));
            WaitFor(() => Item(form, shownTitle) != null, shownTitle);
            return form;
        }

        /// <summary>
        /// Sets Selected on every item, which clears any earlier selection so the action touches
        /// only the named item.
        /// </summary>
        private static void SelectOnly(MainForm form, string title)
        {
            foreach (ListViewItem item in form.fileListView.Items)
            {
                item.Selected = ((File)item.Tag).Title == title;
            }
        }

        /// <summary>
        /// Clearing the list first means the wait can only pass once the refresh has refilled it
        /// from the server.
        /// </summary>
        private static void Refresh(MainForm form, string shownTitle)
        {
            form.fileListView.Items.Clear();
            form.refreshMenuItem.PerformClick();
            WaitFor(() => Item(form, shownTitle) != null, shownTitle + " after a refresh");
        }

        [Test]
        public void NewFolderAppearsInTheListAndTheTree()
        {
            MainForm form = OpenFolder("Projects", "plan.txt");
            SelectOnly(form, "plan.txt");

            // plan.txt is selected beforehand to show that creating the folder replaces the
            // selection.
            Run(form.NewFolderAsync());

            File folder = (File)Item(form, "New folder").Tag;
            // List item names hold file ids, so the selected names are compared with the new
            // folder's id.
            CollectionAssert.AreEqual(new[] { folder.Id }, form.fileListView.SelectedItems.Cast<ListViewItem>().Select(i => i.Name), "only the new folder is selected");
            Assert.IsNotNull(form.driveTreeView.Nodes.Find(folder.Id, true).FirstOrDefault());
            Refresh(form, "New folder");
        }

        [Test]
        public void NewGoogleFileIsMadeInTheViewedFolder()
        {
            MainForm form = OpenFolder("Projects", "plan.txt");

            form.newSheetsMenuItem.PerformClick();

            WaitFor(() => Item(form, "Untitled") != null, "the new sheet");
            // The sheet is created in the viewed folder, titled Untitled, with the spreadsheet
            // MIME type.
            Assert.AreEqual(DocsMimeType.SPREADSHEET, ((File)Item(form, "Untitled").Tag).MimeType);
        }

        [Test]
        public void RenameChangesTheTitleAndAFolderNodeFollows()
        {
            MainForm form = OpenSignedInForm();
            WaitFor(() => Item(form, "Photos") != null, "Photos");
            // Expanding the first node loads the Photos node before the rename, so the test can
            // see the node's text follow.
            form.driveTreeView.Nodes[0].Expand();
            WaitFor(() => form.driveTreeView.Nodes.Find("fld-photos", true).Any(), "Photos in the tree");

            Run(form.RenameItemAsync(Item(form, "Photos"), "Pictures"));

            // Photos is starred, so its list text keeps the suffix while the tree node shows the
            // plain title.
            Assert.AreEqual("Pictures" + GlobalVars.STARSUFFIX, Item(form, "Pictures").Text);
            Assert.AreEqual("Pictures", form.driveTreeView.Nodes.Find("fld-photos", true)[0].Text);
            Refresh(form, "Pictures");

            // Text typed after the star suffix of the edit box.
            typeof(MainForm).GetMethod("fileListView_AfterLabelEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(form, new object[] { form.fileListView, new LabelEditEventArgs(Item(form, "Budget 2026").Index, "Budget 2026" + GlobalVars.STARSUFFIX + " Q1") });
            // The edit text ends with the suffix plus " Q1". The stored title must come out as
            // Budget 2026 Q1, with the suffix text removed.
            WaitFor(() => Item(form, "Budget 2026 Q1") != null, "the title without the suffix");
        }

        [Test]
        public void AFailedRenamePutsTheOldTitleBack()
        {
            MainForm form = OpenSignedInForm();
            WaitFor(() => Item(form, "readme.txt") != null, "readme.txt");
            // Deleting the file on the server first makes the rename request fail.
            Run(SignedInApi().DeleteFilePermanentlyAsync("txt-readme"));

            Run(form.RenameItemAsync(Item(form, "readme.txt"), "notes.txt"));

            // After the failure, both the shown text and the Tag's title hold the old title again.
            Assert.AreEqual("readme.txt", Item(form, "readme.txt").Text);
            Assert.AreEqual("readme.txt", ((File)Item(form, "readme.txt").Tag).Title);
        }

        [Test]
        public void StarAndUnstarChangeTheSuffix()
        {
            MainForm form = OpenSignedInForm();
            WaitFor(() => Item(form, "Manual.pdf") != null, "Manual.pdf");
            SelectOnly(form, "Manual.pdf");

            Run(form.StarSelectedAsync(true));
            Assert.AreEqual("Manual.pdf" + GlobalVars.STARSUFFIX, Item(form, "Manual.pdf").Text);
            // The star surviving a refresh shows the server stored it.
            Refresh(form, "Manual.pdf");
            Assert.AreEqual("Manual.pdf" + GlobalVars.STARSUFFIX, Item(form, "Manual.pdf").Text);

            // The refresh rebuilt the items, so the item must be selected again before unstarring.
            SelectOnly(form, "Manual.pdf");
            Run(form.StarSelectedAsync(false));
            Assert.AreEqual("Manual.pdf", Item(form, "Manual.pdf").Text);
        }

        [Test]
        public void TrashRestoreAndDeleteForever()
        {
            MainForm form = OpenSignedInForm();
            WaitFor(() => Item(form, "readme.txt") != null, "readme.txt");
            SelectOnly(form, "readme.txt");
            form.trashMenuItem.PerformClick();
            WaitFor(() => Item(form, "readme.txt") == null, "readme.txt to leave the list");

            // The Trash view node is looked up by its key among the top-level nodes.
            form.driveTreeView.SelectedNode = form.driveTreeView.Nodes[GlobalVars.TRASH];
            WaitFor(() => Item(form, "readme.txt") != null, "readme.txt in the trash");
            SelectOnly(form, "readme.txt");
            form.restoreMenuItem.PerformClick();
            WaitFor(() => Item(form, "readme.txt") == null, "readme.txt to leave the trash");

            SelectOnly(form, "Old draft.txt");
            // Dialogs are set to be answered with Yes before the click, so the delete-forever step
            // proceeds without a person.
            AnswerDialogs(DialogResult.Yes);
            form.deleteForeverMenuItem.PerformClick();
            WaitFor(() => Titles(form).Length == 0, "the trash to be empty");
            form.driveTreeView.SelectedNode = form.driveTreeView.Nodes[GlobalVars.ROOT];
            // The restored readme.txt is found back in My Drive.
            WaitFor(() => Item(form, "readme.txt") != null, "readme.txt back in My Drive");
        }

        [Test]
        public void CutAndPasteMovesAndCopyPastedInItsOwnFolderStaysThere()
        {
            MainForm form = OpenFolder("Projects", "plan.txt");
            SelectOnly(form, "plan.txt");
            form.cutMenuItem.PerformClick();
            // Cut only records plan.txt. Opening Archive makes Archive the folder that PasteAsync
            // moves it into.
            Run(form.OpenItemAsync((File)Item(form, "Archive").Tag));

            Run(form.PasteAsync());

            WaitFor(() => Item(form, "plan.txt") != null, "plan.txt in Archive");
            // After a cut is pasted, the clipboard format is gone, so the same move cannot be
            // pasted twice.
            Assert.IsFalse(Clipboard.ContainsData(GlobalVars.LISTVIEW_CLIPBOARD_FORMAT));

            SelectOnly(form, "plan.txt");
            form.copyMenuItem.PerformClick();
            // A copy pasted into the folder it came from is titled "Copy of plan.txt" and sits
            // beside the original.
            Run(form.PasteAsync());
            WaitFor(() => Item(form, "Copy of plan.txt") != null, "the copy beside the original");

            form.driveTreeView.SelectedNode = form.driveTreeView.Nodes[GlobalVars.STARRED];
            WaitFor(() => Item(form, "beach.jpg") != null, "the Starred view");
            // The Starred view is no folder, so pasting there leaves its list unchanged.
            Run(form.PasteAsync());
            CollectionAssert.AreEquivalent(new[] { "Photos", "Budget 2026", "beach.jpg" }, Titles(form));
        }

        [Test]
        public void CutOrCopyInAViewLeavesOnlyTheFolderPastedInto()
        {
            MainForm form = OpenSignedInForm();
            form.driveTreeView.SelectedNode = form.driveTreeView.Nodes[GlobalVars.STARRED];
            WaitFor(() => Item(form, "beach.jpg") != null, "the Starred view");
            SelectOnly(form, "Budget 2026");
            // Budget 2026 is cut while the Starred view is shown. Pasting it into Projects must
            // remove it from My Drive, which the api check at the end confirms.
            form.cutMenuItem.PerformClick();
            form.driveTreeView.SelectedNode = form.driveTreeView.Nodes[GlobalVars.ROOT];
            WaitFor(() => Item(form, "Projects") != null, "My Drive");
            Run(form.OpenItemAsync((File)Item(form, "Projects").Tag));
            Run(form.PasteAsync());
            WaitFor(() => Item(form, "Budget 2026") != null, "Budget 2026 in Projects");

            form.driveTreeView.SelectedNode = form.driveTreeView.Nodes[GlobalVars.STARRED];
            WaitFor(() => Item(form, "beach.jpg") != null, "the Starred view");
            SelectOnly(form, "beach.jpg");
            form.copyMenuItem.PerformClick();
            // Back returns to Projects, the last folder opened before the Starred view.
            form.backButton.PerformClick();
            WaitFor(() => Item(form, "plan.txt") != null, "Projects again");
            Run(form.PasteAsync());
            WaitFor(() => Item(form, "Copy of beach.jpg") != null, "the copy in Projects");

            GDriveAPI api = SignedInApi();
            Assert.IsFalse(Run(api.GetFilesAsync(GlobalVars.ROOT, null)).Items.Any(f => f.Title == "Budget 2026"), "the cut item left My Drive");
            // fld-trips holds the original beach.jpg, so no copy may appear there, only in
            // Projects.
            Assert.IsFalse(Run(api.GetFilesAsync("fld-trips", null)).Items.Any(f => f.Title == "Copy of beach.jpg"), "no copy beside the original");
        }

        [Test]
        public void BackAndForwardMoveThroughTheOpenedFolders()
        {
            MainForm form = OpenFolder("Projects", "plan.txt");
            Run(form.OpenItemAsync((File)Item(form, "Reports").Tag));
            WaitFor(() => Item(form, "Q3 report.pdf") != null, "Reports");

            // Back selects the Projects node again and enables the forward button.
            form.backButton.PerformClick();
            WaitFor(() => Item(form, "plan.txt") != null, "Projects again");
            Assert.AreEqual("fld-projects", form.driveTreeView.SelectedNode.Name);
            Assert.IsTrue(form.forwardButton.Enabled);

            form.forwardButton.PerformClick();
            WaitFor(() => Item(form, "Q3 report.pdf") != null, "Reports again");
            form.backButton.PerformClick();
            WaitFor(() => Item(form, "Archive") != null, "Projects once more");
            // Opening a folder after going back drops the forward entries, while back stays
            // available.
            Run(form.OpenItemAsync((File)Item(form, "Archive").Tag));
            Assert.IsFalse(form.forwardButton.Enabled, "opening a folder drops the forward part");
            Assert.IsTrue(form.backButton.Enabled);
        }

        [Test]
        public void DriveCallsRefuseWhatTheyCannotDo()
        {
            GDriveAPI api = SignedInApi();

            // Moving into a view key such as STARRED, or into the folder the file is already in,
            // returns false instead of moving.
            Assert.IsFalse(Run(api.MoveFileToAnotherFolderAsync("txt-plan", "fld-projects", GlobalVars.STARRED, false)));
            Assert.IsFalse(Run(api.MoveFileToAnotherFolderAsync("txt-plan", "fld-projects", "fld-projects", false)));
            // CopyAFile titles the copy "Copy of" followed by the given name.
            Assert.AreEqual("Copy of plan.txt", Run(api.CopyAFile("txt-plan", "plan.txt")).Title);
            // CreateNewFileAsync returns null for plain text, a type it does not create.
            Assert.IsNull(Run(api.CreateNewFileAsync("text/plain", "root")));
            // Trashing an unknown id lets the Google API exception through to the caller.
            Assert.Throws<Google.GoogleApiException>(() => Run(api.TrashFileAsync("no-such-id")));
        }
    }
}
