/*
 * Exposes two GET actions that return lists from business-logic objects for a query-JSON string,
 * and one POST action that updates records. Every action first runs CheckQueryParams; a non-empty
 * result is sent back as is, so a failed check never reaches the business layer. Exceptions are
 * caught and turned into an Error response carrying the exception message. The POST action
 * re-serializes its bound model to JSON, reads the strChildEntitys array and the theme value, and
 * passes the deserialized list with the theme text to the update.
 */
using Data_Class;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using EvlaTro.Application.Busines.ProjBaseManage;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.SOA.SSO.Models;

namespace EvlaTro.SOA.SSO.Controllers.ProjBaseManage
{
    /// <summary>
    /// manage controller
    /// </summary>
    public class L_M_GLLHQKController : ApiControllerBase
    {
        /// <summary>
        /// Created per controller instance and shared by the by-number query and the update action.
        /// </summary>
        private L_M_GLLHQKBLL L_M_GLLHQKBLL = new L_M_GLLHQKBLL();
        /// <summary>
        /// Used only by GetSelectAllLhlb.
        /// </summary>
        private L_C_LHLB_BLL L_C_LHLB_BLL = new L_C_LHLB_BLL();
        #region 获取数据

        /// <summary>
        /// 按当前编号获取数据
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllGllhqkByDqbh(string queryJson)
        {
            try
            {

                // An empty response from the check means the parameters passed; any other response
                // is the rejection returned unchanged.
                HttpResponseMessage checkResult = CheckQueryParams(queryJson);
                if (checkResult.IsEmpty())
                {
                    // The raw queryJson string is handed to the business layer as is.
                    List<D_M_GLLHQK> data = L_M_GLLHQKBLL.SelectAllGllhqkByDqbh(queryJson);
                    return Success("请求成功！", data);
                }
                return checkResult;
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the client, alongside the failure text.
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 获取类别数据
        /// </summary>
        /// <param name="queryJson">查询参数</param>
        /// <returns>消息体</returns>
        [HttpGet]
        public HttpResponseMessage GetSelectAllLhlb(string queryJson)
        {
            try
            {
                HttpResponseMessage checkResult = CheckQueryParams(queryJson);

                if (checkResult.IsEmpty())
                {
                    List<D_C_LHLB> data = L_C_LHLB_BLL.SelectAllLhlb(queryJson);
                    return Success("请求成功！", data);
                }
                return checkResult;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }

        }


        #endregion

        #region 提交数据

        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="obj">{"theme":"主题","strChildEntitys":[array]
        /// }</param>
        /// <returns>返回操作结果</returns>
        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage Update(L_M_GLLHQK obj)
        {
            try
            {
                // The bound model is turned back into a JSON string so that the same string check
                // used by the GET actions can run on it.
                var queryJson = JsonHelper.GetJson(obj);

                var checkResult = CheckQueryParams(queryJson);
                if (checkResult.IsEmpty())
                {

                    //反序列化
                    var jobj = JObject.Parse(queryJson);

                    // Indexing a JObject with a missing key yields null rather than throwing.
                    var childEntitys = jobj["strChildEntitys"];
                    var theme = jobj["theme"];

                    if (!childEntitys.IsEmpty())
                    {
                        // The token's JSON text is deserialized into the entity list.
                        var childList = childEntitys.ToString().ToList<D_M_GLLHQK>();
                        // If theme is absent from the JSON, its token is null and ToString throws;
                        // the catch then returns "请求失败！".
                        L_M_GLLHQKBLL.Update(childList, theme.ToString());
                        return Success("操作成功。");
                    }

                    // Reached when strChildEntitys is empty, so no update is attempted.
                    return Error("参数错误！");
                }
                return checkResult;

            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        #endregion
    }
}
