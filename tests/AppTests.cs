/*
 * Drives the signed-in main form through whole flows against the test drive server of
 * DriveTestBase: signing out and back in, the licence dialog, the update check and updater, and
 * the message a second start sends. Most tests open a form with OpenSignedInForm, act through menu
 * items or private handlers reached by reflection, then poll with WaitFor because the form
 * finishes its work asynchronously. The licence test removes its registry value and the no-version
 * update test restarts the server, so later tests begin from the same state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;
using Timer = System.Windows.Forms.Timer;

namespace GarvaNia.Tests
{
    public class AppTests : DriveTestBase
    {
        [Test]
        public void SignOutForgetsTheTokenAndSignInBringsTheDriveBack()
        {
            MainForm form = OpenSignedInForm();

            // Sign-out runs asynchronously. The token file vanishing is the signal to go on, and
            // the half-second delay lets the form clear the tree, the list and the status before
            // they are asserted.
            form.signOutMenuItem.PerformClick();
            WaitFor(() => !System.IO.File.Exists(TokenPath), "the token to be removed");
            Run(System.Threading.Tasks.Task.Delay(500));
            Assert.AreEqual(0, form.driveTreeView.Nodes.Count);
            Assert.AreEqual(0, form.fileListView.Items.Count);
            Assert.AreEqual("Not signed in", form.accountStatusLabel.Text);
            Assert.IsNull(GlobalVars.UserAccountEmail);
            Assert.IsTrue(form.signInMenuItem.Enabled);
            // A search while signed out must leave the list empty. The delay gives a search that
            // wrongly ran time to fill it.
            BrowseTests.Search(form, "readme");
            Run(System.Threading.Tasks.Task.Delay(500));
            Assert.AreEqual(0, form.fileListView.Items.Count, "no search while signed out");

            // The token is written back before the sign-in click because sign-in reads it from
            // TokenPath. The root list coming back proves the drive reloaded.
            WriteToken();
            form.signInMenuItem.PerformClick();
            WaitFor(() => Item(form, "readme.txt") != null, "My Drive again");
            Assert.AreEqual("garva.user@example.com", form.accountStatusLabel.Text);
            Assert.IsFalse(form.signInMenuItem.Enabled);
        }

        /// <summary>
        /// Reads a private instance field by name through reflection. If the field is renamed,
        /// GetField returns null and the call throws, so these names must follow the form's fields.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Test]
        public void TheLicenceFormRefusesWrongKeysAndActivatesAKeyOfItsList()
        {
            MainForm form = OpenSignedInForm();
            StringAssert.Contains("trial day", form.Text);
            bool[] refused = new bool[2];
            // The menu click at the end shows the licence form modally and blocks this thread, so
            // a WinForms timer on the same message loop does the typing. It polls every 200 ms
            // until the form is visible, then stops so the keys are entered only once.
            var typist = new Timer { Interval = 200 };
            typist.Tick += (s, e) =>
            {
                LicenseForm licenseForm = Application.OpenForms.OfType<LicenseForm>().FirstOrDefault();
                if (licenseForm == null || !licenseForm.Visible)
                {
                    return;
                }
                typist.Stop();
                string[] keys = { "ABCDE-12345-ABCDE-12345", "WDNI8-VWBUX-8ET3T-K4IH2", "dn34z-gdx9l-zc92n-ttswl" };
                for (int i = 0; i < keys.Length; i++)
                {
                    Field<TextBox>(licenseForm, "licenseTextBox").Text = keys[i];
                    Field<Button>(licenseForm, "licenseBtn").PerformClick();
                    // Only the first two keys are checked for refusal. The third is expected to
                    // activate, which the asserts after the modal click returns confirm.
                    if (i < 2)
                    {
                        refused[i] = !licenseForm.isLicenseSucceed && !HelperUtilities.IsSoftwareRegistered();
                    }
                }
            };
            typist.Start();
            try
            {
                form.licenseMenuItem.PerformClick();

                // This runs only after the licence form has closed, so refused holds both results.
                CollectionAssert.AreEqual(new[] { true, true }, refused);
                Assert.IsTrue(HelperUtilities.IsSoftwareRegistered());
                Assert.AreEqual("GarvaNia", form.Text);
            }
            finally
            {
                typist.Dispose();
                // Removes the registration value so other tests see the unregistered trial state.
                // Passing false skips the error when the value is absent.
                Registry.CurrentUser.CreateSubKey("Software\\GarvaNia").DeleteValue("InstKey", false);
            }
        }

        /// <summary>
        /// Writes update.txt holding versionText next to copies of the built exe and config in
        /// testupdatefiles. It then points the updateUrl setting at updatefiles/ under the server
        /// address from GARVANIA_DRIVE_URL.
        /// </summary>
        private static void ServeUpdate(string versionText)
        {
            string folder = Path.Combine(TestEnvironment.BuildFolder, "testupdatefiles");
            Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(Path.Combine(folder, "update.txt"), versionText);
            System.IO.File.Copy(Path.Combine(TestEnvironment.BuildFolder, "GarvaNia.exe"), Path.Combine(folder, "GarvaNia.exe"), true);
            System.IO.File.Copy(Path.Combine(TestEnvironment.BuildFolder, "GarvaNia.exe.config"), Path.Combine(folder, "GarvaNia.exe.config"), true);
            Properties.Settings.Default["updateUrl"] = Environment.GetEnvironmentVariable("GARVANIA_DRIVE_URL") + "updatefiles/";
        }

        [Test]
        public void TheUpdateCheckFindsTheNewVersionAndTheUpdaterTakesOver()
        {
            ServeUpdate("1.0.1");
            var updater = new AutoUpdater();
            string tempExe = Path.Combine(Path.GetTempPath(), "GarvaNia.exe");
            // Deleting any leftover copy first means the byte comparison below proves this run's
            // download.
            System.IO.File.Delete(tempExe);

            Assert.AreEqual("1.0.1", updater.GetNewVersionForUpdate());
            Assert.IsTrue(updater.DoUpdate());

            CollectionAssert.AreEqual(System.IO.File.ReadAllBytes(Path.Combine(TestEnvironment.BuildFolder, "GarvaNia.exe")), System.IO.File.ReadAllBytes(tempExe));
            Assert.IsTrue(System.IO.File.Exists(Path.Combine(Path.GetTempPath(), "GarvaNia.exe.config")));
            // The updater copies the files and starts GarvaNia again; that instance is ended here.
            WaitFor(() => Pgrep("-f build/GarvaNia.exe"), "the restarted GarvaNia");
            // pkill with -TERM ends the restarted instance so it does not outlive the test. Its
            // exit code is ignored.
            Pgrep("-f -TERM build/GarvaNia.exe", "pkill");
        }

        /// <summary>
        /// Starts the command, waits for it, and reports whether it exited with 0. For pgrep that
        /// means at least one process matched; -f matches against the full command line.
        /// </summary>
        private static bool Pgrep(string arguments, string command = "pgrep")
        {
            using (Process process = Process.Start(command, arguments))
            {
                process.WaitForExit();
                return process.ExitCode == 0;
            }
        }

        [Test]
        public void AnUpdateTextThatIsNoVersionCountsAsNone()
        {
            ServeUpdate("1.0.beta");
            Assert.AreEqual(string.Empty, new AutoUpdater().GetNewVersionForUpdate());
            // With the server stopped, the check still yields an empty string instead of throwing.
            // The server is then restarted on the port from the same variable so later tests can
            // reach it.
            Server.Stop();
            Assert.AreEqual(string.Empty, new AutoUpdater().GetNewVersionForUpdate());
            Server.Start(new Uri(Environment.GetEnvironmentVariable("GARVANIA_DRIVE_URL")).Port);
        }

        [Test]
        public void TheSecondStartsMessageRestoresAMinimizedWindow()
        {
            MainForm form = OpenSignedInForm();
            form.WindowState = FormWindowState.Minimized;
            // Builds the message a second start sends and hands it straight to the private
            // WndProc, so no second process is needed.
            Message message = Message.Create(form.Handle, SingleInstance.WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero);

            typeof(MainForm).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { message });

            Assert.AreEqual(FormWindowState.Normal, form.WindowState);
            // TopMost being false shows the window was restored without being left on top.
            Assert.IsFalse(form.TopMost);
        }
    }
}
