/*
 * Builds an SQL condition suffix from a JSON query. Each property of T whose name is a key with a
 * non-empty value adds " and Name = @Name", and that value goes into param as text.
 */
using System.Collections.Generic;
using EvlaTro.Util.Extension;

namespace EvlaTro.Util
{
    public static partial class Json
    {
        /// <summary>
        /// queryJson 中与 T 的属性同名且有值的键作相等条件（" and 列 = @列"），其值加入 param
        /// </summary>
        public static string ToFilter<T>(this string queryJson, IDictionary<string, object> param)
        {
            var query = queryJson.ToJObject();
            string where = "";
            foreach (var p in typeof(T).GetProperties())
            {
                if (query == null || query[p.Name].IsEmpty()) continue;
                where += " and " + p.Name + " = @" + p.Name;
                param[p.Name] = query[p.Name].ToString();
            }
            return where;
        }
    }
}
