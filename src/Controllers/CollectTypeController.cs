/*
 * Serves collect types through Web API actions that each take a single queryJson string and share
 * one CollectType_BLL field. Each action runs the same sequence: CheckQueryParams on the string,
 * go on only if the returned response IsEmpty, call the matching business method, and wrap the
 * outcome in Success. A non-empty check response is returned as is, and any exception turns into
 * Error with its message. Paged reads, dictionary and option-name lookups, single fetches,
 * deletion and saving all follow this one path.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using EvlaTro.SOA.SSO.Filter;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;
using EvlaTro.Application.Busines.ProjBaseManage;

namespace EvlaTro.SOA.SSO.Controllers
{
    public class CollectTypeController : ApiControllerBase
    {
        private CollectType_BLL collecttypebll = new CollectType_BLL();
        #region webapi方法
        /// <summary>
        /// 按照查询过滤条件，查询采集类型数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetPageListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // GetQueryPagination parses the paging from queryJson, and the whole string is
                    // still passed to GetList, which receives both the parsed pagination and the
                    // raw text.
                    Pagination pagination = GetQueryPagination(queryJson);
                    var data = collecttypebll.GetList(pagination, queryJson);
                    return Success("请求成功！", data);
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 查询 采集类型 数据字典
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetCodeTypeListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The query string goes to GetCodeTypeList unparsed, so any filter fields in
                    // it are read only in the business layer.
                    var data = collecttypebll.GetCodeTypeList(queryJson);
                    return Success("请求成功！", data);
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 查询 采集类型 数据字典
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetOptionNameList(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // Shares its summary text with GetCodeTypeListJson but calls GetOptionNameList
                    // rather than GetCodeTypeList.
                    var data = collecttypebll.GetOptionNameList(queryJson);
                    return Success("请求成功！", data);
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 查询对应id采集类型数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetEntityJson(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The record to fetch is identified inside queryJson; this action extracts no
                    // key itself.
                    var data = collecttypebll.GetEntity(queryJson);
                    return Success("请求成功！", data);
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 删除对应id的采集类型数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage RemoveForm(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // RemoveForm is called for its effect only; the response carries just the
                    // deletion message and no data.
                    collecttypebll.RemoveForm(queryJson);
                    return Success("删除成功！");
                }
                return result;
            }
            catch (Exception ex)
            {
                // Delete failures surface the same way as reads: a generic failure message plus
                // ex.Message.
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 根据传入的数据实体信息保存采集类型数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage SaveForm(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // SaveForm's return value is passed back as data, so the caller receives
                    // whatever the business layer reports for the save.
                    var data = collecttypebll.SaveForm(queryJson);
                    return Success("保存成功！", data);
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion
    }
}
