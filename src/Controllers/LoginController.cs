/*
 * Runs the single sign-on HTTP GET endpoints; each one takes its arguments as a single JSON string
 * in queryJson. The two login actions share one flow: validate the fields, check the account
 * through RuleBLL with a hashed password, reuse or create a token and cache the user under it,
 * push a logout notice to older sessions of the same login type and delete them, record the new
 * device session in MobileBLL, then write a log and return a LoginResp. CheckToken accepts a token
 * only while it is both cached and still stored as a device session, so a later login of the same
 * type on another device makes the older token fail. OutLogin removes the token's cache entries,
 * and getAuthority turns a user's module and button rights into a fixed menu list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using EvlaTro.Application.Busines.AuthorizeManage;
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Busines.SystemManage;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.AuthorizeManage;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Application.Entity.PerFormanceModel;
using EvlaTro.Application.Entity.SystemManage;
using EvlaTro.Application.Entity.mobile;
using EvlaTro.Util;
using EvlaTro.Util.Attributes;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;
using EvlaTro.Cache.Factory;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 登录接口
    /// </summary>
    public class LoginController : ApiControllerBase
    {
        #region 测试接口

        /// <summary>
        /// 测试接口
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage Default()
        {
            // Needs no input; it lets a client confirm the service is reachable and that responses
            // are wrapped by Success.
            return Success("测试通过！");
        }
        /// <summary>
        /// 查看Token
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage TestToken(string queryJson)
        {
            try
            {
                // CheckQueryParams returns an empty result when the query passes its checks and a
                // ready error response otherwise, so this action echoes that error or reports
                // success.
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    return Success("请求成功！");
                }
                else
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes an error response, with the exception message as the
                // detail.
                return Error("请求失败！", ex.Message);
            }
        }

        #endregion

        #region 登录接口

        /// <summary>
        /// 登录接口
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage CheckLogin(string queryJson)
        {
            // The log entity is created before the try so that the catch block can still write it;
            // a failure before the log fields are filled produces a record with only the failure
            // result set.
            LogEntity logEntity = new LogEntity();
            try
            {

                // Malformed JSON makes Parse throw, and the catch block turns that into a logged
                // error response. A missing key gives a null JToken, which is why each field is
                // checked before any ToString call below.
                JObject para = JObject.Parse(queryJson);
                var token = para["token"];
                var macadd = para["macadd"];
                var username = para["username"];
                var password = para["password"];

               
                if (macadd.IsEmpty())
                {
                    return Error("Mac地址不能为空！");
                }
                if (username.IsEmpty())
                {
                    return Error("账号不能为空！");
                }
                if (password.IsEmpty())
                {
                    return Error("密码不能为空！");
                }
                string tokenValue = string.Empty;
                string macAdd = para["macadd"].ToString();
                string loginName = para["username"].ToString();
                string pwd = para["password"].ToString();//密码
                // The token is optional; when a client resends the token it already holds, that
                // token can be kept instead of a new one being issued.
                if (!token.IsEmpty())
                {
                    tokenValue = token.ToString();
                }
                #region 平台验证

                RuleBLL ruleBLL = new RuleBLL();
                // MasterLogin receives the Md5Helper.MD5 digest of the password (length argument
                // 32), never the plain text, so stored passwords must be in the same digest form.
                M_P_V_Rule_Master loginUser = ruleBLL.MasterLogin(loginName, Util.Md5Helper.MD5(pwd, 32));
                if (loginUser.IsEmpty())
                {
                    return Error("账户验证失败或者参数提交错误！");
                }
                else if (loginUser.WhetherToEnable == 0)
                {
                    return Error("账户未授权！请联系管理员。");
                }
                #endregion

                #region 令牌验证
                // A supplied token is reused only while it still has a cache entry; otherwise a
                // new GUID becomes the token, so an expired token cannot bring back a session.
                if (ReadTokenCache(tokenValue).IsEmpty())
                {
                    tokenValue = Guid.NewGuid().ToString();
                }
                SetAuthorizeData(tokenValue, loginUser);

                // LoginType is set before the cache write so the cached user carries the login
                // kind; "0" marks this login path and "1" marks CheckLoginMobile.
                loginUser.LoginType = "0";
                WriteTokenCache(tokenValue, loginUser);

                #endregion

                #region 系统日志
                logEntity.CategoryId = 1;
                logEntity.OperateTypeId = ((int)OperationType.Login).ToString();
                logEntity.OperateType = EnumAttribute.GetDescription(OperationType.Login);
                logEntity.OperateAccount = loginUser.LoginName;
                // The log entry is only filled here; it is written at the end, once the session
                // work has succeeded.
                logEntity.OperateUserId = loginUser.MasterId.ToString() ?? "";
                logEntity.OperateTime = DateTime.Now;
                logEntity.Module = Util.Config.GetValue("SoftName");
                #endregion

                #region 封装登录信息





                LoginResp loginResp = new LoginResp();
                #endregion

                #region 单点登录信息
                MobileBLL mobileBLL = new MobileBLL();
                IEnumerable<MobileEntity> mobileEntities = mobileBLL.GetListByUserId(loginUser.MasterId.ToString() ?? "");
                // Only earlier sessions of login type "0" get the forced-offline push and are
                // deleted, so a session of type "1" held by the same user survives this login. For
                // example, a user with one "0" record and one "1" record ends up with the "1"
                // record plus the new "0" record.
                if (mobileEntities != null && mobileEntities.Count() > 0)
                {
                    foreach (MobileEntity userOnLine in mobileEntities)
                    {
                        if (userOnLine.LoginType == "0")
                        {
                            // The notice goes to the old session's token and embeds today's date
                            // in short date format; the push happens before that session record is
                            // removed.
                            WF_Push.PushAndroid(userOnLine.Token, "下线通知", "对不起，您的账号于" + DateTime.Now.ToShortDateString() + "在另一台设备上登录,已被迫下线！", 2);
                            mobileBLL.RemoveForm(userOnLine.MobileId);
                        }
                    }
                }

                // The new session stores the raw macadd value as the device id and the token
                // issued above; CheckToken later looks for this token among the user's stored
                // sessions.
                MobileEntity mobileEntity = new MobileEntity();
                mobileEntity.UserId = loginUser.MasterId.ToString() ?? "";
                mobileEntity.DeviceId = macAdd;
                mobileEntity.Token = tokenValue;
                mobileEntity.Time = DateTime.Now;
                mobileEntity.Ip = string.Empty;
                mobileEntity.LoginType = "0";

                //新增
                mobileBLL.SaveForm(null, mobileEntity);
                #endregion

                loginResp.token = tokenValue;
                loginResp.userId = loginUser.MasterId.ToString() ?? "";
                // companyId, username and companyName all come from MasterName, and departmentId
                // and department both come from Dept.
                loginResp.companyId = loginUser.MasterName;
                loginResp.departmentId = loginUser.Dept;
                loginResp.account = loginUser.LoginName;
                loginResp.username = loginUser.MasterName;
                loginResp.companyName = loginUser.MasterName;
                loginResp.department = loginUser.Dept;
                loginResp.LogTime = DateTime.Now;
                loginResp.mobile = loginUser.Telephone;

                logEntity.ExecuteResult = 1;
                logEntity.ExecuteResultJson = "登录成功";
                LogBLL.WriteLog(logEntity);
                return Success("登录成功", loginResp);
            }
            catch (Exception ex)
            {
                // Failures are logged with result -1 and the exception message, and that message
                // is also added to the error text returned to the client.
                logEntity.ExecuteResult = -1;
                logEntity.ExecuteResultJson = ex.Message;
                LogBLL.WriteLog(logEntity);
                return Error("请求失败！" + ex.Message, ex.Message);
            }
        }
        #endregion

        #region 登录接口

        /// <summary>
        /// 登录接口
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage CheckLoginMobile(string queryJson)
        {
            // Same flow as CheckLogin, with two differences: the account is tied to one device
            // through a derived MAC hash, and sessions are tagged with login type "1".
            LogEntity logEntity = new LogEntity();
            try
            {

                JObject para = JObject.Parse(queryJson);
                var token = para["token"];
                var macadd = para["macadd"];
                var username = para["username"];
                var password = para["password"];


                if (macadd.IsEmpty())
                {
                    return Error("Mac地址不能为空！");
                }
                if (username.IsEmpty())
                {
                    return Error("账号不能为空！");
                }
                if (password.IsEmpty())
                {
                    return Error("密码不能为空！");
                }
                string tokenValue = string.Empty;
                string macAdd = para["macadd"].ToString();
                string loginName = para["username"].ToString();
                string pwd = para["password"].ToString();//密码
                if (!token.IsEmpty())
                {
                    tokenValue = token.ToString();
                }
                #region 平台验证

                RuleBLL ruleBLL = new RuleBLL();
                M_P_V_Rule_Master loginUser = ruleBLL.MasterLogin(loginName, Util.Md5Helper.MD5(pwd, 32));
                if (loginUser.IsEmpty())
                {
                    return Error("账户验证失败或者参数提交错误！");
                }
                else if (loginUser.WhetherToEnable == 0)
                {
                    // Disabled accounts are refused before the device binding below, so a disabled
                    // account never gets a device stored.
                    return Error("账户未授权！请联系管理员。");
                }
                #endregion


                //先判断macAdd是否有存值，如果有值则比对，匹配正常登录，不匹配拒绝登录
                macAdd = Md5Helper.MD5(macAdd, 32);
                // The stored device value is derived in steps: MD5 of the raw MAC, lowercased,
                // passed through DESEncrypt.Encrypt, lowercased again, then hashed with MD5 once
                // more and lowercased. A given MAC always gives the same lowercase string, which
                // is the form stored on the account.
                macAdd = Md5Helper.MD5(DESEncrypt.Encrypt(macAdd.ToLower(), "").ToLower(), 32).ToLower();
                // The first successful mobile login binds the account to its device. Later logins
                // must produce exactly the same string, because string.Equals is an ordinal,
                // case-sensitive comparison. When no value is stored yet, only MasterId,
                // UpdateDate and MacAdd are set on the update entity.
                if (!loginUser.MacAdd.IsEmpty())
                {
                    if (!macAdd.Equals(loginUser.MacAdd))
                    {
                        return Error("您登录的账号与该设备不匹配！");
                    }
                }
                else
                {
                    M_T_Rule_Master entity = new M_T_Rule_Master();
                    entity.MasterId = loginUser.MasterId;
                    entity.UpdateDate = DateTime.Now;
                    entity.MacAdd = macAdd;
                    ruleBLL.UpdateMaster(entity);
                }

                #region 令牌验证
                // Token reuse and creation follow the same rule as in CheckLogin.
                if (ReadTokenCache(tokenValue).IsEmpty())
                {
                    tokenValue = Guid.NewGuid().ToString();
                }
                SetAuthorizeData(tokenValue, loginUser);

                loginUser.LoginType = "1";
                WriteTokenCache(tokenValue, loginUser);

                #endregion

                #region 系统日志
                logEntity.CategoryId = 1;
                logEntity.OperateTypeId = ((int)OperationType.Login).ToString();
                logEntity.OperateType = EnumAttribute.GetDescription(OperationType.Login);
                logEntity.OperateAccount = loginUser.LoginName;
                logEntity.OperateUserId = loginUser.MasterId.ToString() ?? "";
                logEntity.OperateTime = DateTime.Now;
                logEntity.Module = Util.Config.GetValue("SoftName");
                #endregion

                #region 封装登录信息
                LoginResp loginResp = new LoginResp();
                #endregion

                #region 单点登录信息
                MobileBLL mobileBLL = new MobileBLL();
                IEnumerable<MobileEntity> mobileEntities = mobileBLL.GetListByUserId(loginUser.MasterId.ToString() ?? "");
                // Only earlier type "1" sessions are pushed offline and removed, so at most the
                // newest mobile-type session of the user stays valid in CheckToken.
                if (mobileEntities != null && mobileEntities.Count() > 0)
                {
                    foreach (MobileEntity userOnLine in mobileEntities)
                    {
                        if (userOnLine.LoginType == "1")
                        {
                            WF_Push.PushAndroid(userOnLine.Token, "下线通知", "对不起，您的账号于" + DateTime.Now.ToShortDateString() + "在另一台设备上登录,已被迫下线！", 2);
                            mobileBLL.RemoveForm(userOnLine.MobileId);
                        }
                    }
                }

                MobileEntity mobileEntity = new MobileEntity();
                mobileEntity.UserId = loginUser.MasterId.ToString() ?? "";
                // Unlike CheckLogin, the device id saved here is the derived hash, not the raw
                // macadd value.
                mobileEntity.DeviceId = macAdd;
                mobileEntity.Token = tokenValue;
                mobileEntity.Time = DateTime.Now;
                mobileEntity.Ip = string.Empty;
                mobileEntity.LoginType = "1";

                //新增
                mobileBLL.SaveForm(null, mobileEntity);
                #endregion

                loginResp.token = tokenValue;
                loginResp.userId = loginUser.MasterId.ToString() ?? "";
                loginResp.companyId = loginUser.MasterName;
                loginResp.departmentId = loginUser.Dept;
                loginResp.account = loginUser.LoginName;
                loginResp.username = loginUser.MasterName;
                loginResp.companyName = loginUser.MasterName;
                loginResp.department = loginUser.Dept;
                loginResp.LogTime = DateTime.Now;
                loginResp.mobile = loginUser.Telephone;
                // The mobile response adds the account's Dqbh and Dqbhmc values to the same fields
                // CheckLogin returns.
                loginResp.Dqbh = loginUser.Dqbh;
                loginResp.Dqbhmc = loginUser.Dqbhmc;

                logEntity.ExecuteResult = 1;
                logEntity.ExecuteResultJson = "登录成功";
                LogBLL.WriteLog(logEntity);
                return Success("登录成功", loginResp);
            }
            catch (Exception ex)
            {
                logEntity.ExecuteResult = -1;
                logEntity.ExecuteResultJson = ex.Message;
                LogBLL.WriteLog(logEntity);
                return Error("请求失败！" + ex.Message, ex.Message);
            }
        }
        #endregion

        #region 登录权限接口

        /// <summary>
        /// Returns the fixed menu list for the userId in the query after CheckQueryParams has
        /// accepted the request.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage getAuthority(string queryJson)
        {
            // A non-empty result from CheckQueryParams is already an error response, so it is
            // returned without parsing userId.
            HttpResponseMessage result = CheckQueryParams(queryJson);
            if (!result.IsEmpty())
            {
                return result;
            }
            JObject para = JObject.Parse(queryJson);
            string userId = para["userId"].ToString();
            var data = getModuleList(userId);
            return Success("请求成功！", data);
        }

        /// <summary>
        /// NonAction keeps this public helper from being routed as an endpoint, while getAuthority
        /// and other callers can still use it directly.
        /// </summary>
        [NonAction]
        public List<ModuleEntityInfo> getModuleList(string userId)
        {
            PermissionBLL permissionBLL = new PermissionBLL();
            AuthorizeBLL authorizeBLL = new AuthorizeBLL();
            // The systemType passed to GetModuleList is an empty string.
            string systemType = "";
            IEnumerable<ModuleEntity> moduleData = authorizeBLL.GetModuleList(userId, systemType);
            IEnumerable<ModuleButtonEntity> moduleButtonData = authorizeBLL.GetModuleButtonList(userId);
            List<ModuleEntityInfo> returnList = new List<ModuleEntityInfo>();
            foreach (var item in moduleData)
            {
                // Only eight ledger and equipment modules, matched by exact full name, are
                // returned; every other module the user may access is left out.
                if (item.FullName == "人工台帐" || item.FullName == "机械台班" || item.FullName == "运费台帐"
                    || item.FullName == "油料入库台帐" || item.FullName == "油料出库台帐" || item.FullName == "材料入库台帐"
                    || item.FullName == "材料出库台帐" || item.FullName == "设备管理")
                {
                    ModuleEntityInfo moduleEntity = new ModuleEntityInfo();

                    #region 将原来的菜单ID换成固定的序列ID

                    // The client receives positions 0 to 7 in place of the stored module ids. For
                    // example, "机械台班" always comes back with Id 1, whatever its ModuleId is.
                    switch (item.FullName)
                    {
                        case "人工台帐":
                            moduleEntity.Id = 0;
                            break;
                        case "机械台班":
                            moduleEntity.Id = 1;
                            break;
                        case "运费台帐":
                            moduleEntity.Id = 2;
                            break;
                        case "油料入库台帐":
                            moduleEntity.Id = 3;
                            break;
                        case "油料出库台帐":
                            moduleEntity.Id = 4;
                            break;
                        case "材料入库台帐":
                            moduleEntity.Id = 5;
                            break;
                        case "材料出库台帐":
                            moduleEntity.Id = 6;
                            break;
                        case "设备管理":
                            moduleEntity.Id = 7;
                            break;
                        default:
                            break;
                    }

                    #endregion

                    moduleEntity.Name = item.FullName;
                    moduleEntity.Icon = item.Icon;
                    // Both flags start at 0 and are switched to 1 only by a matching button, so a
                    // module without buttons reports neither right.
                    moduleEntity.subAdd = 0;
                    moduleEntity.subReport = 0;


                    // Buttons are matched to the module by ModuleId, from the single button list
                    // loaded for the user outside the loop.
                    IEnumerable<ModuleButtonEntity> moduleButtonList = moduleButtonData.Where(t => t.ModuleId == item.ModuleId);

                    if (moduleButtonList.Any())
                    {
                        foreach (var btnItem in moduleButtonList)
                        {
                            // The checks are by substring and use else-if, so a button whose name
                            // contains both "新增" and "上报" sets only subAdd. For example, buttons
                            // "新增记录" and "上报审核" on one module give subAdd 1 and subReport 1.
                            if (btnItem.FullName.Contains("新增"))
                            {
                                moduleEntity.subAdd = 1;
                            }
                            else if (btnItem.FullName.Contains("上报"))
                            {
                                moduleEntity.subReport = 1;
                            }
                        }
                    }
                    // List order follows the order of moduleData from GetModuleList, not the
                    // assigned Id.
                    returnList.Add(moduleEntity);
                }

            }
            return returnList;
        }

        #endregion

        #region 退出登录

        /// <summary>
        /// 退出登录接口
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage OutLogin(string queryJson)
        {
            LogEntity logEntity = new LogEntity();
            try
            {
                JObject para = JObject.Parse(queryJson);
                var token = para["token"];
                // Only the token is required; a token with no cache entry still counts as a
                // successful logout, so the client always gets "退出成功" once the token is present
                // and no exception occurs.
                if (token.IsEmpty())
                {
                    return Error("令牌不能为空！");
                }
                string tokenValue = token.ToString();
                UserEntity userEntity = CacheFactory.Cache().GetCache<UserEntity>(tokenValue);
                if (!userEntity.IsEmpty())
                {
                    logEntity.OperateTypeId = ((int)OperationType.Exit).ToString();
                    logEntity.OperateType = EnumAttribute.GetDescription(OperationType.Exit);
                    // The account and user id in the log come from OperatorProvider's current
                    // operator, not from the cached userEntity.
                    logEntity.OperateAccount = OperatorProvider.Provider.Current().Account;
                    logEntity.OperateUserId = OperatorProvider.Provider.Current().UserId;
                    // Both the token entry and its companion key with the "DataAuthorize" suffix
                    // are removed, so authorization data does not outlive the session.
                    CacheFactory.Cache().RemoveCache(tokenValue);
                    CacheFactory.Cache().RemoveCache(tokenValue + "DataAuthorize");
                }
                logEntity.ExecuteResult = 1;
                logEntity.ExecuteResultJson = "退出系统";
            }
            catch (Exception ex)
            {
                logEntity.ExecuteResult = -1;
                logEntity.ExecuteResultJson = ex.Message;
            }
            // Category and module are set after the try/catch, so success and failure records are
            // both written with these values.
            logEntity.CategoryId = 1;
            logEntity.Module = Util.Config.GetValue("SoftName");
            LogBLL.WriteLog(logEntity);
            // The response is chosen from ExecuteResult: 1 means the try block finished, and -1
            // means it failed, with the exception message returned as the detail.
            return logEntity.ExecuteResult == 1 ? Success("退出成功！") : Error("请求失败！", logEntity.ExecuteResultJson);
        }
        #endregion

        #region 验证Token

        /// <summary>
        /// 验证token
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage CheckToken(string queryJson)
        {
            try
            {
                JObject para = JObject.Parse(queryJson);
                var token = para["token"];
                if (token.IsEmpty())
                {
                    return Error("令牌不能为空！");
                }
                string tokenValue = token.ToString();
                // The cache lookup alone is not enough; the token must also be present among the
                // user's stored device sessions.
                UserEntity userInfo = CacheFactory.Cache().GetCache<UserEntity>(tokenValue);


                if (userInfo != null)
                {
                    IEnumerable<MobileEntity> mobileEntities = new MobileBLL().GetListByUserId(userInfo.UserId);
                    if (mobileEntities != null && mobileEntities.Count() > 0)
                    {
                        foreach (MobileEntity mobileEntity in mobileEntities)
                        {
                            // Any session of the user, of either login type, whose token equals
                            // the supplied one validates it. A token whose session was deleted by
                            // a later login of the same type fails even while its cache entry
                            // remains.
                            if (tokenValue.Equals(mobileEntity.Token))
                            {
                                return Success("验证成功！", userInfo);
                            }
                        }
                    }
                    // A cached user with no matching session, or with no sessions at all, gets the
                    // same failure as an unknown token.
                    return Error("验证失败！");

                }
                return Error("验证失败！");
            }
            catch
            {
                // Every exception, including malformed JSON, is reported only as a generic system
                // error, without the exception message.
                return Error("系统错误！");
            }
        }
        #endregion
    }
}
