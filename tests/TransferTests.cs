/*
 * Exercises uploads, downloads, cancelling, the background send-back of opened files, and the
 * progress window's error view, all against the local Drive server. Each test gets its own
 * temporary folder of generated files, usually opens the Projects folder through the window,
 * starts a transfer with the window's async methods and drives it with Run. Results are checked
 * independently through a separately signed-in GDriveAPI client, the local file system and the
 * error log.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using File = Google.Apis.Drive.v2.Data.File;

namespace GarvaNia.Tests
{
    public class TransferTests : DriveTestBase
    {
        /// <summary>
        /// A unique temporary folder per test, deleted with all its contents in TearDown.
        /// </summary>
        private string m_local;

        [SetUp]
        public void MakeLocalFolder()
        {
            m_local = Path.Combine(Path.GetTempPath(), "garvania-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_local);
        }

        [TearDown]
        public void RemoveLocalFolder()
        {
            Directory.Delete(m_local, true);
        }

        private string LocalFile(string relativePath, int size)
        {
            string path = Path.Combine(m_local, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var bytes = new byte[size];
            // Seeding Random with the size makes the content repeatable: files of equal size get
            // identical bytes, and size 0 gives an empty file.
            new Random(size).NextBytes(bytes);
            System.IO.File.WriteAllBytes(path, bytes);
            return path;
        }

        private MainForm OpenProjects()
        {
            MainForm form = OpenSignedInForm();
            WaitFor(() => Item(form, "Projects") != null, "Projects");
            // OpenItemAsync on a folder switches the list into it; plan.txt showing marks that the
            // Projects listing has arrived.
            Run(form.OpenItemAsync((File)Item(form, "Projects").Tag));
            WaitFor(() => Item(form, "plan.txt") != null, "the Projects list");
            return form;
        }

        private static UploadDownloadProgressForm ProgressForm()
        {
            // The most recently opened progress window, or null when none is open.
            return Application.OpenForms.OfType<UploadDownloadProgressForm>().LastOrDefault();
        }

        private static bool ShowsErrorView(UploadDownloadProgressForm progressForm)
        {
            // logLinkLabel is private, so it is read by reflection; a visible link is taken as the
            // error view being shown, and a disposed form never counts.
            var link = (LinkLabel)typeof(UploadDownloadProgressForm).GetField("logLinkLabel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(progressForm);
            return !progressForm.IsDisposed && link.Visible;
        }

        [Test]
        public void UploadedFilesKeepTheirBytes()
        {
            MainForm form = OpenProjects();
            // 1,300,000 bytes is larger than 1 MiB (1,048,576 bytes).
            string big = LocalFile("big.bin", 1300000);

            Run(form.UploadAsync(new[] { big }));

            WaitFor(() => Item(form, "big.bin") != null, "big.bin in the list");
            string back = Path.Combine(m_local, "back.bin");
            // Downloaded through a separate client, so the comparison does not depend on the
            // window's own state.
            Assert.IsTrue(Run(SignedInApi().DownloadFileAsync((File)Item(form, "big.bin").Tag, back)));
            CollectionAssert.AreEqual(System.IO.File.ReadAllBytes(big), System.IO.File.ReadAllBytes(back));
        }

        [Test]
        public void AnUploadedFolderTreeDownloadsBackTheSame()
        {
            MainForm form = OpenProjects();
            LocalFile("tree/a.txt", 10);
            LocalFile("tree/sub/b.bin", 600000);
            // A zero-length file in a nested folder checks that empty files and deep paths survive
            // the round trip.
            LocalFile("tree/sub/deeper/c.txt", 0);

            Run(form.UploadAsync(new[] { Path.Combine(m_local, "tree") }));
            WaitFor(() => Item(form, "tree") != null, "the uploaded folder");
            string target = Path.Combine(m_local, "down");
            // Creating target/tree beforehand makes the name taken before the download starts.
            Directory.CreateDirectory(Path.Combine(target, "tree"));

            Run(form.DownloadAsync(new[] { (File)Item(form, "tree").Tag }.ToList(), target));

            // The name is taken, so the download lands in tree_1.
            foreach (string original in Directory.GetFiles(Path.Combine(m_local, "tree"), "*", SearchOption.AllDirectories))
            {
                // The Substring drops the local tree prefix and its separator, e.g.
                // m_local/tree/sub/b.bin becomes sub/b.bin under tree_1.
                string copy = Path.Combine(target, "tree_1", original.Substring(Path.Combine(m_local, "tree").Length + 1));
                CollectionAssert.AreEqual(System.IO.File.ReadAllBytes(original), System.IO.File.ReadAllBytes(copy), copy);
            }
        }

        [Test]
        public void WithTheConvertSettingADocxBecomesAGoogleDoc()
        {
            MainForm form = OpenProjects();
            form.convertUploadMenuItem.Checked = true;
            try
            {
                // Reload rereads the saved settings, so the assertion shows that ticking the menu
                // item persisted the choice.
                Properties.Settings.Default.Reload();
                Assert.IsTrue(HelperUtilities.GetConvertUploadSetting(), "the setting is saved");

                Run(form.UploadAsync(new[] { LocalFile("letter.docx", 100), LocalFile("table.csv", 50) }));

                WaitFor(() => Item(form, "table.csv") != null, "the uploads");
                Assert.AreEqual(DocsMimeType.DOCUMENT, ((File)Item(form, "letter.docx").Tag).MimeType);
                Assert.AreEqual(DocsMimeType.SPREADSHEET, ((File)Item(form, "table.csv").Tag).MimeType);
            }
            finally
            {
                // Unticking restores the saved setting for later tests.
                form.convertUploadMenuItem.Checked = false;
            }
        }

        [Test]
        public void CancelStopsTheUploadBeforeTheNextFileAndTheDownloadAtOnce()
        {
            MainForm form = OpenProjects();
            string[] files = { LocalFile("one.bin", 700000), LocalFile("two.bin", 700000) };

            var upload = form.UploadAsync(files);
            // Cancel is requested right after UploadAsync returns, before the test pumps any
            // message; the test then asserts that two.bin never arrives.
            ProgressForm().m_cancelTokenSource.Cancel();
            Run(upload);

            WaitFor(() => Item(form, "plan.txt") != null, "the refreshed list");
            Assert.IsNull(Item(form, "two.bin"));

            // The window now shows Projects, so Manual.pdf is taken from the root listing through
            // a separate client.
            File manual = Run(SignedInApi().GetFilesAsync(GlobalVars.ROOT, null)).Items.Single(f => f.Title == "Manual.pdf");
            var download = form.DownloadAsync(new[] { manual, (File)Item(form, "plan.txt").Tag }.ToList(), m_local);
            ProgressForm().m_cancelTokenSource.Cancel();
            Run(download);

            // Manual.pdf is only checked to be shorter than the given byte count, while plan.txt,
            // second in the list, must never have been created.
            Assert.Less(new FileInfo(Path.Combine(m_local, "Manual.pdf")).Length, 3145728, "not fetched again without the progress form");
            Assert.IsFalse(System.IO.File.Exists(Path.Combine(m_local, "plan.txt")));
            // The progress window has closed by now, unlike after the failing transfers below,
            // where it stays open with the error view.
            Assert.IsNull(ProgressForm(), "a cancel is no error");
        }

        /// <summary>
        /// Opens readme.txt from My Drive; no application opens it here, so the record stays and is watched.
        /// </summary>
        private FileInEdit OpenReadme(out MainForm form)
        {
            form = OpenSignedInForm();
            // An out parameter cannot be captured by a lambda, so this local copy is used inside
            // WaitFor.
            MainForm shown = form;
            WaitFor(() => Item(shown, "readme.txt") != null, "readme.txt");
            Run(form.OpenItemAsync((File)Item(form, "readme.txt").Tag));
            // SetUp empties s_editingFiles, so the opened file is its only record.
            return MainForm.s_editingFiles.Single();
        }

        [Test]
        public void AnOpenedFileThatChangesIsSentBack()
        {
            MainForm form;
            FileInEdit record = OpenReadme(out form);
            Assert.AreEqual("Hello from the Drive stand-in.\n", System.IO.File.ReadAllText(record.FileLocalPath));
            string firstLabelText = null;
            // Only the first text the status label takes is kept; later changes leave it.
            form.TransferStatusBarLabel.TextChanged += (s, e) => firstLabelText = firstLabelText ?? form.TransferStatusBarLabel.Text;
            // More than the first 1 MiB chunk, so the status bar shows the upload.
            System.IO.File.WriteAllText(record.FileLocalPath, new string('e', 1700000));
            // Moving the write time a minute ahead makes the file newer than the time stored in
            // its record.
            System.IO.File.SetLastWriteTime(record.FileLocalPath, DateTime.Now.AddMinutes(1));

            WaitFor(() =>
            {
                // Each poll signs in a new client and reads the root listing again until the Drive
                // reports the new size.
                var list = Run(SignedInApi().GetFilesAsync(GlobalVars.ROOT, null));
                return list.Items.Single(f => f.Id == "txt-readme").FileSize == 1700000;
            }, "the edit on the Drive");
            Assert.AreEqual("Uploading readme.txt...", firstLabelText);
            WaitFor(() => form.TransferStatusBarLabel.Text == string.Empty, "the status bar to be empty again");
            form.Close();
            // Closing the window must remove the local copy of the edited file.
            Assert.IsFalse(System.IO.File.Exists(record.FileLocalPath), "closing cleans the temp folder");
        }

        [Test]
        public void AnEditThatCannotBeSentIsLoggedAndKeptForTheNextTick()
        {
            MainForm form;
            FileInEdit record = OpenReadme(out form);
            DateTime openedTime = record.LastWriteTime;
            // Deleting the Drive file first makes the send-back fail.
            Run(SignedInApi().DeleteFilePermanentlyAsync("txt-readme"));

            System.IO.File.SetLastWriteTime(record.FileLocalPath, DateTime.Now.AddMinutes(1));

            WaitFor(() => System.IO.File.ReadAllText(ErrorLogPath).Contains("Sending the edited file"), "the logged failure");
            // The record's LastWriteTime is unchanged after the failure, so the same edit still
            // counts as new on the next check.
            Assert.AreEqual(openedTime, record.LastWriteTime);
        }

        [Test]
        public void AnEditCutOffByTheNetworkIsNotTakenAsSent()
        {
            MainForm form;
            FileInEdit record = OpenReadme(out form);
            DateTime openedTime = record.LastWriteTime;
            // Only log text written after this offset is searched, so an earlier entry cannot
            // satisfy the wait.
            int logStart = System.IO.File.Exists(ErrorLogPath) ? System.IO.File.ReadAllText(ErrorLogPath).Length : 0;
            // The Drive goes away once the first 1 MiB chunk is in.
            form.TransferStatusBarLabel.TextChanged += (s, e) => Server.Stop();
            System.IO.File.WriteAllText(record.FileLocalPath, new string('e', 1700000));
            System.IO.File.SetLastWriteTime(record.FileLocalPath, DateTime.Now.AddMinutes(1));

            WaitFor(() => System.IO.File.ReadAllText(ErrorLogPath).Substring(logStart).Contains("Sending the edited file"), "the logged failure");
            // An upload cut off midway must leave the stored time untouched as well.
            Assert.AreEqual(openedTime, record.LastWriteTime);
        }

        [Test]
        public void ATransferWithErrorsShowsTheErrorViewAndLogsThem()
        {
            MainForm form = OpenProjects();
            // The target folder is removed from the Drive while the window still lists it, so the
            // upload into it fails.
            Run(SignedInApi().DeleteFilePermanentlyAsync("fld-projects"));

            Run(form.UploadAsync(new[] { LocalFile("lost.txt", 5) }));

            // The progress window stays open with the error view, and the log names the file that
            // failed.
            Assert.IsTrue(ShowsErrorView(ProgressForm()));
            StringAssert.Contains("lost.txt", System.IO.File.ReadAllText(ErrorLogPath));
        }

        [Test]
        public void DownloadsThatFailShowTheErrorView()
        {
            MainForm form = OpenSignedInForm();
            WaitFor(() => Item(form, "Projects") != null, "My Drive's list");

            Run(SignedInApi().DeleteFilePermanentlyAsync("pdf-manual"));
            // The list still holds Manual.pdf even though it was deleted from the Drive just
            // before.
            Run(form.DownloadAsync(new[] { (File)Item(form, "Manual.pdf").Tag }.ToList(), m_local));
            Assert.IsTrue(ShowsErrorView(ProgressForm()), "a file no longer on the Drive");

            // Nothing can be made in /proc, not even by root.
            Run(form.DownloadAsync(new[] { (File)Item(form, "readme.txt").Tag }.ToList(), "/proc"));
            Assert.IsTrue(ShowsErrorView(ProgressForm()), "a file");

            // A folder download into /proc fails as well, and the log records the local path it
            // tried to create.
            Run(form.DownloadAsync(new[] { (File)Item(form, "Projects").Tag }.ToList(), "/proc"));
            Assert.IsTrue(ShowsErrorView(ProgressForm()), "a folder");
            StringAssert.Contains("/proc/Projects", System.IO.File.ReadAllText(ErrorLogPath));
        }
    }
}
