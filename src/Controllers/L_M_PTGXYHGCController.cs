/*
 * Exposes Web API endpoints for D_M_PTGXYHGC records via one BLL field. Four GET actions validate
 * queryJson with CheckQueryParams and forward it: two return lists, one returns a single record
 * and one returns a boolean. The POST Save action serializes its model, reads strEntity and theme,
 * converts strEntity into one record and passes it to the update method. When the check response
 * is not empty, it is returned as is, and any exception becomes an Error response carrying the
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
    /// All five actions share this one BLL field and differ only in the BLL method they call and
    /// the result type.
    /// </summary>
    public class L_M_PTGXYHGCController : ApiControllerBase
    {
        /// <summary>
        /// 普通管理信用与发展规划公次bll（2014-10-16）
        /// </summary>
        L_M_PTGXYHGC_BLL L_M_PTGXYHGC_BLL = new L_M_PTGXYHGC_BLL();


        /// <summary>
        /// 得到数据根据编送时间（2014-10-16）
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectPtgxyhgc_bssj(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Returns a list of records; how the query string selects them is decided by
                    // the BLL.
                    List<Data_Class.D_M_PTGXYHGC> result = L_M_PTGXYHGC_BLL.SelectPtgxyhgc_bssj(queryJson);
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
        /// 普通管理信用与发展规划(2014-10-16)
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectPtgxyghc(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // This action returns one record, while GetSelectPtgxyhgc below returns a
                    // list; the two method names differ only in the order of a few letters.
                    Data_Class.D_M_PTGXYHGC result = L_M_PTGXYHGC_BLL.SelectPtgxyghc(queryJson);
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
        /// 检查普通管理信用与发展规划中的企业数据在公用数据库中有没有信用评级数据，有的话结搅和记录结果，没有的话记录失败(2014-10-16)
        /// </summary>
        /// <param name="queryJson">
        /// objid: 在公用数据库中企业和信用评级签定的中间表id
        /// id:  信用评级的id
        /// xmjbid:项目基本信息表的主键
        /// </param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetIsInputPTGXYHGC(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // The boolean from the BLL is wrapped in the success response; the controller
                    // adds no meaning to true or false.
                    bool IsClear = L_M_PTGXYHGC_BLL.IsInputPTGXYHGC(queryJson);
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

        /// <summary>
        /// 普通管理普通管理公次(2014-10-16)
        /// </summary>
        /// <param name="obj">
        /// strEntity:{
        /// 	id:普通管理公次中的数据表id，（为空的时候表式没有插入到数据库中）
        /// 	objid：在公用数据库中企业和信用评级签定的中间表的id
        /// 	xmjbid：项目基本信息表的主键
        /// 	pjqx：项目开始年份
        /// 	bdqy：银行或者企业
        /// 	HDFXM：红灯风险名称
        /// 	jlbd：增减变动
        /// 	dqz：当期值
        /// 	sqz：上期值
        /// 	btbqk：本同比情况
        /// 	khczs：跨行次指数
        /// 	gjdjz：过街等级值
        /// 	DCQS：打磨测球死。这个属性主要前端表格中使用，显示当前闭合为1的选项。。。
        /// 	slpsz：及时评审值
        /// 	slqdz：索赔情况值
        /// 	rzpzz：人赠破值
        /// 	xyfxdj：信用风险等级
        /// 	xyfxfz：信用风险分值
        /// 	DYXFX：抵押性风险最大的方法温切线
        /// }
        /// </param>
        /// <returns></returns>
        [AjaxOnly(false)]
        [HttpPost]
        public HttpResponseMessage Save(L_M_PTGXYHGC obj)
        {

            try
            {

                var queryJson = JsonHelper.GetJson<L_M_PTGXYHGC>(obj);
                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {

                    JObject contentObj = JObject.Parse(queryJson);
                    var objdr = contentObj["strEntity"];
                    var objTheme = contentObj["theme"]; //当前主题
                    if (!objdr.IsEmpty())
                    {
                        // A single record is built from strEntity; the many fields listed in the
                        // parameter docs pass through inside it unchanged.
                        Data_Class.D_M_PTGXYHGC sourceData = Util.Json.ToObject<Data_Class.D_M_PTGXYHGC>(objdr.ToString());

                        // The record and the theme string go to the update method. A body without
                        // a theme property makes this ToString throw, and the catch turns that
                        // into 请求失败.
                        L_M_PTGXYHGC_BLL.UpdatePtgxyhgc(sourceData, objTheme.ToString());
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
        /// 得到表(2015-11-16)
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetSelectPtgxyhgc(string queryJson)
        {

            try
            {

                var cp = CheckQueryParams(queryJson);
                if (cp.IsEmpty())
                {
                    // Returns a list of D_M_PTGXYHGC, unlike GetSelectPtgxyghc above, which
                    // returns a single record.
                    List<Data_Class.D_M_PTGXYHGC> result = L_M_PTGXYHGC_BLL.SelectPtgxyhgc(queryJson);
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



    }
}
