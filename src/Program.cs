/*
 * If SingleInstance.Start fails, calls ShowFirstInstance and returns; otherwise prepares Windows
 * Forms and log4net, creates the registry key if it is missing, shows the license dialog when the
 * trial has expired, and runs MainForm.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GarvaNia
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            if (!SingleInstance.Start())
            {
                SingleInstance.ShowFirstInstance();
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            log4net.Config.XmlConfigurator.Configure();

            // The installer makes this key; without it the trial never stores its install day.
            if (Registry.CurrentUser.OpenSubKey("Software\\GarvaNia") == null)
            {
                Registry.CurrentUser.CreateSubKey("Software\\GarvaNia");
            }

            if (HelperUtilities.IsTrialExpired())
            {
                LicenseForm licenseForm = new LicenseForm();
                licenseForm.ShowDialog();
                if (!licenseForm.isLicenseSucceed)
                {
                    // Stop pairs with the successful Start on this early return as well as after
                    // Application.Run.
                    SingleInstance.Stop();
                    return;
                }
            }

            Application.Run(new MainForm());
            SingleInstance.Stop();
        }
    }
}
