/*
 * Wraps a named MemoryCache so that each entry added expires at a fixed absolute time, a set
 * number of seconds after it is added. Every method checks Contains first, so adding a key that is
 * already present keeps the old value and its old expiry.
 */
using System;
using System.Runtime.Caching;

namespace FuncLib
{
    public class FLibCache
    {
        private readonly MemoryCache m_Cache;
        private readonly TimeSpan m_CacheTimeSpan;

        public FLibCache()
        {
            m_Cache = new MemoryCache("FLibCache", null);
            // The default lifetime is thirty seconds, counted from the moment of Add.
            m_CacheTimeSpan = new TimeSpan(0, 0, 0, 30);
        }

        public FLibCache(string Name, int TimeSpanSeconds)
        {
            m_Cache = new MemoryCache(Name, null);
            m_CacheTimeSpan = new TimeSpan(0, 0, 0, TimeSpanSeconds);
        }

        public void Add(string key, object value)
        {
            if (!Contains(key))
                m_Cache.Add(key, value, DateTime.Now + m_CacheTimeSpan);
        }

        public bool Contains(string key)
        {
            return m_Cache.Contains(key);
        }

        public object Get(string key)
        {
            if (Contains(key))
                return m_Cache.Get(key);
            return null;
        }

        public void Remove(string key)
        {
            if (Contains(key))
                m_Cache.Remove(key);
        }
    }
}
