/*
 * Provides one GET action that returns the D_C_SHX_PT list from L_C_SHX_PT_BLL.SelectAllShxPt. It
 * passes queryJson on once CheckQueryParams gives an empty response, and returns the check's
 * response otherwise. Any exception becomes an Error reply with the exception message.
 */
using System;
using System.Collections.Generic;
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
    /// L_C_SHX_PT 的摘要说明。
    /// </summary>
    public class L_C_SHX_PTController : ApiControllerBase
    {
        /// <summary>
        /// The BLL instance lives as long as the controller instance. The field shares its name
        /// with its type's prefix, so L_C_SHX_PT in the action means this object.
        /// </summary>
        private L_C_SHX_PT_BLL L_C_SHX_PT = new L_C_SHX_PT_BLL();

        #region 获取数据

        #region 星型数据层查询

        [System.Web.Http.HttpGet]
        public HttpResponseMessage GetSelectAllShxPt(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    List<Data_Class.D_C_SHX_PT> list = L_C_SHX_PT.SelectAllShxPt(queryJson);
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
        #endregion
    }
}
