/*
 * Exposes actions over the DK type through one DKBLL field: paged list, filtered list, fetch by
 * key, delete and save. Only GetListJson and SaveForm run CheckQueryParams and catch exceptions.
 * The paging, fetch and delete actions call the business layer directly, so their exceptions are
 * not turned into Error responses by this class.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Mvc;
using Newtonsoft.Json.Linq;
using EvlaTro.Application.Busines.ItemManage;
using EvlaTro.Util.Extension;
using EvlaTro.SOA.SSO.Filter;
using EvlaTro.SOA.SSO.Models;
using EvlaTro.Util;
using EvlaTro.Util.WebControl;

namespace EvlaTro.SOA.SSO.Controllers
{
    public class DKController : ApiControllerBase
    {
        private DKBLL dkbll = new DKBLL();
        /// <summary>
        /// 获取分页数据
        /// </summary>
        /// <param name="pagination"></param>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetPageListJson(EvlaTro.Util.WebControl.Pagination pagination, string queryJson)
        {
            // Timing starts before the query, so costtime covers the GetPageList call.
            Stopwatch sw = CommonHelper.TimerStart();
            // Anonymous-object members are evaluated in written order, so total, page and records
            // are read from pagination after GetPageList has run with it; moving rows below them
            // would capture those values before the query.
            var data = new
            {
                rows = dkbll.GetPageList(pagination, queryJson),
                total = pagination.total,
                page = pagination.page,
                records = pagination.records,
                costtime = CommonHelper.TimerEnd(sw)
            };
            return Success("请求成功！", data);
        }

        [HttpGet]
        public HttpResponseMessage GetListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    var data = dkbll.GetList(queryJson);
                    return Success("请求成功！", data);
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        [HttpGet]
        public HttpResponseMessage GetFormJson(string keyValue)
        {
            // keyValue goes to GetEntity with no parameter check.
            var data = dkbll.GetEntity(keyValue);
            return Success("请求成功！", data);
        }

        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage RemoveForm(string keyValue)
        {
            dkbll.RemoveForm(keyValue);
            return Success("删除成功。");
        }

        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage SaveForm(DK obj)
        {
            try
            {
                // The bound DK object is serialized back to JSON so it can go through the same
                // string check and EntityModel conversion as the query-string actions.
                string queryJson = JsonHelper.GetJson(obj);
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    EntityModel entityModel = new EntityModel();
                    var DKEntity = entityModel.QueryJsonToDKEntity(queryJson);
                    //主键
                    var keyValue = JObject.Parse(queryJson)["Form_id"];
                    dkbll.SaveForm(keyValue.ToString(), DKEntity);
                    return Success("请求成功！", DKEntity);
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
    }
}
