/*
 * Queries, totals and exports ProjEntity rows by project category through one shared filter. Every
 * query appends the same Where text and binds through Params, which normalises the region code and
 * lets a fixed category override the one in queryJson. List feeds the per-category lists and the
 * CSV export. Sum feeds the per-region statistics here and the summaries in other classes, which
 * pass select lists built from Investment and Completion.
 */
using System.Collections.Generic;
using System.Data;
using EvlaTro.Application.Entity.ProjBaseManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.Extension;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 项目（路政、养护小修、县道、桥梁、防护、沿线灾害）查询、统计与导出
    /// </summary>
    public class ProjBLL
    {
        /// <summary>
        /// Built without a connection argument, unlike ReportForm.Repository, so theme plays no
        /// part here.
        /// </summary>
        private readonly Repository<ProjEntity> repository = new RepositoryFactory<ProjEntity>().BaseRepository();

        /// <summary>
        /// 过滤条件：ProjType 项目类别，Dqbh 行政区划（含下级，230000 为全省），Jhnd 计划年度，ProjName 名称包含
        /// </summary>
        private const string Where = " where (@ProjType is null or ProjType = @ProjType) and (@Dqbh is null or Dqbh like concat(@Dqbh, '%'))"
            + " and (@Jhnd is null or Jhnd = @Jhnd) and (@ProjName is null or ProjName like concat('%', @ProjName, '%'))";

        private static Dictionary<string, object> Params(string queryJson, string projType)
        {
            // Requests each of the four names used in Where; the cast and indexer below expect a
            // Dqbh entry holding a string or null.
            var param = queryJson.ToParams("ProjType", "Dqbh", "Jhnd", "ProjName");
            // The loop below strips trailing "00" pairs so the like prefix covers the region and
            // everything under it. Example: 230000 becomes 23, and 230100 becomes 2301. It stops
            // at two characters, so "1000" becomes "10".
            string dqbh = (string)param["Dqbh"];
            while (dqbh != null && dqbh.Length > 2 && dqbh.EndsWith("00")) dqbh = dqbh.Substring(0, dqbh.Length - 2);
            // The shortened code replaces the original before binding.
            param["Dqbh"] = dqbh;
            // A category fixed by the caller wins. With projType null, ProjType from queryJson is
            // used, and null there means all categories.
            param["ProjType"] = projType ?? param["ProjType"];
            return param;
        }

        /// <summary>
        /// A sum over no matching rows is null here, since there is no ifnull.
        /// </summary>
        internal const string Investment = "count(*) Xmsl, sum(p.Jhtz) Jhtz, sum(p.Wctz) Wctz";
        /// <summary>
        /// count(p.Wcrq) counts only non-null completion dates, so Wgsl + Wwgsl = Xmsl.
        /// </summary>
        internal const string Completion = "count(*) Xmsl, count(p.Wcrq) Wgsl, count(*) - count(p.Wcrq) Wwgsl";

        /// <summary>
        /// 汇总：select 为所选列与合计（p 项目，x 行政区划），groupBy 为分组列（空为全部合计）
        /// </summary>
        internal DataTable Sum(string select, string groupBy, string queryJson, string projType = null)
        {
            // The left join keeps projects whose Dqbh has no region row. With groupBy null there
            // is no having clause, so an aggregate-only select still returns one row when nothing
            // matches.
            string sql = "select " + select + " from ProjEntity p left join D_C_XZQH x on x.Xzqh = p.Dqbh" + Where + (groupBy == null ? "" : " group by " + groupBy + " order by " + groupBy);
            return repository.FindTable(sql, Params(queryJson, projType));
        }

        /// <summary>
        /// Rows are ordered by region code, then name.
        /// </summary>
        private IEnumerable<ProjEntity> List(string projType, string queryJson) => repository.FindList("select * from ProjEntity" + Where + " order by Dqbh, ProjName", Params(queryJson, projType));
        /// <summary>
        /// 统计：按行政区划的项目数、里程、计划投资与完成投资
        /// </summary>
        private DataTable Stat(string projType, string queryJson) => Sum("p.Dqbh, x.Xzqhmc Dqbhmc, sum(p.Lc) Lc, " + Investment, "p.Dqbh, x.Xzqhmc", queryJson, projType);

        /// <summary>
        /// Each list method fixes the category name bound as ProjType.
        /// </summary>
        public IEnumerable<ProjEntity> GetListRoadTrans(string queryJson) => List("RoadTrans", queryJson);
        public IEnumerable<ProjEntity> GetListRoadRepair(string queryJson) => List("RoadRepair", queryJson);
        public IEnumerable<ProjEntity> GetListRoadCountry(string queryJson) => List("RoadCountry", queryJson);
        public IEnumerable<ProjEntity> GetListBridge(string queryJson) => List("Bridge", queryJson);
        public IEnumerable<ProjEntity> GetListProtection(string queryJson) => List("Protection", queryJson);
        public IEnumerable<ProjEntity> GetListDisaster(string queryJson) => List("Disaster", queryJson);

        /// <summary>
        /// Each statistics method fixes the category and groups by region.
        /// </summary>
        public DataTable GetStatRoadTrans(string queryJson) => Stat("RoadTrans", queryJson);
        public DataTable GetStatRoadRepair(string queryJson) => Stat("RoadRepair", queryJson);
        public DataTable GetStatRoadCountry(string queryJson) => Stat("RoadCountry", queryJson);
        public DataTable GetStatBridge(string queryJson) => Stat("Bridge", queryJson);
        public DataTable GetStatProtection(string queryJson) => Stat("Protection", queryJson);
        public DataTable GetStatDisaster(string queryJson) => Stat("Disaster", queryJson);

        /// <summary>
        /// 导出：与查询同一过滤条件的全部项目，作为当前请求的附件 {类别}.csv
        /// </summary>
        private IEnumerable<ProjEntity> Export(string projType, string queryJson)
        {
            var list = List(projType, queryJson);
            // The CSV of the same filtered list is written before the list is returned, named
            // after the category.
            FileDownHelper.ExportCsv(list.AsDataTable(), projType + ".csv");
            return list;
        }

        /// <summary>
        /// Each export method fixes the category used for both the filter and the file name.
        /// </summary>
        public IEnumerable<ProjEntity> GetExportListRoadTrans(string queryJson) => Export("RoadTrans", queryJson);
        public IEnumerable<ProjEntity> GetExportListRoadRepair(string queryJson) => Export("RoadRepair", queryJson);
        public IEnumerable<ProjEntity> GetExportListRoadCountry(string queryJson) => Export("RoadCountry", queryJson);
        public IEnumerable<ProjEntity> GetExportListBridge(string queryJson) => Export("Bridge", queryJson);
        public IEnumerable<ProjEntity> GetExportListProtection(string queryJson) => Export("Protection", queryJson);
        public IEnumerable<ProjEntity> GetExportListDisaster(string queryJson) => Export("Disaster", queryJson);
    }
}
