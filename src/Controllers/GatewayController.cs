/*
 * Exposes HTTP GET endpoints that return statistics from business-layer objects, wrapping each
 * result with the base class's Success or, on any exception, Error with only the exception
 * message. Five endpoints pass queryJson straight to Ld_BLL or Ql_BLL and return the resulting
 * DataTable. The other three first run CheckQueryParams on queryJson and query only when that
 * returns an empty response; otherwise they return that response unchanged. The business objects
 * are instance fields created with the controller and shared by its methods, and no endpoint
 * depends on another being called first.
 */
using System;
using System.Data;
using System.Net.Http;
using System.Web.Http;
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Busines.ProjBaseManage;
using EvlaTro.Application.Cache;
using EvlaTro.Util.Extension;

namespace EvlaTro.SOA.SSO.Controllers
{
    public class GatewayController : ApiControllerBase
    {
        /// <summary>
        /// Used by the two 流调 endpoints; qlbll serves the three 专项检查 endpoints.
        /// </summary>
        Ld_BLL ldbll = new Ld_BLL();
        Ql_BLL qlbll = new Ql_BLL();

        /// <summary>
        /// 获取项目管理（流调）提交单位统计
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetLd_TJDW_SumList(string queryJson)
        {
            try
            {
                // queryJson is handed over unparsed, so null or malformed filters are left to the
                // business layer, and anything it throws ends up in the catch below.
                DataTable list = ldbll.GetLd_TJDW_SumList(queryJson);
                return Success("请求成功！", list);
            }
            catch (Exception ex)
            {
                // Only ex.Message goes back to the caller, not the stack trace or inner
                // exceptions.
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取项目管理（流调）行政区域统计
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetLD_XZQH_SumList(string queryJson)
        {
            try
            {
                DataTable list = ldbll.GetLD_XZQH_SumList(queryJson);
                return Success("请求成功！", list);
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取专项检查统计
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetQlSumList(string queryJson)
        {
            try
            {
                DataTable list = qlbll.GetQlSumList(queryJson);
                return Success("请求成功！", list);
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取专项检查提交单位统计
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetQl_TJDW_SumList(string queryJson)
        {
            try
            {
                DataTable list = qlbll.GetQl_TJDW_SumList(queryJson);
                return Success("请求成功！", list);
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取专项检查行政区域统计
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetQl_XZQH_SumList(string queryJson)
        {
            try
            {
                DataTable list = qlbll.GetQl_XZQH_SumList(queryJson);
                return Success("请求成功！", list);
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Shared by GetProjectManageChart and GetPreProcessNum.
        /// </summary>
        ProjectManageBLL projectmanagebll = new ProjectManageBLL();
        /// <summary>
        /// 获取子项管理和子集项目统计数量
        /// </summary>
        /// <param name="queryJson">查询条件</param>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage GetProjectManageChart(string queryJson)
        {
            try
            {
                // CheckQueryParams returns a response object; an empty one means the query passed
                // the check and data may be fetched.
                var httpResponseMessage = CheckQueryParams(queryJson);

                if (httpResponseMessage.IsEmpty())
                {
                    // Neither business call takes queryJson, so here the parameter only decides
                    // whether the request proceeds and does not filter the counts.
                    var dtsummary = projectmanagebll.GetProjectManageNum();
                    var dtTop3 =projectmanagebll.GetChildProjectManageTop3Ing();
                    // With an anonymous type, the property names come from the variable names,
                    // dtsummary and dtTop3.
                    var data = new
                    {
                        dtsummary,
                        dtTop3
                    };
                    return Success("请求成功", data);
                }

                // A non-empty check result is returned as-is, so the caller receives the check's
                // response instead of statistics.
                return httpResponseMessage;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }

        }

        /// <summary>
        /// 获取预案管理图表统计数量
        /// </summary>
        /// <param name="queryJson">查询条件</param>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage GetPreProcessNum(string queryJson)
        {
            try
            {
                var httpResponseMessage = CheckQueryParams(queryJson);

                if (httpResponseMessage.IsEmpty())
                {
                    // The result is passed to Success directly, without the wrapping object used
                    // by the other gated endpoints.
                    var data = projectmanagebll.GetPreProcessNum();
                    return Success("请求成功", data);
                }

                return httpResponseMessage;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }

        }
       /// <summary>
       /// Used only by GetUserNum.
       /// </summary>
       UserBLL userBLL = new UserBLL();
        /// <summary>
        /// 获取用户统计数量
        /// </summary>
        /// <param name="queryJson">查询条件</param>
        public HttpResponseMessage GetUserNum(string queryJson)
        {
            // Unlike the other actions, this one has no HttpGet or AjaxOnly attribute; Web API's
            // convention still maps an action whose name starts with Get to GET.
            try
            {
                var httpResponseMessage = CheckQueryParams(queryJson);

                if (httpResponseMessage.IsEmpty())
                {
                    var dtsummary = userBLL.GetUserNum();
                    var dtByOrganize = userBLL.GetUserNumByOrganize();
                    // Explicit names give the keys dtlist and organizelist, so renaming the local
                    // variables does not change the response shape.
                    var data = new {
                        dtlist=dtsummary,
                        organizelist = dtByOrganize
                    };
                    return Success("请求成功", data);
                }

                return httpResponseMessage;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }

        }
    }
}
