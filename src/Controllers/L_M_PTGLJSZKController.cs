/*
 * Serves Web API endpoints for D_M_PTGLJSZK records and their D_C_PTGLJSZKLB list entries. Each of
 * the two kinds of data has its own BLL field. The two GET actions validate queryJson with
 * CheckQueryParams and forward the untouched string to the matching BLL. The POST Update action
 * serializes its model, reads strChildEntitys and theme, and sends the rows to the record BLL.
 * Check failures are returned as they are, and exceptions become Error responses with the
 * exception message.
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
    /// Two BLL fields live side by side: one for the records and one for the list entries. Each
    /// action uses only one of them.
    /// </summary>
    public class L_M_PTGLJSZKController : ApiControllerBase
    {
        /// <summary>
        /// 普通管理技术质控bll（2014-10-16）
        /// </summary>
        L_M_PTGLJSZK_BLL L_M_PTGLJSZK_BLL = new L_M_PTGLJSZK_BLL();

        /// <summary>
        /// 普通管理技术质控list bll（2014-11-20）
        /// </summary>
        L_C_PTGLJSZKLB_BLL L_C_PTGLJSZKLB_BLL = new L_C_PTGLJSZKLB_BLL();


        /// <summary>
        /// 普通管理技术质控(2014-10-16)
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectPtgljszk(string queryJson)
        {

            try
            {

                // Validation runs on the raw string before any BLL call, so a rejected query never
                // reaches the database layer.
                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Returns the rows for the query as a list, passed to Success without further
                    // shaping.
                    List<Data_Class.D_M_PTGLJSZK> result = L_M_PTGLJSZK_BLL.SelectPtgljszk(queryJson);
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
        /// 得到全部的技术质控项目(2014-10-16)
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllPtgljszklbList(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Uses the list BLL instead of the record BLL, so the result type is
                    // D_C_PTGLJSZKLB rather than D_M_PTGLJSZK.
                    List<Data_Class.D_C_PTGLJSZKLB> result = L_C_PTGLJSZKLB_BLL.SelectAllPtgljszklbList(queryJson);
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
        /// 普通管理技术质控(2014-10-16)
        /// </summary>
        /// <param name="obj">
        /// strChildEntitys[i]:{
        /// 	id:  普通管理技术质控数据的id,如果为空那么就表明数据是没有保存到数据库中的。
        /// 	sjbjfdwid:施工单位、监理单位主键
        /// 	pjqx：项目开始年份
        /// 	xmflid：项目分类id
        /// 	xmjbid：项目基本信息Id
        /// 	kkmc:项目名称
        /// 	jsqfzhd:技术质控文件编号
        /// 	bssj:表送时间
        ///    dqbh:当前编号
        /// }
        /// </param>
        /// <returns></returns>
        [AjaxOnly(false)]
        [HttpPost]
        public HttpResponseMessage Update(L_M_PTGLJSZK obj)
        {

            try
            {

                // The model is converted back to JSON so the POST body can go through the same
                // CheckQueryParams check as a GET query string.
                var queryJson = JsonHelper.GetJson<L_M_PTGLJSZK>(obj);
                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {

                    JObject contentObj = JObject.Parse(queryJson);
                    var objChildEntitys = contentObj["strChildEntitys"];
                    var objTheme = contentObj["theme"]; //当前主题
                    // An empty strChildEntitys stops the request with 参数错误 before any write
                    // happens.
                    if (!objChildEntitys.IsEmpty())
                    {
                        // Every element of the array becomes one D_M_PTGLJSZK. Per the parameter
                        // docs, rows with an empty id are new, but they travel in the same list as
                        // existing ones.
                        List<Data_Class.D_M_PTGLJSZK> sourceChildData = Util.Json.ToList<Data_Class.D_M_PTGLJSZK>(objChildEntitys.ToString());

                        // The theme string is passed along with the rows; it must be present, or
                        // the ToString call throws and the catch answers 请求失败.
                        L_M_PTGLJSZK_BLL.Update(sourceChildData, objTheme.ToString());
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
