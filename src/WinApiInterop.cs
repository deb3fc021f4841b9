/*
 * Imports RegisterWindowMessage, which maps a string to a message number shared across processes,
 * and PostMessage; with HWND_BROADCAST as target, the message goes to all top-level windows.
 */
using System;
using System.Runtime.InteropServices;

namespace GarvaNia
{
    /// <summary>
    /// The user32 calls that SingleInstance makes.
    /// </summary>
    public static class WinApiInterop
    {
        public const int HWND_BROADCAST = 0xffff;

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern int RegisterWindowMessage(string message);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
    }
}
