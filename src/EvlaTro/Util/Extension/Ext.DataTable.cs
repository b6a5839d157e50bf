/*
 * Converts between typed lists and DataTables by matching property names to column names through
 * reflection. AsDataTable makes one column per public property, and ToList fills only writable
 * properties whose names exist as columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvlaTro.Util.Extension
{
    public static partial class Ext
    {
        /// <summary>
        /// 列表转 DataTable：每个公共属性一列
        /// </summary>
        public static DataTable AsDataTable<T>(this IEnumerable<T> list)
        {
            var table = new DataTable(typeof(T).Name);
            var properties = typeof(T).GetProperties();
            // Nullable properties get their underlying type, because a DataColumn cannot hold
            // Nullable<T>; null values are stored as DBNull instead.
            foreach (var p in properties) table.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            foreach (var item in list) table.Rows.Add(properties.Select(p => p.GetValue(item) ?? DBNull.Value).ToArray());
            return table;
        }

        /// <summary>
        /// DataTable 转列表：按列名填属性，表中没有的列（或空值）保持默认值
        /// </summary>
        public static List<T> ToList<T>(this DataTable table) where T : new()
        {
            // Columns.Contains ignores case, so a column named userid fills a property named
            // UserId.
            var properties = typeof(T).GetProperties().Where(p => p.CanWrite && table.Columns.Contains(p.Name)).ToList();
            var list = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                foreach (var p in properties)
                {
                    object value = row[p.Name];
                    if (value == DBNull.Value) continue;
                    var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    // Values of another type are converted, e.g. a long column into an int
                    // property. A value that cannot be converted makes Convert.ChangeType throw.
                    p.SetValue(item, type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type));
                }
                list.Add(item);
            }
            return list;
        }
    }
}
