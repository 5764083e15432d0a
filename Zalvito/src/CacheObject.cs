using System;

namespace Zalvito
{
    public class CacheObject<T>
    {
        public CacheObject(TimeSpan expireTimeSpan, T data)
        {
            ExpireTimeSpan = expireTimeSpan;
            Data = data;
            LatestUpdateTime = DateTime.Now;
            m_UpdateLocker = new object();
        }

        public DateTime LatestUpdateTime { get; private set; }
        public TimeSpan ExpireTimeSpan { get; private set; }

        public T Data { get; private set; }

        /// <summary>
        /// True until ExpireTimeSpan passes since construction or the last Update; with a 5-minute
        /// span, data updated 4 minutes ago is still available.
        /// </summary>
        public bool Available
        {
            get
            {
                return LatestUpdateTime.Add(ExpireTimeSpan) > DateTime.Now;
            }
        }

        private object m_UpdateLocker;
        private bool m_IsUpdatting;
        public bool IsUpdatting
        {
            get
            {
                return m_IsUpdatting;
            }
            private set 
            {
                m_IsUpdatting = value;
            }
        }

        /// <summary>
        /// Returns true only to the first caller until ReleaseUpdateLock runs; Update ignores this
        /// flag, so callers must take it themselves.
        /// </summary>
        public bool SetUpdateLock()
        {
            lock (m_UpdateLocker)
            {
                if (IsUpdatting) return false;
                IsUpdatting = true;
                return true;
            }
        }

        public void ReleaseUpdateLock()
        {
            lock (m_UpdateLocker)
            {
                IsUpdatting = false;
            }
        }

        public void Update(T newData)
        {
            LatestUpdateTime = DateTime.Now;
            Data = newData;
        }
    }

    public class CacheObject : CacheObject<object>
    {
        public CacheObject(TimeSpan expireTimeSpan, object data) : base(expireTimeSpan, data) { }
    }
}
