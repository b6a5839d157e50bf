/*
 * Gives each entity type a small Dapper repository over MySqlConnector. RepositoryFactory builds a
 * Repository for a connection name, and the constructor resolves that name from Web.config or uses
 * it as a raw connection string. Every call passes its SQL through SqlRewrite.ToMySql before
 * running, so T-SQL-style text still executes. Insert and Update build their column lists by
 * reflection from the entity's non-null properties, with the class name as the table name. Each
 * call opens and disposes its own connection.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Dapper;
using MySqlConnector;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Data.Repository
{
    public class RepositoryFactory<T> where T : class, new()
    {
        /// <summary>
        /// connString：Web.config 连接字符串名称或连接字符串本身；省略时为 EvlaTroDb
        /// </summary>
        public Repository<T> BaseRepository(string connString = "EvlaTroDb") => new Repository<T>(connString);
    }

    /// <summary>
    /// 实体仓储（MySqlConnector + Dapper），表名即实体类名，列名即属性名
    /// </summary>
    public class Repository<T> where T : class, new()
    {
        private readonly string connectionString;
        private static string TableName => typeof(T).Name;

        /// <summary>
        /// Registers GuidTypeHandler before this repository's first query. A static constructor
        /// runs once per closed generic type, before first use.
        /// </summary>
        static Repository() => GuidTypeHandler.EnsureRegistered();

        public Repository(string connString)
        {
            var setting = ConfigurationManager.ConnectionStrings[connString];
            // A name found in connectionStrings wins. Otherwise the argument itself is used as the
            // connection string: "EvlaTroDb" resolves from config, while full connection text
            // passes through unchanged.
            connectionString = setting != null ? setting.ConnectionString : connString;
        }

        /// <summary>
        /// Returns an unopened connection; Dapper opens and closes it around each call.
        /// </summary>
        private IDbConnection Open() => new MySqlConnection(connectionString);

        public IEnumerable<T> FindList(string sql) => FindList(sql, (object)null);

        public IEnumerable<T> FindList(string sql, object param)
        {
            // ToList reads all rows into memory before the using block disposes the connection.
            using (var db = Open()) return db.Query<T>(SqlRewrite.ToMySql(sql), param).ToList();
        }

        public IEnumerable<T> FindList(string sql, Pagination pagination) => FindList(sql, null, pagination);

        /// <summary>
        /// 分页查询：count(*) 得 records，按 sidx sord 排序取第 page 页
        /// </summary>
        public IEnumerable<T> FindList(string sql, object param, Pagination pagination)
        {
            sql = SqlRewrite.ToMySql(sql);
            using (var db = Open())
            {
                // records comes from the unpaged query, so it counts every match, not just the
                // current page.
                pagination.records = db.ExecuteScalar<int>("select count(*) from (" + sql + ") t", param);
                var parameters = new DynamicParameters(param);
                // The offset is (page - 1) * rows, with a page below 1 treated as 1. For example,
                // page 3 with 20 rows gives offset 40, taking rows 41 to 60.
                parameters.Add("pageOffset", (pagination.page > 0 ? pagination.page - 1 : 0) * pagination.rows);
                parameters.Add("pageRows", pagination.rows);
                return db.Query<T>("select * from (" + sql + ") t" + OrderBy(pagination) + " limit @pageOffset, @pageRows", parameters).ToList();
            }
        }

        private static string OrderBy(Pagination pagination)
        {
            // Column names cannot be bound as parameters. sidx is therefore admitted only if it
            // holds word characters, whitespace, commas and dots; anything else drops the ordering
            // instead of failing.
            if (string.IsNullOrWhiteSpace(pagination.sidx) || !Regex.IsMatch(pagination.sidx, @"^[\w\s,.]+$")) return "";
            // Any sord other than "desc", in any letter case, sorts ascending. For example, sidx
            // CreateDate with sord DESC gives " order by CreateDate desc".
            return " order by " + pagination.sidx + (string.Equals(pagination.sord, "desc", System.StringComparison.OrdinalIgnoreCase) ? " desc" : " asc");
        }

        /// <summary>
        /// Returns null when nothing matches; all matching rows are still read before the first is
        /// taken.
        /// </summary>
        public T FindEntity(string sql, object param) => FindList(sql, param).FirstOrDefault();

        /// <summary>
        /// 插入实体中有值的属性
        /// </summary>
        public int Insert(T entity)
        {
            // Only non-null properties become columns. Value-type properties are therefore always
            // included, while null references and empty nullables are left to the column default.
            var names = typeof(T).GetProperties().Where(p => p.CanWrite && p.GetValue(entity) != null).Select(p => p.Name).ToList();
            return ExecuteBySql("insert into " + TableName + " (" + string.Join(", ", names) + ") values (" + string.Join(", ", names.Select(n => "@" + n)) + ")", entity);
        }

        /// <summary>
        /// 按主键更新实体中有值的属性（空文本照常写入）
        /// </summary>
        public int Update(T entity, string keyName)
        {
            // Null properties are skipped, so Update cannot set a column to NULL. The key property
            // is left out of the set list and used only in the where clause.
            var names = typeof(T).GetProperties().Where(p => p.CanWrite && p.Name != keyName && p.GetValue(entity) != null).Select(p => p.Name).ToList();
            // When there is no column to set, no statement runs and 0 is returned.
            if (names.Count == 0) return 0;
            return ExecuteBySql("update " + TableName + " set " + string.Join(", ", names.Select(n => n + " = @" + n)) + " where " + keyName + " = @" + keyName, entity);
        }

        /// <summary>
        /// Deletes every row whose keyName column equals keyValue, so a non-unique column removes
        /// several rows.
        /// </summary>
        public int Delete(string keyName, object keyValue) => ExecuteBySql("delete from " + TableName + " where " + keyName + " = @keyValue", new { keyValue });

        /// <summary>
        /// 查询为 DataTable（列名即结果列名）
        /// </summary>
        public DataTable FindTable(string sql, object param = null)
        {
            using (var db = Open())
            using (var reader = db.ExecuteReader(SqlRewrite.ToMySql(sql), param))
            {
                var table = new DataTable();
                // Column types come from the reader, so the table keeps the database types rather
                // than strings.
                for (int i = 0; i < reader.FieldCount; i++) table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    // GetValues fills the array with DBNull.Value for SQL NULLs.
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
                return table;
            }
        }

        public int ExecuteBySql(string sql, object param = null)
        {
            using (var db = Open()) return db.Execute(SqlRewrite.ToMySql(sql), param);
        }
    }

    /// <summary>
    /// 将既有 T-SQL 写法改写为 MariaDB 写法：DATEDIFF(unit,a,b)（DAY、MINUTE 按所跨边界计，函数 tsql_datediff）、Convert(varchar(n),x,23)、库.dbo.表
    /// </summary>
    public static class SqlRewrite
    {
        public static string ToMySql(string sql)
        {
            // DAY and MINUTE become calls to the database function tsql_datediff with the unit
            // quoted, e.g. DATEDIFF(day, a, b) becomes tsql_datediff('day', a, b). This must run
            // before the general rule below, which would otherwise claim these units.
            sql = Regex.Replace(sql, @"\bDATEDIFF\s*\(\s*(DAY|MINUTE)\s*,", "tsql_datediff('$1',", RegexOptions.IgnoreCase);
            // Any other unit maps to TIMESTAMPDIFF with the arguments kept in order, e.g.
            // DATEDIFF(HOUR, a, b) becomes TIMESTAMPDIFF(HOUR, a, b).
            sql = Regex.Replace(sql, @"\bDATEDIFF\s*\(\s*(\w+)\s*,", "TIMESTAMPDIFF($1,", RegexOptions.IgnoreCase);
            // Matches only style 23, with an argument holding at most one level of parentheses and
            // no top-level comma. For example, Convert(varchar(10), now(), 23) becomes CAST(now()
            // AS CHAR(10)). Deeper nesting is left unchanged.
            sql = Regex.Replace(sql, @"\bConvert\s*\(\s*varchar\s*\(\s*(\d+)\s*\)\s*,\s*((?:[^,()]|\([^()]*\))+?)\s*,\s*23\s*\)", "CAST($2 AS CHAR($1))", RegexOptions.IgnoreCase);
            // Drops the dbo schema from three-part names: db.dbo.Table becomes db.Table.
            return Regex.Replace(sql, @"\b(\w+)\.dbo\.", "$1.", RegexOptions.IgnoreCase);
        }
    }
}
