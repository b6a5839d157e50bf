/*
 * Exposes read-only Web API endpoints that return DataTable results from one Project_BLL instance.
 * Each of the four GET actions runs CheckQueryParams on queryJson. When the check passes, the
 * action hands the untouched string to a matching BLL method and wraps the returned table in a
 * success response. A failed check response is returned unchanged, and exceptions become Error
 * responses carrying the exception message. Nothing is written here, and no state is kept beyond
 * the BLL field.
 */
using System;
using System.Data;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using EvlaTro.Application.Busines.ProjBaseManage;
using EvlaTro.SOA.SSO.Models;
using EvlaTro.Util;
using EvlaTro.Util.Extension;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 完工管理（2015-3-17）
    /// </summary>
    public class ProjectController : ApiControllerBase
    {
       /// <summary>
       /// All four actions use this field; Web API builds a new controller for each request, so
       /// each request also gets a new BLL.
       /// </summary>
       Project_BLL projectbll = new Project_BLL();
        #region 完工管理
        /// <summary>
        /// 累计投资工况表（2014-9-29）
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSumTZGKList(string queryJson)
        {
            try
            {
                // No action in this controller reads queryJson itself; the string only goes
                // through this check and then to the BLL.
                var check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    //工况信息为基础数据，取当前月所在达年月以及以后的12个月
                    DataTable data = projectbll.GetSumTZGKList(queryJson);
                    // The DataTable is handed to Success without any column shaping here, so the
                    // BLL alone decides the columns the client receives.
                    return Success("请求成功！", data);
                }
                else
                {
                    return check;
                }
            }
            catch (Exception e)
            {
                // Only the exception message is sent back; the same catch shape repeats in every
                // action below.
                return Error("请求失败！", e.Message);
            }
        }
        /// <summary>
        /// 非大市完工质量数据（2014-10-15）
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetFDSTZGKList(string queryJson)
        {
            try
            {
                var check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    //工况信息为基础数据，取当前月所在达年月以及以后的12个月
                    DataTable data = projectbll.GetFDSTZGKList(queryJson);
                    return Success("请求成功！", data);
                }
                else
                {
                    return check;
                }
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }
        /// <summary>
        /// (2015-10-20)//2015-10-20:增加了cmd参数
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetFDSXMWGQKList(string queryJson)
        {
            try
            {
                var check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    //工况信息为基础数据，取当前月所在达年月以及以后的12个月
                    DataTable data = projectbll.GetFDSXMWGQKList(queryJson);
                    // Per the summary, a cmd parameter is accepted here. It can only arrive inside
                    // queryJson, because this action reads nothing else.
                    return Success("请求成功！", data);
                }
                else
                {
                    return check;
                }
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }
        /// <summary>
        /// 非大市加减列表完过情况（2015-1-2）
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSumJHLBWGQKList(string queryJson)
        {
            try
            {
                var check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    //工况信息为基础数据，取当前月所在达年月以及以后的12个月
                    DataTable data = projectbll.GetSumJHLBWGQKList(queryJson);
                    // Returns the table built by GetSumJHLBWGQKList untouched, following the same
                    // steps as the other three actions.
                    return Success("请求成功！", data);
                }
                else
                {
                    return check;
                }
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }
        #endregion
    }
}
