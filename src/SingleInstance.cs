/*
 * Keeps the application to one running instance on the machine. Start claims a named mutex derived
 * from the entry assembly's GUID. A later instance that fails to claim it can call
 * ShowFirstInstance to broadcast a registered window message to the first one, and Stop releases
 * the mutex on exit.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace GarvaNia
{
    public static class SingleInstance
    {
        /// <summary>
        /// RegisterWindowMessage returns the same message id in every process for the same string,
        /// so both instances agree on it.
        /// </summary>
        public static readonly int WM_SHOWFIRSTINSTANCE = WinApiInterop.RegisterWindowMessage("GarvaNia" + GetAssemblyGuid());

        /// <summary>
        /// we won't close handle of mutex so Garbage collection doesn't release the Mutex before the app closes
        /// </summary>
        static Mutex mutex;

        /// <summary>
        /// create the global mutex, returns true if this is the only instance
        /// </summary>
        /// <returns></returns>
        public static bool Start()
        {
            bool onlyInstance = false;
            string mutexName = string.Format("Global\\{0}", GetAssemblyGuid());

            // The "Global\\" prefix shares the name across user sessions; onlyInstance is true
            // only when this call created the mutex, and initial ownership is granted only in that
            // case.
            mutex = new Mutex(true, mutexName, out onlyInstance);
            return onlyInstance;
        }

        /// <summary>
        /// Bring current instance to top
        /// </summary>
        public static void ShowFirstInstance()
        {
            WinApiInterop.PostMessage((IntPtr)WinApiInterop.HWND_BROADCAST, WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero);
        }

        public static void Stop()
        {
            mutex.ReleaseMutex();
        }

        private static string GetAssemblyGuid()
        {
            object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(GuidAttribute), false);

            if (attributes.Length == 0)
            {
                return string.Empty;
            }

            return ((GuidAttribute)attributes[0]).Value;
        }
    }
}
