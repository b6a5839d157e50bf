/*
 * Manages thematic statistics tables in T_Collect_Table, with list, lookup, delete and save
 * operations over one repository. Both list methods share the Query filter. SaveForm inserts when
 * Xh is empty and updates by Xh otherwise.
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
    /// 专题统计表：键 Xh 为序号（主键）；过滤 CodeType 采集类型、TableName 名称包含
    /// </summary>
    public class CollectTable_BLL
    {
        private readonly Repository<T_Collect_Table> repository = new RepositoryFactory<T_Collect_Table>().BaseRepository();
        /// <summary>
        /// A null CodeType or TableName drops that filter. TableName matches as a substring, so 公路
        /// finds any name that contains it.
        /// </summary>
        private const string Query = "select * from T_Collect_Table where (@CodeType is null or CodeType = @CodeType) and (@TableName is null or TableName like concat('%', @TableName, '%'))";

        public IEnumerable<T_Collect_Table> GetList(Pagination pagination, string queryJson) => repository.FindList(Query, queryJson.ToParams("CodeType", "TableName"), pagination);
        /// <summary>
        /// The unpaged list appends its own order by CreateDate, oldest first. The paged list adds
        /// no ordering of its own.
        /// </summary>
        public IEnumerable<T_Collect_Table> GetList(string queryJson) => repository.FindList(Query + " order by CreateDate", queryJson.ToParams("CodeType", "TableName"));
        public IEnumerable<T_Collect_Table> GetEntity(string queryJson) => repository.FindList("select * from T_Collect_Table where Xh = @Xh", queryJson.ToParams("Xh"));
        public void RemoveForm(string queryJson) => repository.Delete("Xh", queryJson.ToParams("Xh")["Xh"]);

        /// <summary>
        /// 保存：无 Xh 时新建；返回 Xh
        /// </summary>
        public string SaveForm(string queryJson)
        {
            var entity = queryJson.ToObject<T_Collect_Table>();
            // A new row gets a GUID as Xh and the current time as CreateDate. An update writes
            // CreateDate exactly as the JSON gives it.
            if (entity.Xh.IsEmpty())
            {
                entity.Xh = Guid.NewGuid().ToString();
                entity.CreateDate = DateTime.Now;
                repository.Insert(entity);
            }
            else repository.Update(entity, "Xh");
            return entity.Xh;
        }
    }
}
