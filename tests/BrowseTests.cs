/*
 * Checks how the main form browses the seeded drive: expanding tree nodes, the list each folder or
 * view shows, column sorting, opening folders and search. Tree nodes are found by Name, which
 * holds a folder id or a view key such as GlobalVars.TRASH, while list items are matched by title
 * through the base's Item and Titles helpers. Private handlers are invoked by reflection in place
 * of clicks and key presses, and WaitFor polls because loading is asynchronous. Search is internal
 * so AppTests can reuse it.
 */
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace GarvaNia.Tests
{
    public class BrowseTests : DriveTestBase
    {
        /// <summary>
        /// Searches the whole tree recursively by node key. It returns null while the node is not
        /// loaded yet, which the WaitFor conditions rely on.
        /// </summary>
        private static TreeNode Node(MainForm form, string name)
        {
            return form.driveTreeView.Nodes.Find(name, true).FirstOrDefault();
        }

        /// <summary>
        /// Selecting the node starts a load. Waiting for a known title makes sure the list belongs
        /// to this node and not to the one selected before.
        /// </summary>
        private static void Select(MainForm form, string name, string shownTitle)
        {
            form.driveTreeView.SelectedNode = Node(form, name);
            WaitFor(() => Titles(form).Contains(shownTitle), shownTitle + " in " + name);
        }

        [Test]
        public void ExpandingAFolderShowsItsSubfolders()
        {
            MainForm form = OpenSignedInForm();

            Node(form, GlobalVars.ROOT).Expand();
            WaitFor(() => Node(form, "fld-projects") != null, "Projects in the tree");
            Node(form, "fld-projects").Expand();
            WaitFor(() => Node(form, "fld-reports") != null, "Reports in the tree");

            CollectionAssert.AreEqual(new[] { "Archive", "Reports" }, Node(form, "fld-projects").Nodes.Cast<TreeNode>().Select(n => n.Text));
            // A folder that was never expanded holds a single child, and the message ties that
            // count to subfolders loading only on expand.
            Assert.AreEqual(1, Node(form, "fld-photos").Nodes.Count, "Photos is not loaded until it expands");
        }

        [Test]
        public void AFolderListsItsFilesWithSizesOwnersAndIcons()
        {
            MainForm form = OpenSignedInForm();
            WaitFor(() => Item(form, "Budget 2026") != null, "Budget 2026");
            // Item finds Budget 2026 by title, while the shown text of a starred item carries
            // GlobalVars.STARSUFFIX.
            Assert.AreEqual("Budget 2026" + GlobalVars.STARSUFFIX, Item(form, "Budget 2026").Text);
            Node(form, GlobalVars.ROOT).Expand();
            WaitFor(() => Node(form, "fld-projects") != null, "Projects in the tree");
            Select(form, "fld-projects", "plan.txt");

            CollectionAssert.AreEquivalent(new[] { "Archive", "Reports", "Roadmap", "plan.txt" }, Titles(form));
            ListViewItem plan = Item(form, "plan.txt");
            Assert.AreEqual("5 KB", plan.SubItems[1].Text);
            Assert.AreEqual("Garva User", plan.SubItems[2].Text);
            // Folders show "-" as their size and use image index 1. Roadmap, a slides file, uses
            // index 4.
            Assert.AreEqual("-", Item(form, "Reports").SubItems[1].Text);
            Assert.AreEqual(1, Item(form, "Reports").ImageIndex);
            Assert.AreEqual(4, Item(form, "Roadmap").ImageIndex);
        }

        [Test]
        public void EachViewListsWhatTheSeedPutsThere()
        {
            MainForm form = OpenSignedInForm();

            Select(form, GlobalVars.TRASH, "Old draft.txt");
            CollectionAssert.AreEqual(new[] { "Old draft.txt" }, Titles(form));
            Select(form, GlobalVars.SHAREDWITHME, "Team handbook");
            CollectionAssert.AreEqual(new[] { "Shared designs", "Team handbook" }, Titles(form));
            Select(form, GlobalVars.STARRED, "beach.jpg");
            CollectionAssert.AreEqual(new[] { "Photos", "Budget 2026", "beach.jpg" }, Titles(form));
            Select(form, GlobalVars.GOOGLE_DOCS, "Team handbook");
            CollectionAssert.AreEqual(new[] { "Meeting notes", "Team handbook" }, Titles(form));
            Select(form, GlobalVars.GOOGLE_SHEETS, "Budget 2026");
            CollectionAssert.AreEqual(new[] { "Budget 2026" }, Titles(form));
            Select(form, GlobalVars.GOOGLE_SLIDES, "Roadmap");
            CollectionAssert.AreEqual(new[] { "Roadmap" }, Titles(form));
            Select(form, GlobalVars.LATEST100, "beach.jpg");
            // The Latest 100 view is asserted in this exact order, the order in which the seed's
            // items arrive.
            CollectionAssert.AreEqual(new[] { "readme.txt", "Meeting notes", "Budget 2026", "Roadmap", "logo.png", "Team handbook", "plan.txt", "Q3 report.pdf", "Manual.pdf", "beach.jpg" }, Titles(form));
        }

        [Test]
        public void ColumnClicksSortBySizeAndByDateBothWays()
        {
            MainForm form = OpenSignedInForm();
            // Waiting for all six items keeps the sort from running on a half-filled list.
            WaitFor(() => Titles(form).Length == 6, "My Drive's six items");

            // Column 1 is size. Folders stay first, and sizes compare by unit before number, so
            // Bytes come before MB. A second click on the same column reverses the order, putting
            // Manual.pdf first.
            ClickColumn(form, 1);
            string[] bySize = Titles(form);
            CollectionAssert.AreEqual(new[] { "Photos", "Projects" }, bySize.Take(2), "folders first");
            Assert.Less(System.Array.IndexOf(bySize, "readme.txt"), System.Array.IndexOf(bySize, "Manual.pdf"), "Bytes before MB");
            ClickColumn(form, 1);
            Assert.AreEqual("Manual.pdf", Titles(form)[0]);

            // Column 3 is the modified date. The ascending order follows the seed's dates, and a
            // second click reverses it so readme.txt leads.
            ClickColumn(form, 3);
            CollectionAssert.AreEqual(new[] { "Manual.pdf", "Projects", "Photos", "Budget 2026", "Meeting notes", "readme.txt" }, Titles(form));
            ClickColumn(form, 3);
            Assert.AreEqual("readme.txt", Titles(form)[0]);
        }

        [Test]
        public void AListingOfMoreThanSixteenItemsKeepsTheServersOrder()
        {
            GDriveAPI api = SignedInApi();
            // Twelve new folders, note 01 to note 12, raise My Drive to eighteen items. The
            // server's own listing then serves as the expected order.
            for (int i = 1; i <= 12; i++)
            {
                Run(api.CreateFolderAsync("note " + i.ToString("00"), GlobalVars.ROOT));
            }
            string[] serverOrder = Run(api.GetFilesAsync(GlobalVars.ROOT, null)).Items.Select(f => f.Title).ToArray();

            MainForm form = OpenSignedInForm();
            WaitFor(() => Titles(form).Length == 18, "My Drive's 18 items");

            CollectionAssert.AreEqual(serverOrder, Titles(form));
        }

        /// <summary>
        /// Calls the private column-click handler as the ListView would, with the list view as
        /// sender.
        /// </summary>
        private static void ClickColumn(MainForm form, int column)
        {
            typeof(MainForm).GetMethod("fileListView_ColumnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(form, new object[] { form.fileListView, new ColumnClickEventArgs(column) });
        }

        [Test]
        public void DoubleClickingAFolderOpensItsTreeNode()
        {
            MainForm form = OpenSignedInForm();
            WaitFor(() => Item(form, "Projects") != null, "Projects in the list");

            // Opening a folder's File selects its tree node at once, while the list loads
            // afterwards, hence the wait.
            Run(form.OpenItemAsync((Google.Apis.Drive.v2.Data.File)Item(form, "Projects").Tag));

            Assert.AreEqual("fld-projects", form.driveTreeView.SelectedNode.Name);
            WaitFor(() => Titles(form).Contains("plan.txt"), "the folder's list");
        }

        [Test]
        public void SearchFindsByTitleAndByContent()
        {
            MainForm form = OpenSignedInForm();

            Search(form, "roadmap");
            WaitFor(() => Titles(form).Contains("Roadmap"), "the title match");
            // Search results belong to no node, so the tree selection is cleared.
            Assert.IsNull(form.driveTreeView.SelectedNode);
            Search(form, "lighthouse");
            // "lighthouse" matches no title, only the content of Meeting notes, so a single result
            // proves a content search.
            WaitFor(() => Titles(form).Length == 1 && Titles(form)[0] == "Meeting notes", "the content match");
        }

        /// <summary>
        /// Sets the box text, then sends Enter to the private KeyDown handler, which is the path
        /// that starts a search.
        /// </summary>
        internal static void Search(MainForm form, string text)
        {
            form.searchTextBox.Text = text;
            typeof(MainForm).GetMethod("searchTextBox_KeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(form, new object[] { form.searchTextBox, new KeyEventArgs(Keys.Enter) });
        }
    }
}
