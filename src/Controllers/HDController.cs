/*
 * Exposes actions over the HD type through one HDBLL field: paged list, filtered list, fetch by
 * key, delete and save. GetListJson and SaveForm are the only actions that call CheckQueryParams
 * and wrap their work in try/catch. The paging, fetch and delete actions let exceptions leave this
 * class unhandled.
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
    public class HDController : ApiControllerBase
    {
        private HDBLL hdbll = new HDBLL();
        /// <summary>
        /// 获取分页数据
        /// </summary>
        /// <param name="pagination"></param>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetPageListJson(EvlaTro.Util.WebControl.Pagination pagination, string queryJson)
        {
            // The stopwatch is read last in the object below, so costtime includes the page query.
            Stopwatch sw = CommonHelper.TimerStart();
            // Members are evaluated top to bottom, so the pagination fields are read after
            // GetPageList has used the same pagination object; placing rows after them would
            // capture their earlier values.
            var data = new
            {
                rows = hdbll.GetPageList(pagination, queryJson),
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
                    var data = hdbll.GetList(queryJson);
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
            // keyValue is passed straight through, unlike the queryJson actions, which check their
            // input first.
            var data = hdbll.GetEntity(keyValue);
            return Success("请求成功！", data);
        }

        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage RemoveForm(string keyValue)
        {
            hdbll.RemoveForm(keyValue);
            return Success("删除成功。");
        }

        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage SaveForm(HD obj)
        {
            try
            {
                // Serializing the bound HD object gives the JSON text that both CheckQueryParams
                // and QueryJsonToHDEntity expect.
                string queryJson = JsonHelper.GetJson(obj);
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    EntityModel entityModel = new EntityModel();
                    var HDEntity = entityModel.QueryJsonToHDEntity(queryJson);
                    //主键
                    var keyValue = JObject.Parse(queryJson)["Form_id"];
                    hdbll.SaveForm(keyValue.ToString(), HDEntity);
                    return Success("请求成功！", HDEntity);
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
