/*
 * Serves roles from the shared cache under RoleBLL.cacheKey, fills the cache from RoleBLL.GetList
 * on a miss, and optionally narrows the result to one organization.
 */
using System.Collections.Generic;
using System.Linq;
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Cache.Factory;
using EvlaTro.Util.Extension;

namespace EvlaTro.Application.Cache
{
    /// <summary>
    /// 角色缓存
    /// </summary>
    public class RoleCache
    {
        private readonly RoleBLL busines = new RoleBLL();

        /// <summary>
        /// 机构的角色；organizeId 为空时取全部
        /// </summary>
        public IEnumerable<RoleEntity> GetList(string organizeId)
        {
            List<RoleEntity> list = CacheFactory.Cache().GetCache<List<RoleEntity>>(RoleBLL.cacheKey);
            // The key is RoleBLL's constant, so this entry is the same one any code using that key
            // reads or replaces.
            if (list == null)
            {
                list = busines.GetList().ToList();
                CacheFactory.Cache().WriteCache(list, RoleBLL.cacheKey);
            }
            // An empty organizeId returns the whole cached list. Otherwise only roles whose
            // OrganizeId matches exactly are returned, as a new list.
            return organizeId.IsEmpty() ? list : list.Where(t => t.OrganizeId == organizeId).ToList();
        }
    }
}
