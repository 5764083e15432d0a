/*
 * Shows a short-lived tooltip with any message, placed against a given element or else the current
 * window, and closes it after a delay. A one-shot System.Timers timer does the closing on a
 * thread-pool thread, so the close goes back through the tooltip's Dispatcher.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zalvito.WinControls
{
    public class MessageToolTip : ToolTip
    {
        static MessageToolTip()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MessageToolTip), new FrameworkPropertyMetadata(typeof(MessageToolTip)));
        }

        public static void Show(object message, int showDuration = 2000, UIElement showTarget = null, PlacementMode showMode = PlacementMode.Center)
        {
            var tip = new MessageToolTip();
            tip.Content = message;
            Popup popup = new Popup();
            tip.Placement = showMode;
            if (showTarget != null)
            {
                tip.PlacementTarget = showTarget;
            }
            else
            {
                var window = VisualTreeHelperExtensions.GetCurrentWindow();
                // If there is no target and no window is found, PlacementTarget stays unset.
                if (window != null)
                {
                    tip.PlacementTarget = window;
                }
            }
            tip.StaysOpen = true;
            tip.IsOpen = true;
            // showDuration is in milliseconds, so the default 2000 keeps the tip open for two
            // seconds. AutoReset false makes Elapsed fire only once.
            var timer = new Timer(showDuration);
            timer.AutoReset = false;
            timer.Elapsed += (s, e) =>
            {
                timer.Stop();
                // Elapsed runs off the UI thread, and IsOpen is a dependency property that must be
                // set on the tooltip's own thread, so the change goes through Invoke.
                tip.Dispatcher.Invoke(new Action(() =>
                {
                    tip.IsOpen = false;
                }));
            };
            timer.Start();
        }
    }
}
