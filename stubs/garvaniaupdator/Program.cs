// Stand-in for GarvaNia's separate updater program, which AutoUpdater.DoUpdate starts: once
// GarvaNia has exited it copies the GarvaNia.exe and GarvaNia.exe.config that DoUpdate downloaded
// into the temp folder over the installed ones beside it, and starts GarvaNia again.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace GarvaNia.Updator
{
    static class Program
    {
        static void Main()
        {
            string installPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string[] fileNames = { "GarvaNia.exe", "GarvaNia.exe.config" };

            // Waits up to a minute for GarvaNia to end.
            for (int i = 0; i < 600 && Process.GetProcessesByName("GarvaNia").Length > 0; i++)
            {
                Thread.Sleep(100);
            }

            foreach (string fileName in fileNames)
            {
                // A new file rather than an overwrite, so a process that still maps the old one keeps it.
                System.IO.File.Delete(Path.Combine(installPath, fileName));
                System.IO.File.Copy(Path.Combine(Path.GetTempPath(), fileName), Path.Combine(installPath, fileName));
            }
            Process.Start(Path.Combine(installPath, "GarvaNia.exe"));
        }
    }
}
