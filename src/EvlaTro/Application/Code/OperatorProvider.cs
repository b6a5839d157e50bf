/*
 * Resolves the signed-in operator for the current HTTP request: it finds a token and reads the
 * Operator cached under that token plus "DataAuthorize". It also defines the login and exit
 * operation codes.
 */
using System.ComponentModel;
using System.Web;
using Newtonsoft.Json.Linq;
using EvlaTro.Cache.Factory;

namespace EvlaTro.Application.Code
{
    /// <summary>
    /// 当前操作员（登录时按令牌写入缓存 token + "DataAuthorize"）
    /// </summary>
    public class Operator
    {
        public string UserId { get; set; }
        public string Account { get; set; }
        public string CompanyId { get; set; }
        public string Dqbh { get; set; }
        public string Password { get; set; }
        public string Secretkey { get; set; }
        public string ObjectId { get; set; }
    }

    public class OperatorProvider
    {
        /// <summary>
        /// A single shared instance that keeps no per-request state and reads everything from
        /// HttpContext.Current.
        /// </summary>
        public static OperatorProvider Provider { get; } = new OperatorProvider();

        /// <summary>
        /// 本次请求令牌对应的操作员：令牌取自 CheckQueryParams 的校验结果，或请求的 queryJson / token 参数；无会话时为 null
        /// </summary>
        public Operator Current()
        {
            var context = HttpContext.Current;
            // Outside a request, for example on a background thread, there is no context and no
            // operator.
            if (context == null) return null;
            // A token placed in Items earlier in the request takes precedence over any
            // query-string value.
            string token = context.Items["token"] as string;
            if (string.IsNullOrEmpty(token))
            {
                string queryJson = context.Request.QueryString["queryJson"];
                // A JSON parse error in queryJson means no token from it, and the plain token
                // query parameter is tried next.
                try { token = queryJson == null ? null : (string)JObject.Parse(queryJson)["token"]; }
                catch (Newtonsoft.Json.JsonException) { token = null; }
                token = string.IsNullOrEmpty(token) ? context.Request.QueryString["token"] : token;
            }
            // Example: the token abc reads the cache key "abcDataAuthorize".
            return string.IsNullOrEmpty(token) ? null : CacheFactory.Cache().GetCache<Operator>(token + "DataAuthorize");
        }
    }

    public enum OperationType
    {
        [Description("登录")]
        Login = 1,
        [Description("退出")]
        Exit = 2
    }
}
