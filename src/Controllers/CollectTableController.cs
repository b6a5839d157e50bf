/*
 * Handles HTTP GET requests for T_Collect_Table records: it reads a page, the full list or the
 * matching entities, and it deletes and saves records through CollectTable_BLL. Each action passes
 * the raw queryJson string on unchanged. Every action first calls CheckQueryParams from
 * ApiControllerBase and calls the business layer only when that returns an empty response.
 * Otherwise that response goes back as the reply. Results are wrapped by Success with a fixed
 * message. Any exception is caught and returned as an Error response carrying the exception
 * message.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Web.Mvc;
using EvlaTro.Application.Busines.ProjBaseManage;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Data.Repository;
using EvlaTro.SOA.SSO.Models;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 专题统计表处理
    /// </summary>
    public class CollectTableController : ApiControllerBase
    {
        /// <summary>
        /// One CollectTable_BLL is created with each controller instance and shared by all five
        /// actions. The controller declares no other state, so the actions do not depend on being
        /// called in any order.
        /// </summary>
        CollectTable_BLL collecttablebll = new CollectTable_BLL();

        #region 获取数据
        #region       获取数据
        #region   获取分页数据
        /// <summary>
        /// 获取分页数据
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>获取分页数据</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetPageListJson(string queryJson)
        {
            try
            {
                // An empty result from CheckQueryParams means the query may proceed. A non-empty
                // one is already the reply, which is why it is returned unchanged in the else
                // branch.
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // The paging settings come from the same queryJson that is then passed on as
                    // the filter, so one query string carries both.
                    Pagination pagination = GetQueryPagination(queryJson);
                    // This GetList overload takes the pagination object; GetListJson calls the
                    // overload without it and so gets no paging.
                    IEnumerable<Data_Class.T_Collect_Table> list = collecttablebll.GetList(pagination, queryJson);
                    return this.Success("请求成功！", list);
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                // An exception from the check, the paging parse or the business layer ends here,
                // and the client receives 请求失败！ together with the exception message.
                return this.Error("请求失败！", ex.Message);
            }
        }
        #endregion
        #region   获取列表数据
        /// <summary>
        /// 获取列表数据
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>获取列表数据</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    IEnumerable<Data_Class.T_Collect_Table> list = collecttablebll.GetList(queryJson);
                    return this.Success("请求成功！", list);
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }
        #endregion
        #region   返回实体数据
        /// <summary>
        /// 返回实体数据
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>返回实体数据</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetEntityJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // GetEntity returns a sequence rather than a single object, so the reply body
                    // holds a collection even though the method is named for an entity.
                    IEnumerable<Data_Class.T_Collect_Table> entity = collecttablebll.GetEntity(queryJson);
                    return this.Success("请求成功！", entity);
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }
        #endregion


        #endregion
        #endregion

        #region 提交数据
        #region        删除
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="queryJson">参数</param>
        /// <returns>删除成功</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage RemoveForm(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // RemoveForm returns nothing. Reaching Success only means the removal did not
                    // throw.
                    collecttablebll.RemoveForm(queryJson);
                    return this.Success("删除成功！");
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }
        #endregion

        #region      保存
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="queryJson">参数</param>
        /// <returns>保存成功</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage SaveForm(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // The string returned by SaveForm is sent back as the payload, so the caller
                    // receives whatever value the business layer reports for the saved record.
                    string xh = collecttablebll.SaveForm(queryJson);
                    return this.Success("保存成功！", xh);
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }
        #endregion


        #endregion 提交数据
    }
}
