/*
 * Exposes Web API endpoints for D_M_GYJGZG rows through one BLL field. Three GET actions validate
 * the raw queryJson with CheckQueryParams and hand it to the BLL: two return lists and one returns
 * an integer. The POST Update action serializes its bound model to JSON and reads a
 * strChildEntitys array plus a theme value. It converts the array to a list of rows and sends the
 * whole list and the theme to the BLL in one call. A failed check response is returned as is, and
 * exceptions become Error responses carrying their message.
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
    /// Relies on ApiControllerBase for CheckQueryParams, Success and Error. No state is kept here
    /// beyond the BLL field.
    /// </summary>
    public class L_M_GYJGZGController : ApiControllerBase
    {
        /// <summary>
        /// 公用结构组构(2014-11-24)
        /// </summary>
        L_M_GYJGZG_BLL GYJGZGbll = new L_M_GYJGZG_BLL();

        /// <summary>
        /// 律筑质检(2014-11-24)
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectGyjgzg_By_Dqbh(string queryJson)
        {

            try
            {

                // The check result is an HttpResponseMessage; IsEmpty on it decides whether the
                // query goes on to the BLL.
                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // The list from the BLL is handed to Success untouched; filtering and ordering
                    // happen in the BLL.
                    List<Data_Class.D_M_GYJGZG> result = GYJGZGbll.SelectGyjgzg_By_Dqbh(queryJson);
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
        /// Has the same steps as GetSelectGyjgzg_By_Dqbh; the two differ only in the BLL method
        /// called.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectGyjgzg_By_DqbhSN(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    List<Data_Class.D_M_GYJGZG> result = GYJGZGbll.SelectGyjgzg_By_DqbhSN(queryJson);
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
        /// 公共结构组构(2014-11-24)
        /// </summary>
        /// <param name="obj">objid：公用数据库中企业的基本信息表中的id
        /// 				    dqbh：项目的编号
        /// strChildEntitys[i]:{
        ///   id:公共结构表中数据的主键为空表示此行数据没有插入，
        /// 	objid：公用数据库中企业的基本信息表中的id
        /// 	c1:指标
        /// 	c6:加权
        /// 	c7:打分
        /// 	c8:加权后得分
        /// 	c9:备注
        ///        TYLB：类别（1：综合结构指标分析和2：协调程度指标）
        /// 	}
        /// </param>
        /// <returns></returns>
        [AjaxOnly(false)]
        [HttpPost]
        public HttpResponseMessage Update(L_M_GYJGZG obj)
        {

            try
            {

                // Serializing the bound model lets the POST body pass the same string check used
                // for query strings.
                var queryJson = JsonHelper.GetJson<L_M_GYJGZG>(obj);
                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {

                    JObject contentObj = JObject.Parse(queryJson);
                    // Update expects an array of rows here, unlike the single strEntity object
                    // read by the Save actions of other controllers.
                    var objChildEntitys = contentObj["strChildEntitys"];
                    var objTheme = contentObj["theme"]; //当前主题
                    if (!objChildEntitys.IsEmpty())
                    {
                        // Per the parameter docs, a row with an empty id has not been inserted
                        // yet. The controller does not split new rows from existing ones and
                        // leaves that choice to the BLL.
                        List<Data_Class.D_M_GYJGZG> sourceChildData = Util.Json.ToList<Data_Class.D_M_GYJGZG>(objChildEntitys.ToString());

                        // All rows go to the BLL in one call with the same theme string; a missing
                        // theme property makes this ToString throw into the catch.
                        GYJGZGbll.Update(sourceChildData, objTheme.ToString());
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


        /// <summary>
        /// 检查公用结构组构中的数据是否存在，有结果没有结搅(2014-11-24)
        /// </summary>
        /// <param name="queryJson">
        /// dj:等级（1：结果和0：结搅）
        /// pjqx:项目开始年份
        /// xmjbid:项目基本信息表的id
        /// wg_id:项目文过中间表的id
        /// </param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetIsInputGxFgx(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // The integer from the BLL is returned to the client unchanged; this action
                    // does not interpret its value.
                    int IsClear = GYJGZGbll.IsInputGxFgx(queryJson);
                    return Success("请求成功！", IsClear);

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
