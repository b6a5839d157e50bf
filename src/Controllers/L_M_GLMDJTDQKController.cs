/*
 * Provides one GET action that returns a single D_M_GLMDJTDQK entity from
 * L_M_GLMDJTDQK_BLL.SelectGlmdjtdqkByDqbh_Tjhj for the raw queryJson. CheckQueryParams must give
 * an empty response first; otherwise that response is returned. Any exception becomes an Error
 * response.
 */
using System;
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
    /// L_M_GLMDJTDQK 的摘要说明。
    /// </summary>
    public class L_M_GLMDJTDQKController : ApiControllerBase
    {
        private L_M_GLMDJTDQK_BLL L_M_GLMDJTDQK_BLL = new L_M_GLMDJTDQK_BLL();

        #region 获取数据

        #region 查询当前编号养护管理单位一级结构

        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetSelectGlmdjtdqkByDqbh_Tjhj(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {

                    // If the BLL returns null for a query with no match, the null is passed to
                    // Success as the payload, not reported as an error.
                    Data_Class.D_M_GLMDJTDQK entity = L_M_GLMDJTDQK_BLL.SelectGlmdjtdqkByDqbh_Tjhj(queryJson);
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
