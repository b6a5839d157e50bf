/*
 * Exposes Web API actions that share one flow: validate the input with CheckQueryParams, call a
 * business-layer object, and wrap the outcome with Success or Error. The statistics actions pass
 * queryJson straight to the shared Ql_BLL field. GetQlSumList also appends nineteen text columns
 * to the returned DataTable and fills each with a percentage of the row's zjz value. Listing
 * builds a pagination object from queryJson, times the query and returns rows with paging values,
 * while saving re-serializes the posted model and stores the entity held in its strEntity property
 * through QLBLL. Any exception becomes an Error response carrying only its message.
 */
using System;
using System.Web;
using System.Security.Principal;
using System.Web.Http;
using System.Net.Http;
using System.Data;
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
    /// 桥梁
    /// </summary>
    public class QLController : ApiControllerBase
    {
        /// <summary>
        /// Shared by the five statistics actions; the list and save actions instead create a fresh
        /// QLBLL on each call.
        /// </summary>
        Ql_BLL qlbll = new Ql_BLL();

        #region 获取桥梁统计服务数据 2017.3.20
        /// <summary>
        /// 获取桥梁统计服务数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns>返回请求结果</returns>
        [HttpGet]
        public HttpResponseMessage GetQlSumList(string queryJson)
        {
            try
            {
                // An empty result from CheckQueryParams lets the request proceed; anything else is
                // returned to the caller unchanged as the response.
                var response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // Each row must hold zjz and the nineteen source columns read below as text
                    // that decimal.Parse accepts; a DBNull value gives an empty string, which
                    // makes Parse throw and turns the whole request into an Error response.
                    var data = qlbll.GetQlSumList(queryJson);

                    #region 加入字段
                    // The ratio columns are typed String because each one holds a formatted value
                    // with a trailing percent sign, not a number.
                    data.Columns.Add("gdzzb", typeof(String));
                    data.Columns.Add("sdzzb", typeof(String));
                    data.Columns.Add("xdzzb", typeof(String));
                    data.Columns.Add("ydzzb", typeof(String));
                    data.Columns.Add("zdzzb", typeof(String));
                    data.Columns.Add("cdzzb", typeof(String));
                    data.Columns.Add("yjzzb", typeof(String));
                    data.Columns.Add("byjzzb", typeof(String));
                    data.Columns.Add("lszzb", typeof(String));
                    data.Columns.Add("wqzzb", typeof(String));
                    data.Columns.Add("ylzzb", typeof(String));
                    data.Columns.Add("elzzb", typeof(String));
                    data.Columns.Add("slzzb", typeof(String));
                    data.Columns.Add("silzzb", typeof(String));
                    data.Columns.Add("wlzzb", typeof(String));
                    data.Columns.Add("tdzzb", typeof(String));
                    data.Columns.Add("dqzzb", typeof(String));
                    data.Columns.Add("zqzzb", typeof(String));
                    data.Columns.Add("xqzzb", typeof(String));
                    #endregion

                    #region 给比率赋值
                    // Every row gets all nineteen ratio columns filled, so none of them is left
                    // DBNull in the response.
                    foreach (DataRow dr in data.Rows)
                    {
                        // A zero total would make each division below throw DivideByZeroException,
                        // so that case is routed to the fixed "0%" branch.
                        if (decimal.Parse(dr["zjz"].ToString()) != 0)
                        {
                            // Each ratio is value / zjz * 100, rounded to two places with
                            // decimal.Round's default banker's rounding; for example gdz = 1 and
                            // zjz = 3 gives 33.333… and so "33.33%". Parsing depends on the
                            // current culture's number format.
                            dr["gdzzb"] = decimal.Round(decimal.Parse(dr["gdz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["sdzzb"] = decimal.Round(decimal.Parse(dr["sdz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["xdzzb"] = decimal.Round(decimal.Parse(dr["xdz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["ydzzb"] = decimal.Round(decimal.Parse(dr["ydz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["zdzzb"] = decimal.Round(decimal.Parse(dr["zdz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["cdzzb"] = decimal.Round(decimal.Parse(dr["cdz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["yjzzb"] = decimal.Round(decimal.Parse(dr["yjz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["byjzzb"] = decimal.Round(decimal.Parse(dr["byjz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["lszzb"] = decimal.Round(decimal.Parse(dr["lsz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["wqzzb"] = decimal.Round(decimal.Parse(dr["wqz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["ylzzb"] = decimal.Round(decimal.Parse(dr["ylz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["elzzb"] = decimal.Round(decimal.Parse(dr["elz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["slzzb"] = decimal.Round(decimal.Parse(dr["slz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["silzzb"] = decimal.Round(decimal.Parse(dr["silz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["wlzzb"] = decimal.Round(decimal.Parse(dr["wlz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["tdzzb"] = decimal.Round(decimal.Parse(dr["tdz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["dqzzb"] = decimal.Round(decimal.Parse(dr["dqz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["zqzzb"] = decimal.Round(decimal.Parse(dr["zqz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                            dr["xqzzb"] = decimal.Round(decimal.Parse(dr["xqz"].ToString()) / decimal.Parse(dr["zjz"].ToString()) * 100, 2) + "%";
                        }
                        else
                        {
                            // With a zero total every ratio is reported as the literal "0%", even
                            // if the source value is nonzero.
                            dr["gdzzb"] = "0%";
                            dr["sdzzb"] = "0%";
                            dr["xdzzb"] = "0%";
                            dr["ydzzb"] = "0%";
                            dr["zdzzb"] = "0%";
                            dr["cdzzb"] = "0%";
                            dr["yjzzb"] = "0%";
                            dr["byjzzb"] = "0%";
                            dr["lszzb"] = "0%";
                            dr["wqzzb"] = "0%";
                            dr["ylzzb"] = "0%";
                            dr["elzzb"] = "0%";
                            dr["slzzb"] = "0%";
                            dr["silzzb"] = "0%";
                            dr["wlzzb"] = "0%";
                            dr["tdzzb"] = "0%";
                            dr["dqzzb"] = "0%";
                            dr["zqzzb"] = "0%";
                            dr["xqzzb"] = "0%";
                        }
                    }
                    #endregion

                    // The modified DataTable itself is the response data, so the client sees the
                    // original columns followed by the nineteen ratio columns.
                    return Success("请求成功！", data);
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the client; the stack trace and exception
                // type are dropped.
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion

        #region 获取桥梁统计服务数据 2017.3.20
        /// <summary>
        /// 获取桥梁统计服务数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns>返回请求结果</returns>
        [HttpGet]
        public HttpResponseMessage GetQlSumListGYDW(string queryJson)
        {
            try
            {
                var response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // Unlike GetQlSumList, the table is returned exactly as the business layer
                    // produced it, with no derived ratio columns.
                    var data = qlbll.GetQlSumListGYDW(queryJson);
                    return Success("请求成功！", data);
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


        #region 获取桥梁统计服务数据 2017.3.20
        /// <summary>
        /// 获取桥梁统计服务数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns>返回请求结果</returns>
        [HttpGet]
        public HttpResponseMessage GetQlSumListXZQH(string queryJson)
        {
            try
            {
                var response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // Same validate, query and wrap sequence as the other statistics actions,
                    // returning the business result as is.
                    var data = qlbll.GetQlSumListXZQH(queryJson);
                    return Success("请求成功！", data);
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

        #region 获取桥梁统计服务数据 2017.3.20
        /// <summary>
        /// 获取桥梁统计服务数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns>返回请求结果</returns>
        [HttpGet]
        public HttpResponseMessage GetQl_TJDW_SumList(string queryJson)
        {
            try
            {
                var response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // Same validate, query and wrap sequence, passing queryJson through unchanged.
                    var data = qlbll.GetQl_TJDW_SumList(queryJson);
                    return Success("请求成功！", data);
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

        #region 获取桥梁统计服务数据 2017.4.14
        /// <summary>
        /// 获取桥梁统计服务数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns>返回请求结果</returns>
        [HttpGet]
        public HttpResponseMessage GetQl_XZQH_SumList(string queryJson)
        {
            try
            {
                var response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // Same validate, query and wrap sequence, passing queryJson through unchanged.
                    var data = qlbll.GetQl_XZQH_SumList(queryJson);
                    return Success("请求成功！", data);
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


        #region 获取桥梁列表 2017.2.5
        /// <summary>
        /// 获取桥梁列表
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns>返回请求结果</returns>
        [HttpGet]
        public HttpResponseMessage GetItemQl(string queryJson)
        {
            try
            {
                var response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // Timing starts before the pagination is parsed, so costtime covers both
                    // parsing and the page query.
                    Stopwatch watch = CommonHelper.TimerStart();
                    // Paging values are read from the same queryJson that is handed to GetPageList.
                    var pagination = GetQueryPagination(queryJson);
                    // A new QLBLL is made here instead of using the qlbll field, which is of a
                    // different type.
                    var data = new QLBLL().GetPageList(pagination, queryJson);
                    // The paging values are read from pagination only after GetPageList has
                    // returned, and TimerEnd runs while this object is built, which stops the
                    // timer at that point.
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

        #region 保存桥梁 2017.2.5
        /// <summary>
        /// 保存桥梁
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>返回保存结果</returns>
        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage SaveItemQl([FromBody]Models.QL obj)
        {
            try
            {
                // The bound model is turned back into a JSON string so that it can go through the
                // same CheckQueryParams check as the GET actions.
                string res = JsonHelper.GetJson<Models.QL>(obj);
                var response = CheckQueryParams(res);
                if (response.IsEmpty())
                {
                    // The entity is read from the strEntity property of that JSON; if the property
                    // is missing, the indexer yields null, the ToString call throws, and the catch
                    // reports a failure.
                    QLEntity entity = Util.Json.ToObject<QLEntity>((JObject.Parse(res)["strEntity"]).ToString());
                    // The entity's own Form_id is passed as the key alongside the entity, so what
                    // SaveForm receives depends on what the client put in that field.
                    new QLBLL().SaveForm(entity.Form_id, entity);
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
