 /*
  * Exposes role management over HTTP: it reads role lists from a cache, and pages, loads, checks
  * for duplicates, deletes and saves roles through one RoleBLL instance. Every action answers with
  * the Success or Error envelope from ApiControllerBase. The actions that take JSON first run
  * CheckQueryParams and go on only when it returns an empty response. Any other response goes back
  * unchanged, and exceptions inside those actions become an Error carrying the exception message.
  * SaveForm starts from a bound model rather than a string, so it serializes the model back to
  * JSON to reuse the same check and conversion path.
  */
 using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Net.Http;
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Cache;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.SOA.SSO;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;
using EvlaTro.SOA.SSO.Models;
using Newtonsoft.Json.Linq;

namespace EvlaTro.Application.Web.Areas.BaseManage.Controllers
{
    /// <summary>
    /// 描 述：角色管理
    /// </summary>
    public class RoleController : ApiControllerBase
    {
        //添加BLL声明
        private RoleBLL roleBLL = new RoleBLL();

        //添加缓存声明
        private RoleCache roleCache = new RoleCache();

        /// <summary>
        /// 获取角色
        /// </summary>
        /// <param name="organizeId">角色所属机构Id</param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetListJson(string organizeId)
        {
            // The list comes from RoleCache, not roleBLL, so it reflects whatever the cache holds
            // for organizeId. There is no try/catch here, so an exception leaves this action
            // unhandled by it.
            IEnumerable<RoleEntity> returnValue = roleCache.GetList(organizeId);
            return Success("请求成功！", returnValue);
        }

        /// <summary>
        /// 获取详细角色
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetPageListJson(string queryJson)
        {
            try
            {
                // An empty response means the query passed; anything else is an error response,
                // returned as-is by the final return.
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    JObject jsonObject = queryJson.ToJObject();
                    // Paging values are parsed from the same JSON text that also becomes the
                    // filter object.
                    Pagination pagination = GetQueryPagination(queryJson);

                    // Member initializers run in source order, so total, page and records are read
                    // after GetPageList has received this Pagination object. Moving rows below
                    // them would read those values before the query runs.
                    var returnValue = new
                    {
                        rows = roleBLL.GetPageList(pagination, jsonObject.ToJson()),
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
        /// 获取角色表单
        /// </summary>
        /// <param name="keyValue">主键Id</param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetFormJson(string keyValue)
        {
            RoleEntity returnValue = roleBLL.GetEntity(keyValue);
            // The entity is serialized here with the date format yyyy-MM-dd HH:mm, so the payload
            // is a JSON string, not an object.
            return Success("请求成功！", returnValue.ToJson("yyyy-MM-dd HH:mm"));
        }

        /// <summary>
        /// 验证编号重复性
        /// </summary>
        /// <param name="EnCode">编号</param>
        /// <param name="keyValue">主键值</param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage ExistEnCode(string EnCode, string keyValue)
        {
            // Both the code and keyValue go to the BLL, which decides the boolean; it is returned
            // as the success data.
            bool returnValue = roleBLL.ExistEnCode(EnCode, keyValue);
            return Success("请求成功！", returnValue);
        }

        /// <summary>
        /// 验证姓名重复性
        /// </summary>
        /// <param name="FullName">姓名</param>
        /// <param name="keyValue">主键</param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage ExistFullName(string FullName, string keyValue)
        {
            bool returnValue = roleBLL.ExistFullName(FullName, keyValue);
            return Success("请求成功！", returnValue);
        }

        /// <summary>
        /// 删除角色
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        /// <remarks>
        /// 描 述：删除角色
        /// 传人参数格式
        /// {
        ///         "roleId":""
        /// }
        /// 返回状态码
        /// 1： 成功请求 + 成功删除
        /// -1：  服务器异常
        /// -3：  参数异常
        /// </remarks>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage RemoveForm(string queryJson)
        {
            try
            {
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    JObject postData = queryJson.ToJObject();
                    // A body without a usable roleId is refused with 参数错误 before anything is
                    // removed.
                    if (postData["roleId"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    roleBLL.RemoveForm(postData["roleId"].ToString());
                    return Success("删除成功。");
                }
                return responseMsg;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 保存角色表单（新增、修改）
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        /// <remarks>
        /// 描 述：保存角色表单（新增、修改）
        /// 传人参数格式
        /// {
        ///    "EnCode": "GLYJS02",
        ///    "FullName":	"实施工程师",
        ///    "Description":"财务人员角色",
        ///    "Category":1,
        ///    "EnabledMark":1,
        ///    "SortCode":"2",
        ///    "OrganizeId":"472a5eb7-bb8b-4c2d-bb5a-6e8d3af21db3",
        ///    "DataAuthorize":"1",
        ///    "CreateDate":"2016-01-12 22:51:52",
        ///    "CreateUserId":"admin",
        ///    "CreateUserName":"超级管理员",
        ///    "ModifyDate":"2016-01-14 21:40:25",
        ///    "ModifyUserId":"admin",
        ///    "ModifyUserName":"超级管理员"
        /// }
        /// 返回状态码
        /// 1： 成功请求+ 成功新增或者更新
        /// -1：服务器异常
        /// -3：参数异常
        /// 返回值
        ///   RoleEntity 
        /// </remarks>
        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage SaveForm(EvlaTro.SOA.SSO.Models.Role obj)
        {
            try
            {
                // The bound model is turned back into JSON so the same CheckQueryParams and
                // EntityModel conversion used for string input can apply.
                string queryJson = JsonHelper.GetJson<EvlaTro.SOA.SSO.Models.Role>(obj);
                HttpResponseMessage responseMsg = CheckQueryParams(queryJson);
                if (responseMsg.IsEmpty())
                {
                    EntityModel model = new EntityModel();
                    RoleEntity roleEntity = model.QueryJsonToRoleEntity(queryJson);
                    // RoleId is read from the serialized JSON, not from roleEntity. When it is
                    // absent or IsEmpty reports it empty, roleId stays string.Empty and that is
                    // the key SaveForm receives.
                    object roleIdObj = JObject.Parse(queryJson)["RoleId"];
                    string roleId = string.Empty;
                    if (!roleIdObj.IsEmpty())
                    {
                        roleId = roleIdObj.ToString();
                    }
                    roleBLL.SaveForm(roleId, roleEntity);

                    // The response echoes roleEntity as held after SaveForm returns, not a fresh
                    // read from storage.
                    return Success("请求成功！", roleEntity);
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
