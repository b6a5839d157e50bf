/*
 * Handles Web API requests for D_M_PTGSGXGLFWSSMX detail records through one BLL field. Two GET
 * actions validate queryJson with CheckQueryParams and return lists from the BLL. Two POST
 * actions, Remove and Save, share the same steps: serialize the bound model, read strEntity and
 * theme, and convert strEntity into one record. Remove then calls the delete method and Save calls
 * the save method. Check failures go back as they are, and exceptions become Error responses with
 * their message.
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
    /// The class has four actions, all using the same BLL field: two reads, one delete and one
    /// save.
    /// </summary>
    public class L_M_PTGSGXGLFWSSMXController : ApiControllerBase
    {
        /// <summary>
        /// 普通管理施工、协助管理，服务、设施和资产管理明细（2014-11-29）
        /// </summary>
        L_M_PTGSGXGLFWSSMX_BLL L_M_PTGSGXGLFWSSMX_BLL = new L_M_PTGSGXGLFWSSMX_BLL();

        /// <summary>
        /// 普通管理施工、协助管理，服务、设施和资产管理明细明细（2014-12-1）
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectPtgsgxglfwssmx(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Returns a list even for a single match; the raw query string is what the BLL
                    // filters on.
                    List<Data_Class.D_M_PTGSGXGLFWSSMX> result = L_M_PTGSGXGLFWSSMX_BLL.SelectPtgsgxglfwssmx(queryJson);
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
        /// 得到普通管理企业纳税明细根据Guid(2014-12-1)
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectPtgsgxglfwssmxByGuid(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Also returns a list, though its name points at one key; how the key is taken
                    // from queryJson is left to the BLL.
                    List<Data_Class.D_M_PTGSGXGLFWSSMX> result = L_M_PTGSGXGLFWSSMX_BLL.SelectPtgsgxglfwssmxByGuid(queryJson);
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
        /// 普通管理施工、协助管理，服务、设施和资产管理明细（2014-12-1）
        /// </summary>
        /// <param name="obj">
        /// strEntity:{
        ///    id:普通管理施工、协助管理，服务、设施和资产管理明细的主键id
        ///    objid:文过和项目的关系编号（前台保存使用项目文过的columns中的key，表格传这个参数过来）
        /// }
        /// </param>
        /// <returns></returns>
        [AjaxOnly(false)]
        [HttpPost]
        public HttpResponseMessage Remove(L_M_PTGSGXGLFWSSMX obj)
        {

            try
            {

                // The model is serialized so the POST body passes the same CheckQueryParams check
                // as a query string.
                var queryJson = JsonHelper.GetJson<L_M_PTGSGXGLFWSSMX>(obj);
                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {

                    JObject contentObj = JObject.Parse(queryJson);
                    var objdr = contentObj["strEntity"];
                    var objTheme = contentObj["theme"]; //当前主题
                    if (!objdr.IsEmpty())
                    {
                        // Only strEntity is used to build the record to delete; any other
                        // top-level fields of the body are ignored.
                        Data_Class.D_M_PTGSGXGLFWSSMX sourceData = Util.Json.ToObject<Data_Class.D_M_PTGSGXGLFWSSMX>(objdr.ToString());

                        // The delete receives the whole parsed record plus the theme, not just an
                        // id. Which fields identify the row is decided by the BLL.
                        L_M_PTGSGXGLFWSSMX_BLL.DeletePtgsgxglfwssmx(sourceData, objTheme.ToString());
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
        /// 无则添加，有则修改(2014-12-1)
        /// </summary>
        /// <param name="obj">strEntity{
        ///    id:普通管理施工、协助管理，服务、设施和资产管理明细的主键id
        ///    objid:文过和项目的关系编号（前台保存使用项目文过的columns中的key，表格传这个参数过来）
        ///       ndz:年份
        ///       dz:第几周
        ///       sj:日期
        ///       FWSSMC:服务设施名称
        ///       blmj:测量面积
        ///       sjckdl:实际抽水总流量
        ///       zkr:抄表人
        ///       bz:备注
        /// }</param>
        /// <returns></returns>
        [AjaxOnly(false)]
        [HttpPost]
        public HttpResponseMessage Save(L_M_PTGSGXGLFWSSMX obj)
        {

            try
            {

                // Goes through the same validation and parsing steps as Remove, so both actions
                // reject an empty strEntity with 参数错误.
                var queryJson = JsonHelper.GetJson<L_M_PTGSGXGLFWSSMX>(obj);
                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {

                    JObject contentObj = JObject.Parse(queryJson);
                    var objdr = contentObj["strEntity"];
                    var objTheme = contentObj["theme"]; //当前主题
                    if (!objdr.IsEmpty())
                    {
                        // One D_M_PTGSGXGLFWSSMX is built from strEntity; fields from the
                        // parameter docs such as ndz, dz and sj travel inside it.
                        Data_Class.D_M_PTGSGXGLFWSSMX sourceData = Util.Json.ToObject<Data_Class.D_M_PTGSGXGLFWSSMX>(objdr.ToString());

                        // The insert-or-update choice named in the summary happens inside
                        // SavePtgsgxglfwssmx; the controller sends the same object in both cases.
                        L_M_PTGSGXGLFWSSMX_BLL.SavePtgsgxglfwssmx(sourceData, objTheme.ToString());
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
