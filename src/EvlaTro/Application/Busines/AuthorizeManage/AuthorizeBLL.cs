/*
 * Looks up the modules and buttons authorized for a user id. Each entity table is joined to
 * Base_Authorize on ItemId, filtered by ObjectId, and sorted by SortCode.
 */
using System.Collections.Generic;
using EvlaTro.Application.Entity.AuthorizeManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Busines.AuthorizeManage
{
    /// <summary>
    /// 用户授权：Base_Authorize 中 ItemType 1 为模块，2 为按钮
    /// </summary>
    public class AuthorizeBLL
    {
        public IEnumerable<ModuleEntity> GetModuleList(string userId, string systemType)
        {
            // Only grants whose ObjectId equals userId match. No distinct is applied, so a module
            // granted twice to the same id appears twice.
            return new RepositoryFactory<ModuleEntity>().BaseRepository().FindList("select m.* from ModuleEntity m join Base_Authorize a on a.ItemId = m.ModuleId and a.ItemType = 1 where a.ObjectId = @userId order by m.SortCode", new { userId });
        }

        public IEnumerable<ModuleButtonEntity> GetModuleButtonList(string userId)
        {
            return new RepositoryFactory<ModuleButtonEntity>().BaseRepository().FindList("select b.* from ModuleButtonEntity b join Base_Authorize a on a.ItemId = b.ModuleButtonId and a.ItemType = 2 where a.ObjectId = @userId order by b.SortCode", new { userId });
        }
    }
}
