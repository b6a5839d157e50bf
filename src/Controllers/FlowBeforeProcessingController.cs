/*
 * Mirrors the "after" flow controller for the "before" set. A paged list comes from
 * GetToMeBeforePageList together with the pagination figures, and a count comes from
 * GetToMeBeforeListNumber. Both actions return CheckQueryParams' response when it is not empty.
 * Any thrown exception becomes an error response with its message.
 */
using EvlaTro.Application.Busines.FlowManage;
using EvlaTro.Application.Cache;
using EvlaTro.Util.Extension;
using System;
using System.Net.Http;
using System.Web.Http;
using EvlaTro.Util.WebControl;
using EvlaTro.Util;
using EvlaTro.Util.Cache;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 发起流程待办相关
    /// </summary>
    public class FlowBeforeProcessingController : ApiControllerBase
    {
        private WFRuntimeBLL wfProcessBll = new WFRuntimeBLL();

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetPageListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = this.CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // Because rows is initialized first in the anonymous object below, the list
                    // call runs before total, page and records are copied out of the same
                    // pagination object.
                    Pagination pagination = GetQueryPagination(queryJson);
                    //构建对象
                    var jsonData = new
                    {
                        rows = wfProcessBll.GetToMeBeforePageList(pagination, queryJson),
                        total = pagination.total,
                        page = pagination.page,
                        records = pagination.records

                    };
                    //返回请求结果
                    return Success(
                            "请求成功！",
                            jsonData);
                }
                return response;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取流程待办列表数量
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetToMeBeforeListNumber(string queryJson)
        {
            try
            {
                HttpResponseMessage response = this.CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // Only queryJson is passed; no paging settings are involved in the count.
                    int data = wfProcessBll.GetToMeBeforeListNumber(queryJson);
                    return Success("请求成功！", data);
                }
                return response;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
    }
}
