/*
 * Wraps versioned data with a timestamp so an entry counts as available only until its expire span
 * has passed since construction or the last UpdateData call.
 */
using System;

namespace Zalvito
{
    public class VersionCacheData<T> : VersionData<T>
    {
        public DateTime LatestUpdateTime
        {
            get;
            private set;
        }

        public TimeSpan ExpireTimeSpan
        {
            get;
            private set;
        }

        public bool Available
        {
            get
            {
                // Example: stamped at 10:00 with a 5-minute span, this is true until 10:05.
                return this.LatestUpdateTime.Add(this.ExpireTimeSpan) > DateTime.Now;
            }
        }

        public VersionCacheData(int version, T data, TimeSpan expireTimeSpan)
            : base(version, data)
        {
            this.LatestUpdateTime = DateTime.Now;
            this.ExpireTimeSpan = expireTimeSpan;
        }

        public override void UpdateData(int version, T data)
        {
            base.UpdateData(version, data);
            // Restamping after the base update restarts the expiry window for refreshed data.
            this.LatestUpdateTime = DateTime.Now;
        }
    }
}
