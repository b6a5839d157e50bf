/*
 * Converts between objects and JSON text with DataContractJsonSerializer, using UTF-8 in both
 * directions so GetJson output can be read back by ParseFormJson<T> for the same type.
 */
using System;
using System.Linq;
using System.Web;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace EvlaTro.SOA.SSO.Models
{
    public class JsonHelper
    {
        /// <summary>
        /// 实体类转换成Json字符串
        /// </summary>
        public static string GetJson<T>(T obj)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, obj);
                string szJson = Encoding.UTF8.GetString(stream.ToArray()); return szJson;
            }
        }
        /// <summary>
        /// Json字符串 转换为 实体类对象
        /// </summary>
        public static T ParseFormJson<T>(string szJson)
        {
            // Activator.CreateInstance<T> throws MissingMethodException when T has no public
            // parameterless constructor, so T must have one for this method to run.
            T obj = Activator.CreateInstance<T>(); using (MemoryStream ms = new   MemoryStream(Encoding.UTF8.GetBytes(szJson)))
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                return (T)serializer.ReadObject(ms);
            }
        }
    }
}
