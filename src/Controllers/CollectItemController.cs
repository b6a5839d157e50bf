/*
 * Exposes Web API actions over collected items, each taking one JSON query string. Every action
 * passes that string to CheckQueryParams and goes on only when the returned response IsEmpty;
 * otherwise that response goes back unchanged. The work is then handed to the CollectItem_BLL
 * field, its result is wrapped by Success, and any exception becomes an Error response that
 * carries the exception message.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvlaTro.SOA.SSO.Filter;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;
using EvlaTro.Application.Busines.ProjBaseManage;

namespace EvlaTro.SOA.SSO.Controllers
{
    public class CollectItemController : ApiControllerBase
    {
        /// <summary>
        /// One business-layer instance is created per controller instance, and each action calls
        /// into it with the raw queryJson string rather than parsed values.
        /// </summary>
        private EvlaTro.Application.Busines.ProjBaseManage.CollectItem_BLL collectitembll = new Application.Busines.ProjBaseManage.CollectItem_BLL();
        private EvlaTro.Application.Busines.ProjBaseManage.CollectType_BLL collecttypebll = new Application.Busines.ProjBaseManage.CollectType_BLL();
        #region webapi方法
        /// <summary>
        /// 按照查询过滤条件，查询采集信息数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetPageListJson(string queryJson)
        {
            try
            {
                // A non-empty response here is returned as the action's answer in place of any
                // data, so the business layer is never reached for a query that fails the check.
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // Paging settings are read from the same queryJson that is then also passed
                    // whole to GetList, so one string carries both the paging and the filter
                    // fields.
                    Pagination pagination = GetQueryPagination(queryJson);
                    var data = collectitembll.GetList(pagination, queryJson);
                    return Success("请求成功！", data);
                }
                return result;
            }
            catch (Exception ex)
            {
                // Only ex.Message reaches the caller; the exception itself does not leave this
                // action.
                return Error("请求失败！", ex.Message);
            }
        }
        [HttpGet]
        public HttpResponseMessage GetEntityJson(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    var data = collectitembll.GetEntity(queryJson);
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
        /// 根据传入的数据实体信息保存采集数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage SaveFormCollect(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // Whatever SaveFormCollect returns is sent back as the response data.
                    var data = collectitembll.SaveFormCollect(queryJson);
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
        /// 对重复的数据信息，更新自身的状态为旧信息；并保存最新的数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage CheckItemEntity(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // Nothing from CheckItemEntity is sent back; on success the response holds
                    // only the message.
                    collectitembll.CheckItemEntity(queryJson);
                    return Success("请求成功！");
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
