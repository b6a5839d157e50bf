/*
 * Keeps the whole CodeEntity table in the shared cache under one key, loading it from the default
 * repository on the first miss. Per-dmbs subsets are served by filtering that cached list in
 * memory.
 */
using System.Collections.Generic;
using System.Linq;
using EvlaTro.Application.Entity.ProjBaseManage;
using EvlaTro.Cache.Factory;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Cache
{
    /// <summary>
    /// 地图代码表（表 CodeEntity）缓存
    /// </summary>
    public class DataItemCache
    {
        private const string mapCodeKey = "__MapCodeList";

        /// <summary>
        /// 全部代码
        /// </summary>
        public IEnumerable<CodeEntity> GetMapCodeList()
        {
            var list = CacheFactory.Cache().GetCache<List<CodeEntity>>(mapCodeKey);
            // A null read means the key is absent, so the table is loaded sorted by Dmbs then Dm
            // and written back, and later calls skip the database. This class never clears the
            // key.
            if (list == null)
            {
                list = new RepositoryFactory<CodeEntity>().BaseRepository().FindList("select * from CodeEntity order by Dmbs, Dm").ToList();
                CacheFactory.Cache().WriteCache(list, mapCodeKey);
            }
            return list;
        }

        /// <summary>
        /// 某一代码集（代码标识 dmbs，如 102）的代码
        /// </summary>
        public IEnumerable<CodeEntity> GetMapCodeList(string dmbs)
        {
            // Filtering is deferred LINQ over the cached list using exact string equality, so a
            // dmbs with no rows yields an empty sequence.
            return GetMapCodeList().Where(t => t.Dmbs == dmbs);
        }
    }
}
