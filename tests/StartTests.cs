/*
 * Checks what the window does at start and how the trial period is read from the registry. The
 * sign-in tests rely on the token and the local Drive server that DriveTestBase prepares before
 * each test. The trial test writes the install value directly under the per-user GarvaNia key and
 * always removes it afterwards, so other tests see no trial state.
 */
using System;
using System.IO;
using Microsoft.Win32;
using NUnit.Framework;

namespace GarvaNia.Tests
{
    public class StartTests : DriveTestBase
    {
        [Test]
        public void TheWindowSignsInWithTheStoredTokenAndShowsTheAccount()
        {
            MainForm form = OpenSignedInForm();

            Assert.AreEqual("garva.user@example.com", form.accountStatusLabel.Text);
            Assert.AreEqual("garva.user@example.com", GlobalVars.UserAccountEmail);
            StringAssert.StartsWith("GarvaNia", form.Text);
        }

        [Test]
        public void WithoutATokenTheWindowSaysNotSignedInAndLogsTheError()
        {
            // SetUp has already written a token, so it is removed here to make the sign-in fail.
            System.IO.File.Delete(TokenPath);
            var form = new MainForm();
            form.Show();

            WaitFor(() => System.IO.File.Exists(ErrorLogPath) && System.IO.File.ReadAllText(ErrorLogPath).Contains("OAuth authentication failed."), "the logged error");
            WaitFor(() => !form.signOutMenuItem.Enabled, "the sign-in to end");
            Assert.AreEqual("Not signed in", form.accountStatusLabel.Text);
            Assert.AreEqual(0, form.driveTreeView.Nodes.Count);
        }

        private static void SetInstallDay(string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\GarvaNia"))
            {
                key.SetValue("InstKey", value);
            }
        }

        private static string EncodedDay(DateTime day)
        {
            // Each part is offset and joined without separators, e.g. 5 March 2024 gives "17" +
            // "37" + "2080" = "17372080".
            return (day.Day + 12).ToString() + (day.Month + 34) + (day.Year + 56);
        }

        [Test]
        public void TheTrialEndsAfterFourteenDaysAndTheLicenceMarkerIsDay99()
        {
            try
            {
                SetInstallDay(EncodedDay(DateTime.Today.AddDays(-20)));
                Assert.IsTrue(HelperUtilities.IsTrialExpired());

                SetInstallDay(EncodedDay(DateTime.Today.AddDays(-3)));
                Assert.IsFalse(HelperUtilities.IsTrialExpired());
                // Installed three days ago reads as day 4, so the install day itself counts as day
                // 1.
                Assert.AreEqual(4, HelperUtilities.GetDayOfTrialPeriod());

                SetInstallDay("99999999");
                Assert.AreEqual(99, HelperUtilities.GetDayOfTrialPeriod());
                Assert.IsFalse(HelperUtilities.IsTrialExpired());
            }
            finally
            {
                // The false argument keeps DeleteValue from throwing when the value is already
                // gone.
                Registry.CurrentUser.CreateSubKey("Software\\GarvaNia").DeleteValue("InstKey", false);
            }
        }
    }
}
