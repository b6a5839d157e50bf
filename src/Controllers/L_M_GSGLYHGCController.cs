/*
 * Exposes Web API endpoints for the D_M_GSGLYHGC records, all backed by one BLL instance. Four GET
 * actions pass the raw queryJson string straight to the BLL and return its result. The POST action
 * serializes its bound model back to JSON, reads the strEntity and theme properties from it, and
 * passes them to an update call. Every action runs CheckQueryParams first and goes on only when
 * that response is empty. A non-empty response goes back to the caller unchanged. Any exception
 * from parsing or from the BLL is caught and returned as an Error response carrying the exception
 * message.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Collections.Generic;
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
    /// Gets CheckQueryParams, Success and Error from ApiControllerBase. Each of the five actions
    /// follows the same steps: validate, call the BLL, then wrap the result or the exception.
    /// </summary>
    public class L_M_GSGLYHGCController : ApiControllerBase
    {
        /// <summary>
        /// Built together with the controller. ASP.NET Web API creates a controller for each
        /// request, so this field is not shared across requests.
        /// </summary>
        L_M_GSGLYHGC_BLL L_M_GSGLYHGC_BLL = new L_M_GSGLYHGC_BLL();
        /// <summary>
        /// 检查信用汇报中的企业数据在公用数据库中有没有信用评级数据，有的话结搅和记录结果，没有的话记录失败(2014-10-21)
        /// </summary>
        /// <param name="queryJson">objid：在公用数据库中企业和信用评级签定的中间表
        /// 			id：信用评级的id
        /// 			xmjbid:企业的id</param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetIsInputGSGLYHGC(string queryJson)
        {

            try
            {

                // The controller never parses queryJson itself. The whole string is validated here
                // and then forwarded unchanged, so the BLL decides which keys it needs.
                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // The BLL answers with a plain boolean, so the client receives true or false
                    // inside the success wrapper rather than a record.
                    bool IsClear = L_M_GSGLYHGC_BLL.IsInputGSGLYHGC(queryJson);
                    return Success("请求成功！", IsClear);

                }
                else
                {
                    return cp;
                }
            }
            catch (Exception e)
            {
                // Only the exception's Message reaches the client; its type and stack trace are
                // not included in the response.
                return Error("请求失败！", e.Message);
            }
        }

        /// <summary>
        /// (2014-10-19)
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectGsglyhgc(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Returns a single record, not a list. Whatever the BLL returns is passed to
                    // Success as is.
                    Data_Class.D_M_GSGLYHGC result = L_M_GSGLYHGC_BLL.SelectGsglyhgc(queryJson);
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
        /// 转入工商管理或发展规划(2014-10-21)
        /// </summary>
        /// <param name="queryJson">
        /// ywlx: 业务类型（0：工商管理或者1：发展规划）
        /// objid：在公用数据库中企业和信用评级签定的中间表id
        /// xmjbid：项目基本信息表id
        /// </param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllGsglyhgcByDqbh_bssj(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Same steps as the other GET actions. Which fields of queryJson filter the
                    // list is decided inside the BLL, not here.
                    List<Data_Class.D_M_GSGLYHGC> result = L_M_GSGLYHGC_BLL.SelectAllGsglyhgcByDqbh_bssj(queryJson);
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
        /// 工商管理、银行和企业的可比信用与发展（2014-11-28）
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>

        [HttpGet]
        public HttpResponseMessage GetSelectAllGsglyhgcByDqbh(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Differs from GetSelectAllGsglyhgcByDqbh_bssj only in the BLL method it
                    // calls; validation and wrapping are identical.
                    List<Data_Class.D_M_GSGLYHGC> result = L_M_GSGLYHGC_BLL.SelectAllGsglyhgcByDqbh(queryJson);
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
        /// 更新数据(2014-11-28）
        /// </summary>
        /// <param name="obj">
        ///      ywlx: 业务类型（0：工商管理或者1：发展规划）
        /// strEntity:{
        ///            id: 工商银行和企业的可比信用id，用于用户在前端表格显示位置和修改使用
        ///            objid：在公用数据库中企业和信用评级签定的中间表id
        ///            xmjbid：项目基本信息表id
        ///            bdqy：银行企业，如：银行或企业
        ///            dyxfx：抵押性风险
        ///            dyxfx_mc：抵押性风险名称
        ///            dyxfx_fz：抵押性风险分值
        ///            DYXFX_ZB:抵押性风险指标
        ///            SYJZLBH:上一季度指数
        ///            DCMBGM:打磨表观密度
        ///            DCMRWJ:打磨内外径
        ///            DYXFX_ZT:抵押性风险状态
        /// }
        /// </param>
        /// <returns></returns>
        [AjaxOnly(false)]
        [HttpPost]
        public HttpResponseMessage Save(L_M_GSGLYHGC obj)
        {

            try
            {

                // The bound model is turned back into a JSON string so it can pass through the
                // same CheckQueryParams gate as the GET actions, whose input is already a string.
                var queryJson = JsonHelper.GetJson<L_M_GSGLYHGC>(obj);
                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {

                    // Parsing into a JObject lets the action pick out the two properties it needs
                    // by name.
                    JObject contentObj = JObject.Parse(queryJson);
                    var objdr = contentObj["strEntity"];
                    var objTheme = contentObj["theme"]; //当前主题
                    // Nothing is written unless strEntity has content. Otherwise the client gets
                    // 参数错误 and the BLL is never called.
                    if (!objdr.IsEmpty())
                    {
                        // Only strEntity becomes a D_M_GSGLYHGC. Other top-level fields such as
                        // ywlx are not read by this action.
                        Data_Class.D_M_GSGLYHGC sourceData = Util.Json.ToObject<Data_Class.D_M_GSGLYHGC>(objdr.ToString());

                        // theme is passed as a string. If the body has no theme property, the
                        // JObject indexer yields null and this ToString throws, which the catch
                        // turns into 请求失败.
                        L_M_GSGLYHGC_BLL.UpdateGsglyhgc(sourceData, objTheme.ToString());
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
