/*
 * Provides Web API endpoints for D_M_PTGLYHGC records through a single BLL field. Two GET actions
 * validate queryJson with CheckQueryParams and forward it: one returns D_C_PTGLYHGCLB list
 * entries, the other D_M_PTGLYHGC rows. The POST Update action serializes its bound model, reads a
 * strChildEntitys array and a theme value, and passes the parsed rows to the BLL. A check failure
 * is returned unchanged, and exceptions are turned into Error responses carrying the message.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using EvlaTro.SOA.SSO.Models;

using EvlaTro.Util.Log;
using EvlaTro.Util.Extension;

using EvlaTro.Application.Entity;
using Newtonsoft.Json.Linq;
using EvlaTro.Util;
using EvlaTro.Application.Busines.ProjBaseManage;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// Every action here uses the same BLL field, even the one that returns list-entry types.
    /// </summary>
    public class L_M_PTGLYHGCController : ApiControllerBase
    {

        /// <summary>
        /// 普通管理银行公次bll（2014-12-3）
        /// </summary>
        L_M_PTGLYHGC_BLL L_M_PTGLYHGC_BLL = new L_M_PTGLYHGC_BLL();

        /// <summary>
        /// 得到普通管理银行公次列表（2014-12-3）
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllPtglyhgclb(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // The list entries come from the record BLL; this controller has no separate
                    // list BLL.
                    List<Data_Class.D_C_PTGLYHGCLB> result = L_M_PTGLYHGC_BLL.SelectAllPtglyhgclb(queryJson);
                    return Success("请求成功！", result);

                }
                else
                {
                    return cp;
                }
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }


        /// <summary>
        /// 根据当前编号(2014-12-3)
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllPtglyhgcByDqbh(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Which part of queryJson selects the rows is decided by the BLL; the string
                    // is passed through without inspection.
                    List<Data_Class.D_M_PTGLYHGC> result = L_M_PTGLYHGC_BLL.SelectAllPtglyhgcByDqbh(queryJson);
                    return Success("请求成功！", result);

                }
                else
                {
                    return cp;
                }
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }


        /// <summary>
        /// 项目的基本信息通过公司id和年份得到公司名和年份（2014-10-16）
        /// </summary>
        /// <param name="obj">
        /// strChildEntitys[i]:{
        /// 	id:项目的基本信息中保存公司的名称信息id
        /// 	gsmc：公司的名称
        /// 	增加属性
        /// 	gsid:公司的id
        /// 	pjqx：年份
        /// 	xmjbid：项目的id
        /// }
        /// </param>
        /// <returns></returns>
        [AjaxOnly(false)]
        [HttpPost]
        public HttpResponseMessage Update(L_M_PTGLYHGC obj)
        {

            try
            {

                // Re-serializing the model lets the POST action reuse the same string check as the
                // GET actions.
                var queryJson = JsonHelper.GetJson<L_M_PTGLYHGC>(obj);
                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {

                    JObject contentObj = JObject.Parse(queryJson);
                    var objChildEntitys = contentObj["strChildEntitys"];
                    var objTheme = contentObj["theme"]; //当前主题
                    // An empty row array is answered with 参数错误 and nothing is written.
                    if (!objChildEntitys.IsEmpty())
                    {
                        // All rows are parsed in one step; a malformed element makes ToList throw,
                        // and the catch reports the failure.
                        List<Data_Class.D_M_PTGLYHGC> sourceChildData = Util.Json.ToList<Data_Class.D_M_PTGLYHGC>(objChildEntitys.ToString());

                        // The list and the theme string go to the BLL together; the controller
                        // does not decide which rows are inserts and which are updates.
                        L_M_PTGLYHGC_BLL.Update(sourceChildData, objTheme.ToString());
                        return Success("操作成功。");
                    }
                    else
                    {
                        return Error("参数错误！");
                    }
                }
                else
                {
                    return cp;
                }
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }



    }
}
