using System;

namespace Zalvito
{
    public class ClockObject<T>
    {
        public ClockObject(TimeSpan expireTimeSpan, T data)
        {
            ExpireTimeSpan = expireTimeSpan;
            Data = data;
            LatestClockTime = DateTime.Now;
        }

        public DateTime LatestClockTime { get; private set; }
        public TimeSpan ExpireTimeSpan { get; private set; }
        public T Data { get; set; }

        public bool Available
        {
            get
            {
                return LatestClockTime.Add(ExpireTimeSpan) > DateTime.Now;
            }
        }

        /// <summary>
        /// Restarts the expiry window from now without touching Data, so Available stays true for
        /// another ExpireTimeSpan.
        /// </summary>
        public void Update()
        {
            LatestClockTime = DateTime.Now;
        }
    }
}
