using System;
using System.Windows;
using System.Windows.Interop;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Zalvito.WinAPI
{
    /// <summary>
    /// Provide an interface to manage hotkeys and store a map about hotkeys
    /// </summary>
    public class HotKeyManager
    {
        /// <summary>
        /// Windows posts this message to the window given to RegisterHotKey; MessageProc compares
        /// every incoming message against it.
        /// </summary>
        public const int WM_HOTKEY = 0x312;

        private IntPtr _winHandle;

        /// <summary>
        /// Maps each hotkey id to what was registered, so a WM_HOTKEY message can be turned back
        /// into a HotKey; it holds only ids whose native registration succeeded.
        /// </summary>
        private Dictionary<int, HotKey> _hotKeyMap;

        /// <summary>
        /// Native API for register a hotkey.
        /// </summary>
        /// <param name="hWnd">The main window to receive wm_hotkey message</param>
        /// <param name="id">hotkey id</param>
        /// <param name="fsModifiers">modifiers</param>
        /// <param name="vk">virtual keys ecode</param>
        /// <returns>
        /// true if successful, otherwise false. 
        /// </returns>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(
           IntPtr hWnd,
            int id,
            KeyModifiers fsModifiers,
            int vk
        );
        /// <summary>
        /// Native API for unregister a hotkey
        /// </summary>
        /// <param name="hWnd">The main window to receive wm_hotkey message</param>
        /// <param name="id">hotkey id</param>
        /// <returns>
        /// true if successful, otherwise false.
        /// </returns>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(
            IntPtr hWnd,
            int id
        );
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HotKeyManager NewHotKeyManager(Window win)
        {
            // The window must already have its handle, for example after SourceInitialized; before
            // that Handle is zero and the HwndSource lookup in the constructor finds nothing.
            return new HotKeyManager(new WindowInteropHelper(win).Handle);
        }

        public event EventHandler<HotKeyEventArgs> OnHotKey;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private HotKeyManager(IntPtr winHandle)
        {
            this._hotKeyMap = new Dictionary<int, HotKey>();
            this._winHandle = winHandle;
            // FromHwnd returns null when no WPF source owns the handle, and AddHook would then
            // throw.
            var winSource = HwndSource.FromHwnd(this._winHandle);
            winSource.AddHook(MessageProc);
        }
        /// <summary>
        /// register a hotkey, if return true, it succeed. Otherwise return false.
        /// </summary>
        /// <param name="key">HotKey struct that is going to be registed</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RegisterHotKey(HotKey key)
        {
            // A duplicate id is refused before the native call, so an existing registration is
            // never replaced and the map never holds two entries for one id.
            if (this._hotKeyMap.ContainsKey(key.ID))
            {
                return false;
            }

            // The key enum is cast straight to a virtual key code. If another program already owns
            // the combination, this fails and the map is left unchanged.
            if (!RegisterHotKey(this._winHandle, key.ID, key.Modifiers, (int)key.Key))
            {
                return false;
            }

            // This is added only after the native call succeeds, so the map never lists a hotkey
            // Windows does not know.
            this._hotKeyMap.Add(key.ID, key);

            return true;
        }
        /// <summary>
        /// unregister a hotkey with its id
        /// </summary>
        /// <param name="id">hotkey id</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UnRegisterHotKey( int id)
        {
            // The native result is ignored; the return value shows only whether the id was in the
            // map.
            UnregisterHotKey(this._winHandle, id);
            return this._hotKeyMap.Remove(id);
        }
        /// <summary>
        /// clear all the hotkeys
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearHotKey()
        {
            // Native unregistration happens while iterating, and the map is cleared only after the
            // loop, so the collection is not changed during enumeration.
            foreach(int id in this._hotKeyMap.Keys)
            {
                UnregisterHotKey(this._winHandle, id);
            }
            this._hotKeyMap.Clear();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IntPtr MessageProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if(msg == WM_HOTKEY)
            {
                // For WM_HOTKEY, wParam holds the id that was passed to RegisterHotKey.
                int id = wParam.ToInt32();
                // Ids this manager did not register are left unhandled, so other hooks still see
                // them.
                if (_hotKeyMap.ContainsKey(id))
                {
                    if (this.OnHotKey != null)
                    {
                        this.OnHotKey(this, new HotKeyEventArgs(this._hotKeyMap[id]));
                    }
                    // Marked handled even when there are no subscribers, so the message stops here
                    // once the id is known.
                    handled = true;
                }
            }
            return IntPtr.Zero;
        }

    }
    /// <summary>
    /// EventArgs for hotkey event
    /// </summary>
    public class HotKeyEventArgs : EventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HotKeyEventArgs(HotKey key)
        {
            Key = key;
        }
        /// <summary>
        /// hotkey
        /// </summary>
        public HotKey Key { get; private set; }
    }
    /// <summary>
    /// HotKey struct
    /// </summary>
    
    public struct HotKey
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HotKey(
            int id,
            KeyModifiers modifiers,
            System.Windows.Forms.Keys key
        ) : this()
        {
            ID = id;
            Modifiers = modifiers;
            Key = key;
        }
        /// <summary>
        /// id
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// modified key
        /// </summary>
        public KeyModifiers Modifiers { get; set; }

        /// <summary>
        /// virtual keys code
        /// </summary>
        public System.Windows.Forms.Keys Key { get; set; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Produces "None", the key alone, the modifiers alone, or "Modifiers + Key", for
            // example "Control + A".
            if(Modifiers == KeyModifiers.None)
            {
                if(Key != System.Windows.Forms.Keys.None)
                {
                    return Key.ToString();
                }
                else
                {
                    return "None";
                }
            }
            else
            {
                if(Key == System.Windows.Forms.Keys.None)
                {
                    return Modifiers.ToString();
                }
                else
                {
                    return Modifiers.ToString() + " + " + Key.ToString();
                }
            }
        }
    }
}
