/*
 * Serves the road-asset map: area and unit lists, single assets by key, paged lists, per-area
 * statistics, photos, CSV exports, field display rules, planning projects and saving of road
 * segments and project locations. The class holds no per-instance state; each call builds a fresh
 * repository through Repo, which asks Db for the connection named by theme in queryJson. Lookups
 * by key go through ByKey, lists through Page, statistics through Stat and Table, and exports
 * through Export. The static kinds map ties asset codes to rule labels and to the entity types
 * whose properties list the fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Data_Class;
using EvlaTro.Application.Entity.ProjBaseManage;
using EvlaTro.Application.Service.SystemManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 路网资产地图：各类资产（视图 T_V_*）的列表、实体、统计（按区县 Xzqh）、照片与导出，字段显示规则，规划项目，路段录入与项目标识；
    /// queryJson 的 theme 选库。实体键：路段 ldGuid，桥梁 glqlGuid，涵洞 hdGuid，隧道 glsdGuid，渡口 dkGuid，乡镇 xzGuid，建制村 jzcGuid，其余设施 guid
    /// </summary>
    public class MapManageBLL
    {
        /// <summary>
        /// 资产类别（type / lx）：字段规则的页面名与实体
        /// </summary>
        private static readonly Dictionary<string, (string label, Type type)> kinds = new Dictionary<string, (string, Type)>
        {
            { "gl", ("路段", typeof(M_T_V_RoadAll)) }, { "ql", ("桥梁", typeof(M_T_V_BridgeAll)) }, { "hd", ("涵洞", typeof(M_T_V_CulvertAll)) },
            { "sd", ("隧道", typeof(M_T_V_TunnelAll)) }, { "dk", ("渡口", typeof(M_T_V_FerryAll)) }, { "pjdk", ("交道口", typeof(M_T_V_Crossing)) },
            { "sfz", ("收费站", typeof(M_T_V_TollStation)) }, { "jyz", ("加油站", typeof(M_T_V_GasStation)) }, { "jdz", ("观测站", typeof(M_T_V_IntermodulationStation)) },
            { "yhgq", ("养护中心", typeof(M_T_V_ConservationCenter)) }, { "fwq", ("服务区", typeof(M_T_V_ServiceArea)) }, { "zd", ("匝道", typeof(M_T_V_RoadRamp)) },
            { "cxjcz", ("超限检测站", typeof(M_T_V_OverrunDetectionStation)) }, { "lmj", ("龙门架", typeof(M_T_V_DoorFrame)) }, { "bzbp", ("标志标牌", typeof(M_T_V_Signage)) }
        };

        #region 区域、组织机构
        /// <summary>
        /// Repo(null) gives the default connection, because Key returns null for an empty
        /// queryJson.
        /// </summary>
        public IEnumerable<D_C_XZQH> GetAreaList() => Repo<D_C_XZQH>(null).FindList("select * from D_C_XZQH order by Xzqh");

        /// <summary>
        /// 区域含第 4 级（乡镇，T_Town）：键 xzqh 可选，只取其下一级
        /// </summary>
        public IEnumerable<D_C_XZQH> GetAreaListJB4(string queryJson)
        {
            // The union lifts each T_Town row into the area list as level 4, with its Xzqh as
            // parent. The left join keeps towns whose Xzqh has no area row, with a null parent
            // name. With xzqh given, only rows whose parent is that code come back; without it,
            // every level comes back ordered by Jb and then code.
            return Repo<D_C_XZQH>(queryJson).FindList("select * from (select Xzqh, Xzqhmc, Jb, Sjxzqh, Sjxzqhmc from D_C_XZQH union all select t.Xzdm, t.Xzmc, 4, t.Xzqh, x.Xzqhmc from T_Town t left join D_C_XZQH x on x.Xzqh = t.Xzqh) a"
                + " where @xzqh is null or Sjxzqh = @xzqh order by Jb, Xzqh", queryJson.ToParams("xzqh"));
        }

        /// <summary>
        /// 管养单位（D_C_GYDW）
        /// </summary>
        public DataTable GetDepartList() => Table(null, "select * from D_C_GYDW order by Jb, Gydw");
        #endregion

        #region 实体
        /// <summary>
        /// Each of these reads the view's Guid column using the value under its own key name, such
        /// as ldGuid for roads or guid for the other facilities. The request must use that exact
        /// key.
        /// </summary>
        public IEnumerable<M_T_V_RoadAll> GetRoadEntity(string queryJson) => ByKey<M_T_V_RoadAll>(queryJson, "T_V_RoadAll", "ldGuid");

        /// <summary>
        /// 同一路线（Wzlxbm）的其他路段
        /// </summary>
        public IEnumerable<M_T_V_RoadAll> GetRoadBrotherEntity(string queryJson)
        {
            // The self-join on Wzlxbm excludes the row itself. An unknown ldGuid yields an empty
            // list rather than an error.
            return Repo<M_T_V_RoadAll>(queryJson).FindList("select b.* from T_V_RoadAll r join T_V_RoadAll b on b.Wzlxbm = r.Wzlxbm and b.Guid <> r.Guid where r.Guid = @ldGuid order by b.Qdzh", queryJson.ToParams("ldGuid"));
        }

        public IEnumerable<D_V_XZ> GetXZEntity(string queryJson) => ByKey<D_V_XZ>(queryJson, "D_V_XZ", "xzGuid");
        public IEnumerable<T_Village> GetJZCEntity(string queryJson) => ByKey<T_Village>(queryJson, "T_Village", "jzcGuid");

        /// <summary>
        /// 路线（按路线编码汇总）：名称、起止桩号、里程
        /// </summary>
        public IEnumerable<M_T_V_RoadAll> GetRoadNameEntity(string lxbm)
        {
            // This always reads the default connection and returns at most one aggregated row per
            // Lxbm: the minimum Qdzh, the maximum Zdzh and the summed Lc of the route's segments.
            return Repo<M_T_V_RoadAll>(null).FindList("select Lxbm, max(Lxmc) as Lxmc, min(Qdzh) as Qdzh, max(Zdzh) as Zdzh, sum(Lc) as Lc from T_V_RoadAll where Lxbm = @lxbm group by Lxbm", new { lxbm });
        }

        public IEnumerable<M_T_V_BridgeAll> GetBridgeEntity(string queryJson) => ByKey<M_T_V_BridgeAll>(queryJson, "T_V_BridgeAll", "glqlGuid");

        /// <summary>
        /// 危桥：评定等级 4、5 类
        /// </summary>
        public IEnumerable<M_T_V_BridgeAll> GetDangerousBridge() => Repo<M_T_V_BridgeAll>(null).FindList("select * from T_V_BridgeAll where Pddj in ('4', '5') order by Wzlxbm, Zxzh");

        public IEnumerable<M_T_V_CulvertAll> GetCulvertEntity(string queryJson) => ByKey<M_T_V_CulvertAll>(queryJson, "T_V_CulvertAll", "hdGuid");
        public IEnumerable<M_T_V_FerryAll> GetFerryEntity(string queryJson) => ByKey<M_T_V_FerryAll>(queryJson, "T_V_FerryAll", "dkGuid");
        public IEnumerable<M_T_V_TunnelAll> GetTunnelEntity(string queryJson) => ByKey<M_T_V_TunnelAll>(queryJson, "T_V_TunnelAll", "glsdGuid");

        /// <summary>
        /// 桥梁（键 glqlGuid）的照片，按序号
        /// </summary>
        public IEnumerable<T_Photo> GetBridgePhotoEntity(string queryJson)
        {
            // Lx is fixed to ql. GetPhotoURL runs the same query for any asset class and an
            // optional Number.
            return Repo<T_Photo>(queryJson).FindList("select * from T_Photo where Lx = 'ql' and Guid = @glqlGuid order by Number", queryJson.ToParams("glqlGuid"));
        }

        public IEnumerable<M_T_V_Crossing> GetEntityCrossing(string queryJson) => ByKey<M_T_V_Crossing>(queryJson, "T_V_Crossing", "guid");
        public IEnumerable<M_T_V_TollStation> GetEntityTollStation(string queryJson) => ByKey<M_T_V_TollStation>(queryJson, "T_V_TollStation", "guid");
        public IEnumerable<M_T_V_GasStation> GetEntityGasStation(string queryJson) => ByKey<M_T_V_GasStation>(queryJson, "T_V_GasStation", "guid");
        public IEnumerable<M_T_V_IntermodulationStation> GetEntityIntermodulationStation(string queryJson) => ByKey<M_T_V_IntermodulationStation>(queryJson, "T_V_IntermodulationStation", "guid");
        public IEnumerable<M_T_V_ConservationCenter> GetEntityConservationCenter(string queryJson) => ByKey<M_T_V_ConservationCenter>(queryJson, "T_V_ConservationCenter", "guid");
        public IEnumerable<M_T_V_ServiceArea> GetEntityServiceArea(string queryJson) => ByKey<M_T_V_ServiceArea>(queryJson, "T_V_ServiceArea", "guid");
        public IEnumerable<M_T_V_RoadRamp> GetEntityRoadRamp(string queryJson) => ByKey<M_T_V_RoadRamp>(queryJson, "T_V_RoadRamp", "guid");
        public IEnumerable<M_T_V_OverrunDetectionStation> GetEntityOverrunDetectionStation(string queryJson) => ByKey<M_T_V_OverrunDetectionStation>(queryJson, "T_V_OverrunDetectionStation", "guid");
        public IEnumerable<M_T_V_DoorFrame> GetEntityDoorFrame(string queryJson) => ByKey<M_T_V_DoorFrame>(queryJson, "T_V_DoorFrame", "guid");
        public IEnumerable<M_T_V_Signage> GetEntitySignage(string queryJson) => ByKey<M_T_V_Signage>(queryJson, "T_V_Signage", "guid");
        #endregion

        #region 分页列表
        /// <summary>
        /// These lists never filter. Page only adds pagination to a bare select over the view, so
        /// queryJson matters only for theme.
        /// </summary>
        public IEnumerable<M_T_V_RoadAll> GetRoadList(Pagination pagination, string queryJson) => Page<M_T_V_RoadAll>(pagination, queryJson, "T_V_RoadAll");
        public IEnumerable<M_T_V_BridgeAll> GetBridgeList(Pagination pagination, string queryJson) => Page<M_T_V_BridgeAll>(pagination, queryJson, "T_V_BridgeAll");
        public IEnumerable<M_T_V_CulvertAll> GetCulvertList(Pagination pagination, string queryJson) => Page<M_T_V_CulvertAll>(pagination, queryJson, "T_V_CulvertAll");
        public IEnumerable<M_T_V_TunnelAll> GetTunnelList(Pagination pagination, string queryJson) => Page<M_T_V_TunnelAll>(pagination, queryJson, "T_V_TunnelAll");
        public IEnumerable<M_T_V_FerryAll> GetFerryList(Pagination pagination, string queryJson) => Page<M_T_V_FerryAll>(pagination, queryJson, "T_V_FerryAll");
        public IEnumerable<D_V_XZ> GetXZList(Pagination pagination, string queryJson) => Page<D_V_XZ>(pagination, queryJson, "D_V_XZ");
        public IEnumerable<T_Village> GetJZCList(Pagination pagination, string queryJson) => Page<T_Village>(pagination, queryJson, "T_Village");
        public IEnumerable<T_TownMaintenance> GetXZYHList(Pagination pagination, string queryJson) => Page<T_TownMaintenance>(pagination, queryJson, "T_TownMaintenance");
        public IEnumerable<T_NaturalVillage> GetZRCList(Pagination pagination, string queryJson) => Page<T_NaturalVillage>(pagination, queryJson, "T_NaturalVillage");
        public IEnumerable<M_T_V_Crossing> GetPJDKList(Pagination pagination, string queryJson) => Page<M_T_V_Crossing>(pagination, queryJson, "T_V_Crossing");
        public IEnumerable<M_T_V_TollStation> GetSFZList(Pagination pagination, string queryJson) => Page<M_T_V_TollStation>(pagination, queryJson, "T_V_TollStation");
        public IEnumerable<M_T_V_GasStation> GetJYZList(Pagination pagination, string queryJson) => Page<M_T_V_GasStation>(pagination, queryJson, "T_V_GasStation");
        public IEnumerable<M_T_V_IntermodulationStation> GetJDZList(Pagination pagination, string queryJson) => Page<M_T_V_IntermodulationStation>(pagination, queryJson, "T_V_IntermodulationStation");
        public IEnumerable<M_T_V_ConservationCenter> GetYHGQList(Pagination pagination, string queryJson) => Page<M_T_V_ConservationCenter>(pagination, queryJson, "T_V_ConservationCenter");
        public IEnumerable<M_T_V_ServiceArea> GetFWQList(Pagination pagination, string queryJson) => Page<M_T_V_ServiceArea>(pagination, queryJson, "T_V_ServiceArea");
        public IEnumerable<M_T_V_RoadRamp> GetZDList(Pagination pagination, string queryJson) => Page<M_T_V_RoadRamp>(pagination, queryJson, "T_V_RoadRamp");
        public IEnumerable<M_T_V_OverrunDetectionStation> GetCXJCZList(Pagination pagination, string queryJson) => Page<M_T_V_OverrunDetectionStation>(pagination, queryJson, "T_V_OverrunDetectionStation");
        public IEnumerable<M_T_V_DoorFrame> GetLMJList(Pagination pagination, string queryJson) => Page<M_T_V_DoorFrame>(pagination, queryJson, "T_V_DoorFrame");
        public IEnumerable<M_T_V_Signage> GetBZBPList(Pagination pagination, string queryJson) => Page<M_T_V_Signage>(pagination, queryJson, "T_V_Signage");
        #endregion

        #region 统计：按区县（Xzqh）计数 Sl，路段另计里程 Lc，桥梁另计危桥数 Wqsl
        public DataTable GetRoadStat(string queryJson) => Stat(queryJson, "T_V_RoadAll", ", sum(t.Lc) as Lc");
        /// <summary>
        /// In the bridge sum, each row with Pddj 4 or 5 counts as 1 and the rest as 0. Wqsl is
        /// therefore the per-area count of the bridges GetDangerousBridge lists.
        /// </summary>
        public DataTable GetBridgeStat(string queryJson) => Stat(queryJson, "T_V_BridgeAll", ", sum(t.Pddj in ('4', '5')) as Wqsl");
        public DataTable GetCulvertStat(string queryJson) => Stat(queryJson, "T_V_CulvertAll");
        public DataTable GetFerryStat(string queryJson) => Stat(queryJson, "T_V_FerryAll");
        public DataTable GetXZStat(string queryJson) => Stat(queryJson, "D_V_XZ");
        public DataTable GetJZCStat(string queryJson) => Stat(queryJson, "T_Village");
        public DataTable GetXZYHStat(string queryJson) => Stat(queryJson, "T_TownMaintenance");
        public DataTable GetCrossingStat(string queryJson) => Stat(queryJson, "T_V_Crossing");
        public DataTable GetTollStationStat(string queryJson) => Stat(queryJson, "T_V_TollStation");
        public DataTable GetGasStationStat(string queryJson) => Stat(queryJson, "T_V_GasStation");
        public DataTable GetIntermodulationStationStat(string queryJson) => Stat(queryJson, "T_V_IntermodulationStation");
        public DataTable GetConservationCenterStat(string queryJson) => Stat(queryJson, "T_V_ConservationCenter");
        public DataTable GetServiceAreaStat(string queryJson) => Stat(queryJson, "T_V_ServiceArea");
        public DataTable GetRoadRampStat(string queryJson) => Stat(queryJson, "T_V_RoadRamp");
        public DataTable GetOverrunDetectionStationStat(string queryJson) => Stat(queryJson, "T_V_OverrunDetectionStation");
        public DataTable GetDoorFrameStat(string queryJson) => Stat(queryJson, "T_V_DoorFrame");
        public DataTable GetSignageStat(string queryJson) => Stat(queryJson, "T_V_Signage");

        /// <summary>
        /// 按路线（Wzlxbm）：路段数、起止桩号、里程
        /// </summary>
        public DataTable GetRoadStatLX(string queryJson)
        {
            // Grouped by Wzlxbm. max only picks one Lxbm and Lxmc per group, and Sl counts the
            // segments in the route.
            return Table(queryJson, "select Wzlxbm, max(Lxbm) as Lxbm, max(Lxmc) as Lxmc, count(*) as Sl, min(Qdzh) as Qdzh, max(Zdzh) as Zdzh, sum(Lc) as Lc from T_V_RoadAll group by Wzlxbm order by Wzlxbm");
        }

        /// <summary>
        /// 路线合计，按行政等级（Xzdj）：路线数 Lxsl、路段数、里程
        /// </summary>
        public DataTable GetRoadStatLXHJ(string queryJson)
        {
            // Lxsl counts distinct routes and Sl counts segments, so two routes of three segments
            // each give Lxsl 2 and Sl 6. The left join keeps grades missing from D_C_LXXZDJ, with
            // a null Xzdjmc.
            return Table(queryJson, "select r.Xzdj, max(d.Lxxzdjmc) as Xzdjmc, count(distinct r.Wzlxbm) as Lxsl, count(*) as Sl, sum(r.Lc) as Lc from T_V_RoadAll r left join D_C_LXXZDJ d on d.Lxxzdj = r.Xzdj group by r.Xzdj order by r.Xzdj");
        }

        private static DataTable Stat(string queryJson, string view, string sums = "")
        {
            // sums is spliced in before from, so it must start with a comma and refer to the view
            // as t. The left join keeps rows whose Xzqh has no area record; they still count, with
            // a null Xzqhmc. No row filter applies, so the table covers the whole view.
            return Table(queryJson, "select t.Xzqh, max(x.Xzqhmc) as Xzqhmc, count(*) as Sl" + sums + " from " + view + " t left join D_C_XZQH x on x.Xzqh = t.Xzqh group by t.Xzqh order by t.Xzqh");
        }
        #endregion

        /// <summary>
        /// 照片：键 lx 资产类别、user 资产、number 序号（缺省为全部）
        /// </summary>
        public IEnumerable<T_Photo> GetPhotoURL(string queryJson)
        {
            // A null number drops the Number filter and returns every photo of the asset in order.
            // lx and user have no such escape, so a missing one matches nothing.
            return Repo<T_Photo>(queryJson).FindList("select * from T_Photo where Lx = @lx and Guid = @user and (@number is null or Number = @number) order by Number", queryJson.ToParams("lx", "user", "number"));
        }

        #region 字段显示规则（M_T_Rule_Index）：键 theme，lx 资产类别可选
        public IEnumerable<M_T_Rule_Index> SelectAllActionIndex(string queryJson) => Rules(queryJson, false);

        /// <summary>
        /// 不显示（EnabledStatus 为 2、3）的字段
        /// </summary>
        public IEnumerable<M_T_Rule_Index> SelectAllActionIndexDisable(string queryJson) => Rules(queryJson, true);

        /// <summary>
        /// 资产类别的全部字段及其状态（无规则为 1 显示）
        /// </summary>
        public IEnumerable<M_T_Rule_Index> SelectAllActionIndexType(string queryJson)
        {
            // Rules are loaded once and matched in memory. Each public property of a kind's type
            // becomes a row that takes the stored EnabledStatus, or 1 when no rule exists. An
            // empty lx covers all fifteen kinds, and an lx that is not a key in kinds yields an
            // empty list.
            var rules = Rules(queryJson, false).ToList();
            string lx = Key(queryJson, "lx");
            return kinds.Where(k => lx.IsEmpty() || k.Key == lx).SelectMany(k => k.Value.type.GetProperties().Select(p => new M_T_Rule_Index
            {
                IndexName = k.Value.label, PropertyType = p.Name,
                EnabledStatus = rules.FirstOrDefault(r => r.IndexName == k.Value.label && r.PropertyType == p.Name)?.EnabledStatus ?? "1"
            })).ToList();
        }

        private static IEnumerable<M_T_Rule_Index> Rules(string queryJson, bool disabled)
        {
            string lx = Key(queryJson, "lx");
            // A known code maps to its label, so ql becomes 桥梁. Any other value is used as the
            // IndexName itself, so a label passed directly also filters.
            string indexName = lx.IsEmpty() ? null : kinds.ContainsKey(lx) ? kinds[lx].label : lx;
            // The disabled flag adds only the status filter. Both variants order by IndexName and
            // then PropertyType.
            return Repo<M_T_Rule_Index>(queryJson).FindList("select * from M_T_Rule_Index where (@indexName is null or IndexName = @indexName)"
                + (disabled ? " and EnabledStatus in ('2', '3')" : "") + " order by IndexName, PropertyType", new { indexName });
        }
        #endregion

        #region 导出：当前请求的附件 {类别}.csv
        public string GetExportRoadList(string queryJson) => Export<M_T_V_RoadAll>(queryJson, "T_V_RoadAll", "gl");
        public string GetExportBridgeList(string queryJson) => Export<M_T_V_BridgeAll>(queryJson, "T_V_BridgeAll", "ql");
        public string GetExportCulvertList(string queryJson) => Export<M_T_V_CulvertAll>(queryJson, "T_V_CulvertAll", "hd");
        public string GetExportTunnelList(string queryJson) => Export<M_T_V_TunnelAll>(queryJson, "T_V_TunnelAll", "sd");
        public string GetExportFerryList(string queryJson) => Export<M_T_V_FerryAll>(queryJson, "T_V_FerryAll", "dk");
        public string GetExportXZList(string queryJson) => Export<D_V_XZ>(queryJson, "D_V_XZ", "xz");
        public string GetExportJZCList(string queryJson) => Export<T_Village>(queryJson, "T_Village", "jzc");
        public string GetExportXZYHList(string queryJson) => Export<T_TownMaintenance>(queryJson, "T_TownMaintenance", "xzyh");
        public string GetExportZRCList(string queryJson) => Export<T_NaturalVillage>(queryJson, "T_NaturalVillage", "zrc");
        /// <summary>
        /// The route export reuses the GetRoadStatLX aggregate instead of a raw view, so it holds
        /// one row per route.
        /// </summary>
        public string GetExportLXList(string queryJson) => Export(GetRoadStatLX(queryJson), "lx");
        public string GetExportCrossingList(string queryJson) => Export<M_T_V_Crossing>(queryJson, "T_V_Crossing", "pjdk");
        public string GetExportTollStationList(string queryJson) => Export<M_T_V_TollStation>(queryJson, "T_V_TollStation", "sfz");
        public string GetExportGasStationList(string queryJson) => Export<M_T_V_GasStation>(queryJson, "T_V_GasStation", "jyz");
        public string GetExportIntermodulationStationList(string queryJson) => Export<M_T_V_IntermodulationStation>(queryJson, "T_V_IntermodulationStation", "jdz");
        public string GetExportConservationCenterList(string queryJson) => Export<M_T_V_ConservationCenter>(queryJson, "T_V_ConservationCenter", "yhgq");
        public string GetExportServiceAreaList(string queryJson) => Export<M_T_V_ServiceArea>(queryJson, "T_V_ServiceArea", "fwq");
        public string GetExportRoadRampList(string queryJson) => Export<M_T_V_RoadRamp>(queryJson, "T_V_RoadRamp", "zd");
        public string GetExportOverrunDetectionStationList(string queryJson) => Export<M_T_V_OverrunDetectionStation>(queryJson, "T_V_OverrunDetectionStation", "cxjcz");
        public string GetExportDoorFrameList(string queryJson) => Export<M_T_V_DoorFrame>(queryJson, "T_V_DoorFrame", "lmj");
        public string GetExportSignageList(string queryJson) => Export<M_T_V_Signage>(queryJson, "T_V_Signage", "bzbp");

        /// <summary>
        /// Loads the whole view, with no filter or paging, before converting it to a table. Only
        /// theme in queryJson affects the result.
        /// </summary>
        private static string Export<T>(string queryJson, string view, string name) where T : class, new() => Export(Repo<T>(queryJson).FindList("select * from " + view).AsDataTable(), name);

        /// <summary>
        /// 作为当前请求的附件 {类别}.csv 导出，返回文件名
        /// </summary>
        private static string Export(DataTable table, string name)
        {
            // The CSV goes out through FileDownHelper before the name is returned. Callers get
            // only the name, such as gl.csv for roads.
            FileDownHelper.ExportCsv(table, name + ".csv");
            return name + ".csv";
        }
        #endregion

        #region 规划项目
        /// <summary>
        /// Ordered by plan year, newest first, then by project name.
        /// </summary>
        public IEnumerable<T_PlanProject> GetPlanProjectList(string queryJson) => Repo<T_PlanProject>(queryJson).FindList("select * from T_PlanProject order by Jhnd desc, Xmmc");

        /// <summary>
        /// 字段选项：键 OptionType（Gjlx 工管类型，Lb 立交类别）
        /// </summary>
        public IEnumerable<T_PlanProjectOption> GetPlanProjectOption(string queryJson) => Options(queryJson, Key(queryJson, "OptionType"));

        /// <summary>
        /// 项目 by 键 RID
        /// </summary>
        public DataTable GetPlanProjectEntity(string queryJson) => Table(queryJson, "select * from T_PlanProject where RID = @RID", queryJson.ToParams("RID"));

        /// <summary>
        /// 项目所在路线（路线编码 lx）的路段
        /// </summary>
        public IEnumerable<M_T_V_RoadAll> GetPlanProjectEntityRoad(string lx, string theme)
        {
            // theme arrives here as a plain argument, not inside queryJson, and goes straight to
            // Db.
            return new RepositoryFactory<M_T_V_RoadAll>().BaseRepository(Db(theme)).FindList("select * from T_V_RoadAll where Lxbm = @lx order by Wzlxbm, Qdzh", new { lx });
        }

        /// <summary>
        /// 按工管类型：项目数、里程、投资
        /// </summary>
        public DataTable GetPlanProjectStata(string queryJson)
        {
            // The join is restricted to Gjlx options so each project type gets its name. Types
            // without an option still appear, with a null Gjlxmc, and their Lc and Tz are totals
            // over the group.
            return Table(queryJson, "select p.Gjlx, max(o.OptionText) as Gjlxmc, count(*) as Sl, sum(p.Lc) as Lc, sum(p.Tz) as Tz from T_PlanProject p"
                + " left join T_PlanProjectOption o on o.OptionType = 'Gjlx' and o.OptionValue = p.Gjlx group by p.Gjlx order by p.Gjlx");
        }

        public IEnumerable<T_PlanProjectOption> GetGJLXList(string queryJson) => Options(queryJson, "Gjlx");
        /// <summary>
        /// Passing null for queryJson makes this read the default connection.
        /// </summary>
        public IEnumerable<T_PlanProjectOption> GetLbList() => Options(null, "Lb");

        private static IEnumerable<T_PlanProjectOption> Options(string queryJson, string optionType)
        {
            // Options are ordered by OptionValue and filtered by the type passed in, never by
            // anything else in queryJson.
            return Repo<T_PlanProjectOption>(queryJson).FindList("select * from T_PlanProjectOption where OptionType = @optionType order by OptionValue", new { optionType });
        }
        #endregion

        #region 路段录入、项目标识
        /// <summary>
        /// 保存路段：queryJson 为 T_Road 各列，Guid 已有则修改，否则新增；返回影响行数，失败为 -1
        /// </summary>
        public int SaveFormRoadAll(string queryJson)
        {
            try
            {
                var entity = queryJson.ToObject<T_Road>();
                var repository = Repo<T_Road>(queryJson);
                // A new row gets a fresh GUID and goes straight to Insert.
                if (entity.Guid.IsEmpty()) entity.Guid = Guid.NewGuid().ToString();
                else
                {
                    int count = repository.Update(entity, "Guid");
                    // When no row has the given Guid, the update affects 0 rows and control falls
                    // through to Insert with that same Guid, so an unknown Guid creates the row.
                    if (count > 0) return count;
                }
                return repository.Insert(entity);
            }
            catch (Exception)
            {
                // Any exception, including a malformed queryJson or a failed insert, becomes -1.
                // Callers cannot tell the causes apart.
                return -1;
            }
        }

        /// <summary>
        /// keyValue is matched against LocationId. GetProjectManageLocationEntity looks up by
        /// ProjectManageId instead.
        /// </summary>
        public ProjectManageLocationEntity GetEntity(string keyValue) => Repo<ProjectManageLocationEntity>(null).FindEntity("select * from ProjectManageLocationEntity where LocationId = @keyValue", new { keyValue });

        public ProjectManageLocationEntity GetProjectManageLocationEntity(string projectManageId)
        {
            return Repo<ProjectManageLocationEntity>(null).FindEntity("select * from ProjectManageLocationEntity where ProjectManageId = @projectManageId", new { projectManageId });
        }

        /// <summary>
        /// 保存项目标识：无 LocationId 时新增
        /// </summary>
        public void SaveProjectManageLocationForm(ProjectManageLocationEntity entity)
        {
            // This always uses the default connection and never consults a theme.
            var repository = Repo<ProjectManageLocationEntity>(null);
            // A non-empty LocationId is always updated and never inserted, so an ID with no stored
            // row is not created here, unlike in SaveFormRoadAll. The update count is discarded.
            if (!entity.LocationId.IsEmpty()) repository.Update(entity, "LocationId");
            else
            {
                entity.LocationId = Guid.NewGuid().ToString();
                repository.Insert(entity);
            }
        }
        #endregion

        private static IEnumerable<T> ByKey<T>(string queryJson, string view, string key) where T : class, new()
        {
            // key is both the JSON key read and the parameter name, while the column is always
            // Guid. view and key are literals in every caller.
            return Repo<T>(queryJson).FindList("select * from " + view + " where Guid = @" + key, queryJson.ToParams(key));
        }

        private static IEnumerable<T> Page<T>(Pagination pagination, string queryJson, string view) where T : class, new() => Repo<T>(queryJson).FindList("select * from " + view, pagination);

        /// <summary>
        /// The T_Photo type argument only selects a repository. FindTable returns the query's raw
        /// columns, so any SQL works here, not just photo queries.
        /// </summary>
        private static DataTable Table(string queryJson, string sql, object param = null) => Repo<T_Photo>(queryJson).FindTable(sql, param);

        /// <summary>
        /// Builds a new repository on each call. Only theme in queryJson decides which connection
        /// Db resolves.
        /// </summary>
        private static Repository<T> Repo<T>(string queryJson) where T : class, new() => new RepositoryFactory<T>().BaseRepository(Db(Key(queryJson, "theme")));

        /// <summary>
        /// theme 对应的连接（Base_DatabaseLink）；无 theme 或无对应项时为默认连接
        /// </summary>
        private static string Db(string theme) => new DataBaseLinkService().GetDbConnection(theme);

        /// <summary>
        /// Returns null for an empty queryJson or a missing key, which Db treats as the default
        /// connection. Non-string JSON values come back through ToString.
        /// </summary>
        private static string Key(string queryJson, string name) => queryJson.IsEmpty() ? null : queryJson.ToJObject()[name]?.ToString();
    }
}
