/*
 * Provides one process-wide cache behind ICache. CacheFactory hands out a single MemoryCacheStore
 * wrapping MemoryCache.Default, so every caller shares the same entries, including the token
 * sessions that ApiControllerBase writes.
 */
using System;
using System.Runtime.Caching;

namespace EvlaTro.Cache
{
    public interface ICache
    {
        T GetCache<T>(string cacheKey) where T : class;
        void WriteCache<T>(T value, string cacheKey) where T : class;
        void RemoveCache(string cacheKey);
    }

    /// <summary>
    /// 进程内缓存（滑动过期 1 天）
    /// </summary>
    public class MemoryCacheStore : ICache
    {
        private static readonly MemoryCache cache = MemoryCache.Default;

        /// <summary>
        /// Returns null when the key is missing or expired, or when it holds a value of another
        /// type, since "as T" yields null on a mismatch.
        /// </summary>
        public T GetCache<T>(string cacheKey) where T : class => cache.Get(cacheKey) as T;

        public void WriteCache<T>(T value, string cacheKey) where T : class
        {
            // Set overwrites any entry already under the key. Each read within a day pushes the
            // expiry back by another day.
            cache.Set(cacheKey, value, new CacheItemPolicy { SlidingExpiration = TimeSpan.FromDays(1) });
        }

        public void RemoveCache(string cacheKey) => cache.Remove(cacheKey);
    }
}

namespace EvlaTro.Cache.Factory
{
    public static class CacheFactory
    {
        private static readonly ICache cache = new MemoryCacheStore();
        public static ICache Cache() => cache;
    }
}
