/*
 * Supports annual report forms with connection choice and a generic row store. ReportForm opens a
 * repository on the connection named by theme, reads whole code tables, and resolves the reporting
 * unit from a given value or the current operator. ReportFormBLL<T> selects from the table named
 * after T, always limited to one unit plus any requested keys. It saves rows by trying an update
 * first and inserting when nothing was updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Data_Class;
using Newtonsoft.Json.Linq;
using EvlaTro.Application.Code;
using EvlaTro.Application.Service.SystemManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.Extension;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 年报表单：theme 为数据库连接（Base_DatabaseLink）的主键，省略或无此连接时用默认连接
    /// </summary>
    public static class ReportForm
    {
        /// <summary>
        /// The connection comes from DataBaseLinkService for the given theme.
        /// </summary>
        public static Repository<T> Repository<T>(string theme) where T : class, new() =>
            new RepositoryFactory<T>().BaseRepository(new DataBaseLinkService().GetDbConnection(theme));

        /// <summary>
        /// 项目类别代码表全部行
        /// </summary>
        public static List<T> Items<T>(string queryJson) where T : class, new() =>
            Repository<T>(queryJson.ToJObject()["theme"]?.ToString()).FindList("select * from " + typeof(T).Name + " order by px").ToList();

        /// <summary>
        /// 填报单位：queryJson 或行中给出的 dqbh，否则当前操作员的单位
        /// </summary>
        public static string Dqbh(object dqbh) => dqbh.IsEmpty() ? OperatorProvider.Provider.Current()?.Dqbh : dqbh.ToString();
    }

    /// <summary>
    /// 年报表单行的读写：读取填报单位的行（queryJson 中给出的各键须相等），保存时有则改、无则增
    /// </summary>
    public abstract class ReportFormBLL<T> where T : ReportRow, new()
    {
        /// <summary>
        /// A static field in a generic class exists once per closed type, so each T keeps its own
        /// table name.
        /// </summary>
        protected static readonly string Table = typeof(T).Name;

        protected static string Where(JObject query, string[] keys, DynamicParameters parameters)
        {
            // dqbh is always bound and tested, so a select never spans units. An empty value falls
            // back to the operator's unit.
            parameters.Add("dqbh", ReportForm.Dqbh(query["dqbh"]));
            // Keys whose value is missing or empty are skipped. Each remaining key serves as both
            // the column name and the parameter name. Example: keys a and b with only a given
            // produce " where dqbh = @dqbh and a = @a".
            return " where dqbh = @dqbh" + string.Concat(keys.Where(k => !query[k].IsEmpty()).Select(k =>
            {
                parameters.Add(k, query[k].ToString());
                return " and " + k + " = @" + k;
            }));
        }

        /// <summary>
        /// Parses the JSON and delegates to the JObject overload.
        /// </summary>
        protected List<T> Select(string queryJson, params string[] keys) => Select(queryJson.ToJObject(), keys);

        protected List<T> Select(JObject query, params string[] keys)
        {
            // Where fills this object as it builds the text, so it must run before FindList.
            var parameters = new DynamicParameters();
            string sql = "select * from " + Table + Where(query, keys, parameters);
            // theme is read from the same query object, and a missing key gives null.
            return ReportForm.Repository<T>(query["theme"]?.ToString()).FindList(sql, parameters).ToList();
        }

        protected void Save(IEnumerable<T> rows, string theme)
        {
            var repository = ReportForm.Repository<T>(theme);
            foreach (T row in rows)
            {
                // A row without dqbh takes the operator's unit, the same rule as the select
                // filter.
                row.dqbh = ReportForm.Dqbh(row.dqbh);
                // A row without an id gets a new GUID and goes straight to insert. A row with an
                // id is updated, and it is inserted with that same id only when the update affects
                // no row.
                if (row.id.IsEmpty()) row.id = Guid.NewGuid().ToString();
                else if (repository.Update(row, "id") > 0) continue;
                repository.Insert(row);
            }
        }

        /// <summary>
        /// Deletes by id alone; dqbh is not checked.
        /// </summary>
        protected void Delete(T row, string theme) => ReportForm.Repository<T>(theme).Delete("id", row.id);
    }
}
