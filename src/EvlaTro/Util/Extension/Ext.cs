/*
 * Offers one emptiness test for values that may be null, text, JSON tokens or sequences.
 */
using System.Collections;
using Newtonsoft.Json.Linq;

namespace EvlaTro.Util.Extension
{
    public static partial class Ext
    {
        /// <summary>
        /// null、空文本、JSON null 以及空序列（JToken 除外）为空
        /// </summary>
        public static bool IsEmpty(this object value)
        {
            if (value == null) return true;
            // Checked before IEnumerable because a JToken is itself enumerable. An empty array
            // token has the text "[]", so it counts as non-empty.
            if (value is JToken token) return token.Type == JTokenType.Null || token.Type == JTokenType.Undefined || token.ToString() == "";
            if (value is string text) return text == "";
            if (value is IEnumerable sequence) return !sequence.GetEnumerator().MoveNext();
            return false;
        }
    }
}
