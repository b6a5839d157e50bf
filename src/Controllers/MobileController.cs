/*
 * Returns attachment records for one key. It reads keyValue from queryJson after CheckQueryParams
 * passes and hands its string form to OA_FileInfoBLL.GetMobileList.
 */
using Newtonsoft.Json.Linq;
using EvlaTro.Application.Busines.OAManage;
using EvlaTro.Application.Entity.OAManage;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using EvlaTro.Application.Busines.SystemManage;
using EvlaTro.Util;
using EvlaTro.Util.Extension;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 移动端
    /// </summary>
    public class MobileController : ApiControllerBase
    {
        OA_FileInfoBLL oa_fileinfobll = new OA_FileInfoBLL();


        /// <summary>
        /// 获取附件列表
        /// </summary>
        /// <param name="queryJson">keyValue.主键；</param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetAttachment(string queryJson)
        {
            try
            {
                HttpResponseMessage response = this.CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    object keyValue = JObject.Parse(queryJson)["keyValue"];
                    // A missing or empty keyValue gets a parameter error. Otherwise its string
                    // form is the only argument to GetMobileList.
                    if (!keyValue.IsEmpty())
                    {
                        IEnumerable<OA_FileInfoEntity> data = oa_fileinfobll.GetMobileList(keyValue.ToString());
                        return Success("请求成功！", data);
                    }
                    else
                    {
                        return Error("请求失败！", "参数错误！");
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                // JSON parse failures and business-layer errors both end here as an error response
                // carrying the exception message.
                return Error("请求失败！", ex.Message);
            }

        }
    }
}
