/*
 * Serves map data over HTTP: each endpoint reads a JSON query string, hands it to one MapManageBLL
 * instance, and wraps the result in the Success or Error helpers inherited from ApiControllerBase.
 * Most handlers follow the same order. CheckQueryParams runs first, and an empty result means the
 * query may go on. The string is then parsed into a JObject to confirm required keys such as theme
 * before the BLL is called. Handlers keyed by a short type code switch on it to pick a BLL method.
 * Entity lists shown to users go through DataTableToList, which drops any column that a field rule
 * marks as disabled for a given index name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Newtonsoft.Json.Linq;
using EvlaTro.Application.Busines.ProjBaseManage;
using EvlaTro.Application.Cache;
using EvlaTro.Application.Entity.ProjBaseManage;
using EvlaTro.SOA.SSO;
using EvlaTro.SOA.SSO.Utils;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using Data_Class;
namespace EvlaTro.Application.Web.Areas.ProjBaseManage.Controllers
{
    public class MapManagerController : ApiControllerBase
    {
        /// <summary>
        /// One BLL instance per controller object. Every endpoint below, and the rule lookup inside
        /// DataTableToList, goes through it, so these two fields are all the state the controller
        /// holds.
        /// </summary>
        private MapManageBLL _mapManagerBll = new MapManageBLL();
        /// <summary>
        /// Used only by GetMapCodeListJson, for the two GetMapCodeList overloads.
        /// </summary>
        private DataItemCache dataItemCache = new DataItemCache();

        #region 已完成

        #region 工程类型


        /// <summary>
        /// 获取地图编史表
        /// </summary>
        /// <param name="queryJson">{"dmbs":102}null为全部</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetMapCodeListJson(string queryJson)
        {
            // Declared outside the try, so the same variable holds CheckQueryParams' verdict for
            // both the success path and the final return.
            HttpResponseMessage check;
            try
            {
                check = CheckQueryParams(queryJson);
                // An empty check response means the query passed CheckQueryParams. Anything else
                // is already the reply to send and is returned unchanged after this block.
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    // With no dmbs value the whole code list is returned. Otherwise the token is
                    // turned into text, so the numeric 102 from the example becomes "102", and
                    // that text goes to the string overload.
                    if (JsonData["dmbs"].IsEmpty())
                    {
                        var data = dataItemCache.GetMapCodeList();
                        return Success("请求成功！", data);
                    }
                    var dmbsCodes = dataItemCache.GetMapCodeList(JsonData["dmbs"].ToString());
                    return Success("请求成功！", dmbsCodes);
                }
                return check;
            }
            catch (Exception e)
            {
                // Any exception in the block becomes an Error reply that carries the exception
                // message as its payload; the same pattern closes most handlers below.
                return Error("请求失败！", e.Message);
            }

        }

        /// <summary>
        /// 获取区域list----不联动
        /// </summary>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetMapAreaListJson()
        {
            // Takes no query and has no try/catch: the full area list goes out as is, and an
            // exception from the BLL is not turned into an Error reply inside this method.
            var data = _mapManagerBll.GetAreaList();

            return Success("请求成功！", data);
        }


        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetMapAreaListJsonJB4(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    // The whole JSON is forwarded, so the BLL decides which keys filter the areas.
                    var data = _mapManagerBll.GetAreaListJB4(queryJson);

                    return Success("请求成功！", data);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }

        #endregion

        #region 组织机构

        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetMapDeptListJson()
        {
            var data = _mapManagerBll.GetDepartList();

            // ToJson turns the department list into a JSON string before it reaches Success. This
            // payload is therefore text, not the object that the other handlers pass.
            return Success("请求成功！", data.ToJson());
        }

        #endregion

        #region 首页（实体）
        /// <summary>
        /// 获取路段
        /// </summary>
        /// <param name="queryJson">{"ldGuid":"88e21576-3d9f-42cf-9869-83e1ae4db948", "theme":"1"}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetRoadJson(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    // ldGuid and theme must both be present. If either is missing, the BLL is
                    // never called and the reply is the plain 参数错误！ error with no detail.
                    if (JsonData["ldGuid"].IsEmpty() || JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    var listEntity = _mapManagerBll.GetRoadEntity(queryJson);
                    // DataTableToList strips columns disabled under the 路段 index, and Single then
                    // requires exactly one road. No rows makes DataTableToList return null, and
                    // Single throws on that. Two or more rows also throw. Either way the catch
                    // below answers with 请求失败！ and the exception message.
                    var data = DataTableToList(listEntity, "路段").Single();
                    return Success("请求成功！", data);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }



        /// <summary>
        /// 获取路段
        /// </summary>
        /// <param name="queryJson">{"ldGuid":"88e21576-3d9f-42cf-9869-83e1ae4db948", "theme":"1"}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetRoadBrotherJson(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    if (JsonData["ldGuid"].IsEmpty() || JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    // The sibling roads are returned straight from the BLL with no column
                    // filtering and no single-row demand, so any number of them, including none,
                    // can come back in a successful reply.
                    var listEntity = _mapManagerBll.GetRoadBrotherEntity(queryJson);
                    return Success("请求成功！", listEntity);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }

        /// <summary>
        /// 修正点
        /// </summary>
        /// <param name="queryJson">{"xzGuid":"88e21576-3d9f-42cf-9869-83e1ae4db948", "theme":"1"}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetXZJson(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    if (JsonData["xzGuid"].IsEmpty() || JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    // Single is applied directly to the BLL result, and field rules do not filter
                    // it. Zero or several matches for xzGuid throw, and the catch turns that into
                    // an Error reply.
                    var data = _mapManagerBll.GetXZEntity(queryJson).Single();
                    return Success("请求成功！", data);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }

        /// <summary>
        /// 建制村
        /// </summary>
        /// <param name="queryJson">{"jzcGuid":"88e21576-3d9f-42cf-9869-83e1ae4db948", "theme":"1"}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetJZCJson(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    if (JsonData["jzcGuid"].IsEmpty() || JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    // As in GetXZJson, the village result is not filtered by field rules. Anything
                    // but exactly one match for jzcGuid ends in the catch with 请求失败！.
                    var data = _mapManagerBll.GetJZCEntity(queryJson).Single();
                    return Success("请求成功！", data);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }

        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetRoadNameJson(string lxbm)
        {
            // data stays null, and the reply is still a success with a null payload, when lxbm is
            // null or empty or the lookup returns no rows. The lookup runs once to count and again
            // to read.
            M_T_V_RoadAll data = null;
            if (!string.IsNullOrEmpty(lxbm) && _mapManagerBll.GetRoadNameEntity(lxbm).Count() > 0)
            {
                // Single throws when more than one road matches lxbm, and this method has no
                // try/catch to turn that into an Error reply.
                data = _mapManagerBll.GetRoadNameEntity(lxbm).Single();
            }
            return Success("请求成功！", data);

        }


        /// <summary>
        /// 桥梁实体
        /// </summary>
        /// <param name="queryJson">{"mhxzm":"安家镇安家村社道桥尾铁高中桥","glqlGuid":"8942f27b-0a65-4dda-8287-87bf85172184","theme":"1"}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetBridgeJson(string queryJson)
        {
            // This handler parses queryJson directly, skipping CheckQueryParams, and has no
            // try/catch. A malformed query, or a lookup that does not yield exactly one bridge,
            // leaves this method as an exception rather than an Error reply. Only glqlGuid and
            // theme are required; mhxzm from the example goes to the BLL untouched.
            JObject jsonData = queryJson.ToJObject();
            if (jsonData["glqlGuid"].IsEmpty() || jsonData["theme"].IsEmpty())
            {
                return Error("参数错误！");
            }
            var listEntity = _mapManagerBll.GetBridgeEntity(queryJson);
            var data = DataTableToList(listEntity, "桥梁").Single();

            return Success("请求成功！", data);
        }

        /// <summary>
        /// 危桥梁实体
        /// </summary>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetDangerousBridgeJson()
        {
            // Takes no parameters and applies no field rules: the BLL's dangerous-bridge result is
            // returned whole.
            var data = _mapManagerBll.GetDangerousBridge();
            return Success("请求成功！", data);
        }

        /// <summary>
        /// 涵洞实体
        /// </summary>
        /// <param name="queryJson">{"hdGuid":"b86ed7b0-e5e4-4ba9-bce6-18390ec425c8","theme":"1"}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetCulvertJson(string queryJson)
        {
            // Same shape as GetBridgeJson: no CheckQueryParams and no try/catch. hdGuid and theme
            // are required, the result is filtered under the 涵洞 index, and exactly one culvert
            // must remain for Single.
            JObject jsonData = queryJson.ToJObject();
            if (jsonData["hdGuid"].IsEmpty() || jsonData["theme"].IsEmpty())
            {
                return Error("参数错误！");
            }
            var dataTable = _mapManagerBll.GetCulvertEntity(queryJson);

            var data = DataTableToList(dataTable, "涵洞").Single();

            return Success("请求成功！", data);
        }

        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetFerryJson(string queryJson)
        {
            // Ferry lookup keyed by dkGuid plus theme. Columns are filtered by rules stored under
            // the 渡口 index, and Single throws unless exactly one ferry matches. No catch here
            // turns that into an Error reply.
            JObject jsonData = queryJson.ToJObject();
            if (jsonData["dkGuid"].IsEmpty() || jsonData["theme"].IsEmpty())
            {
                return Error("参数错误！");
            }
            var dataTable = _mapManagerBll.GetFerryEntity(queryJson);
            var data = DataTableToList(dataTable, "渡口").Single();
            return Success("请求成功！", data);
        }

        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetTunnelJson(string queryJson)
        {
            // glsdGuid and theme are required. As with the other entity lookups that skip
            // CheckQueryParams, a missing key gives 参数错误！, but a parse failure is not caught.
            JObject jsonData = queryJson.ToJObject();
            if (jsonData["glsdGuid"].IsEmpty() || jsonData["theme"].IsEmpty())
            {
                return Error("参数错误！");
            }
            // The declared IEnumerable<M_T_V_TunnelAll> fixes T for DataTableToList, so the
            // trimmed table is rebuilt into tunnel objects before Single picks the one match.
            IEnumerable<M_T_V_TunnelAll> listEntity = _mapManagerBll.GetTunnelEntity(queryJson);

            var data = DataTableToList(listEntity, "隧道").Single();

            return Success("请求成功！", data);
        }




        /// <summary>
        /// 取tables数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<T> DataTableToList<T>(IEnumerable<T> list, string IndexName) where T : class, new()
        {
            // An empty sequence returns null, not an empty list. Callers that apply Single then
            // throw, and GetListJson and GetEntity send null as their payload.
            if (list.Count() < 1)
            {
                return null;
            }
            // Field rules are loaded afresh on every call, always with theme 3 in the query
            // string. This is the same BLL method that GetSelectAllActionIndexDisable exposes.
            var rules = _mapManagerBll.SelectAllActionIndexDisable("{\"theme\":3}");
            // The sequence becomes a DataTable so that columns can be removed by name; the trimmed
            // table is converted back to T at the end.
            DataTable dt = list.AsDataTable();
            var singleItem = list.FirstOrDefault();
            // Properties come from the first item's runtime type, and every row is assumed to
            // share them. Each property name is used as a column name in dt, so the two must line
            // up for Remove to find the column.
            var properties = singleItem.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
            foreach (var property in properties)
            {
                // Only the first rule whose PropertyType equals the property name and whose
                // IndexName equals the given index counts; later duplicates are ignored. Example:
                // a rule with PropertyType Length, IndexName 路段 and EnabledStatus 2 removes the
                // Length column from road results, while the same rule stored under 桥梁 leaves road
                // results untouched.
                var rule = rules.Where(t => t.PropertyType == property.Name && t.IndexName == IndexName).FirstOrDefault();
                if (rule != null)
                {
                    // Status 2 or 3 drops the column. Any other status, or no matching rule at
                    // all, keeps it.
                    if (rule.EnabledStatus == "2" || rule.EnabledStatus == "3")
                    {
                        dt.Columns.Remove(property.Name);
                    }
                }
            }
            // The trimmed table is rebuilt into a list of T, and that list is what callers
            // serialize or pass to Single.
            return dt.ToList<T>();

        }

        #endregion  首页实体

        #region 首页（详览）

        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    // type selects which facility list to page through, and theme must be present.
                    // Both are checked before pagination is built, so a bad query never reaches
                    // GetQueryPagination.
                    if (JsonData["type"].IsEmpty() || JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    var type = JsonData["type"].ToString();
                    // Pagination is read from the same queryJson before the switch, so every
                    // branch hands one and the same object to its BLL list method.
                    var pagination = GetQueryPagination(queryJson);
                    object listEntity;
                    // Each case maps a short type code to its BLL list method. Where
                    // DataTableToList is applied, its second argument is the index name that field
                    // rules are matched on. It must equal the IndexName stored with those rules,
                    // or no column is hidden. GetEntity uses the same names for the same codes, so
                    // both views hide the same columns.
                    switch (type)
                    {
                        case "gl":
                            {
                                IEnumerable<M_T_V_RoadAll> dt = _mapManagerBll.GetRoadList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "路段");
                            }
                            break;
                        case "ql":
                            {
                                IEnumerable<M_T_V_BridgeAll> dt = _mapManagerBll.GetBridgeList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "桥梁");
                            }
                            break;
                        case "hd":
                            {
                                IEnumerable<M_T_V_CulvertAll> dt = _mapManagerBll.GetCulvertList(pagination, queryJson);

                                listEntity = DataTableToList(dt, "涵洞");
                                break;
                            }
                        case "sd":
                            {
                                IEnumerable<M_T_V_TunnelAll> dt = _mapManagerBll.GetTunnelList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "隧道");
                            }
                            break;
                        case "dk":
                            {
                                IEnumerable<M_T_V_FerryAll> dt = _mapManagerBll.GetFerryList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "渡口");
                            }
                            break;
                        // The xz, jzc, xzyh and zrc results skip DataTableToList, so field rules
                        // never hide their columns, and an empty page stays whatever the BLL
                        // returned rather than becoming null.
                        case "xz":
                            {
                                listEntity = _mapManagerBll.GetXZList(pagination, queryJson);
                            }
                            break;
                        case "jzc":
                            {
                                listEntity = _mapManagerBll.GetJZCList(pagination, queryJson);
                            }
                            break;
                        case "xzyh":
                            {
                                listEntity = _mapManagerBll.GetXZYHList(pagination, queryJson);
                            }
                            break;
                        case "zrc":
                            {
                                listEntity = _mapManagerBll.GetZRCList(pagination, queryJson);
                            }
                            break;
                        case "pjdk":
                            {
                                IEnumerable<M_T_V_Crossing> dt = _mapManagerBll.GetPJDKList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "交道口");
                            }
                            break;
                        case "sfz":
                            {
                                IEnumerable<M_T_V_TollStation> dt = _mapManagerBll.GetSFZList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "收费站");
                            }
                            break;
                        case "jyz":
                            {
                                IEnumerable<M_T_V_GasStation> dt = _mapManagerBll.GetJYZList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "加油站");
                            }
                            break;
                        case "jdz":
                            {
                                IEnumerable<M_T_V_IntermodulationStation> dt = _mapManagerBll.GetJDZList(pagination, queryJson);
                                // The jdz code is filtered under the 观测站 index name, and GetEntity
                                // uses that same name for jdz, so one set of rules covers both.
                                listEntity = DataTableToList(dt, "观测站");
                            }
                            break;
                        case "yhgq":
                            {
                                IEnumerable<M_T_V_ConservationCenter> dt = _mapManagerBll.GetYHGQList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "养护中心");
                            }
                            break;
                        case "fwq":
                            {
                                IEnumerable<M_T_V_ServiceArea> dt = _mapManagerBll.GetFWQList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "服务区");
                            }
                            break;
                        case "zd":
                            {
                                IEnumerable<M_T_V_RoadRamp> dt = _mapManagerBll.GetZDList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "匝道");
                            }
                            break;
                        case "cxjcz":
                            {
                                IEnumerable<M_T_V_OverrunDetectionStation> dt = _mapManagerBll.GetCXJCZList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "超限检测站");
                            }
                            break;
                        case "lmj":
                            {
                                IEnumerable<M_T_V_DoorFrame> dt = _mapManagerBll.GetLMJList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "龙门架");
                            }
                            break;
                        case "bzbp":
                            {
                                IEnumerable<M_T_V_Signage> dt = _mapManagerBll.GetBZBPList(pagination, queryJson);
                                listEntity = DataTableToList(dt, "标志标牌");
                            }
                            break;
                        // An unknown type is not an error: rows becomes null, and the reply is
                        // still a success carrying the pagination figures.
                        default:
                            {
                                listEntity = null;
                            }
                            break;

                    }
                    // total, page and records are read only after the list call that received this
                    // pagination object, so they show whatever it holds once that call returns. A
                    // filtered list with no items gives rows as null, because DataTableToList
                    // returns null on empty input.
                    var jsonData = new
                    {
                        rows = listEntity,
                        total = pagination.total,
                        page = pagination.page,
                        records = pagination.records
                    };
                    return Success("请求成功！", jsonData);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }

        /// <summary>
        /// 获取设施实体
        /// </summary>
        /// <param name="queryJson">{"type":"sfz","theme":"1","guid":"..."}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetEntity(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    // type, theme and guid are all required here, unlike GetListJson, which pages
                    // without a guid.
                    if (JsonData["type"].IsEmpty() || JsonData["theme"].IsEmpty() || JsonData["guid"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    object listEntity = null;
                    var type = JsonData["type"].ToString();
                    // Only facility codes appear in this switch. Codes such as gl, ql, hd, sd and
                    // dk fall through to default and give a successful reply with a null payload.
                    switch (type)
                    {
                        case "pjdk":
                            {
                                IEnumerable<M_T_V_Crossing> dt = _mapManagerBll.GetEntityCrossing(queryJson);
                                // Results stay lists after filtering instead of going through
                                // Single. A guid that matches nothing yields null, and several
                                // matches yield a multi-item list, without throwing.
                                listEntity = DataTableToList(dt, "交道口");
                            }
                            break;
                        case "sfz":
                            {
                                IEnumerable<M_T_V_TollStation> dt = _mapManagerBll.GetEntityTollStation(queryJson);
                                listEntity = DataTableToList(dt, "收费站");
                            }
                            break;
                        case "jyz":
                            {
                                IEnumerable<M_T_V_GasStation> dt = _mapManagerBll.GetEntityGasStation(queryJson);
                                listEntity = DataTableToList(dt, "加油站");
                            }
                            break;
                        case "jdz":
                            {
                                IEnumerable<M_T_V_IntermodulationStation> dt = _mapManagerBll.GetEntityIntermodulationStation(queryJson);
                                listEntity = DataTableToList(dt, "观测站");
                            }
                            break;
                        case "yhgq":
                            {
                                IEnumerable<M_T_V_ConservationCenter> dt = _mapManagerBll.GetEntityConservationCenter(queryJson);
                                listEntity = DataTableToList(dt, "养护中心");
                            }
                            break;
                        case "fwq":
                            {
                                IEnumerable<M_T_V_ServiceArea> dt = _mapManagerBll.GetEntityServiceArea(queryJson);
                                listEntity = DataTableToList(dt, "服务区");
                            }
                            break;
                        case "zd":
                            {
                                IEnumerable<M_T_V_RoadRamp> dt = _mapManagerBll.GetEntityRoadRamp(queryJson);
                                listEntity = DataTableToList(dt, "匝道");
                            }
                            break;
                        case "cxjcz":
                            {
                                IEnumerable<M_T_V_OverrunDetectionStation> dt = _mapManagerBll.GetEntityOverrunDetectionStation(queryJson);
                                listEntity = DataTableToList(dt, "超限检测站");
                            }
                            break;
                        case "lmj":
                            {
                                IEnumerable<M_T_V_DoorFrame> dt = _mapManagerBll.GetEntityDoorFrame(queryJson);
                                listEntity = DataTableToList(dt, "龙门架");
                            }
                            break;
                        case "bzbp":
                            {
                                IEnumerable<M_T_V_Signage> dt = _mapManagerBll.GetEntitySignage(queryJson);
                                listEntity = DataTableToList(dt, "标志标牌");
                            }
                            break;
                        default:
                            {
                                listEntity = null;
                            }
                            break;
                    }
                    return Success("请求成功！", listEntity);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }

        #endregion 首页（详览）

        #region 统计查询

        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetStatJson(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    if (JsonData["type"].IsEmpty() || JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    var type = JsonData["type"].ToString();
                    object listEntity;
                    // Statistics come straight from the BLL with no column filtering. lx and lxhj
                    // have cases only in this switch, while sd and zrc have none here and land in
                    // default.
                    switch (type)
                    {
                        case "gl":
                            {
                                listEntity = _mapManagerBll.GetRoadStat(queryJson);
                            }
                            break;
                        case "ql":
                            {
                                listEntity = _mapManagerBll.GetBridgeStat(queryJson);
                            }
                            break;
                        case "hd":
                            {
                                listEntity = _mapManagerBll.GetCulvertStat(queryJson);
                            }
                            break;
                        case "dk":
                            {
                                listEntity = _mapManagerBll.GetFerryStat(queryJson);
                            }
                            break;
                        case "xz":
                            {
                                listEntity = _mapManagerBll.GetXZStat(queryJson);

                            }
                            break;
                        case "jzc":
                            {
                                listEntity = _mapManagerBll.GetJZCStat(queryJson);

                            }
                            break;
                        case "xzyh":
                            {
                                listEntity = _mapManagerBll.GetXZYHStat(queryJson);

                            }
                            break;
                        case "lx":
                            {
                                listEntity = _mapManagerBll.GetRoadStatLX(queryJson);

                            }
                            break;
                        case "lxhj":
                            {
                                listEntity = _mapManagerBll.GetRoadStatLXHJ(queryJson);
                            }
                            break;
                        case "pjdk":
                            {
                                listEntity = _mapManagerBll.GetCrossingStat(queryJson);
                            }
                            break;
                        case "sfz":
                            {
                                listEntity = _mapManagerBll.GetTollStationStat(queryJson);
                            }
                            break;
                        case "jyz":
                            {
                                listEntity = _mapManagerBll.GetGasStationStat(queryJson);
                            }
                            break;
                        case "jdz":
                            {
                                listEntity = _mapManagerBll.GetIntermodulationStationStat(queryJson);
                            }
                            break;
                        case "yhgq":
                            {
                                listEntity = _mapManagerBll.GetConservationCenterStat(queryJson);
                            }
                            break;
                        case "fwq":
                            {
                                listEntity = _mapManagerBll.GetServiceAreaStat(queryJson);
                            }
                            break;
                        case "zd":
                            {
                                listEntity = _mapManagerBll.GetRoadRampStat(queryJson);
                            }
                            break;
                        case "cxjcz":
                            {
                                listEntity = _mapManagerBll.GetOverrunDetectionStationStat(queryJson);
                            }
                            break;
                        case "lmj":
                            {
                                listEntity = _mapManagerBll.GetDoorFrameStat(queryJson);
                            }
                            break;
                        case "bzbp":
                            {
                                listEntity = _mapManagerBll.GetSignageStat(queryJson);
                            }
                            break;

                        // An unknown code gives a null payload under the success message, so
                        // clients cannot tell it apart from an empty statistic by status alone.
                        default:
                            {
                                listEntity = null;
                            }
                            break;

                    }
                    return Success("请求成功！", listEntity);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }

        #endregion 统计查询

        #region 照片库

        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetPhotoJson(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    if (JsonData["type"].IsEmpty() || JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    var type = JsonData["type"].ToString();
                    object listEntity;
                    // The photo view reuses the single-entity BLL calls, except for ql, which has
                    // its own photo lookup. Results bypass DataTableToList, so no field rule hides
                    // anything. The guid keys that GetRoadJson and the others require are not
                    // checked here first.
                    switch (type)
                    {
                        case "gl":
                            {
                                listEntity = _mapManagerBll.GetRoadEntity(queryJson);
                            }
                            break;
                        case "ql":
                            {
                                listEntity = _mapManagerBll.GetBridgePhotoEntity(queryJson);
                            }
                            break;
                        case "hd":
                            {
                                listEntity = _mapManagerBll.GetCulvertEntity(queryJson);
                            }
                            break;
                        case "sd":
                            {
                                listEntity = _mapManagerBll.GetTunnelEntity(queryJson);
                            }
                            break;
                        case "dk":
                            {
                                listEntity = _mapManagerBll.GetFerryEntity(queryJson);
                            }
                            break;
                        // Any other code, including the facility codes handled by GetEntity, gives
                        // a success reply with a null payload.
                        default:
                            {
                                listEntity = null;
                            }
                            break;

                    }
                    return Success("请求成功！", listEntity);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }

        #endregion 照片库


        #region 添加标记页面
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetFormJson(string keyValue)
        {
            // keyValue goes to the BLL without any check, and an exception from the lookup is not
            // caught inside this method.
            var data = _mapManagerBll.GetEntity(keyValue);
            return Success("请求成功！", data);
        }

        /// <summary>
        /// 获取图标
        /// </summary>
        /// <param name="projectManageId"></param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetProjectManageLocationJson(string projectManageId)
        {

            // projectManageId is passed through unchecked, and the BLL result is returned as is,
            // including when it is null.
            var data = _mapManagerBll.GetProjectManageLocationEntity(projectManageId);

            return Success("请求成功！", data);
        }
        #endregion 查看 详览 图标界面（实体）

        #region 图片
        /// <summary>
        /// 获取图片
        /// </summary>
        /// <param name="queryJson">{"lx":“gl”,"number":1,"user":"201603220142084130742399623830"}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetPicJson(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    // Only CheckQueryParams guards this call. The lx, number and user keys from
                    // the example are not validated here and are left for the BLL to read from the
                    // same JSON.
                    var data = _mapManagerBll.GetPhotoURL(queryJson);

                    return Success("请求成功！", data);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }

        #endregion 图片

        #region 字段内容
        /// <summary>
        /// 获取字段设置信息
        /// </summary>
        /// <param name="queryJson">{lx:"gl","theme":"1"}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetSelectAllActionIndex(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    // Only theme is required. Other keys, such as lx in the example, go to the BLL
                    // unchanged inside queryJson.
                    if (JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    var rules = _mapManagerBll.SelectAllActionIndex(queryJson);

                    return Success("请求成功！", rules);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }

        /// <summary>
        /// 获取字段启用信息
        /// </summary>
        /// <param name="queryJson">{lx:"gl","theme":"1"}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetSelectAllActionIndexDisable(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    if (JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    // Returns the rule rows that DataTableToList reads, but for the caller's own
                    // query, whereas DataTableToList always asks with theme 3.
                    var rules = _mapManagerBll.SelectAllActionIndexDisable(queryJson);

                    return Success("请求成功！", rules);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }

        /// <summary>
        /// 获取类型字段
        /// </summary>
        /// <param name="queryJson">{lx:"gl","theme":"1"}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetSelectAllActionIndexType(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    if (JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    // Same guard as the two rule endpoints above: only theme is required, and the
                    // whole query goes to the BLL.
                    var rules = _mapManagerBll.SelectAllActionIndexType(queryJson);

                    return Success("请求成功！", rules);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }
        #endregion 字段内容设置

        #region  导出列表
        /// <summary>
        /// 导出表格
        /// </summary>
        /// <param name="queryJson">{"type":"gl","theme":"1"}</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetExportTJCXList(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    if (JsonData["type"].IsEmpty() || JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    // The BLL export methods return nothing this method uses. Their only effect
                    // visible here is whether they throw, which the catch turns into 请求失败！.
                    var type = JsonData["type"].ToString();
                    // Each export hands its CSV file to this request; the file replaces this reply.
                    switch (type)
                    {
                        // There is no default case. A type that matches none of these codes runs
                        // no export and still reaches the 导出成功！ reply.
                        case "gl":
                            {
                                _mapManagerBll.GetExportRoadList(queryJson);
                            }
                            break;
                        case "ql":
                            {
                                _mapManagerBll.GetExportBridgeList(queryJson);
                            }
                            break;
                        case "hd":
                            {
                                _mapManagerBll.GetExportCulvertList(queryJson);
                            }
                            break;
                        case "sd":
                            {
                                _mapManagerBll.GetExportTunnelList(queryJson);
                            }
                            break;
                        case "dk":
                            {
                                _mapManagerBll.GetExportFerryList(queryJson);
                            }
                            break;
                        case "xz":
                            {
                                _mapManagerBll.GetExportXZList(queryJson);
                            }
                            break;
                        case "jzc":
                            {
                                _mapManagerBll.GetExportJZCList(queryJson);
                            }
                            break;
                        case "xzyh":
                            {
                                _mapManagerBll.GetExportXZYHList(queryJson);
                            }
                            break;
                        case "zrc":
                            {
                                _mapManagerBll.GetExportZRCList(queryJson);
                            }
                            break;
                        // lx is exported here and is a statistics code in GetStatJson. The list
                        // and entity handlers have no lx case.
                        case "lx":
                            {
                                _mapManagerBll.GetExportLXList(queryJson);
                            }
                            break;
                        case "pjdk":
                            {
                                //交道口实体
                                _mapManagerBll.GetExportCrossingList(queryJson);
                            }
                            break;
                        case "sfz":
                            {
                                //收费站实体
                                _mapManagerBll.GetExportTollStationList(queryJson);
                            }
                            break;
                        case "jyz":
                            {
                                //加油站实体
                                _mapManagerBll.GetExportGasStationList(queryJson);
                            }
                            break;
                        case "jdz":
                            {
                                //观测站实体
                                _mapManagerBll.GetExportIntermodulationStationList(queryJson);
                            }
                            break;
                        case "yhgq":
                            {
                                //养护工区实体
                                _mapManagerBll.GetExportConservationCenterList(queryJson);
                            }
                            break;
                        case "fwq":
                            {
                                //服务区实体
                                _mapManagerBll.GetExportServiceAreaList(queryJson);
                            }
                            break;
                        case "zd":
                            {
                                //匝道实体
                                _mapManagerBll.GetExportRoadRampList(queryJson);
                            }
                            break;
                        case "cxjcz":
                            {
                                //超限监测站实体
                                _mapManagerBll.GetExportOverrunDetectionStationList(queryJson);
                            }
                            break;
                        case "lmj":
                            {
                                //龙门架实体
                                _mapManagerBll.GetExportDoorFrameList(queryJson);
                            }
                            break;
                        case "bzbp":
                            {
                                //标志标牌实体
                                _mapManagerBll.GetExportSignageList(queryJson);
                            }
                            break;
                    }
                    // The payload is always an empty string; an export's file replaces this reply.
                    return Success("导出成功！", "");
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }
        #endregion 导出列表





        #region 规划项目

        #region 规划项目列表

        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetPlanProjectList(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    if (JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    // Only theme is checked. Any other filters are read by the BLL from the same
                    // JSON.
                    var data = _mapManagerBll.GetPlanProjectList(queryJson);

                    return Success("请求成功！", data);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }

        #endregion 规划项目列表

        #region 规划项目字段
        /// <summary>
        /// theme,OptionType
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        public HttpResponseMessage GetPlanProjectOption(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    // Both keys are read with the JObject indexer, which is case-sensitive, so a
                    // query that spells optionType in lower case fails this check.
                    if (JsonData["theme"].IsEmpty() || JsonData["OptionType"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    var data = _mapManagerBll.GetPlanProjectOption(queryJson);

                    return Success("请求成功！", data);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }

        #endregion  规划项目字段

        public HttpResponseMessage GetPlanProjectEntity(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    // theme and RID must both be present before the BLL is asked for the project
                    // table.
                    if (JsonData["theme"].IsEmpty() || JsonData["RID"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    // data is a DataTable. Only its first row's lx value is used, to fetch the
                    // matching road record for the same theme.
                    var data = _mapManagerBll.GetPlanProjectEntity(queryJson);
                    string lx = null;
                    try
                    {
                        // Rows[0] throws when the table is empty, and the column indexer throws
                        // when there is no lx column. The inner catch turns either case into
                        // 请求失败！. A DBNull cell becomes an empty string through ToString.
                        lx = data.Rows[0]["lx"]?.ToString() ?? "";
                        var dataRoad = _mapManagerBll.GetPlanProjectEntityRoad(lx, JsonData["theme"].ToString());
                        // The reply nests both results under the names data and dataRoad. A client
                        // reads the project table from data and the road lookup from dataRoad.
                        var mergeObject = new { data, dataRoad };
                        return Success("请求成功！", mergeObject);
                    }
                    catch (Exception e)
                    {
                        return Error("请求失败！", e.Message);
                    }

                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }
        /// <summary>
        /// theme
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        public HttpResponseMessage GetPlanProjectStata(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    var JsonData = queryJson.ToJObject();
                    if (JsonData["theme"].IsEmpty())
                    {
                        return Error("参数错误！");
                    }
                    // Only theme is required for the project statistics. The rest of the query
                    // reaches the BLL unchanged.
                    var data = _mapManagerBll.GetPlanProjectStata(queryJson);

                    return Success("请求成功！", data);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }




        #region 工管类型


        /// <summary>
        /// 工管类型
        /// </summary>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetGJLXListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    // queryJson is checked and then passed whole to the BLL, with no required keys
                    // enforced here.
                    var data = _mapManagerBll.GetGJLXList(queryJson);

                    return Success("请求成功！", data);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }
        /// <summary>
        /// 立交类别
        /// </summary>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        public HttpResponseMessage GetLbListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    // queryJson is checked but not passed on. GetLbList takes no arguments, so
                    // every query that passes the check gets the same reply.
                    var data = _mapManagerBll.GetLbList();

                    return Success("请求成功！", data);
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }

        }





        #endregion 工管类型



        #endregion 规划项目


        #region 路段录入

        /// <summary>
        /// 修改或保存路段内容
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [System.Web.Mvc.HttpPost]
        public HttpResponseMessage SaveFormRoadAll(string queryJson)
        {
            try
            {
                HttpResponseMessage check = CheckQueryParams(queryJson);
                if (check.IsEmpty())
                {
                    // The BLL signals failure with -1. Any other number, including 0, is reported
                    // as 保存成功！.
                    var data = _mapManagerBll.SaveFormRoadAll(queryJson);
                    if (data != -1)
                    {
                        return Success("保存成功！");
                    }
                    return Error("保存失败！");
                }
                return check;
            }
            catch (Exception e)
            {
                return Error("请求失败！", e.Message);
            }
        }


        #endregion 路段录入

        #endregion 已完成


        /// <summary>
        /// 添加编辑项目标识
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        [System.Web.Mvc.HttpPost]
        [AjaxOnly(false)]
        public HttpResponseMessage SaveForm(ProjectManageLocationEntity entity)
        {
            // No query check and no try/catch. The bound entity goes straight to the BLL, and the
            // reply is 操作成功! whenever that call returns without throwing.
            _mapManagerBll.SaveProjectManageLocationForm(entity);
            return Success("操作成功!");
        }
    }
}
