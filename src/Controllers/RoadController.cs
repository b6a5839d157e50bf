/*
 * Offers list, fetch, delete and save actions backed by one LDBLL field. GetListJson and SaveForm
 * check their input with CheckQueryParams and catch exceptions into Error responses. GetFormJson
 * and RemoveForm pass keyValue straight to the business layer without either step.
 */
using System;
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
    public class RoadController : ApiControllerBase
    {
        private LDBLL ldbll = new LDBLL();

        [HttpGet]
        public HttpResponseMessage GetListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The whole queryJson goes to GetList, whose result is returned as data.
                    var data = ldbll.GetList(queryJson);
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
            // No check or catch here, so an exception from GetEntity leaves this controller
            // unhandled.
            var data = ldbll.GetEntity(keyValue);
            return Success("请求成功！", data);
        }

        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage RemoveForm(string keyValue)
        {
            // Deletion by key runs unchecked, and success is reported once RemoveForm returns.
            ldbll.RemoveForm(keyValue);
            return Success("删除成功。");
        }

        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage SaveForm(LD obj)
        {
            try
            {
                // The bound LD object is turned back into JSON so the string check and
                // QueryJsonToLDEntity can run on it.
                string queryJson = JsonHelper.GetJson(obj);
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    EntityModel entityModel = new EntityModel();
                    var LDEntity = entityModel.QueryJsonToLDEntity(queryJson);
                    //主键
                    var keyValue = JObject.Parse(queryJson)["Form_id"];
                    ldbll.SaveForm(keyValue.ToString(), LDEntity);
                    return Success("请求成功！", LDEntity);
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
