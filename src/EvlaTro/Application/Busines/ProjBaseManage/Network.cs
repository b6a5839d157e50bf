/*
 * Builds aggregate SQL for bridge and road network statistics and runs it on the connection chosen
 * by the theme key in queryJson. Network holds the shared pieces: the two FROM clauses, a builder
 * for conditional count or sum columns, a WHERE that filters by region path (and by year for roads
 * only), and a runner that binds Dqbh and Nd. Ql_BLL and Ld_BLL only assemble a select list and
 * group-by columns and hand them to Network, so each public method runs a single query. Every base
 * table is aliased a, and the shared joins and the Mileage columns depend on that alias.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvlaTro.Application.Entity.ProjBaseManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 路网统计：a 为基础表（T_Road 路段 / T_Bridge 桥梁，e 其评定），x 其区县的市、省（D_V_XZQH_PATH），g 管养单位，t 统计单位，
    /// 路段另有 j 技术等级、l 路面类型、d 行政等级；queryJson 的 theme 选库，Dqbh（任一级行政区划）限定范围，Nd（年度）限定路段
    /// </summary>
    internal static class Network
    {
        /// <summary>
        /// Lookups are left joined so segments with unmatched codes still count. Sql compares its
        /// from argument to this string by value to decide whether to add the year filter, so road
        /// queries must pass this constant unchanged.
        /// </summary>
        internal const string Road = "T_Road a left join D_C_JSDJ j on j.Jsdj = a.Jsdj left join D_C_LMLX l on l.Lmlx = a.Lmlx left join D_C_LXXZDJ d on d.Lxxzdj = a.Xzdj";
        /// <summary>
        /// A bridge with no evaluation row has a null e.Pddj, so it falls into no grade column but
        /// still counts in zjz.
        /// </summary>
        internal const string Bridge = "T_Bridge a left join T_BridgeEvaluate e on e.Guid = a.Guid";

        /// <summary>
        /// column 取各值的行数（sum 为 null）或 sum 之和，pairs 为“值, 列名”对
        /// </summary>
        internal static string Split(string column, string sum, params string[] pairs) => string.Join(", ", Enumerable.Range(0, pairs.Length / 2).Select(i =>
        {
            // Each value/alias pair gives one column. With sum null the case yields 1 for count;
            // otherwise it yields the sum expression. Values are quoted as string literals, and an
            // odd trailing element is ignored because of the integer division. Example:
            // Split("a.Xzdj", "a.Lc", "G", "Gdlc") gives ifnull(sum(case when a.Xzdj = 'G' then
            // a.Lc end), 0) Gdlc.
            string when = "case when " + column + " = '" + pairs[2 * i] + "' then " + (sum ?? "1") + " end";
            // A sum over only non-matching rows is null, so ifnull turns it into 0. count already
            // returns 0, so it needs no wrap.
            return (sum == null ? "count(" + when + ")" : "ifnull(sum(" + when + "), 0)") + " " + pairs[2 * i + 1];
        }));

        /// <summary>
        /// 路段各类里程（LdSumEntity 各列）
        /// </summary>
        internal static readonly string Mileage = string.Join(", ",
            Split("a.Xzdj", "a.Lc", "G", "Gdlc", "S", "Sdlc", "X", "Xdlc", "Y", "Ydlc", "Z", "Zdlc", "C", "Cdlc"),
            Split("a.Jsdj", "a.Lc", "10", "Gslc", "21", "Yijilc", "22", "Erjilc", "23", "Sanjilc", "24", "Sijilc", "30", "Dwailc"),
            Split("a.Lmlx", "a.Lc", "11", "Lqinglc", "12", "Shnilc", "21", "Jyilc", "31", "Shshilc", "32", "Shzhilc", "34", "Zhpulc", "33", "Wlumianlc"),
            "ifnull(sum(a.Lc), 0) Ldzlc");

        /// <summary>
        /// The null-conditional chain yields a null theme when ToJObject gives null or the key is
        /// absent. That value goes on to ReportForm.Repository.
        /// </summary>
        internal static Repository<LdSumEntity> Repository(string queryJson) => ReportForm.Repository<LdSumEntity>(queryJson.ToJObject()?["theme"]?.ToString());

        internal static Dictionary<string, object> Params(string queryJson) => queryJson.ToParams("Dqbh", "Nd");

        /// <summary>
        /// 按 groupBy 分组（为 null 时合计一行，范围内无数据时无行）
        /// </summary>
        internal static string Sql(string from, string select, string groupBy) => "select " + select + " from " + from
            + " left join D_V_XZQH_PATH x on x.Xzqh3 = a.Xzqh left join D_C_GYDW g on g.Gydw = a.Gydw left join D_C_TJDW t on t.Tjdw = a.Tjdw"
            + " where (@Dqbh is null or @Dqbh in (x.Xzqh1, x.Xzqh2, x.Xzqh3))" + (from == Road ? " and (@Nd is null or a.Nd = @Nd)" : "")
            + (groupBy == null ? " having count(*) > 0" : " group by " + groupBy + " order by " + groupBy);

        /// <summary>
        /// Sql text: Dqbh may be any of the three levels in D_V_XZQH_PATH. With groupBy null,
        /// having count(*) &gt; 0 drops the lone aggregate row when nothing matches. Otherwise rows
        /// are grouped and ordered by the same columns.
        /// </summary>
        internal static DataTable Table(string from, string select, string groupBy, string queryJson) => Repository(queryJson).FindTable(Sql(from, select, groupBy), Params(queryJson));
    }

    /// <summary>
    /// 桥梁统计：zjz 总数；按行政等级 gdz..cdz，使用年限 yjz/byjz/lsz，危桥 wqz（四、五类），评定等级 ylz..wlz，跨径分类 tdz..xqz
    /// </summary>
    public class Ql_BLL
    {
        /// <summary>
        /// One select list shared by the total and grouped queries. wqz tests the same string
        /// values '4' and '5' as the silz and wlz columns, so wqz = silz + wlz. Codes outside the
        /// listed values count only in zjz.
        /// </summary>
        private static readonly string Counts = string.Join(", ", "count(*) zjz",
            Network.Split("a.Xzdj", null, "G", "gdz", "S", "sdz", "X", "xdz", "Y", "ydz", "Z", "zdz", "C", "cdz"),
            Network.Split("a.Synx", null, "1", "yjz", "2", "byjz", "3", "lsz"),
            "count(case when e.Pddj in ('4', '5') then 1 end) wqz",
            Network.Split("e.Pddj", null, "1", "ylz", "2", "elz", "3", "slz", "4", "silz", "5", "wlz"),
            Network.Split("a.Kjfl", null, "1", "tdz", "2", "dqz", "3", "zqz", "4", "xqz"));

        /// <summary>
        /// Single total row, or no row when the range holds no bridges.
        /// </summary>
        public DataTable GetQlSumList(string queryJson) => Network.Table(Network.Bridge, Counts, null, queryJson);
        /// <summary>
        /// max() lets the name column sit beside a group by on the code alone.
        /// </summary>
        public DataTable GetQlSumListGYDW(string queryJson) => Network.Table(Network.Bridge, "a.Gydw, max(g.Gydwmc) Gydwmc, " + Counts, "a.Gydw", queryJson);
        public DataTable GetQlSumListXZQH(string queryJson) => Network.Table(Network.Bridge, "a.Xzqh, max(x.Xzqh3mc) Xzqhmc, " + Counts, "a.Xzqh", queryJson);
        /// <summary>
        /// Only the total count per unit, without the category columns.
        /// </summary>
        public DataTable GetQl_TJDW_SumList(string queryJson) => Network.Table(Network.Bridge, "a.Tjdw, max(t.Tjdwmc) Tjdwmc, count(*) zjz", "a.Tjdw", queryJson);
        /// <summary>
        /// Same grouping as GetQlSumListXZQH but with only the total count.
        /// </summary>
        public DataTable GetQl_XZQH_SumList(string queryJson) => Network.Table(Network.Bridge, "a.Xzqh, max(x.Xzqh3mc) Xzqhmc, count(*) zjz", "a.Xzqh", queryJson);
    }

    /// <summary>
    /// 路段里程统计（公里）：各类里程见 LdSumEntity，ldlc 为里程合计；年度共计按 Nd 与等级分组
    /// </summary>
    public class Ld_BLL
    {
        /// <summary>
        /// Returns a typed list instead of a table. The Mileage aliases match the LdSumEntity
        /// columns. There is one total row, or none when nothing matches.
        /// </summary>
        public IEnumerable<LdSumEntity> GetLDSumList(string queryJson) => Network.Repository(queryJson).FindList(Network.Sql(Network.Road, Network.Mileage, null), Network.Params(queryJson));
        public DataTable GetLDSumListGYDW(string queryJson) => Network.Table(Network.Road, "a.Gydw, max(g.Gydwmc) Gydwmc, " + Network.Mileage, "a.Gydw", queryJson);
        public DataTable GetLDSumListXZQH(string queryJson) => Network.Table(Network.Road, "a.Xzqh, max(x.Xzqh3mc) Xzqhmc, " + Network.Mileage, "a.Xzqh", queryJson);
        /// <summary>
        /// Only the summed mileage ldlc per statistics unit.
        /// </summary>
        public DataTable GetLd_TJDW_SumList(string queryJson) => Network.Table(Network.Road, "a.Tjdw, max(t.Tjdwmc) Tjdwmc, ifnull(sum(a.Lc), 0) ldlc", "a.Tjdw", queryJson);
        /// <summary>
        /// Only the summed mileage ldlc per county.
        /// </summary>
        public DataTable GetLD_XZQH_SumList(string queryJson) => Network.Table(Network.Road, "a.Xzqh, max(x.Xzqh3mc) Xzqhmc, ifnull(sum(a.Lc), 0) ldlc", "a.Xzqh", queryJson);
        /// <summary>
        /// Grouped by year then grade. When Nd is given only that year appears. A grade with no
        /// lookup row still forms a group, with a null Jsdjmc.
        /// </summary>
        public DataTable GetYearGLJSDJLCTotalList(string queryJson) => Network.Table(Network.Road, "a.Nd, a.Jsdj, max(j.Jsdjmc) Jsdjmc, ifnull(sum(a.Lc), 0) Lc", "a.Nd, a.Jsdj", queryJson);
        /// <summary>
        /// Groups on l.Pzlx from the surface-type lookup, not on a T_Road column. Segments whose
        /// Lmlx has no lookup row therefore fall together in one null group per year.
        /// </summary>
        public DataTable GetYearGLPZLXLCTotalList(string queryJson) => Network.Table(Network.Road, "a.Nd, l.Pzlx, max(l.Pzlxmc) Pzlxmc, ifnull(sum(a.Lc), 0) Lc", "a.Nd, l.Pzlx", queryJson);
        /// <summary>
        /// The name comes from the administrative-grade lookup joined on a.Xzdj.
        /// </summary>
        public DataTable GetYearGLXZDJLCTotalList(string queryJson) => Network.Table(Network.Road, "a.Nd, a.Xzdj, max(d.Lxxzdjmc) Xzdjmc, ifnull(sum(a.Lc), 0) Lc", "a.Nd, a.Xzdj", queryJson);
    }
}
