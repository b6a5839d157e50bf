/*
 * Copies the named keys of a JSON query into a new parameter dictionary, each value as text. A
 * value is null when the query is null or the value is empty. A repeated key overwrites its own
 * entry.
 */
using System.Collections.Generic;
using EvlaTro.Util.Extension;

namespace EvlaTro.Util
{
    public static partial class Json
    {
        /// <summary>
        /// queryJson 中指定键的值作 SQL 参数（缺省或空为 null）
        /// </summary>
        public static Dictionary<string, object> ToParams(this string queryJson, params string[] keys)
        {
            var query = queryJson.ToJObject();
            var result = new Dictionary<string, object>();
            foreach (string key in keys) result[key] = query == null || query[key].IsEmpty() ? null : query[key].ToString();
            return result;
        }
    }
}
