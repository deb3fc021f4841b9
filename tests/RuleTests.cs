/*
 * Unit tests of the pure helpers the form relies on, run without the drive server: the list
 * sorter, size texts, tree lookup, upload MIME conversion, download names and local name
 * conflicts. ListItem builds items with a File in Tag, and Sorted runs the sorter's Compare
 * through LINQ OrderBy. The only test that touches disk works in a fresh temp folder and deletes
 * it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using File = Google.Apis.Drive.v2.Data.File;

namespace GarvaNia.Tests
{
    /// <summary>
    /// The first commit's rules that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// The columns are title, size, owner and an empty date text. The date lives only in the
        /// Tag's File and varies by day of the month, so date sorting must read it from there.
        /// </summary>
        private static ListViewItem ListItem(string title, string size, int imageIndex = 0, int day = 1)
        {
            var item = new ListViewItem(new[] { title, size, "owner", "" }, imageIndex);
            item.Tag = new File { Title = title, ModifiedDate = new DateTime(2026, 1, day) };
            return item;
        }

        /// <summary>
        /// OrderBy is a stable sort, so items the sorter calls equal keep their input order.
        /// </summary>
        private static string[] Sorted(int column, SortOrder order, params ListViewItem[] items)
        {
            var sorter = new ListViewColumnSorter { SortColumn = column, order = order };
            return items.OrderBy(i => i, Comparer<ListViewItem>.Create(sorter.Compare)).Select(i => i.Text).ToArray();
        }

        [Test]
        public void TheSorterPutsFoldersFirstAndOrdersSizesByUnitThenNumber()
        {
            ListViewItem[] items =
            {
                ListItem("zeta.bin", "2 GB"), ListItem("big.bin", "10 KB"), ListItem("Folder", "-", 1),
                ListItem("small.bin", "9 KB"), ListItem("movie.bin", "3 MB"), ListItem("tiny.txt", "31 Bytes"),
            };

            // The folder, with image index 1, comes first. Sizes then sort by unit band and then
            // by number, so 31 Bytes < 9 KB < 10 KB < 3 MB < 2 GB; as plain text, 10 KB would come
            // before 9 KB.
            CollectionAssert.AreEqual(new[] { "Folder", "tiny.txt", "small.bin", "big.bin", "movie.bin", "zeta.bin" }, Sorted(1, SortOrder.Ascending, items));
            // Sorting by name still puts the folder first, and the files follow in alphabetical
            // order.
            CollectionAssert.AreEqual(new[] { "Folder", "big.bin", "movie.bin", "small.bin", "tiny.txt", "zeta.bin" }, Sorted(0, SortOrder.Ascending, items));
            // Descending on names reverses the whole order, which puts the folder last.
            Assert.AreEqual("Folder", Sorted(0, SortOrder.Descending, items).Last());
            // A new sorter with no order set returns 0 for any pair.
            Assert.AreEqual(0, new ListViewColumnSorter().Compare(items[0], items[1]), "no order compares equal");
        }

        [Test]
        public void TheSorterComparesDatesAsDates()
        {
            // Days 9, 2 and 10 sort as 2, 9, 10. As text, "10" would come before both "2" and "9".
            CollectionAssert.AreEqual(new[] { "b", "a", "c" }, Sorted(3, SortOrder.Ascending, ListItem("a", "", 0, 9), ListItem("b", "", 0, 2), ListItem("c", "", 0, 10)));
        }

        [Test]
        public void FileSizesReadInTheirBands()
        {
            // 1023 stays in Bytes and 1024 becomes 1 KB. 2560 (2.5 KB) shows 2 KB while 3584 (3.5
            // KB) shows 4 KB, which is consistent with halves rounding to even.
            Assert.AreEqual("1023 Bytes", HelperUtilities.GetEasyReadFileSize(1023));
            Assert.AreEqual("1 KB", HelperUtilities.GetEasyReadFileSize(1024));
            Assert.AreEqual("2 KB", HelperUtilities.GetEasyReadFileSize(2560));
            Assert.AreEqual("4 KB", HelperUtilities.GetEasyReadFileSize(3584));
            Assert.AreEqual("3 MB", HelperUtilities.GetEasyReadFileSize(3145728));
            Assert.AreEqual("2 GB", HelperUtilities.GetEasyReadFileSize(2L * 1024 * 1024 * 1024));
            Assert.AreEqual("-", HelperUtilities.GetEasyReadFileSize(null));
            // 2049 bytes, just over 2 KB, rounds up to 3KB, written with no space.
            Assert.AreEqual("3KB", HelperUtilities.GetUploadDownloadFileSizeInKB(2049));
        }

        [Test]
        public void TreeNodesAreFoundDepthFirstUnderMyDrive()
        {
            var tree = new TreeView();
            TreeNode root = tree.Nodes.Add(GlobalVars.ROOT, GlobalVars.MYDRIVE);
            TreeNode a = root.Nodes.Add("a", "A");
            TreeNode deep = a.Nodes.Add("x", "deep x");
            root.Nodes.Add("x", "shallow x");
            tree.Nodes.Add("x", "outside");

            // Under My Drive, the x nested inside A is found before the later x that sits directly
            // under root. The top-level x beside My Drive is not the one returned.
            Assert.AreSame(root, UIHelper.GetTreeNodeByFolderId(tree, GlobalVars.ROOT));
            Assert.AreSame(deep, UIHelper.GetTreeNodeByFolderId(tree, "x"));
            Assert.IsNull(UIHelper.GetTreeNodeByFolderId(tree, "missing"));
        }

        [Test]
        public void UploadsConvertOnlyTheListedExtensions()
        {
            // Extension matching ignores case, as DOCX shows. txt converts to a document, csv to a
            // spreadsheet and pps to a presentation. An unknown or missing extension gives
            // application/octet-stream, and null gives null.
            Assert.AreEqual(DocsMimeType.DOCUMENT, HelperUtilities.GetMimeTypeWithConversion("a.DOCX"));
            Assert.AreEqual(DocsMimeType.DOCUMENT, HelperUtilities.GetMimeTypeWithConversion("a.txt"));
            Assert.AreEqual(DocsMimeType.SPREADSHEET, HelperUtilities.GetMimeTypeWithConversion("a.csv"));
            Assert.AreEqual(DocsMimeType.PRESENTATION, HelperUtilities.GetMimeTypeWithConversion("a.pps"));
            Assert.AreEqual("application/octet-stream", HelperUtilities.GetMimeTypeWithConversion("a.zip"));
            Assert.AreEqual("application/octet-stream", HelperUtilities.GetMimeTypeWithConversion("noextension"));
            Assert.IsNull(HelperUtilities.GetMimeTypeWithConversion(null));
        }

        [Test]
        public void DownloadNamesGetTheExportExtensionOnce()
        {
            // A GDriveAPI built with null is enough for these naming calls.
            var api = new GDriveAPI(null);
            // The export extension is added only once: a title already ending in it, in any case,
            // is kept as it is. A title with a different extension keeps it and gets the export
            // extension appended.
            Assert.AreEqual("Notes.docx", api.GetNormalizedNameWithRightExt(new File { Title = "Notes", MimeType = DocsMimeType.DOCUMENT }));
            Assert.AreEqual("Budget.XLSX", api.GetNormalizedNameWithRightExt(new File { Title = "Budget.XLSX", MimeType = DocsMimeType.SPREADSHEET }));
            Assert.AreEqual("Report.docx.xlsx", api.GetNormalizedNameWithRightExt(new File { Title = "Report.docx", MimeType = DocsMimeType.FORM }));
            // Drawings get jpg, and a slash in a title becomes an underscore.
            Assert.AreEqual("Sketch.jpg", api.GetNormalizedNameWithRightExt(new File { Title = "Sketch", MimeType = DocsMimeType.DRAWING }));
            Assert.AreEqual("a_b.pdf", api.GetNormalizedNameWithRightExt(new File { Title = "a/b.pdf", MimeType = DocsMimeType.PDF }));
            // An empty name becomes __untitled. In folder names, a colon, a question mark and each
            // slash become underscores.
            Assert.AreEqual("__untitled", HelperUtilities.GetNormalizedFileName(""));
            Assert.AreEqual("a_b_c", HelperUtilities.GetNormalizedFolderName("a:b?c"));
            Assert.AreEqual("http___example.com_a", HelperUtilities.GetNormalizedFolderName("http://example.com/a"));
        }

        [Test]
        public void TakenLocalNamesGetAFreeNumberAndFilesAreCounted()
        {
            string folder = Path.Combine(Path.GetTempPath(), "garvania-rules-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Docs", "sub"));
            try
            {
                System.IO.File.WriteAllText(Path.Combine(folder, "a.txt"), "");
                System.IO.File.WriteAllText(Path.Combine(folder, "a_1.txt"), "");
                System.IO.File.WriteAllText(Path.Combine(folder, "Docs_1"), "");
                System.IO.File.WriteAllText(Path.Combine(folder, "Docs", "sub", "b.txt"), "");

                // With a.txt and a_1.txt taken, the next free number is 2, and a name not taken
                // comes back unchanged. Docs exists as a folder and Docs_1 as a file, so the file
                // also blocks the folder name and Docs_2 results.
                Assert.AreEqual(Path.Combine(folder, "a_2.txt"), HelperUtilities.GetUnconflictFileNameIfNameExist(Path.Combine(folder, "a.txt")));
                Assert.AreEqual(Path.Combine(folder, "new.txt"), HelperUtilities.GetUnconflictFileNameIfNameExist(Path.Combine(folder, "new.txt")));
                Assert.AreEqual(Path.Combine(folder, "Docs_2"), HelperUtilities.GetUnconflictFolderNameIfNameExist(Path.Combine(folder, "Docs")));
                // The count is a.txt, b.txt under Docs/sub and a_1.txt, which makes 3. A folder
                // contributes the files inside it recursively, not itself.
                Assert.AreEqual(3, FileUtilities.GetFileCountForFilesAndFolders(new[] { Path.Combine(folder, "a.txt"), Path.Combine(folder, "Docs"), Path.Combine(folder, "a_1.txt") }));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
