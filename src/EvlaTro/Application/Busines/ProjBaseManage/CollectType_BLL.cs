/*
 * Maintains the collection-type dictionary in T_Collect_Type through one repository. Types are
 * grouped by CodeType: GetCodeTypeList returns the distinct codes and GetOptionNameList returns
 * the options under one code. SaveForm inserts a row with a new GUID TypeId when none is given,
 * and otherwise updates by TypeId.
 */
using System;
using System.Collections.Generic;
using Data_Class;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 采集类型（数据字典）：键 TypeId 为主键，CodeType 为类型编码
    /// </summary>
    public class CollectType_BLL
    {
        private readonly Repository<T_Collect_Type> repository = new RepositoryFactory<T_Collect_Type>().BaseRepository();

        public IEnumerable<T_Collect_Type> GetList(Pagination pagination, string queryJson)
        {
            // A null CodeType drops the filter, so every type is paged.
            return repository.FindList("select * from T_Collect_Type where (@CodeType is null or CodeType = @CodeType)", queryJson.ToParams("CodeType"), pagination);
        }

        /// <summary>
        /// 类型编码列表
        /// </summary>
        public IEnumerable<T_Collect_Type> GetCodeTypeList(string queryJson) => repository.FindList("select distinct CodeType from T_Collect_Type order by CodeType");

        /// <summary>
        /// 类型编码 CodeType 下的选项
        /// </summary>
        public IEnumerable<T_Collect_Type> GetOptionNameList(string queryJson)
        {
            // Unlike GetList, this query has no null escape. Without a CodeType the equality
            // matches no row.
            return repository.FindList("select * from T_Collect_Type where CodeType = @CodeType order by OptionName", queryJson.ToParams("CodeType"));
        }

        public IEnumerable<T_Collect_Type> GetEntity(string queryJson) => repository.FindList("select * from T_Collect_Type where TypeId = @TypeId", queryJson.ToParams("TypeId"));

        public void RemoveForm(string queryJson) => repository.Delete("TypeId", queryJson.ToParams("TypeId")["TypeId"]);

        /// <summary>
        /// 保存：无 TypeId 时新建；返回 TypeId
        /// </summary>
        public string SaveForm(string queryJson)
        {
            var entity = queryJson.ToObject<T_Collect_Type>();
            // An empty TypeId means a new row gets a fresh GUID. Otherwise every field parsed from
            // the JSON is written over the row with that TypeId.
            if (entity.TypeId.IsEmpty())
            {
                entity.TypeId = Guid.NewGuid().ToString();
                repository.Insert(entity);
            }
            else repository.Update(entity, "TypeId");
            return entity.TypeId;
        }
    }
}
