/*
 * Declares the Win32 values this library passes to native calls: hot key modifier flags, a
 * sequentially laid out RECT, the EnumWindows callback shape, and mouse_event flags. The flag
 * enums combine with OR, so Control | Shift gives 0x6.
 */
using System;
using System.Runtime.InteropServices;

namespace Zalvito.WinAPI
{
    /// <summary>
    /// 热键修饰键(RegisterHotKey 的 MOD_ 标志)
    /// </summary>
    [Flags]
    public enum KeyModifiers
    {
        None = 0,
        Alt = 0x1,
        Control = 0x2,
        Shift = 0x4,
        Windows = 0x8
    }
    /// <summary>
    /// 窗口矩形
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
    /// <summary>
    /// EnumWindows 的回调
    /// </summary>
    public delegate bool CallBack(IntPtr hwnd, int lParam);
    /// <summary>
    /// mouse_event 的标志
    /// </summary>
    [Flags]
    public enum MouseEventFlag : uint
    {
        Move = 0x0001,
        LeftDown = 0x0002,
        LeftUp = 0x0004,
        RightDown = 0x0008,
        RightUp = 0x0010,
        MiddleDown = 0x0020,
        MiddleUp = 0x0040,
        XDown = 0x0080,
        XUp = 0x0100,
        Wheel = 0x0800,
        VirtualDesk = 0x4000,
        /// <summary>
        /// With Absolute set, mouse_event reads its coordinates as normalized positions from 0 to
        /// 65535 across the screen instead of as relative motion.
        /// </summary>
        Absolute = 0x8000
    }
}
