/*
 * Base for API controllers. It answers every call as JSON of the form {code, info, data} with HTTP
 * status 200, and keeps session state in the shared cache. WriteTokenCache and SetAuthorizeData
 * store a user under the token and an operator under the token plus "DataAuthorize".
 * CheckQueryParams later reads the user back and requires a matching online MobileEntity. It
 * returns null to let the action continue, or an error response for the action to send.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using EvlaTro.Application.Busines.AuthorizeManage;
using EvlaTro.Application.Busines.SystemManage;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Cache.Factory;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.SOA.SSO
{
    /// <summary>
    /// 接口控制器基类：统一返回 {"code","info","data"}，令牌校验与会话缓存
    /// </summary>
    public abstract partial class ApiControllerBase : ApiController
    {
        protected HttpResponseMessage Success(string message) => Write(ResultType.success, message, null);
        protected HttpResponseMessage Success(string message, object data) => Write(ResultType.success, message, data);
        /// <summary>
        /// A message-only error uses the arguments code. With a detail string, the error code is
        /// used and the detail is sent as data.
        /// </summary>
        protected HttpResponseMessage Error(string message) => Write(ResultType.arguments, message, null);
        protected HttpResponseMessage Error(string message, string detail) => Write(ResultType.error, message, detail);
        protected HttpResponseMessage Error(string message, ResultType type) => Write(type, message, null);

        private static HttpResponseMessage Write(ResultType type, string message, object data)
        {
            // code is the numeric value of ResultType, so clients see a number, not the enum name.
            string json = new { code = (int)type, info = message, data }.ToJson();
            return new HttpResponseMessage { Content = new StringContent(json, Encoding.UTF8, "application/json") };
        }

        /// <summary>
        /// 校验请求参数与令牌（缓存中的会话且其在线记录仍在）：通过返回 null，否则返回错误响应
        /// </summary>
        protected HttpResponseMessage CheckQueryParams(string queryJson)
        {
            JObject query;
            // Malformed JSON is caught and reported as a parameter error instead of escaping as an
            // exception.
            try { query = queryJson.ToJObject(); }
            catch (Exception) { return Error("参数错误！", ResultType.arguments); }
            if (query == null) return Error("参数错误！", ResultType.arguments);
            // IsEmpty treats a missing key, JSON null and an empty string alike.
            if (query["token"].IsEmpty()) return Error("令牌不能为空！", ResultType.arguments);
            string token = query["token"].ToString();
            UserEntity user = ReadTokenCache(token);
            // 会话须仍在线（MobileEntity）：被另一次登录挤下线的令牌无效，同 Login/CheckToken
            if (user.IsEmpty() || !new MobileBLL().GetListByUserId(user.UserId).Any(m => token.Equals(m.Token))) return Error("令牌无效或已过期，请重新登录！", ResultType.arguments);
            // Keeps the validated token in request Items for the rest of this request.
            HttpContext.Current.Items["token"] = token;
            return null;
        }

        /// <summary>
        /// Missing or empty rows and page default to 20 and 1. For example, {"page":3} gives 20
        /// rows and page 3, which Repository turns into offset 40.
        /// </summary>
        protected Pagination GetQueryPagination(string queryJson)
        {
            JObject query = queryJson.ToJObject();
            return new Pagination
            {
                rows = query["rows"].IsEmpty() ? 20 : (int)query["rows"],
                page = query["page"].IsEmpty() ? 1 : (int)query["page"],
                sidx = query["sidx"]?.ToString(),
                sord = query["sord"]?.ToString()
            };
        }

        protected UserEntity ReadTokenCache(string token)
        {
            // Returns null for an empty token, or for a key that is absent, expired or not holding
            // a UserEntity.
            return token.IsEmpty() ? null : CacheFactory.Cache().GetCache<UserEntity>(token);
        }

        /// <summary>
        /// 会话用户（CheckToken、OutLogin 按 UserEntity 读取，UserId 即 MasterId）
        /// </summary>
        protected void WriteTokenCache(string token, M_P_V_Rule_Master user)
        {
            // Keyed by the token itself, so each login's token maps to its own copy of the user,
            // under MemoryCacheStore's one-day sliding expiry.
            CacheFactory.Cache().WriteCache(new UserEntity { UserId = user.MasterId, Account = user.LoginName, RealName = user.MasterName }, token);
        }

        /// <summary>
        /// 数据权限：当前操作员（OperatorProvider 读取），ObjectId 为其所属部门、角色等
        /// </summary>
        protected void SetAuthorizeData(string token, M_P_V_Rule_Master user)
        {
            // Stored under the token plus the suffix "DataAuthorize" so it cannot collide with the
            // user entry under the bare token. ObjectId is computed at write time and stored with
            // the entry.
            CacheFactory.Cache().WriteCache(new Operator { UserId = user.MasterId, Account = user.LoginName, CompanyId = user.Dept, Dqbh = user.Dqbh, Password = user.PassWord, Secretkey = DESEncrypt.DefaultKey, ObjectId = new PermissionBLL().GetObjectStr(user.MasterId) }, token + "DataAuthorize");
        }
    }
}
