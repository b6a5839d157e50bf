/*
 * Returns every organization row, building a new repository on each call instead of keeping one in
 * a field.
 */
using System.Collections.Generic;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Busines.BaseManage
{
    /// <summary>
    /// 组织机构
    /// </summary>
    public class OrganizeBLL
    {
        public IEnumerable<OrganizeEntity> GetOrganizeList() => new RepositoryFactory<OrganizeEntity>().BaseRepository().FindList("select * from OrganizeEntity");
    }
}
