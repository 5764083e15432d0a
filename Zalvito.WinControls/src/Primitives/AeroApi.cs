/*
 * Wraps the user32 calls used to read a window's icon: SendMessage for WM_GETICON, LoadImage, and
 * a class-value reader. GetClassLong picks its native entry point by process bitness, because only
 * 64-bit user32 exports GetClassLongPtr and the 32-bit GetClassLong returns a 32-bit value.
 */
using System;
using System.Runtime.InteropServices;

namespace Zalvito.WinControls.Primitives
{
    /// <summary>
    /// 读取窗口图标的 user32.dll API
    /// </summary>
    internal static class AeroApi
    {
        public const int WM_GETICON = 0x007F;
        /// <summary>
        /// Class index of the window class's small icon.
        /// </summary>
        public const int GCL_HICONSM = -34;
        /// <summary>IDI_APPLICATION</summary>
        public const int DefaultAppIconID = 32512;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr LoadImage(IntPtr hinst, IntPtr lpszName, uint uType, int cxDesired, int cyDesired, uint fuLoad);

        [DllImport("user32.dll", EntryPoint = "GetClassLong")]
        private static extern uint GetClassLong32(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetClassLongPtr")]
        private static extern IntPtr GetClassLong64(IntPtr hWnd, int nIndex);

        /// <summary>
        /// 读取窗口类的值(64位进程用 GetClassLongPtr)
        /// </summary>
        public static IntPtr GetClassLong(IntPtr hWnd, int nIndex)
        {
            // For example, in a 64-bit process IntPtr.Size is 8, so GetClassLongPtr is called. In
            // a 32-bit process it is 4, so the 32-bit result is widened into an IntPtr.
            return IntPtr.Size > 4 ? GetClassLong64(hWnd, nIndex) : new IntPtr(GetClassLong32(hWnd, nIndex));
        }
    }
}
