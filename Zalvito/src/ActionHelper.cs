using System;
using System.Timers;

namespace Zalvito
{
    public static class ActionHelper
    {
        public static void DelayInvoke(int interval, Action<object> action, object state)
        {
            var timer = new Timer(interval);
            // Fires once; the action runs on a thread-pool thread after interval milliseconds.
            timer.AutoReset = false;
            timer.Elapsed += new ElapsedEventHandler((s, e) =>
            {
                timer.Stop();
                action(state);
            });
            timer.Start();
        }
    }
}
