/*
 * Exposes listing and saving actions over SDBLL. Both follow the shape used by the other
 * controllers: validate with CheckQueryParams, call the business layer, and wrap the outcome with
 * Success or Error. Any exception becomes an Error response carrying only its message.
 */
using System;
using System.Web;
using System.Security.Principal;
using System.Web.Http;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Application.Busines;
using EvlaTro.Application.Entity;
using EvlaTro.SOA.SSO.Models;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.SystemManage;
using EvlaTro.Application.Busines.ProjBaseManage;
using EvlaTro.Application.Busines.SystemManage;
using System.Diagnostics;
using EvlaTro.Application.Busines.ItemManage;
using EvlaTro.Application.Entity.ItemManage;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 隧道
    /// </summary>
    public class SDController : ApiControllerBase
    {

        /// <summary>
        /// One instance serves both actions, so listing and saving go through the same business
        /// object.
        /// </summary>
        SDBLL sdbll = new SDBLL();

        #region 获取隧道列表 2017.2.5
        /// <summary>
        /// 获取隧道列表
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns>返回请求结果</returns>
        [HttpGet]
        public HttpResponseMessage GetItemSD(string queryJson)
        {
            try
            {
                var response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // The timer starts before pagination parsing, so costtime includes both
                    // parsing and the query.
                    Stopwatch watch = CommonHelper.TimerStart();
                    // Paging values come from the same queryJson that is handed to GetPageList.
                    var pagination = GetQueryPagination(queryJson);
                    // The pagination values reported below are read only after this call returns.
                    var data = sdbll.GetPageList(pagination, queryJson);
                    var returnData = new
                    {
                        total = pagination.total,
                        page = pagination.page,
                        records = pagination.records,
                        costtime = CommonHelper.TimerEnd(watch),
                        rows = data
                    };
                    // The response body is the page with its paging values.
                    return Success("请求成功！", returnData);
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion

        #region 保存隧道 2017.2.5
        /// <summary>
        /// 保存隧道
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>返回保存结果</returns>
        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage SaveItemSD([FromBody]Models.SD obj)
        {
            try
            {
                // The posted model is serialized back to JSON so that it passes the same
                // CheckQueryParams validation as a query string.
                string res = JsonHelper.GetJson<Models.SD>(obj);
                var response = CheckQueryParams(res);
                if (response.IsEmpty())
                {
                    // The entity comes from the strEntity property of that JSON; a missing
                    // property leads to an exception on ToString, which the catch turns into an
                    // Error response.
                    SDEntity entity = Util.Json.ToObject<SDEntity>((JObject.Parse(res)["strEntity"]).ToString());
                    // The entity's Form_id is passed as the key, so the client-supplied value
                    // decides which record SaveForm targets.
                    sdbll.SaveForm(entity.Form_id, entity);
                    return Success("操作成功。");
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion
    }
}
