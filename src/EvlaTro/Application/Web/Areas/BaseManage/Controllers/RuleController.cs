 /*
  * Exposes the rule data over HTTP through one RuleBLL instance: actions, groups, masters, the
  * link tables between them, the per-master home page layout and site team assignments. Nearly
  * every action has the same shape. It runs CheckQueryParams on the JSON text and goes on only
  * when that returns an empty response. It then calls one RuleBLL method and wraps the result with
  * Success, while any exception becomes an Error with the exception message. The link-table
  * updates pull named keys out of the JSON and hand them to the BLL as strings, and two POST
  * actions read the raw request body instead of a bound parameter. Password updates are hashed
  * here before reaching the BLL.
  */
 using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Net.Http;
using Data_Class;
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.SOA.SSO;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Web.Areas.BaseManage.Controllers
{
    /// <summary>
    /// 描 述：数据
    /// </summary>
    public class RuleController : ApiControllerBase
    {
        /// <summary>
        /// One BLL instance per controller instance; every read and write in this class goes
        /// through it.
        /// </summary>
        private RuleBLL ruleBLL = new RuleBLL();

        /// <summary>
        /// 获取全部事件
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllAction(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // queryJson only gates the call through CheckQueryParams. SelectAllAction
                    // takes no filter, so the full action list is returned whatever the JSON
                    // contains.
                    IEnumerable<M_T_V_Rule_Action> returnValue = ruleBLL.SelectAllAction();
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }


        /// <summary>
        /// 获取全部用户组
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllGroupManager(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                // Pagination is parsed before the check result is consulted, so a parse failure
                // here ends in the catch rather than returning the check's response.
                Pagination pagination = GetQueryPagination(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // The result holds rows only, with no total, page or records fields, unlike
                    // GetSelectAllMaster. Filtering by the JSON contents happens inside the BLL.
                    IEnumerable<M_P_V_Rule_GroupManager> returnValue = ruleBLL.SelectAllGroupManager(pagination, queryJson);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取用户组By用户对应专业Id
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllGroupManagerByGroupId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                  // Same BLL method name as the paged listing, but the overload without
                  // Pagination, so all matching groups come back in one list.
                  IEnumerable<M_P_V_Rule_GroupManager> returnValue = ruleBLL.SelectAllGroupManager(queryJson);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取用户组By名称
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectGroupManagerByName(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // A single group record, not a list, is returned. Whatever
                    // SelectGroupManagerByName yields when nothing matches is still wrapped as
                    // success.
                    M_P_V_Rule_GroupManager returnValue = ruleBLL.SelectGroupManagerByName(queryJson);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 插入用户组
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage InsertGroup(string queryJson)
        {
            try
            {
                // Deserialization happens before CheckQueryParams. A body that cannot be read as
                // M_T_Rule_GroupManager throws and ends in the catch with the exception message
                // instead of the check's response.
                M_T_Rule_GroupManager t = queryJson.ToObject<M_T_Rule_GroupManager>();
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {

                    // The integer from InsertGroup is returned unchanged as the success data.
                    int returnValue = ruleBLL.InsertGroup(t);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 修改用户组
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage UpdateGroup(string queryJson)
        {
            try
            {
                // As in InsertGroup, the object is built before the check, and UpdateGroup
                // receives the whole deserialized record.
                M_T_Rule_GroupManager t = queryJson.ToObject<M_T_Rule_GroupManager>();
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    int returnValue = ruleBLL.UpdateGroup(t);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 根据用户Id修改Rule_MasterGroup表
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage UpdateMasterGroupByMasterId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                JObject postData = queryJson.ToJObject();
                // All four keys must be present. Only presence is tested, so an empty string or
                // empty array passes. This runs before the CheckQueryParams result is consulted,
                // so a missing key returns 参数异常 even when the check would also have failed.
                if (postData["masterId"] == null || postData["createMasterId"] == null || postData["insertGroupId"] == null || postData["deleteGroupId"] == null)
                {
                    return Error("请求失败！", "参数异常！");
                }
                string masterId = postData["masterId"].ToString();//操作人Id
                string createMasterId = postData["createMasterId"].ToString();//数据创建人，直接插入数据到表里面去的
                // For array values, JToken.ToString gives the array's JSON text, so the BLL
                // receives the insert and delete lists as JSON strings. A plain string value comes
                // through without quotes.
                string insertGroupId = postData["insertGroupId"].ToString();//需要插入的组数组
                string deleteGroupId = postData["deleteGroupId"].ToString();//需要删除的组数组

                if (responseMsg.IsEmpty())
                {
                    // The four strings are passed in this fixed order, and the string the BLL
                    // returns is wrapped unchanged.
                    string returnValue = ruleBLL.UpdateMasterGroupByMasterId(masterId, createMasterId, insertGroupId, deleteGroupId);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }


        /// <summary>
        /// 根据用户组修改Rule_MasterGroup表
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage UpdateMasterGroupByGroupId()
        {
            try
            {
                // This action has no parameter. The JSON body is read straight from the current
                // request's input stream as text, so it depends on System.Web.HttpContext.Current
                // being available.
                string queryJson = new StreamReader(System.Web.HttpContext.Current.Request.InputStream).ReadToEnd();
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                JObject postData = queryJson.ToJObject();
                // This mirrors UpdateMasterGroupByMasterId with the group fixed and master id
                // lists to add and remove. Again only the presence of the four keys is checked,
                // before the CheckQueryParams result.
                if (postData["groupId"] == null || postData["createMasterId"] == null || postData["insertMasterId"] == null || postData["deleteMasterId"] == null)
                {
                    return Error("请求失败！", "参数异常！");
                }
                string groupId = postData["groupId"].ToString();//组ID
                string createMasterId = postData["createMasterId"].ToString();//数据创建人，直接插入数据到表里面去的
                string insertMasterId = postData["insertMasterId"].ToString();//需要插入的用户数组
                string deleteMasterId = postData["deleteMasterId"].ToString();//需要删除的用户数组

                if (responseMsg.IsEmpty())
                {
                    string returnValue = ruleBLL.UpdateMasterGroupByGroupId(groupId,createMasterId,insertMasterId, deleteMasterId);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 修改Rule_ActionGroup表
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage UpdateActionGroupByGroupId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                JObject postData = queryJson.ToJObject();
                // groupId and the action ids to add and remove are required keys. Array values
                // reach the BLL as their JSON text.
                if (postData["groupId"] == null || postData["insertActionId"] == null || postData["deleteActionId"] == null)
                {
                    return Error("请求失败！", "参数异常！");
                }
                string groupId = postData["groupId"].ToString();
                string insertActionId = postData["insertActionId"].ToString();
                string deleteActionId = postData["deleteActionId"].ToString();
                if (responseMsg.IsEmpty())
                {
                    string returnValue = ruleBLL.UpdateActionGroupByGroupId(groupId, insertActionId, deleteActionId);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 删除组
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetDeleteGroupByGroupId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                JObject postData = queryJson.ToJObject();
                // Only groupId is needed. DeleteGroupByGroupId does the removal, and its string
                // result is returned.
                if (postData["groupId"] == null)
                {
                    return Error("请求失败！", "参数异常！");
                }
                string groupId = postData["groupId"].ToString();
                if (responseMsg.IsEmpty())
                {
                    string returnValue = ruleBLL.DeleteGroupByGroupId(groupId);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 插入Master
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage InsertMaster(string queryJson)
        {
            try
            {
                JObject postData = queryJson.ToJObject();
                // Unlike the other writers, this one validates fields first. MasterName,
                // LoginName, PassWord and WhetherToEnable must all pass IsEmpty as non-empty
                // before deserialization or CheckQueryParams run.
                if (postData["MasterName"].IsEmpty() || postData["LoginName"].IsEmpty() || postData["PassWord"].IsEmpty() || postData["WhetherToEnable"].IsEmpty())
                {
                    return Error("请求失败！", "参数异常！");
                }
                M_T_Rule_Master t = queryJson.ToObject<M_T_Rule_Master>();

                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                   // t is passed exactly as deserialized; this action changes none of its fields,
                   // the password included.
                   int returnValue = ruleBLL.InsertMaster(t);
                   return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 修改Master
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage UpdateMaster(string queryJson)
        {
            try
            {
                M_T_Rule_Master t = queryJson.ToObject<M_T_Rule_Master>();
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // MacAdd is always reset to an empty string on update, whatever the request
                    // carried.
                    t.MacAdd = "";
                    // An empty password becomes null. Otherwise the text goes through
                    // Md5Helper.MD5 with argument 32 and then RuleBLL.StoredPassWord. For example,
                    // "" reaches UpdateMaster as null, while "abc" reaches it only as
                    // StoredPassWord(Md5Helper.MD5("abc", 32)).
                    t.PassWord = t.PassWord.IsEmpty() ? null : RuleBLL.StoredPassWord(Md5Helper.MD5(t.PassWord, 32));//输入的密码
                    int returnValue = ruleBLL.UpdateMaster(t);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 修改Master的物理地址
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage GetUpdateMasterMacAdd(string queryJson)
        {
            try
            {
                M_T_Rule_Master t = queryJson.ToObject<M_T_Rule_Master>();
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // The request's MacAdd is discarded, so UpdateMasterMacAdd always receives an
                    // empty MacAdd alongside the other deserialized fields.
                    t.MacAdd = "";
                    int returnValue = ruleBLL.UpdateMasterMacAdd(t);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取全部Rule_MasterGroup
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllMasterGroup(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // The overload without arguments returns every master-group link row;
                    // queryJson is only checked, not used as a filter.
                    IEnumerable<M_T_V_Rule_MasterGroup> returnValue = ruleBLL.SelectAllMasterGroup();
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取全部Rule_MasterGroup By 群组Id
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllMasterGroupByGroupId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // The overload taking queryJson is used, so the BLL filters the link rows from
                    // the JSON contents.
                    IEnumerable<M_T_V_Rule_MasterGroup> returnValue = ruleBLL.SelectAllMasterGroup(queryJson);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }

        }

        /// <summary>
        /// 获取全部Master
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllMaster(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                Pagination pagination = GetQueryPagination(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // total, page and records are read after SelectAllMaster has received this
                    // Pagination object, because initializers run top to bottom. Placing rows last
                    // would read them before the query.
                    var returnValue = new
                    {
                        rows = ruleBLL.SelectAllMaster(pagination, queryJson),
                        total = pagination.total,
                        page = pagination.page,
                        records = pagination.records
                    };
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取全部用户Rule_Master by 用户Id
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllMasterByMasterId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // Non-paged overload: all masters matching the JSON come back in one list.
                    IEnumerable<M_P_V_Rule_Master> returnValue = ruleBLL.SelectAllMaster(queryJson);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取全部用户Rule_Master by 用户账户
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllMasterByLoginName(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // Lookup by login name, done by the BLL from the JSON; the result may hold
                    // several rows.
                    IEnumerable<M_P_V_Rule_Master> returnValue = ruleBLL.SelectAllMasterByLoginName(queryJson);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取全部Master_Group By 用户Id
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllMasterGroupByMasterId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // Link rows for the master identified in the JSON, returned as a list.
                    IEnumerable<M_T_V_Rule_MasterGroup> returnValue = ruleBLL.SelectAllMasterGroupByMasterId(queryJson);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 根据用户Id修改Rule_ActionMaster表
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage UpdateActionMasterByMasterId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                JObject postData = queryJson.ToJObject();
                // masterId and the action ids to add and remove are required keys, checked for
                // presence only. Array values reach the BLL as JSON text.
                if (postData["masterId"] == null || postData["insertActionId"] == null || postData["deleteActionId"] == null)
                {
                    return Error("请求失败！", "参数异常！");
                }
                string masterId = postData["masterId"].ToString();
                string insertActionId = postData["insertActionId"].ToString();
                string deleteActionId = postData["deleteActionId"].ToString();
                if (responseMsg.IsEmpty())
                {
                    string returnValue = ruleBLL.UpdateActionMasterByMasterId(masterId, insertActionId, deleteActionId);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 用户修改密码
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage UpdateUserPassword(string queryJson)
        {
            try
            {
                // LoginName and PassWord, the new password, come from the same JSON that also
                // carries OldPassWord.
                M_T_Rule_Master t = queryJson.ToObject<M_T_Rule_Master>();
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // OldPassWord is read directly from the body. If the key is missing, ToString
                    // on the null token throws, and the catch answers with 原密码输入错误 and the
                    // exception message.
                    string old_pwd = JObject.Parse(queryJson)["OldPassWord"].ToString();//输入的原密码进行MD5加密，然后跟数据库的密码进行对比
                    // The old password is verified by passing LoginName and Md5Helper.MD5(old
                    // password, 32) to MasterLogin. An empty result stops the change with an
                    // account verification error.
                    if (ruleBLL.MasterLogin(t.LoginName, Md5Helper.MD5(old_pwd,32)).IsEmpty())
                    {
                        return Error("账户验证失败或者参数提交错误！");
                    }
                    // The new password becomes a layered digest. The input goes through
                    // Md5Helper.MD5 (32) and is lowercased, then through DESEncrypt.Encrypt and is
                    // lowercased, then through Md5Helper.MD5 (32) again and is lowercased. So
                    // "abc" is stored as lower(MD5(lower(DES(lower(MD5("abc")))))).
                    t.PassWord = Md5Helper.MD5(DESEncrypt.Encrypt(Md5Helper.MD5(t.PassWord, 32).ToLower()).ToLower(), 32).ToLower();//输入的密码
                    int returnValue = ruleBLL.UpdateUserPassword(t);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                // Every exception in this action, not only a wrong old password, is reported with
                // this message.
                return Error("原密码输入错误 ！", ex.Message);
            }
        }


        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetDeleteMasterByMasterId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                JObject postData = queryJson.ToJObject();
                // Only presence of masterId is required. DeleteMasterByMasterId does the removal,
                // and its string result is returned.
                if (postData["masterId"]==null)
                {
                    return Error("请求失败！", "参数异常！");
                }
                string masterId = postData["masterId"].ToString();
                if (responseMsg.IsEmpty())
                {
                    string returnValue = ruleBLL.DeleteMasterByMasterId(masterId);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }


        /// <summary>
        /// 修改用户的状态
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetUpdateMasterSate(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                // The parsed object is discarded. The call matters only in that a parse exception
                // lands in the catch before UpdateMasterState runs.
                queryJson.ToJObject();
                if (responseMsg.IsEmpty())
                {
                    // The raw JSON text, not a parsed object, goes to UpdateMasterState; only a
                    // success message is returned.
                    ruleBLL.UpdateMasterState(queryJson);
                    return Success("请求成功！");
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 保存用户首页显示样式
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage SaveFormRuleIndex(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // The whole JSON text is handed to SaveFormRuleIndex, which reads the layout
                    // fields itself; only a message is returned.
                    ruleBLL.SaveFormRuleIndex(queryJson);
                    return Success("请求成功！");
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取首页显示类型
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetRuleIndexType(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // Home page layout rows for the request, as chosen by the BLL from the JSON.
                    IEnumerable<M_T_Rule_Index> returnValue = ruleBLL.GetRuleIndexType(queryJson);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取全部Rule_ActionGroup
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllActionGroup(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // Unfiltered overload: every action-group link row.
                    IEnumerable<M_T_V_Rule_ActionGroup> returnValue = ruleBLL.SelectAllActionGroup();
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取ActionGroupByGroupId
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllActionGroupByGroupId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // The overload with queryJson, so the BLL narrows the action-group rows from
                    // the JSON contents.
                    IEnumerable<M_T_V_Rule_ActionGroup> returnValue = ruleBLL.SelectAllActionGroup(queryJson);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取全部Rule_ActionMaster
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllActionMaster(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // Unfiltered overload: every action-master link row; queryJson is only
                    // checked.
                    IEnumerable<M_T_V_Rule_ActionMaster> returnValue = ruleBLL.SelectAllActionMaster();
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }

        }

        /// <summary>
        /// 获取ActionMasterByMasterId
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllActionMasterByMasterId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // The overload with queryJson, so the BLL narrows the action-master rows from
                    // the JSON contents.
                    IEnumerable<M_T_V_Rule_ActionMaster> returnValue = ruleBLL.SelectAllActionMaster(queryJson);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取SelectAllActionByMasterId
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllActionByMasterId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // AsEnumerable is applied to whatever SelectAllActionByMasterId returns before
                    // it is wrapped as the success data.
                    var returnValue = ruleBLL.SelectAllActionByMasterId(queryJson).AsEnumerable();
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取工地班组By用户Id
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetGydwbmByMasterId(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    // Site team data for the master named in the JSON; the BLL's result is passed
                    // through unchanged.
                    var returnValue = ruleBLL.SelectGydwbmByMasterId(queryJson);
                    return Success("请求成功！", returnValue);
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 保存工地班组数据入库
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage SaveFormGydwbmWithMasterId()
        {
            try
            {
                // As in UpdateMasterGroupByGroupId, the JSON comes from the raw request body
                // rather than a parameter. The whole text is passed to SaveFormGydwbmWithMasterId,
                // and only a message is returned.
                string queryJson = new StreamReader(System.Web.HttpContext.Current.Request.InputStream).ReadToEnd();
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    ruleBLL.SaveFormGydwbmWithMasterId(queryJson);
                    return Success("请求成功！");
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
    }
}
