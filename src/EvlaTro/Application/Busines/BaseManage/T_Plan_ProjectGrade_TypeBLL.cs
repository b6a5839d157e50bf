/*
 * Reads, deletes and saves plan project grade type rows through a repository held by each
 * instance; SaveForm picks update or insert depending on whether a key is given.
 */
using System;
using System.Collections.Generic;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Busines.BaseManage
{
    /// <summary>
    /// 计划项目等级类型
    /// </summary>
    public class T_Plan_ProjectGrade_TypeBLL
    {
        private readonly Repository<T_Plan_ProjectGrade_TypeEntity> repository = new RepositoryFactory<T_Plan_ProjectGrade_TypeEntity>().BaseRepository();

        /// <summary>
        /// Pages over every row with no filter; sorting and page size come from pagination.
        /// </summary>
        public IEnumerable<T_Plan_ProjectGrade_TypeEntity> GetPageList(Pagination pagination, string queryJson) => repository.FindList("select * from T_Plan_ProjectGrade_TypeEntity", pagination);

        public IEnumerable<T_Plan_ProjectGrade_TypeEntity> GetList(string queryJson) => repository.FindList("select * from T_Plan_ProjectGrade_TypeEntity order by CreateDate");

        public T_Plan_ProjectGrade_TypeEntity GetEntity(string keyValue) => repository.FindEntity("select * from T_Plan_ProjectGrade_TypeEntity where Id = @keyValue", new { keyValue });

        public int RemoveForm(string keyValue) => repository.Delete("Id", keyValue);

        /// <summary>
        /// keyValue 为空则新增，否则修改有值的字段
        /// </summary>
        public int SaveForm(string keyValue, T_Plan_ProjectGrade_TypeEntity entity)
        {
            // A non-empty key is written onto the entity so the update matches that row by its Id
            // column.
            if (!keyValue.IsEmpty())
            {
                entity.Id = keyValue;
                return repository.Update(entity, "Id");
            }
            // New rows get a fresh GUID string key and a creation time; updates keep whatever
            // CreateDate the caller sent.
            entity.Id = Guid.NewGuid().ToString();
            entity.CreateDate = DateTime.Now;
            return repository.Insert(entity);
        }
    }
}
