/*
 * Serves the parts of one report from L_C_TJDW_BLL through separate GET requests. Two actions
 * return DataTables, one for the first row and one for the remaining rows, and a third returns a
 * single D_C_TJDW entity chosen by queryJson. Each action passes the raw queryJson to the BLL only
 * after CheckQueryParams gives an empty response. Each returns that response otherwise. Any
 * exception is turned into an Error response with its message.
 */
using System;
using System.Data;
using System.Net.Http;
using System.Web.Http;
using EvlaTro.Application.Busines.ProjBaseManage;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Data.Repository;
using EvlaTro.SOA.SSO.Models;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;
namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// L_C_TJDW 的摘要说明。
    /// </summary>
    public class L_C_TJDWController : ApiControllerBase
    {
        private L_C_TJDW_BLL l_C_TJDW_BLL = new L_C_TJDW_BLL();

        #region 年度里程治理成果表

        #region 第一行数据查询

        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetSelectTjdwRank1(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {

                    // The DataTable goes to Success untouched. Its columns and rows are whatever
                    // SelectTjdwRank1 produces.
                    DataTable list = l_C_TJDW_BLL.SelectTjdwRank1(queryJson);
                    return Success("请求成功！", list);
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

        #region 除一行其他数据查询

        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetSelectTjdwRank2_3(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {

                    // This is fetched by a separate request from GetSelectTjdwRank1. Each request
                    // runs its own check and query, so the two tables are not read together.
                    DataTable list = l_C_TJDW_BLL.SelectTjdwRank2_3(queryJson);
                    return Success("请求成功！", list);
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

        #region 查询当前等级并编号相对应的单位

        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetSelectTJDWByDqbh(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {

                    // A single entity rather than a list is returned. If SelectTJDWByDqbh yields
                    // null, that null becomes the Success payload unchanged.
                    Data_Class.D_C_TJDW entity = l_C_TJDW_BLL.SelectTJDWByDqbh(queryJson);
                    return Success("请求成功！", entity);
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

        #endregion

    }
}
