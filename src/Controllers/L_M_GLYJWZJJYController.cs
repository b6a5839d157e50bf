/*
 * Reads D_M_GLYJWZJJY rows and D_C_YHJJLB entries through one L_M_GLYJWZJJY_BLL, and writes edited
 * D_M_GLYJWZJJY rows back through a POST action. The two GET actions pass queryJson to the BLL
 * once CheckQueryParams gives an empty response, and return Success with the list. Update first
 * turns the posted model into JSON so the same check applies. It then pulls the strChildEntitys
 * and theme fields out of that JSON before calling the BLL. Every action turns exceptions into
 * Error responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Mvc;
using Newtonsoft.Json.Linq;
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
    /// L_M_GLYJWZJJY 的摘要说明。
    /// </summary>
    public class L_M_GLYJWZJJYController : ApiControllerBase
    {
        private L_M_GLYJWZJJY_BLL bll = new L_M_GLYJWZJJY_BLL();

        #region 获取数据

        #region 查询当前编号养护管理单位一级结构

        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetSelectGLYJWZJJYByDqbh(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {

                    List<Data_Class.D_M_GLYJWZJJY> list = bll.SelectGLYJWZJJYByDqbh(queryJson);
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

        #region 查询severCode相应的优惠交接类别

        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetSelectAll_Yhjjlb(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {

                    List<Data_Class.D_C_YHJJLB> list = bll.SelectAll_Yhjjlb(queryJson);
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

        #region 增加、修改
        [AjaxOnly(false)]
        [System.Web.Http.HttpPost]
        public HttpResponseMessage Update(Models.L_M_GLYJWZJJY obj)
        {
            try
            {
                // Serialising the bound model yields JSON text that CheckQueryParams and
                // JObject.Parse can read the same way as a GET query string.
                string queryJson = JsonHelper.GetJson(obj);

                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {

                    JObject jo = JObject.Parse(queryJson);
                    // The JObject indexer returns null for a key the JSON lacks rather than
                    // throwing, so missing fields show up as null tokens here.
                    var childEntitys = jo["strChildEntitys"];
                    var theme = jo["theme"];

                    // When IsEmpty reports the child entries as empty, the action answers 参数错误！
                    // and neither parses nor saves anything.
                    if (!childEntitys.IsEmpty())
                    {
                        // ToString gives JSON text either way: for a nested array it is the
                        // serialised array, and for a string value it is the string itself. Both
                        // shapes therefore reach Util.Json.ToList as JSON.
                        List<Data_Class.D_M_GLYJWZJJY> list = Util.Json.ToList<Data_Class.D_M_GLYJWZJJY>(childEntitys.ToString());
                        // The theme is passed as text; if it is missing, theme is null and ToString
                        // throws, which becomes the generic failure response.
                        bll.Update(list, theme.ToString());
                        // The reply carries no data. It only tells the caller that Update returned
                        // without throwing.
                        return this.Success("操作成功。");
                    }
                    else
                    {
                        return this.Error("参数错误！");
                    }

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
