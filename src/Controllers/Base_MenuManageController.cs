/*
 * Serves menu records for a role and passes form reads, deletes and saves straight to one
 * Base_MenuManageBLL instance. List requests first go through CheckQueryParams. They then need a
 * RoleId, and are paged with GetQueryPagination before the business layer is queried.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Entity.BaseManage;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;
using EvlaTro.SOA.SSO.Models;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 请求菜单管理
    /// </summary>
    public class Base_MenuManageController : ApiControllerBase
    {
        /// <summary>
        /// A single business-layer object per controller instance, used by every action in this
        /// class.
        /// </summary>
        Base_MenuManageBLL base_menumanagebll = new Base_MenuManageBLL();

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
                // An empty response from CheckQueryParams means the query passed; any other
                // response is sent back unchanged at the end of the try block.
                if (response.IsEmpty())
                {
                    // A query whose RoleId is empty gets a parameter error and never reaches the
                    // business layer.
                    if (!JObject.Parse(queryJson)["RoleId"].IsEmpty())
                    {
                        // Paging settings are read from the same queryJson that is then passed
                        // whole to GetList as its filter.
                        Pagination pagination = GetQueryPagination(queryJson);
                        IEnumerable<Base_MenuManageEntity> data = base_menumanagebll.GetList(pagination, queryJson);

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
            Base_MenuManageEntity entity = base_menumanagebll.GetEntity(keyValue);
            return Success("请求成功！", entity);
        }
        #endregion

        #region 提交数据

        /// <summary>
        /// 删除菜单
        /// </summary>
        /// <param name="keyValue">主键</param>
        /// <returns></returns>
        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage RemoveForm(string keyValue)
        {
            // This action and SaveForm have no try/catch, so a failure in the business layer is
            // not wrapped in an Error response by the controller.
            base_menumanagebll.RemoveForm(keyValue);
            return Success("删除成功。");
        }
        /// <summary>
        /// 保存菜单表单（新增、修改）
        /// </summary>
        /// <param name="keyValue">主键</param>
        /// <param name="entity">实体对象</param>
        /// <returns></returns>
        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage SaveForm(string keyValue, Base_MenuManageEntity entity)
        {
            base_menumanagebll.SaveForm(keyValue, entity);
            return Success("操作成功。");
        }
        #endregion

    }
}
