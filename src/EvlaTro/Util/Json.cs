/*
 * Thin Newtonsoft wrappers. They parse JSON text into a JObject, an object or a list, passing null
 * text through as null or default. They also serialize objects to JSON with dates in one chosen
 * format.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace EvlaTro.Util
{
    /// <summary>
    /// Json 转换扩展
    /// </summary>
    public static partial class Json
    {
        public static JObject ToJObject(this string json) => json == null ? null : JObject.Parse(json);
        public static T ToObject<T>(this string json) => json == null ? default(T) : JsonConvert.DeserializeObject<T>(json);
        public static List<T> ToList<T>(this string json) => json == null ? null : JsonConvert.DeserializeObject<List<T>>(json);
        /// <summary>
        /// With no format given, dates are written as year-month-day and 24-hour time to the
        /// second.
        /// </summary>
        public static string ToJson(this object obj) => obj.ToJson("yyyy-MM-dd HH:mm:ss");
        public static string ToJson(this object obj, string datetimeformat) => JsonConvert.SerializeObject(obj, new IsoDateTimeConverter { DateTimeFormat = datetimeformat });
    }
}
