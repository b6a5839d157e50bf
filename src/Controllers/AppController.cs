/*
 * Serves the app's Web API. Most handlers take a JSON query string and run it through
 * CheckQueryParams. They then read the fields they need with ToJObject, call one of the business
 * objects held in the fields, and wrap the outcome with Success or Error from the base class. The
 * asset list, statistic, form and photo handlers switch on the query's type code to pick a
 * business method. The list and form handlers pass many result sets through DataTableToList, which
 * drops columns that the rule index table marks with EnabledStatus 2 or 3. The identify handlers
 * forward parameters to a GIS map service on the address that received the request and return its
 * JSON reply. The collection handlers store uploaded files under /upload/collect and may read the
 * first file as WKT geometry text before saving the record.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Web.Http;
using Data_Class;
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Busines.ProjBaseManage;
using EvlaTro.Application.Busines.TreeViewManage;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Application.Entity.ProjBaseManage;
using EvlaTro.SOA.SSO.Utils;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.Log;
using EvlaTro.Util.WebControl;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// Every handler returns an HttpResponseMessage built by Success or Error from
    /// ApiControllerBase. Inside the try blocks, an exception becomes an Error reply carrying
    /// e.Message rather than an unhandled server fault.
    /// </summary>
    public class AppController : ApiControllerBase
    {
        /// <summary>
        /// The business objects are created with the controller instance. Web API builds a
        /// controller per request, so none of their state outlives one call.
        /// </summary>
        private AppManageBLL appManageBLL = new AppManageBLL();

        /// <summary>
        /// collectitembll saves, lists, reads, deletes and checks collected items. collecttypebll
        /// is only used to look up the CodeType that names the upload folder.
        /// </summary>
        private CollectItem_BLL collectitembll = new CollectItem_BLL();
        private CollectType_BLL collecttypebll = new CollectType_BLL();

        /// <summary>
        /// Only DataTableToList uses this, to read the rule index rows that decide which columns
        /// are removed.
        /// </summary>
        private MapManageBLL _mapManagerBll = new MapManageBLL();
        /// <summary>
        /// Used for the action filter in GetSelectAllActionByMasterId and for the login-name check
        /// and insert in SignInMaster.
        /// </summary>
        private RuleBLL ruleBLL = new RuleBLL();

        #region 授权验证操作
        /// <summary>
        /// 为了验证Token是否有效是否准确
        /// 单独添加一个Success方法
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage Success()
        {
            return Success("测试通过！");
        }

        #endregion

        /// <summary>
        /// Returns the actions the rule layer lists for the master described in queryJson, narrowed
        /// to ActionTypeid 1006. Actions of every other type are dropped before the reply is built.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectAllActionByMasterId(string queryJson)
        {
                try
                {
                        // The handler continues only when IsEmpty reports the returned response as
                        // empty. Any other response is already an error reply and goes back to the
                        // client unchanged; the query-based handlers below all follow this
                        // pattern.
                        HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                        if (resMessage.IsEmpty())
                        {
                            //Action Grant = 1006  功能权限
                            var actions = ruleBLL.SelectAllActionByMasterId(queryJson).Where(t => t.ActionTypeid.Equals(1006));
                            return Success("请求成功！", actions);
                        }
                        else { return resMessage; }
                }
                catch (Exception e)
                {
                    // Parsing failures and exceptions from the rule query end here, so the client
                    // receives the message text in a normal Error reply.
                    return Error("请求失败！", e.Message);
                }
        }

        /// <summary>
        /// 测试错误返回
        /// 单独添加一个Error方法
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage Error()
        {
            return Error("测试通过！");
        }

        /// <summary>
        /// 获取分页列表数据
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetListJson(string queryJson)
        {
                try
                {
                    HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                    if (resMessage.IsEmpty())
                    {
                        // Both type and theme must be present. Only type is used in this method,
                        // to pick the business query; theme travels on inside queryJson.
                        JObject stat = queryJson.ToJObject();
                        if (stat["type"].IsEmpty() || stat["theme"].IsEmpty())
                        {
                            return Error("参数错误！");
                        }
                        var type = stat["type"].ToString();
                        // The Pagination object is built from the same queryJson and handed to
                        // each list call. Its total, page and records are read only after the
                        // switch, so any counts the list call writes into it reach the reply.
                        Pagination querypaginationobj = GetQueryPagination(queryJson);
                        dynamic list;
                        // The first five codes return the business layer's rows unchanged. The
                        // remaining codes go through DataTableToList with a label, such as 收费站,
                        // that selects which rule index rows apply to that set.
                        switch (type)
                        {
                            case "gl":
                                list = appManageBLL.GetRoadList(querypaginationobj, queryJson);
                                break;
                            case "ql":
                                list = appManageBLL.GetBridgeList(querypaginationobj, queryJson);
                                break;
                            case "hd":
                                list = appManageBLL.GetCulvertList(querypaginationobj, queryJson);
                                break;
                            case "sd":
                                list = appManageBLL.GetTunnelList(querypaginationobj, queryJson);
                                break;
                            case "dk":
                                list = appManageBLL.GetFerryList(querypaginationobj, queryJson);
                                break;
                            case "pjdk":
                                IEnumerable<M_T_V_Crossing> dataTable = appManageBLL.GetPJDKList(querypaginationobj, queryJson);
                                // DataTableToList returns null for an empty sequence, so list can
                                // be null even when the code is known.
                                list = DataTableToList(dataTable, "交道口");
                                break;
                            case "sfz":
                                IEnumerable<M_T_V_TollStation> dataTables = appManageBLL.GetSFZList(querypaginationobj, queryJson);
                                list = DataTableToList(dataTables, "收费站");
                                break;
                            case "jyz":
                                IEnumerable<M_T_V_GasStation> dataTablejyz = appManageBLL.GetJYZList(querypaginationobj, queryJson);
                                list = DataTableToList(dataTablejyz, "加油站");
                                break;
                            case "jdz":
                                IEnumerable<M_T_V_IntermodulationStation> dataTablejdz = appManageBLL.GetJDZList(querypaginationobj, queryJson);
                                list = DataTableToList(dataTablejdz, "观测站");
                                break;
                            case "yhgq":
                                IEnumerable<M_T_V_ConservationCenter> dataTableyhgq = appManageBLL.GetYHGQList(querypaginationobj, queryJson);
                                list = DataTableToList(dataTableyhgq, "养护中心");
                                break;
                            case "fwq":
                                IEnumerable<M_T_V_ServiceArea> dataTablefwq = appManageBLL.GetFWQList(querypaginationobj, queryJson);
                                list = DataTableToList(dataTablefwq, "服务区");
                                break;
                            case "zd":
                                IEnumerable<M_T_V_RoadRamp> dataTablezd = appManageBLL.GetZDList(querypaginationobj, queryJson);
                                list = DataTableToList(dataTablezd, "匝道");
                                break;
                            case "cxjcz":
                                IEnumerable<M_T_V_OverrunDetectionStation> dataTablecxjcz = appManageBLL.GetCXJCZList(querypaginationobj, queryJson);
                                list = DataTableToList(dataTablecxjcz, "超限检测站");
                                break;
                            case "lmj":
                                IEnumerable<M_T_V_DoorFrame> dataTablelmj = appManageBLL.GetLMJList(querypaginationobj, queryJson);
                                list = DataTableToList(dataTablelmj, "龙门架");
                                break;
                            case "bzbp":
                                IEnumerable<M_T_V_Signage> dataTablebzbp = appManageBLL.GetBZBPList(querypaginationobj, queryJson);
                                list = DataTableToList(dataTablebzbp, "标志标牌");
                                break;
                            // An unknown type is not treated as an error. The reply is still a
                            // success, with a null list next to whatever the Pagination holds.
                            default:
                                list = null;
                                break;
                        }
                        // The anonymous object serializes as list plus the three paging members
                        // under their own names, for example {list, total, page, records}.
                        var obj = new
                        {
                            list,
                            querypaginationobj.total,
                            querypaginationobj.page,
                            querypaginationobj.records
                        };
                        return Success("请求成功！", obj);
                    }
                    else
                    {
                        return resMessage;
                    }
                }
                catch (Exception e)
                {
                    return Error("请求失败！", e.Message);
                }
        }

        /// <summary>
        /// Returns statistics for four type codes only: gl, ql, hd and dk. Each calls its Stat
        /// method with the raw queryJson, and no pagination is involved.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetStatJson(string queryJson)
        {
                try
                {
                    HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                    if (resMessage.IsEmpty())
                    {
                        JObject stat = queryJson.ToJObject();
                        // The same type and theme requirement as in GetListJson applies here.
                        if (stat["type"].IsEmpty() || stat["theme"].IsEmpty())
                        {
                            return Error("参数错误！");
                        }
                        var type = stat["type"].ToString();
                        dynamic list;
                        switch (type)
                        {
                            case "gl":
                                list = appManageBLL.GetRoadStat(queryJson);
                                break;
                            case "ql":
                                list = appManageBLL.GetBridgeStat(queryJson);
                                break;
                            case "hd":
                                list = appManageBLL.GetCulvertStat(queryJson);
                                break;
                            case "dk":
                                list = appManageBLL.GetFerryStat(queryJson);
                                break;
                            // Codes that GetListJson accepts but this switch lacks, such as sd or
                            // sfz, land here and give a success reply with null data.
                            default:
                                list = null;
                                break;
                        }
                        return Success("请求成功！", list);
                    }
                    else
                    {
                        return resMessage;
                    }
                }
                catch (Exception e)
                {
                    return Error("请求失败！", e.Message);
                }
        }

        //帮助方法
        private List<T> DataTableToList<T>(IEnumerable<T> list, string IndexName) where T : class,new()
        {
            //列表为空时返回 null
            if (list.Count() < 1) return null;
            //查询字典表中EnabledStatus状态
            IEnumerable<M_T_Rule_Index> ruleIndexes = _mapManagerBll.SelectAllActionIndexDisable("{\"theme\":3}");
            // The rows are copied into a DataTable so that whole columns can be removed.
            // ruleIndexes holds the theme 3 rule rows and is matched per column below by property
            // name and the caller's IndexName label. For example, with label 收费站, a property whose
            // rule row for that label has EnabledStatus 2 or 3 loses its column. A property with
            // no matching row, or with another status, keeps it.
            DataTable dt = list.AsDataTable();

            //获取实体内的所有属性
            PropertyInfo[] properties = list.FirstOrDefault().GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
            // Properties come from the runtime type of the first element, so every element is
            // taken to share that shape. Only public instance properties are considered.
            for (int j = 0; j < properties.Length; j++)
            {
                PropertyInfo property = properties[j];
                // A rule row matches only when PropertyType equals the property name and IndexName
                // equals the label. If several rows match, only the first one decides.
                IList<M_T_Rule_Index> selectList = ruleIndexes.Where(t => t.PropertyType == property.Name && t.IndexName == IndexName).ToList();
                M_T_Rule_Index model = selectList.FirstOrDefault();
                if (model != null)
                {
                    // Status values are compared as strings, so only the exact text "2" or "3"
                    // hides a column.
                    if (model.EnabledStatus == "2" || model.EnabledStatus == "3")
                    {
                        // DataColumnCollection.Remove throws ArgumentException when the table has
                        // no column by that name. The calling handler's catch would turn that into
                        // an error reply.
                        dt.Columns.Remove(property.Name);
                    }
                }
            }

            // The ToList extension turns the trimmed table back into a List<T>, and that list is
            // what the caller sends as data.
            return dt.ToList<T>();
        }

        /// <summary>
        /// Returns the detail records for one asset of the given type. Every known code goes
        /// through DataTableToList, so the rule index hides detail fields the same way it hides
        /// list columns.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetFormJson(string queryJson)
        {
                try
                {
                    HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                    if (resMessage.IsEmpty())
                    {
                        JObject stat = queryJson.ToJObject();
                        if (stat["type"].IsEmpty() || stat["theme"].IsEmpty())
                        {
                            return Error("参数错误！");
                        }
                        dynamic list = null;
                        var type = stat["type"].ToString();
                        switch (type)
                        {
                            case "gl":
                                IEnumerable<M_T_V_RoadAll> dataTableroad = appManageBLL.GetRoadEntity(queryJson);
                                // An empty result breaks out with list still null, the same
                                // outcome DataTableToList gives for an empty sequence.
                                if (dataTableroad.Count() <= 0) break;
                                list = DataTableToList(dataTableroad, "路段");
                                break;

                            case "ql":
                                IEnumerable<M_T_V_BridgeAll> dataTablebridge = appManageBLL.GetBridgeEntity(queryJson);
                                if (dataTablebridge.Count() <= 0) break;
                                list = DataTableToList(dataTablebridge, "桥梁");
                                break;
                            case "hd":
                                IEnumerable<M_T_V_CulvertAll> dataTableculvert = appManageBLL.GetCulvertEntity(queryJson);
                                if (dataTableculvert.Count() <= 0) break;
                                list = DataTableToList(dataTableculvert, "涵洞");
                                break;

                            case "sd":

                                IEnumerable<M_T_V_TunnelAll> dataTabletunnel = appManageBLL.GetTunnelEntity(queryJson);
                                if (dataTabletunnel.Count() <= 0) break;
                                list = DataTableToList(dataTabletunnel, "隧道");
                                break;
                            case "dk":
                                IEnumerable<M_T_V_FerryAll> dataTableferry = appManageBLL.GetFerryEntity(queryJson);
                                // From dk onward there is no explicit count check; these codes
                                // rely on DataTableToList returning null when the sequence is
                                // empty.
                                list = DataTableToList(dataTableferry, "渡口");
                                break;
                            case "pjdk":
                                IEnumerable<M_T_V_Crossing> dataTableCrossing = appManageBLL.GetEntityCrossing(queryJson);
                                list = DataTableToList(dataTableCrossing, "交道口");
                                break;
                            case "sfz":
                                IEnumerable<M_T_V_TollStation> dataTableTollStation = appManageBLL.GetEntityTollStation(queryJson);
                                list = DataTableToList(dataTableTollStation, "收费站");
                                break;
                            case "jyz":
                                IEnumerable<M_T_V_GasStation> dataTableGasStation = appManageBLL.GetEntityGasStation(queryJson);
                                list = DataTableToList(dataTableGasStation, "加油站");
                                break;
                            case "jdz":
                                IEnumerable<M_T_V_IntermodulationStation> dataTableIntermodulationStation = appManageBLL.GetEntityIntermodulationStation(queryJson);
                                list = DataTableToList(dataTableIntermodulationStation, "观测站");
                                break;
                            case "yhgq":
                                IEnumerable<M_T_V_ConservationCenter> dataTableConservationCenter = appManageBLL.GetEntityConservationCenter(queryJson);
                                list = DataTableToList(dataTableConservationCenter, "养护中心");
                                break;
                            case "fwq":
                                IEnumerable<M_T_V_ServiceArea> dataTableServiceArea = appManageBLL.GetEntityServiceArea(queryJson);
                                list = DataTableToList(dataTableServiceArea, "服务区");
                                break;
                            case "zd":
                                IEnumerable<M_T_V_RoadRamp> dataTableRoadRamp = appManageBLL.GetEntityRoadRamp(queryJson);
                                list = DataTableToList(dataTableRoadRamp, "匝道");
                                break;
                            case "cxjcz":
                                IEnumerable<M_T_V_OverrunDetectionStation> dataTableOverrunDetectionStation = appManageBLL.GetEntityOverrunDetectionStation(queryJson);
                                list = DataTableToList(dataTableOverrunDetectionStation, "超限检测站");
                                break;
                            case "lmj":
                                IEnumerable<M_T_V_DoorFrame> dataTableDoorFrame = appManageBLL.GetEntityDoorFrame(queryJson);
                                list = DataTableToList(dataTableDoorFrame, "龙门架");
                                break;
                            case "bzbp":
                                IEnumerable<M_T_V_Signage> dataTableSignage = appManageBLL.GetEntitySignage(queryJson);
                                list = DataTableToList(dataTableSignage, "标志标牌");
                                break;
                            // An unknown type again yields a success reply with null data rather
                            // than an error.
                            default:
                                list = null;
                                break;
                        }
                        return Success("请求成功！", list);
                    }
                    else
                    {
                        return resMessage;
                    }
                }
                catch (Exception e)
                {
                    return Error("请求失败！", e.Message);
                }
        }

        /// <summary>
        /// Unlike GetFormJson, the results go out exactly as the business layer returns them, with
        /// no rule-based column removal. Only gl, ql, hd, sd and dk are handled. ql uses a separate
        /// photo query, while the others reuse the entity queries from GetFormJson.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetPhotoJson(string queryJson)
        {
                try
                {
                    HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                    if (resMessage.IsEmpty())
                    {
                        JObject stat = queryJson.ToJObject();
                        if (stat["type"].IsEmpty() || stat["theme"].IsEmpty())
                        {
                            return Error("参数错误！");
                        }

                        dynamic list;
                        switch (stat["type"].ToString())
                        {
                            case "gl":
                                list = appManageBLL.GetRoadEntity(queryJson);
                                break;
                            case "ql":
                                list = appManageBLL.GetBridgePhotoEntity(queryJson);
                                break;
                            case "hd":
                                list = appManageBLL.GetCulvertEntity(queryJson);
                                break;
                            case "sd":
                                list = appManageBLL.GetTunnelEntity(queryJson);
                                break;
                            case "dk":
                                list = appManageBLL.GetFerryEntity(queryJson);
                                break;
                            default:
                                list = null;
                                break;
                        }
                        return Success("请求成功！", list);
                    }
                    else
                    {
                        return resMessage;
                    }
                }
                catch (Exception e)
                {
                    return Error("请求失败！", e.Message);
                }
        }



        #region 获取Identify数据
        /// <summary>
        /// 路段里程反算坐标 actionform
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetRetrieveRoutePointGeometry(string queryJson)
        {
            try
            {
                HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                if (resMessage.IsEmpty())
                {
                    JObject stat = queryJson.ToJObject();
                    // All six keys must be present. Each value is escaped with
                    // Uri.EscapeDataString before it is joined into the query string.
                    if (stat["LXBM"].IsEmpty() || stat["MValue"].IsEmpty() || stat["layerIndex"].IsEmpty() || stat["Lxfxdm"].IsEmpty() || stat["Nd"].IsEmpty() || stat["f"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    //拼接Url 调用
                    string geturl = "http://" + GetIpAddress() + ":6080/arcgis/rest/services/" + Config.GetValue("GisServerName") + "/MapServer/exts/RestSOETest/RetrieveRoutePointGeometry?LXBM=" + Uri.EscapeDataString(stat["LXBM"].ToString()) + "&MValue=M" + Uri.EscapeDataString(stat["MValue"].ToString()) + "&layerIndex=M" + Uri.EscapeDataString(stat["layerIndex"].ToString()) + "&Lxfxdm=_" + Uri.EscapeDataString(stat["Lxfxdm"].ToString()) + "&Nd=_" + Uri.EscapeDataString(stat["Nd"].ToString()) + "&f=" + Uri.EscapeDataString(stat["f"].ToString());
                    // The URL targets port 6080 on the address that received this request, the
                    // service named by the GisServerName setting, and the RestSOETest extension.
                    // MValue and layerIndex get a literal M prefix, and Lxfxdm and Nd a literal _
                    // prefix, ahead of the escaped value. For example, an MValue of 12.5 is sent
                    // as MValue=M12.5.
                    string result = HttpGet(geturl);
                    // The service's reply body is parsed as JSON and placed in the success data. A
                    // failed HTTP request surfaces as an exception from HttpGet and lands in the
                    // catch below.
                    return Success("请求成功！", result.ToJObject());
                }
                else
                {
                    return resMessage;
                }
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }

        /// <summary>
        /// 路段里程查桥涵资产
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetIdentifyByLXBM(string queryJson)
        {

            try
            {
                HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                if (resMessage.IsEmpty())
                {
                    JObject stat = queryJson.ToJObject();
                    // The pattern is the same as the route point call, but with eight required
                    // keys.
                    if (stat["LXBM"].IsEmpty() || stat["mapX"].IsEmpty() || stat["mapY"].IsEmpty() || stat["resolution"].IsEmpty() || stat["layerIndex"].IsEmpty() || stat["Lxfxdm"].IsEmpty() || stat["Nd"].IsEmpty() || stat["f"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    //拼接Url 调用
                    string geturl = "http://" + GetIpAddress() + ":6080/arcgis/rest/services/" + Config.GetValue("GisServerName") + "/MapServer/exts/RestSOETest/IdentifyByLXBM?LXBM=" + Uri.EscapeDataString(stat["LXBM"].ToString()) + "&mapX=M" + Uri.EscapeDataString(stat["mapX"].ToString()) + "&mapY=M" + Uri.EscapeDataString(stat["mapY"].ToString()) + "&resolution=M" + Uri.EscapeDataString(stat["resolution"].ToString()) + "&layerIndex=M" + Uri.EscapeDataString(stat["layerIndex"].ToString()) + "&Lxfxdm=_" + Uri.EscapeDataString(stat["Lxfxdm"].ToString()) + "&Nd=_" + Uri.EscapeDataString(stat["Nd"].ToString()) + "&f=" + Uri.EscapeDataString(stat["f"].ToString());
                    // In this URL, mapX, mapY, resolution and layerIndex take the literal M
                    // prefix, and Lxfxdm and Nd take the _ prefix, before their escaped values.
                    string result = HttpGet(geturl);
                    return Success("请求成功！", result.ToJObject());
                }
                else
                {
                    return resMessage;
                }
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }


        /// <summary>
        /// 获取当前请求所到的本机地址（不取客户端可改的 Host 头）
        /// </summary>
        /// <returns>返回当前服务器地址</returns>
        private string GetIpAddress()
        {
            // LOCAL_ADDR is the server-side IP address the request arrived on. A request received
            // on one interface therefore calls the GIS service on that same interface.
            return System.Web.HttpContext.Current.Request.ServerVariables["LOCAL_ADDR"];
        }

        /// <summary>
        /// Performs a blocking GET and returns the body decoded as UTF-8, or an empty string when
        /// the response has no stream. GetResponse throws WebException for error statuses, and that
        /// exception propagates to the calling handler's catch.
        /// </summary>
        private string HttpGet(string url)
        {
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);
            System.Net.WebResponse oResponse = request.GetResponse();
            string responseStr = "";
            try
            {
                System.IO.Stream responseStream = oResponse.GetResponseStream();
                if (responseStream != null)
                {
                    System.IO.StreamReader sr = new System.IO.StreamReader(responseStream, System.Text.Encoding.UTF8);

                    responseStr = sr.ReadToEnd();
                    sr.Close();
                }
            }
            finally
            {
                // The finally block closes the response even when reading the stream throws, so
                // the connection is released either way.
                oResponse.Close();
            }
            return responseStr;
        }


        #endregion



        #region 数据采集
        /// <summary>
        /// 保存形体信息
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage SaveFormCollect(string queryJson)
        {
            try
            {
                HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                if (resMessage.IsEmpty())
                {
                    //获取图片并存储
                    var imgCollection = System.Web.HttpContext.Current.Request.Files;
                    string photoUrls = "";

                    JObject stat = queryJson.ToJObject();

                    string geomFromText = "";
                    // A GeomFromText value in the query takes priority. When it is absent, the
                    // geometry text comes from the first uploaded file.
                    if (stat["GeomFromText"] != null) geomFromText = stat["GeomFromText"].ToString();

                    if (imgCollection.Count > 0)
                    {
                        // The collect type is looked up only when files are present, because its
                        // CodeType names the folder they are saved into.
                        // FirstOrDefault()?.CodeType is null when no type matches, and IsEmpty
                        // rejects that.
                        string codeType = collecttypebll.GetEntity(queryJson).FirstOrDefault()?.CodeType;
                        if (codeType.IsEmpty())
                        {
                            return Error("请求失败！", "采集类型获取错误。");
                        }
                        for (int i = 0; i < imgCollection.Count; i++)
                        {
                            // Each file is checked just before it is saved. Files earlier in the
                            // loop are therefore already on disk when a later one is rejected.
                            if (FileDownHelper.IsServerScript(imgCollection[i].FileName))
                            {
                                return Error("请求失败！", "文件格式不符合！");
                            }
                            // A new GUID in N format (32 hex digits) plus the extension of the
                            // client's file name gives a unique name. The rest of the client's
                            // file name is not kept.
                            string fileName = System.Guid.NewGuid().ToString("N") + System.IO.Path.GetExtension(imgCollection[i].FileName);
                            string virtualPath = string.Format("/upload/collect/{0}/{1}", codeType, fileName);
                            string serverPath = System.Web.HttpContext.Current.Server.MapPath(virtualPath);
                            // CreateDirectory does nothing if the folder already exists, so the
                            // first upload for a CodeType is what creates its folder.
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(serverPath));
                            imgCollection[i].SaveAs(serverPath);
                            photoUrls += virtualPath + ";";
                            if (geomFromText.IsEmpty())
                            {
                                // Only file 0 is read as text, and here it is still added to
                                // photoUrls like every other file.
                                if (i == 0)//第一张作为解析的Wkt格式
                                {
                                    geomFromText = System.IO.File.ReadAllText(serverPath);
                                }
                            }
                        }
                        // Each saved file appended a trailing semicolon, and this branch runs only
                        // with at least one file, so removing the last character cannot fail. For
                        // example, two files give
                        // "/upload/collect/X/a.jpg;/upload/collect/X/b.jpg".
                        photoUrls = photoUrls.Substring(0, photoUrls.Length - 1);

                    }


                    // Returns the id from the business layer. When no files were sent, photoUrls
                    // is empty and geomFromText may be empty too.
                    var entityId = collectitembll.SaveFormCollect(queryJson, geomFromText, photoUrls);
                    return Success("请求成功！", entityId);
                }
                else
                {
                    return resMessage;
                }
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }
        /// <summary>
        /// 保存形体信息
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage SaveFormCollectSimple(string queryJson)
        {
            try
            {
                HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                if (resMessage.IsEmpty())
                {

                    //获取图片并存储
                    var imgCollection = System.Web.HttpContext.Current.Request.Files;
                    string photoUrls = "";

                    JObject stat = queryJson.ToJObject();

                    string geomFromText = "";
                    string wkt = "";
                    string mediaUrls = "";
                    // GeomFromText fills two values here. wkt is the one that gets saved, while
                    // geomFromText only decides how uploaded files are assigned below.
                    if (!stat["GeomFromText"].IsEmpty())
                    {
                        wkt = stat["GeomFromText"].ToString();
                        geomFromText = stat["GeomFromText"].ToString();
                    }
                    // A MediaUrls value in the query acts as a flag: only when one is present does
                    // an uploaded file replace it with its saved path.
                    if (!stat["MediaUrls"].IsEmpty())
                    {
                        mediaUrls = stat["MediaUrls"].ToString();
                    }
                    if (imgCollection.Count > 0)
                    {
                        for (int i = 0; i < imgCollection.Count; i++)
                        {
                            if (FileDownHelper.IsServerScript(imgCollection[i].FileName))
                            {
                                return Error("请求失败！", "文件格式不符合！");
                            }
                            string fileName = System.Guid.NewGuid().ToString("N") + System.IO.Path.GetExtension(imgCollection[i].FileName);
                            // Files go to a fixed simple folder, so no collect type lookup is
                            // needed in this handler.
                            string virtualPath = string.Format("/upload/collect/{0}/{1}", "simple", fileName);
                            string serverPath = System.Web.HttpContext.Current.Server.MapPath(virtualPath);
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(serverPath));
                            imgCollection[i].SaveAs(serverPath);
                            // Take the case with no GeomFromText, a MediaUrls value and three
                            // files: file 0 is read into wkt, file 1 becomes mediaUrls, and file 2
                            // is the only photo. With GeomFromText given and a MediaUrls value,
                            // file 0 becomes mediaUrls and every later file is a photo.
                            if (geomFromText.IsEmpty())
                            {
                                if (i == 0)//第一张作为解析的Wkt格式
                                {
                                    wkt = System.IO.File.ReadAllText(serverPath);
                                    // continue skips the photo list, so a file used as geometry or
                                    // media is never also listed as a photo.
                                    continue;
                                }
                                else if (!mediaUrls.IsEmpty() && i == 1)
                                {
                                    mediaUrls = virtualPath;
                                    continue;
                                }
                            }
                            else
                            {
                                if (!mediaUrls.IsEmpty() && i == 0)
                                {
                                    mediaUrls = virtualPath;
                                    continue;
                                }
                            }
                            //其余文件计入照片列表
                            photoUrls += virtualPath + ";";
                        }
                        // This guard is needed because the files may all have been taken as
                        // geometry or media, leaving photoUrls empty.
                        if (photoUrls.Length > 0)
                        {
                            photoUrls = photoUrls.Substring(0, photoUrls.Length - 1);
                        }
                    }
                    // This overload also receives mediaUrls, which keeps the query's own value
                    // when no file replaced it.
                    var entityId = collectitembll.SaveFormCollect(queryJson, wkt, photoUrls, mediaUrls);
                    return Success("请求成功！", entityId);
                }
                else
                {
                    return resMessage;
                }
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }


        /// <summary>
        /// Returns only the page of items from GetListForMobile. Unlike GetListJson, the Pagination
        /// totals are not added to the reply.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetPageListJson(string queryJson)
        {
                try
                {
                    HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                    if (resMessage.IsEmpty())
                    {
                        Pagination querypaginationobj = GetQueryPagination(queryJson);
                        IEnumerable<T_Collect_Line_Point> list = collectitembll.GetListForMobile(querypaginationobj, queryJson);
                        return Success("请求成功！", list);
                    }
                    else
                    {
                        return resMessage;
                    }
                }
                catch (Exception e)
                {
                    return Error("请求失败！", e.Message);
                }

        }

        /// <summary>
        /// 获取采集项详情
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetItemEntityJson(string queryJson)
        {
                try
                {
                    HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                    if (resMessage.IsEmpty())
                    {
                        // The business layer reads whatever keys it needs from queryJson; this
                        // handler checks no fields of its own.
                        var entity = collectitembll.GetEntityForMobile(queryJson);
                        return Success("请求成功！", entity);
                    }
                    else
                    {
                        return resMessage;
                    }
                }
                catch (Exception e)
                {
                    return Error("请求失败！", e.Message);
                }
        }

        [HttpGet]
        public HttpResponseMessage DeleteItemEntity(string queryJson)
        {
                try
                {
                    HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                    if (resMessage.IsEmpty())
                    {
                        // Success is returned once the call completes without throwing; no count
                        // of removed rows is reported.
                        collectitembll.DeleteItemEntity(queryJson);
                        return Success("请求成功！");
                    }
                    else
                    {
                        return resMessage;
                    }
                }
                catch (Exception e)
                {
                    return Error("请求失败！", e.Message);
                }
        }

        [HttpGet]
        public HttpResponseMessage CheckItemEntity(string queryJson)
        {
                try
                {
                    HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                    if (resMessage.IsEmpty())
                    {
                        // As with DeleteItemEntity, the reply reflects only whether the call
                        // threw.
                        collectitembll.CheckItemEntity(queryJson);
                        return Success("请求成功！");
                    }
                    else
                    {
                        return resMessage;
                    }
                }
                catch (Exception e)
                {
                    return Error("请求失败！", e.Message);
                }
        }



        #endregion
        #region 获取消息列表
        /// <summary>
        /// 获取消息列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetMessagesListJson(string queryJson)
        {
                try
                {
                    HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                    if (resMessage.IsEmpty())
                    {
                        // The list is selected by the business layer from queryJson; no keys are
                        // required at this level.
                        IEnumerable<M_Base_Messages> list = appManageBLL.GetMessagesList(queryJson);
                        return Success("请求成功！", list);
                    }
                    else
                    {
                        return resMessage;
                    }
                }
                catch (Exception e)
                {
                    return Error("请求失败！", e.Message);
                }
        }

        /// <summary>
        ///根据id获取消息信息
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetMessageJson(string keyValue)
        {
            // keyValue comes straight from the query string, and exceptions from GetMessages are
            // not caught in this method.
            M_Base_Messages model = appManageBLL.GetMessages(keyValue);
            return Success("请求成功！", model);
        }

        /// <summary>
        /// 保存消息
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage MessagesSaveForm(M_Base_Messages obj)
        {
            try
            {
                // obj is a complex type, so Web API binds it from the request body by default
                // rather than from the query string.
                appManageBLL.MessagesSaveForm(obj);
                return Success("请求成功！");
            }
            catch (Exception e)
            {

                return Error("请求失败！", e.Message);
            }
        }
        #endregion


        #region 收藏
        /// <summary>
        /// 获取收藏列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetPositionListJson(string queryJson)
        {
                try
                {
                    HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                    if (resMessage.IsEmpty())
                    {
                        // The saved positions are selected by the business layer from queryJson,
                        // with no keys required here.
                        IEnumerable<M_Base_Position> list = appManageBLL.GetPositionList(queryJson);
                        return Success("请求成功！", list);
                    }
                    else
                    {
                        return resMessage;
                    }
                }
                catch (Exception e)
                {
                    return Error("请求失败！", e.Message);
                }
        }

        /// <summary>
        ///根据id获取收藏信息
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetPositionJson(string keyValue)
        {
            // As in GetMessageJson, keyValue comes straight from the query string and exceptions
            // are not caught in this method.
            M_Base_Position model = appManageBLL.GetPosition(keyValue);
            return Success("请求成功！", model);
        }

        /// <summary>
        ///取消收藏
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage PositionRemoveForm(string queryJson)
        {
            try
            {
                HttpResponseMessage resMessage = CheckQueryParams(queryJson);
                if (resMessage.IsEmpty())
                {
                    JObject stat = queryJson.ToJObject();
                    // Only PositionId is read. Its string value is passed to the business layer,
                    // which removes that saved position.
                    if (stat["PositionId"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    appManageBLL.PositionRemoveForm(stat["PositionId"].ToString());
                    return Success("取消收藏成功。");
                }
                else
                {
                    return resMessage;
                }
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }
        #endregion
        /// <summary>
        /// 注册用户信息
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage SignInMaster(string queryJson)
        {
            try
            {
                // This handler parses queryJson directly, without a CheckQueryParams step. All six
                // registration fields must be non-empty before anything else happens.
                var stat = queryJson.ToJObject();
                if (stat["LoginName"].IsEmpty() || stat["Telephone"].IsEmpty() || stat["MasterName"].IsEmpty()
                    || stat["PassWord"].IsEmpty() || stat["Dept"].IsEmpty() || stat["MacAdd"].IsEmpty())
                {
                    return Error("请求失败！", "参数异常！");
                }
                // The same JSON is bound to M_T_Rule_Master, so the key names in queryJson must
                // match that type's properties for LoginName and the other fields to be filled.
                M_T_Rule_Master userMan = queryJson.ToObject<M_T_Rule_Master>();
                // The lookup query is built as a JObject so the login name is escaped as a JSON
                // string, for example {"loginName": "abc"}.
                IEnumerable<M_T_Rule_Master> sameLoginMasters = ruleBLL.SelectAllMasterByLoginName(new JObject(new JProperty("loginName", userMan.LoginName)).ToString());
                // Any existing master with that login name blocks registration. The check and the
                // insert are separate calls.
                if (!sameLoginMasters.IsEmpty())
                {
                    return Error("注册失败！", "登录名已存在！");
                }
                int result = ruleBLL.SignInMaster(userMan);
                // The integer returned by ruleBLL.SignInMaster is sent back as the data of the
                // success reply.
                return Success("请求成功！",result);
            }
            catch (Exception e)
            {

                return Error("请求失败！", e.Message);
            }
        }
    }
}
