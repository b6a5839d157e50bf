/*
 * Gives read, statistics and export access to six data sets through one ProjBLL field: road
 * administration, maintenance, county roads, bridges, protection works and roadside disasters.
 * Every action follows one path: CheckQueryParams on queryJson, continue only if the returned
 * response IsEmpty, call the matching ProjBLL method with the raw string, then answer with Success
 * or, on any exception, Error with the message. List and statistics actions return the business
 * result as data. Export actions return only a message.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using EvlaTro.SOA.SSO.Filter;
using EvlaTro.Util.Extension;
using EvlaTro.Application.Busines.ProjBaseManage;

namespace EvlaTro.SOA.SSO.Controllers
{
    public class ProjController : ApiControllerBase
    {
        /// <summary>
        /// Shared by all eighteen actions; none of them parse queryJson here, so every filter field
        /// is interpreted inside ProjBLL.
        /// </summary>
        private ProjBLL projbll = new ProjBLL();
        #region webapi方法
        #region 获取数据
        /// <summary>
        /// 路政数据查询
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetListJsonRoadTrans(string queryJson)
        {
            try
            {
                // When the check response is not empty it is returned below and GetListRoadTrans
                // is never called.
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The action is named GetListJsonRoadTrans while the business method is
                    // GetListRoadTrans, so searching by one name will not find the other.
                    var data = projbll.GetListRoadTrans(queryJson);
                    return Success("请求成功！", data);
                }
                return result;
            }
            catch (Exception ex)
            {
                // The catch covers both the check and the business call, so a failure in either
                // ends here with ex.Message.
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 养护子数据查询
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetListRoadRepair(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The result is returned whole as data, with no paging applied in this
                    // controller.
                    var data = projbll.GetListRoadRepair(queryJson);
                    return Success("请求成功！", data);
                }
                return result;
            }
            catch (Exception ex)
            {
                // A query failure here yields the same generic message as every other action, told
                // apart only by ex.Message.
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 县道数据查询
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetListRoadCountry(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // No pagination object is built anywhere in this controller;
                    // GetListRoadCountry gets only the string.
                    var data = projbll.GetListRoadCountry(queryJson);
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
        /// 桥梁数据查询
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetListBridge(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The bridge result is passed to Success without reshaping.
                    var data = projbll.GetListBridge(queryJson);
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
        /// 防护数据查询
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetListProtection(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The protection-works list takes the same single-string input as its
                    // statistics and export actions below.
                    var data = projbll.GetListProtection(queryJson);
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
        /// 沿线灾害数据查询
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetListDisaster(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The disaster list follows the same check, call and wrap path as the other
                    // five list actions.
                    var data = projbll.GetListDisaster(queryJson);
                    return Success("请求成功！", data);
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion
        #region 统计
        /// <summary>
        /// 路政数据综合统计
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetStatJsonRoadTrans(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The statistics action is named GetStatJsonRoadTrans but calls
                    // GetStatRoadTrans, so the two names differ.
                    var data = projbll.GetStatRoadTrans(queryJson);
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
        /// 养护子数据统计
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetStatRoadRepair(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // Maintenance statistics are returned as data exactly as ProjBLL produces
                    // them.
                    var data = projbll.GetStatRoadRepair(queryJson);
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
        /// 县道数据统计
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetStatRoadCountry(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // County-road statistics use the raw queryJson; any grouping or date fields in
                    // it are read by ProjBLL, not here.
                    var data = projbll.GetStatRoadCountry(queryJson);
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
        /// 桥梁数据统计
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetStatBridge(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The bridge statistics result becomes the Success data unchanged.
                    var data = projbll.GetStatBridge(queryJson);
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
        /// 防护数据统计
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetStatProtection(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The protection statistics call sits inside the same try as the parameter
                    // check.
                    var data = projbll.GetStatProtection(queryJson);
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
        /// 沿线灾害数据统计
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetStatDisaster(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The disaster statistics follow the same path as the other statistics
                    // actions.
                    var data = projbll.GetStatDisaster(queryJson);
                    return Success("请求成功！", data);
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion
        #region 导出
        /// <summary>
        /// 路政数据人工导出
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetExportListRoadTrans(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The export call is a bare statement: anything it returns is dropped, and no
                    // export content is passed to Success, only the message.
                    projbll.GetExportListRoadTrans(queryJson);
                    return Success("导出成功！");
                }
                return result;
            }
            catch (Exception ex)
            {
                // An export failure reports through the same catch as the queries, so the caller
                // sees the failure message plus ex.Message.
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 养护小修数据导出
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetExportListRoadRepair(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // As with the other exports, success means the call finished without throwing;
                    // its result is not returned.
                    projbll.GetExportListRoadRepair(queryJson);
                    return Success("导出成功！");
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 县道基本情况数据导出
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetExportListRoadCountry(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The county-road export receives the same raw string a list query would.
                    projbll.GetExportListRoadCountry(queryJson);
                    return Success("导出成功！");
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 桥梁基本情况数据导出
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetExportListBridge(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The bridge export reports success only after GetExportListBridge has
                    // returned.
                    projbll.GetExportListBridge(queryJson);
                    return Success("导出成功！");
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 防护工程数据导出
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetExportListProtection(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // Nothing from the protection export reaches the response body beyond the
                    // message.
                    projbll.GetExportListProtection(queryJson);
                    return Success("导出成功！");
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 沿线灾害数据导出
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetExportListDisaster(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The disaster export follows the same bare-call pattern as the five exports
                    // above.
                    projbll.GetExportListDisaster(queryJson);
                    return Success("导出成功！");
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
