/*
 * Declares user32 entry points for getting a device context and for opening, emptying, filling and
 * closing the clipboard, with clipboard handles typed as uint, and a helper that checks whether a
 * uint handle value fits below Int32.MaxValue.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RalneMex
{
    static class NativeMethods
    {
        public const int Const_MaxHandleAttempts = 10;


        [DllImport("user32.dll", SetLastError = false)]
        internal static extern nint GetDC(nint hwnd);
        [DllImport("user32.dll", SetLastError = false)]
        internal static extern bool OpenClipboard(uint hwnd);
        [DllImport("user32.dll", SetLastError = false)]
        internal static extern bool EmptyClipboard();
        [DllImport("user32.dll", SetLastError = false)]
        internal static extern uint SetClipboardData(uint uFormat, uint hHandle);
        [DllImport("user32.dll", SetLastError = false)]
        internal static extern bool CloseClipboard();

        public static bool isCompatible32BitClipboardHandle(uint hwnd)
        {
            // The comparison is strict, so 2147483647 itself returns false, and any value with the
            // high bit set, such as 0x80000000, also returns false.
            return hwnd < Int32.MaxValue;
        }
    }
}
