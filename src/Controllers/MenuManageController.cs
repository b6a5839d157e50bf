/*
 * Lists, reads, deletes and saves menu records through MenuManageBLL. Listing needs a RoleId, and
 * deleting needs MenuManage_id in queryJson. Saving serializes the posted MenuManage wrapper back
 * to JSON so that it passes the same CheckQueryParams test as a query, before EntityModel turns it
 * into a MenuManageEntity. All actions except GetFormJson turn thrown exceptions into an error
 * response.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvlaTro.Application.Busines.ItemManage;
using EvlaTro.Application.Entity.ItemManage;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using EvlaTro.SOA.SSO.Models;
using EvlaTro.Util;
using EvlaTro.Util.Extension;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 菜单管理 
    /// </summary>
    public class MenuManageController : ApiControllerBase
    {
        MenuManageBLL menumanagebll = new MenuManageBLL();

        #region 获取数据
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = this.CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // Without a RoleId the request stops with a parameter error. The full
                    // queryJson, not just the role, goes to GetList.
                    if (!JObject.Parse(queryJson)["RoleId"].IsEmpty())
                    {
                        IEnumerable<MenuManageEntity> data = menumanagebll.GetList(queryJson);
                        return Success("请求成功！", data);
                    }
                    else
                    {
                        return Error("请求失败！", "参数错误！");
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 获取菜单表单
        /// </summary>
        /// <param name="keyValue">主键</param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetFormJson(string keyValue)
        {
            // There is no parameter check or try/catch here; keyValue goes straight to GetEntity.
            MenuManageEntity entity = menumanagebll.GetEntity(keyValue);
            return Success("请求成功！", entity);
        }
        #endregion

        #region 提交数据

        /// <summary>
        /// 删除菜单
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns></returns>
        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage RemoveForm(string queryJson)
        {
            try
            {
                HttpResponseMessage response = this.CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    JObject param = queryJson.ToJObject();
                    // An empty MenuManage_id is refused before anything is removed.
                    if (param["MenuManage_id"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    menumanagebll.RemoveForm(param["MenuManage_id"].ToString());
                    return Success("删除成功。");
                }
                return response;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }

        }
        /// <summary>
        /// 保存菜单表单（新增、修改）
        /// </summary>
        /// <param name="obj">实体对象</param>
        /// <returns></returns>
        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage SaveForm(MenuManage obj)//实体对象，多一层对象
        {
            try
            {
                // Round-tripping the bound object through JSON lets the saved data be checked by
                // CheckQueryParams and read with the same JSON tools as a query string.
                var queryJson = JsonHelper.GetJson(obj);
                HttpResponseMessage response = this.CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    EntityModel entityModel = new EntityModel();
                    MenuManageEntity entity = entityModel.QueryJsonToMenuManageEntity(queryJson);

                    // The key is read from the JSON copy. If MenuManage_id is absent, the indexer
                    // yields null and ToString throws into the catch block.
                    var id = JObject.Parse(queryJson)["MenuManage_id"];
                    menumanagebll.SaveForm(id.ToString(), entity);
                    // The converted entity is echoed back in the response.
                    return Success("请求成功！", entity);
                }
                return response;
            }      
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        #endregion

    }
}
