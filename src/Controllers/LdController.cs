/*
 * Serves summary report tables over HTTP GET. Most actions call one Ld_BLL method with the raw
 * queryJson and return its DataTable unchanged. GetLDSumList and GetLd_TJDW_SumList instead add
 * percentage-share columns before replying. The two detail actions at the end use a separate
 * L_V_ALLLDBLL and return D_V_ALLLD lists. Every action is gated by CheckQueryParams, and every
 * exception is caught and returned as an Error response with its message. Shares are computed with
 * decimal arithmetic on values parsed from the cells' text, rounded to two places and suffixed
 * with %.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Web.Http;
using System.Web.Mvc;
using EvlaTro.Application.Busines.ProjBaseManage;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Data.Repository;
using EvlaTro.SOA.SSO.Controllers;
using EvlaTro.SOA.SSO.Models;
using EvlaTro.Util;
using EvlaTro.Util.Extension;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 统计列表数据
    /// </summary>
    public class LdController : ApiControllerBase
    {
        #region 获取数据

        /// <summary>
        /// One Ld_BLL per controller instance serves every report action in this region. The detail
        /// actions further down use LVALLBLL instead.
        /// </summary>
        Ld_BLL ldbll = new Ld_BLL();

        /// <summary>
        /// 单位汇总报表
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>获取列表数据</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetLDSumList(string queryJson)
        {
            try
            {
                // A non-empty response from CheckQueryParams is returned as the reply, and no BLL
                // call or share calculation happens.
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // GetLDSumList's result is converted to a DataTable so that share columns can
                    // be appended and then filled in row by row.
                    DataTable table = ldbll.GetLDSumList(queryJson).AsDataTable();
                    // Nineteen string columns are added, one for each source column used below,
                    // each named after its source with zb appended. They are strings because every
                    // value carries a trailing %. If the table already had a column with one of
                    // these names, Columns.Add would throw DuplicateNameException and the request
                    // would end in the error response.
                    table.Columns.Add("Gdlczb", typeof(System.String));
                    table.Columns.Add("Sdlczb", typeof(System.String));
                    table.Columns.Add("Xdlczb", typeof(System.String));
                    table.Columns.Add("Ydlczb", typeof(System.String));
                    table.Columns.Add("Zdlczb", typeof(System.String));
                    table.Columns.Add("Cdlczb", typeof(System.String));
                    table.Columns.Add("Gslczb", typeof(System.String));
                    table.Columns.Add("Yijilczb", typeof(System.String));
                    table.Columns.Add("Erjilczb", typeof(System.String));
                    table.Columns.Add("Sanjilczb", typeof(System.String));
                    table.Columns.Add("Sijilczb", typeof(System.String));
                    table.Columns.Add("Dwailczb", typeof(System.String));
                    table.Columns.Add("Lqinglczb", typeof(System.String));
                    table.Columns.Add("Shnilczb", typeof(System.String));
                    table.Columns.Add("Jyilczb", typeof(System.String));
                    table.Columns.Add("Shshilczb", typeof(System.String));
                    table.Columns.Add("Shzhilczb", typeof(System.String));
                    table.Columns.Add("Zhpulczb", typeof(System.String));
                    table.Columns.Add("Wlumianlczb", typeof(System.String));
                    // A row whose Ldzlc is zero has no shares; its share columns stay empty.
                    foreach (DataRow dr in table.Rows)
                    {
                        // Ldzlc is read through ToString and decimal.Parse, so it must be text
                        // that parses as a decimal in the server's culture. A DBNull cell gives an
                        // empty string, Parse throws, and the whole request ends in the error
                        // response rather than skipping the row.
                        if (decimal.Parse(dr["Ldzlc"].ToString()) == 0) continue;
                        // Each share is source ÷ Ldzlc × 100, rounded to two places with
                        // decimal.Round's default banker's rounding, then given a % sign. With
                        // Gdlc 1 and Ldzlc 3, 1/3 × 100 = 33.333… rounds to 33.33 and is stored as
                        // "33.33%". A share of exactly 12.345 rounds to the even neighbour, 12.34.
                        dr["Gdlczb"] = (decimal.Round(decimal.Parse(dr["Gdlc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Sdlczb"] = (decimal.Round(decimal.Parse(dr["Sdlc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Xdlczb"] = (decimal.Round(decimal.Parse(dr["Xdlc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Ydlczb"] = (decimal.Round(decimal.Parse(dr["Ydlc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Zdlczb"] = (decimal.Round(decimal.Parse(dr["Zdlc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Cdlczb"] = (decimal.Round(decimal.Parse(dr["Cdlc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Gslczb"] = (decimal.Round(decimal.Parse(dr["Gslc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Yijilczb"] = (decimal.Round(decimal.Parse(dr["Yijilc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Erjilczb"] = (decimal.Round(decimal.Parse(dr["Erjilc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Sanjilczb"] = (decimal.Round(decimal.Parse(dr["Sanjilc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Sijilczb"] = (decimal.Round(decimal.Parse(dr["Sijilc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Dwailczb"] = (decimal.Round(decimal.Parse(dr["Dwailc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Lqinglczb"] = (decimal.Round(decimal.Parse(dr["Lqinglc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Shnilczb"] = (decimal.Round(decimal.Parse(dr["Shnilc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Jyilczb"] = (decimal.Round(decimal.Parse(dr["Jyilc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Shshilczb"] = (decimal.Round(decimal.Parse(dr["Shshilc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Shzhilczb"] = (decimal.Round(decimal.Parse(dr["Shzhilc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        dr["Zhpulczb"] = (decimal.Round(decimal.Parse(dr["Zhpulc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                        // Each share is rounded on its own, so the nineteen strings of one row
                        // need not add up to exactly 100% even when their sources sum to Ldzlc.
                        dr["Wlumianlczb"] = (decimal.Round(decimal.Parse(dr["Wlumianlc"].ToString()) / decimal.Parse(dr["Ldzlc"].ToString()) * 100, 2)).ToString() + "%";
                    }



                    return this.Success("请求成功！", table);

                }


                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                // A parse failure in any cell of any row lands here. No partial table is returned;
                // the client gets 请求失败！ with the message.
                return this.Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 共用单位报表
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>获取列表数据</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetLDSumListGYDW(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {


                    // Unlike GetLDSumList, this table is returned exactly as the BLL builds it,
                    // with no derived columns.
                    DataTable table = ldbll.GetLDSumListGYDW(queryJson);


                    return this.Success("请求成功！", table);

                }


                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 行政区划报表
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>获取列表数据</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetLDSumListXZQH(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {


                    // Also passed through untouched. Any grouping in this report comes from
                    // GetLDSumListXZQH itself.
                    DataTable table = ldbll.GetLDSumListXZQH(queryJson);


                    return this.Success("请求成功！", table);

                }


                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 统计单位汇总报表
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>获取列表数据</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetLd_TJDW_SumList(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {


                    // Apart from GetLDSumList, this is the only report that gains a computed
                    // column. Here zb holds each row's share of the ldlc total over the whole
                    // table.
                    DataTable table = ldbll.GetLd_TJDW_SumList(queryJson);
                    table.Columns.Add("zb", typeof(System.String));
                    // An empty result answers an empty table; with a total of zero the shares
                    // stay empty.
                    decimal ldlcsum = table.Rows.Count == 0 ? 0 : Convert.ToDecimal(table.Compute("SUM(ldlc)", ""));
                    foreach (DataRow dr in table.Rows)
                    {
                        // The total is the same for every row, so a zero total ends the loop at
                        // the first row instead of being tested again for each row.
                        if (ldlcsum == 0) break;
                        // The divisor is the table total, not a per-row total as in GetLDSumList.
                        // With ldlcsum 40, the row with ldlc 30 gets 30/40 × 100 = 75 and the row
                        // with 10 gets 25, each stored as a two-place string with a %. Rounding is
                        // banker's, as above.
                        dr["zb"] = (decimal.Round(decimal.Parse(dr["ldlc"].ToString()) / ldlcsum * 100, 2)).ToString() + "%";
                    }
                    return this.Success("请求成功！", table);

                }


                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 行政区划汇总报表
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>获取列表数据</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetLD_XZQH_SumList(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {


                    // Returned as GetLD_XZQH_SumList builds it. No shares are derived here, unlike
                    // the unit summary report.
                    DataTable table = ldbll.GetLD_XZQH_SumList(queryJson);


                    return this.Success("请求成功！", table);

                }


                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 管理段治理成果报表 年度共计
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>获取列表数据</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetYearGLJSDJLCTotalList(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {


                    // This action and the next two yearly reports differ only in the Ld_BLL method
                    // they call. Each passes queryJson through and returns the table unchanged.
                    DataTable table = ldbll.GetYearGLJSDJLCTotalList(queryJson);


                    return this.Success("请求成功！", table);

                }


                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 管理段治理成果报表 年度工程类型里程统计
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>获取列表数据</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetYearGLPZLXLCTotalList(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {


                    // Same pass-through path as GetYearGLJSDJLCTotalList; only the BLL method
                    // differs.
                    DataTable table = ldbll.GetYearGLPZLXLCTotalList(queryJson);


                    return this.Success("请求成功！", table);

                }


                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 管理段治理成果报表 年度管理段等级里程统计
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>获取列表数据</returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetYearGLXZDJLCTotalList(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {


                    // Same pass-through path again, with GetYearGLXZDJLCTotalList as the data
                    // source.
                    DataTable table = ldbll.GetYearGLXZDJLCTotalList(queryJson);


                    return this.Success("请求成功！", table);

                }


                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }
        #endregion

        #region 查询统计列表明细（表格查询表格全查询）

        /// <summary>
        /// ldbll and LVALLBLL are separate objects, both created with the controller instance. Only
        /// the two detail actions below use this one.
        /// </summary>
        private EvlaTro.Application.Busines.ProjBaseManage.L_V_ALLLDBLL LVALLBLL = new EvlaTro.Application.Busines.ProjBaseManage.L_V_ALLLDBLL();
        /// <summary>
        /// 查询统计列表明细方法
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetSelect_T_V_ALLLD_BY_LDMXCX(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // Rows come back as D_V_ALLLD objects rather than a DataTable, and the list is
                    // passed to Success without further work.
                    List<Data_Class.D_V_ALLLD> list = LVALLBLL.Select_T_V_ALLLD_BY_LDMXCX(queryJson);
                    return this.Success("请求成功！", list);

                }


                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 按条件查询普通干线
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetSelectPtgx(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // SelectPtgx returns the same D_V_ALLLD row type as the detail query above.
                    // The BLL picks the rows from queryJson.
                    List<Data_Class.D_V_ALLLD> list = LVALLBLL.SelectPtgx(queryJson);
                    return this.Success("请求成功！", list);

                }


                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return this.Error("请求失败！", ex.Message);
            }
        }
        #endregion
    }
}
