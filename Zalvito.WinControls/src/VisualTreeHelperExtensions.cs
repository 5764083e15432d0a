/*
 * Extension helpers for walking the visual tree and for placing dialog windows relative to the
 * application's other windows. ShowDialogCenter relies on SetOwnerWithCurrentWindow to choose an
 * owner, then centers on the owner or on the screen depending on whether one was found.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace Zalvito.WinControls
{
    public static class VisualTreeHelperExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DependencyObject FindFirstParentByType(this DependencyObject target, Type parentType)
        {
            if (target == null)
                return null;
            // The search starts at the parent, so the target itself is never returned even when it
            // matches. IsInstanceOfType also accepts subclasses, and the result is null when no
            // ancestor matches.
            var parent = VisualTreeHelper.GetParent(target);
            while (parent != null)
            {
                if (parentType.IsInstanceOfType(parent))
                    break;
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window FindOwnerWindow(this DependencyObject target)
        {
            if (target == null)
                return null;
            return Window.GetWindow(target);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetOwnerWithCurrentWindow(this Window win)
        {
            if (Application.Current.Windows.Count > 0)
            {
                // Walks the window list from the end and takes the first window that is loaded,
                // active and not the window being shown; the return value is true only when an
                // owner was set.
                for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                {
                    var item = Application.Current.Windows[i];
                    if (item != win && item.IsLoaded && item.IsActive)
                    {
                        win.Owner = item;
                        return true;
                    }
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowDialogCenter(this Window win)
        {
            // CenterOwner is chosen only when an owner was found, because it needs one to center
            // on. ShowDialog then blocks until the window closes.
            if (SetOwnerWithCurrentWindow(win))
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            else
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            win.ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window GetCurrentWindow()
        {
            if (Application.Current.Windows.Count > 0)
            {
                // Returns the last window in Application.Current.Windows without checking whether
                // it is active or loaded, and null when there are no windows.
                return Application.Current.Windows[Application.Current.Windows.Count - 1];
            }
            return null;
        }
    }
}
