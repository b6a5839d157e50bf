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
            foreach (var p in properties) table.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            foreach (var item in list) table.Rows.Add(properties.Select(p => p.GetValue(item) ?? DBNull.Value).ToArray());
            return table;
        }
    }
}
