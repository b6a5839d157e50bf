/*
 * Loads departments, either all of them or only those of one organization, through a repository
 * created with the instance.
 */
using System.Collections.Generic;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Busines.BaseManage
{
    /// <summary>
    /// 部门
    /// </summary>
    public class DepartmentBLL
    {
        private readonly Repository<DepartmentEntity> repository = new RepositoryFactory<DepartmentEntity>().BaseRepository();

        public IEnumerable<DepartmentEntity> GetList() => repository.FindList("select * from DepartmentEntity");

        /// <summary>
        /// organizeId is bound as a parameter. A null value matches no rows, because OrganizeId =
        /// NULL is never true in SQL.
        /// </summary>
        public IEnumerable<DepartmentEntity> GetDepartmentList(string organizeId) => repository.FindList("select * from DepartmentEntity where OrganizeId = @organizeId", new { organizeId });
    }
}
