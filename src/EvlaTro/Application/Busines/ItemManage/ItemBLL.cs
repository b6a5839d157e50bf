/*
 * Provides generic list, page, get, delete and save over the table or view named after the entity
 * type, keyed on a Form_id column; each subclass only fixes the default sort. Filter conditions
 * come from ToFilter<T>, which extends the SQL text and fills the parameter dictionary passed to
 * the repository.
 */
using System;
using System.Collections.Generic;
using EvlaTro.Application.Entity.ItemManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Busines.ItemManage
{
    /// <summary>
    /// 路网资产表单：实体同名视图（基础表 T_Bridge 等），主键 Form_id；queryJson 中与实体属性同名且有值的键为相等条件
    /// </summary>
    public abstract class ItemBLL<T> where T : class, new()
    {
        /// <summary>
        /// Static per closed generic type, so each T holds its own name.
        /// </summary>
        private static readonly string Table = typeof(T).Name;
        private readonly Repository<T> repository = new RepositoryFactory<T>().BaseRepository();
        private readonly string order;

        protected ItemBLL(string order) { this.order = order; }

        /// <summary>
        /// where 1 = 1 gives the appended filter text a WHERE clause to extend even when it adds no
        /// conditions.
        /// </summary>
        private static string Select(string queryJson, Dictionary<string, object> param) => "select * from " + Table + " where 1 = 1" + queryJson.ToFilter<T>(param);

        public IEnumerable<T> GetList(string queryJson)
        {
            var param = new Dictionary<string, object>();
            return repository.FindList(Select(queryJson, param) + " order by " + order, param);
        }

        public IEnumerable<T> GetPageList(Pagination pagination, string queryJson)
        {
            var param = new Dictionary<string, object>();
            // The subclass's sort applies only when the request gave no sort column.
            if (pagination.sidx.IsEmpty()) pagination.sidx = order;
            return repository.FindList(Select(queryJson, param), param, pagination);
        }

        public T GetEntity(string keyValue) => repository.FindEntity("select * from " + Table + " where Form_id = @keyValue", new { keyValue });

        public void RemoveForm(string keyValue) => repository.Delete("Form_id", keyValue);

        /// <summary>
        /// keyValue 为空时新增（新主键），否则修改该项
        /// </summary>
        public void SaveForm(string keyValue, T entity)
        {
            // T must have a public Form_id property; otherwise GetProperty returns null and
            // SetValue throws.
            var key = typeof(T).GetProperty("Form_id");
            key.SetValue(entity, keyValue.IsEmpty() ? Guid.NewGuid().ToString() : keyValue);
            if (keyValue.IsEmpty()) repository.Insert(entity);
            else repository.Update(entity, "Form_id");
        }
    }

    public class QLBLL : ItemBLL<QLEntity> { public QLBLL() : base("Wzlxbm, Zxzh") { } }
    public class SDBLL : ItemBLL<SDEntity> { public SDBLL() : base("Wzlxbm, Zxzh") { } }
    public class HDBLL : ItemBLL<HDEntity> { public HDBLL() : base("Wzlxbm, Zxzh") { } }
    public class DKBLL : ItemBLL<DKEntity> { public DKBLL() : base("Wzlxbm, Zxzh") { } }
    /// <summary>
    /// This form sorts by Qdzh where the others use Zxzh.
    /// </summary>
    public class LDBLL : ItemBLL<LDEntity> { public LDBLL() : base("Wzlxbm, Qdzh") { } }
}
