/*
 * Provides Web API endpoints for D_M_ZHSSHJTQK records and D_C_ZHSSHQTQKLB list entries. Each is
 * served by its own BLL field. Two GET actions validate queryJson with CheckQueryParams and
 * forward it to the matching BLL. The POST Update action serializes its model, reads
 * strChildEntitys and theme, and sends the parsed rows to the record BLL in one call. Check
 * failures are returned as they are, and exceptions become Error responses holding the exception
 * message.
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
    /// Holds two BLL fields; the list-entry BLL is used only by GetSelectAllZhsshqtqklb, and the
    /// record BLL is used by the other two actions.
    /// </summary>
    public class L_M_ZHSSHJTQKController : ApiControllerBase
    {
        /// <summary>
        /// 生活社会和经济情况bll（2014-10-9）
        /// </summary>
        L_M_ZHSSHJTQK_BLL L_M_ZHSSHJTQK_BLL = new L_M_ZHSSHJTQK_BLL();

        /// <summary>
        /// 综合社会和经济情况list bll（2014-12-1）
        /// </summary>
        L_C_ZHSSHQTQKLBBLL L_C_ZHSSHQTQKLBBLL = new L_C_ZHSSHQTQKLBBLL();

        /// <summary>
        /// 得到全部的综合社会和经济情况（2014-12-1）
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllZhsshqtqklb(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Uses the list-entry BLL, so the result type is D_C_ZHSSHQTQKLB, not the
                    // record type used below.
                    List<Data_Class.D_C_ZHSSHQTQKLB> result = L_C_ZHSSHQTQKLBBLL.SelectAllZhsshqtqklb(queryJson);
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
        /// 生活社会和经济情况(2014-10-9)
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectZhsshjtqk(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Uses the record BLL and returns its list untouched as the success payload.
                    List<Data_Class.D_M_ZHSSHJTQK> result = L_M_ZHSSHJTQK_BLL.SelectZhsshjtqk(queryJson);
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
        /// 生活社会和经济情况(2014-10-9)
        /// </summary>
        /// <param name="obj">strChildEntitys[i]{
        /// 	dwnd:年份
        /// 	xmjbid:项目的基本信息id
        /// 	id:生活社会和经济情况中保存数据的id,如果为空那么就表明数据没有保存到数据库中。procedureName:存储过程名字
        /// 	wdbh:文档的编号（和项目的档案盒中的文档左边树的list的id相等）
        /// 	zbmc:指标的名称
        /// 	dw:单位
        /// 	sjz:实际值
        /// 	ssbqk:本期内实绩占上年同期的变化情况
        /// }</param>
        /// <returns></returns>
        [AjaxOnly(false)]
        [HttpPost]
        public HttpResponseMessage Update(L_M_ZHSSHJTQK obj)
        {

            try
            {

                // Serializing the bound model produces the string that CheckQueryParams expects,
                // the same input type as on the GET actions.
                string queryJson = JsonHelper.GetJson<L_M_ZHSSHJTQK>(obj);
                // When the check fails, its response is returned directly and the body is never
                // parsed.
                HttpResponseMessage cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    JObject contentObj = JObject.Parse(queryJson);
                    var objChildEntitys = contentObj["strChildEntitys"];
                    var objTheme = contentObj["theme"]; //当前主题
                    if (!objChildEntitys.IsEmpty())
                    {
                        // Every element of strChildEntitys becomes one D_M_ZHSSHJTQK. Per the
                        // parameter docs, an empty id marks a row not yet saved, but the
                        // controller does not separate such rows.
                        List<Data_Class.D_M_ZHSSHJTQK> sourceChildData = Util.Json.ToList<Data_Class.D_M_ZHSSHJTQK>(objChildEntitys.ToString());
                        // All rows are sent in one call along with the theme string; the BLL
                        // decides how each row is written.
                        L_M_ZHSSHJTQK_BLL.Update(sourceChildData, objTheme.ToString());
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
