/*
 * Builds lazy-loaded navigation trees over the route data D_V_ALLLD and the facility data D_V_SS,
 * and also returns flat lists from lookup tables and facility views. Each SelectTree*NodeN method
 * fixes one level of one tree and forwards its parent values to Nodes. Nodes writes one grouped
 * query, runs it on the database that Db picks for theme, and stamps each row with its level,
 * parent and leaf flag. A client loads level 1, then asks for level N+1 with the values of the
 * expanded node and the ancestors that level needs. The list methods read theme from a queryJson
 * string through List.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Data_Class;
using EvlaTro.Application.Service.SystemManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;

namespace EvlaTro.Application.Busines.TreeViewManage
{
    /// <summary>
    /// 路线树（Lx，数据 D_V_ALLLD）与设施树（Ss，数据 D_V_SS）：每次取一层，列出父节点下数据中实有的子节点及其路线数/设施数与里程；
    /// theme 选库，dqbh（行政区划编码）限定范围
    /// </summary>
    public class TreeViewManageBLL
    {
        /// <summary>
        /// Ld also acts as a switch: Nodes compares source with it to choose route statistics over
        /// facility counts.
        /// </summary>
        private const string Ld = "D_V_ALLLD", Ss = "D_V_SS";

        #region 路线树：行政区划
        /// <summary>
        /// Region tree: three region levels, then Xzdj, then route codes, then single records by
        /// Guid.
        /// </summary>
        public List<D_TreeNode> SelectTreeLxXzqhNode1(string theme, string dqbh) => Nodes(theme, dqbh, Ld, 1, 6, "Xzqh1");
        public List<D_TreeNode> SelectTreeLxXzqhNode2(string theme, string dqbh, string xzqh1) => Nodes(theme, dqbh, Ld, 2, 6, "Xzqh2", "Xzqh1", xzqh1);
        public List<D_TreeNode> SelectTreeLxXzqhNode3(string theme, string dqbh, string xzqh2) => Nodes(theme, dqbh, Ld, 3, 6, "Xzqh3", "Xzqh2", xzqh2);
        /// <summary>
        /// From level 4 on, only Xzqh3 is passed, so the query is narrowed by the third-level
        /// region alone, not by Xzqh1 or Xzqh2.
        /// </summary>
        public List<D_TreeNode> SelectTreeLxXzqhNode4(string theme, string dqbh, string xzqh3) => Nodes(theme, dqbh, Ld, 4, 6, "Xzdj", "Xzqh3", xzqh3);
        public List<D_TreeNode> SelectTreeLxXzqhNode5(string theme, string dqbh, string xzqh3, string xzdj) => Nodes(theme, dqbh, Ld, 5, 6, "Wzlxbm", "Xzqh3", xzqh3, "Xzdj", xzdj);
        /// <summary>
        /// Leaf level: grouping by Guid takes each name from Mc, and IsParent is false because 6 is
        /// not less than the depth of 6.
        /// </summary>
        public List<D_TreeNode> SelectTreeLxXzqhNode6(string theme, string dqbh, string xzqh3, string xzdj, string wzlxbm) => Nodes(theme, dqbh, Ld, 6, 6, "Guid", "Xzqh3", xzqh3, "Xzdj", xzdj, "Wzlxbm", wzlxbm);
        #endregion

        #region 路线树：行政等级
        /// <summary>
        /// Admin-grade tree of depth 3: Xzdj, then routes, then records.
        /// </summary>
        public List<D_TreeNode> SelectTreeLxXzdjNode1(string theme, string dqbh) => Nodes(theme, dqbh, Ld, 1, 3, "Xzdj");
        public List<D_TreeNode> SelectTreeLxXzdjNode2(string theme, string dqbh, string xzdj) => Nodes(theme, dqbh, Ld, 2, 3, "Wzlxbm", "Xzdj", xzdj);
        /// <summary>
        /// The parameter named bmmc is matched against the Wzlxbm column, as in the other trees'
        /// route-level filters.
        /// </summary>
        public List<D_TreeNode> SelectTreeLxXzdjNode3(string theme, string dqbh, string xzdj, string bmmc) => Nodes(theme, dqbh, Ld, 3, 3, "Guid", "Xzdj", xzdj, "Wzlxbm", bmmc);
        #endregion

        #region 路线树：技术等级
        /// <summary>
        /// Technical-grade tree of depth 4: Jsdj, Xzdj, routes, records.
        /// </summary>
        public List<D_TreeNode> SelectTreeLxJsdjNode1(string theme, string dqbh) => Nodes(theme, dqbh, Ld, 1, 4, "Jsdj");
        public List<D_TreeNode> SelectTreeLxJsdjNode2(string theme, string dqbh, string jsdj) => Nodes(theme, dqbh, Ld, 2, 4, "Xzdj", "Jsdj", jsdj);
        public List<D_TreeNode> SelectTreeLxJsdjNode3(string theme, string dqbh, string jsdj, string xzdj) => Nodes(theme, dqbh, Ld, 3, 4, "Wzlxbm", "Jsdj", jsdj, "Xzdj", xzdj);
        public List<D_TreeNode> SelectTreeLxJsdjNode4(string theme, string dqbh, string jsdj, string xzdj, string bmmc) => Nodes(theme, dqbh, Ld, 4, 4, "Guid", "Jsdj", jsdj, "Xzdj", xzdj, "Wzlxbm", bmmc);
        #endregion

        #region 路线树：路面类型（第 1 层为铺装类型）
        /// <summary>
        /// Pavement tree of depth 5 starting at Pzlx, whose node names come from Pzlxmc.
        /// </summary>
        public List<D_TreeNode> SelectTreeLxLmlxNode1(string theme, string dqbh) => Nodes(theme, dqbh, Ld, 1, 5, "Pzlx");
        public List<D_TreeNode> SelectTreeLxLmlxNode2(string theme, string dqbh, string pzlx) => Nodes(theme, dqbh, Ld, 2, 5, "Lmlx", "Pzlx", pzlx);
        /// <summary>
        /// Level 3 filters on Lmlx only; the chosen Pzlx is not carried further down.
        /// </summary>
        public List<D_TreeNode> SelectTreeLxLmlxNode3(string theme, string dqbh, string lmlx) => Nodes(theme, dqbh, Ld, 3, 5, "Xzdj", "Lmlx", lmlx);
        public List<D_TreeNode> SelectTreeLxLmlxNode4(string theme, string dqbh, string lmlx, string xzdj) => Nodes(theme, dqbh, Ld, 4, 5, "Wzlxbm", "Lmlx", lmlx, "Xzdj", xzdj);
        public List<D_TreeNode> SelectTreeLxLmlxNode5(string theme, string dqbh, string lmlx, string xzdj, string bmmc) => Nodes(theme, dqbh, Ld, 5, 5, "Guid", "Lmlx", lmlx, "Xzdj", xzdj, "Wzlxbm", bmmc);
        #endregion

        #region 路线树：管养单位
        /// <summary>
        /// Maintainer tree of depth 8: five Gydw levels, each filtered by its direct parent only,
        /// then Xzdj, routes and records under Gydw5.
        /// </summary>
        public List<D_TreeNode> SelectTreeLxGydwNode1(string theme, string dqbh) => Nodes(theme, dqbh, Ld, 1, 8, "Gydw1");
        public List<D_TreeNode> SelectTreeLxGydwNode2(string theme, string dqbh, string gydw1) => Nodes(theme, dqbh, Ld, 2, 8, "Gydw2", "Gydw1", gydw1);
        public List<D_TreeNode> SelectTreeLxGydwNode3(string theme, string dqbh, string gydw2) => Nodes(theme, dqbh, Ld, 3, 8, "Gydw3", "Gydw2", gydw2);
        public List<D_TreeNode> SelectTreeLxGydwNode4(string theme, string dqbh, string gydw3) => Nodes(theme, dqbh, Ld, 4, 8, "Gydw4", "Gydw3", gydw3);
        public List<D_TreeNode> SelectTreeLxGydwNode5(string theme, string dqbh, string gydw4) => Nodes(theme, dqbh, Ld, 5, 8, "Gydw5", "Gydw4", gydw4);
        public List<D_TreeNode> SelectTreeLxGydwNode6(string theme, string dqbh, string gydw5) => Nodes(theme, dqbh, Ld, 6, 8, "Xzdj", "Gydw5", gydw5);
        public List<D_TreeNode> SelectTreeLxGydwNode7(string theme, string dqbh, string gydw5, string xzdj) => Nodes(theme, dqbh, Ld, 7, 8, "Wzlxbm", "Gydw5", gydw5, "Xzdj", xzdj);
        public List<D_TreeNode> SelectTreeLxGydwNode8(string theme, string dqbh, string gydw5, string xzdj, string bmmc) => Nodes(theme, dqbh, Ld, 8, 8, "Guid", "Gydw5", gydw5, "Xzdj", xzdj, "Wzlxbm", bmmc);
        #endregion

        #region 设施树：行政区划
        /// <summary>
        /// Facility trees read D_V_SS, so Sl is the number of facility rows in a group and no
        /// mileage is summed.
        /// </summary>
        public List<D_TreeNode> SelectTreeSsXzqhNode1(string theme, string dqbh) => Nodes(theme, dqbh, Ss, 1, 7, "Xzqh1");
        public List<D_TreeNode> SelectTreeSsXzqhNode2(string theme, string dqbh, string xzqh1) => Nodes(theme, dqbh, Ss, 2, 7, "Xzqh2", "Xzqh1", xzqh1);
        public List<D_TreeNode> SelectTreeSsXzqhNode3(string theme, string dqbh, string xzqh2) => Nodes(theme, dqbh, Ss, 3, 7, "Xzqh3", "Xzqh2", xzqh2);
        public List<D_TreeNode> SelectTreeSsXzqhNode4(string theme, string dqbh, string xzqh3) => Nodes(theme, dqbh, Ss, 4, 7, "Xzdj", "Xzqh3", xzqh3);
        public List<D_TreeNode> SelectTreeSsXzqhNode5(string theme, string dqbh, string xzqh3, string xzdj) => Nodes(theme, dqbh, Ss, 5, 7, "Wzlxbm", "Xzqh3", xzqh3, "Xzdj", xzdj);
        /// <summary>
        /// Level 6 groups by Ssbs (names from Ssbsmc), and the leaf level 7 adds Ssbs to the
        /// filters.
        /// </summary>
        public List<D_TreeNode> SelectTreeSsXzqhNode6(string theme, string dqbh, string xzqh3, string xzdj, string bmmc) => Nodes(theme, dqbh, Ss, 6, 7, "Ssbs", "Xzqh3", xzqh3, "Xzdj", xzdj, "Wzlxbm", bmmc);
        public List<D_TreeNode> SelectTreeSsXzqhNode7(string theme, string dqbh, string xzqh3, string xzdj, string bmmc, string ssbs) => Nodes(theme, dqbh, Ss, 7, 7, "Guid", "Xzqh3", xzqh3, "Xzdj", xzdj, "Wzlxbm", bmmc, "Ssbs", ssbs);
        #endregion

        #region 设施树：行政等级
        public List<D_TreeNode> SelectTreeSsXzdjNode1(string theme, string dqbh) => Nodes(theme, dqbh, Ss, 1, 4, "Xzdj");
        public List<D_TreeNode> SelectTreeSsXzdjNode2(string theme, string dqbh, string xzdj) => Nodes(theme, dqbh, Ss, 2, 4, "Ssbs", "Xzdj", xzdj);
        public List<D_TreeNode> SelectTreeSsXzdjNode3(string theme, string dqbh, string xzdj, string ssbs) => Nodes(theme, dqbh, Ss, 3, 4, "Wzlxbm", "Xzdj", xzdj, "Ssbs", ssbs);
        public List<D_TreeNode> SelectTreeSsXzdjNode4(string theme, string dqbh, string xzdj, string ssbs, string bmmc) => Nodes(theme, dqbh, Ss, 4, 4, "Guid", "Xzdj", xzdj, "Ssbs", ssbs, "Wzlxbm", bmmc);
        #endregion

        #region 设施树：管养单位
        /// <summary>
        /// The facility maintainer tree reaches depth 9 because Ssbs sits between routes and
        /// records.
        /// </summary>
        public List<D_TreeNode> SelectTreeSsGydwNode1(string theme, string dqbh) => Nodes(theme, dqbh, Ss, 1, 9, "Gydw1");
        public List<D_TreeNode> SelectTreeSsGydwNode2(string theme, string dqbh, string gydw1) => Nodes(theme, dqbh, Ss, 2, 9, "Gydw2", "Gydw1", gydw1);
        public List<D_TreeNode> SelectTreeSsGydwNode3(string theme, string dqbh, string gydw2) => Nodes(theme, dqbh, Ss, 3, 9, "Gydw3", "Gydw2", gydw2);
        public List<D_TreeNode> SelectTreeSsGydwNode4(string theme, string dqbh, string gydw3) => Nodes(theme, dqbh, Ss, 4, 9, "Gydw4", "Gydw3", gydw3);
        public List<D_TreeNode> SelectTreeSsGydwNode5(string theme, string dqbh, string gydw4) => Nodes(theme, dqbh, Ss, 5, 9, "Gydw5", "Gydw4", gydw4);
        public List<D_TreeNode> SelectTreeSsGydwNode6(string theme, string dqbh, string gydw5) => Nodes(theme, dqbh, Ss, 6, 9, "Xzdj", "Gydw5", gydw5);
        public List<D_TreeNode> SelectTreeSsGydwNode7(string theme, string dqbh, string gydw5, string xzdj) => Nodes(theme, dqbh, Ss, 7, 9, "Wzlxbm", "Gydw5", gydw5, "Xzdj", xzdj);
        public List<D_TreeNode> SelectTreeSsGydwNode8(string theme, string dqbh, string gydw5, string xzdj, string bmmc) => Nodes(theme, dqbh, Ss, 8, 9, "Ssbs", "Gydw5", gydw5, "Xzdj", xzdj, "Wzlxbm", bmmc);
        public List<D_TreeNode> SelectTreeSsGydwNode9(string theme, string dqbh, string gydw5, string xzdj, string bmmc, string ssbs) => Nodes(theme, dqbh, Ss, 9, 9, "Guid", "Gydw5", gydw5, "Xzdj", xzdj, "Wzlxbm", bmmc, "Ssbs", ssbs);
        #endregion

        #region 设施树：设施分类
        public List<D_TreeNode> SelectTreeSsSsflNode1(string theme, string dqbh) => Nodes(theme, dqbh, Ss, 1, 4, "Ssbs");
        public List<D_TreeNode> SelectTreeSsSsflNode2(string theme, string dqbh, string ssbs) => Nodes(theme, dqbh, Ss, 2, 4, "Xzdj", "Ssbs", ssbs);
        public List<D_TreeNode> SelectTreeSsSsflNode3(string theme, string dqbh, string ssbs, string xzdj) => Nodes(theme, dqbh, Ss, 3, 4, "Wzlxbm", "Ssbs", ssbs, "Xzdj", xzdj);
        public List<D_TreeNode> SelectTreeSsSsflNode4(string theme, string dqbh, string ssbs, string xzdj, string bmmc) => Nodes(theme, dqbh, Ss, 4, 4, "Guid", "Ssbs", ssbs, "Xzdj", xzdj, "Wzlxbm", bmmc);
        #endregion

        #region 管养单位树（管养路段的单位，4 级）
        /// <summary>
        /// Maintainer-only tree over route data with depth 4, so Gydw4 nodes are leaves here while
        /// they expand in the depth-8 tree.
        /// </summary>
        public List<D_TreeNode> SelectTreeGydwNode1(string theme, string dqbh) => Nodes(theme, dqbh, Ld, 1, 4, "Gydw1");
        public List<D_TreeNode> SelectTreeGydwNode2(string theme, string dqbh, string gydw1) => Nodes(theme, dqbh, Ld, 2, 4, "Gydw2", "Gydw1", gydw1);
        public List<D_TreeNode> SelectTreeGydwNode3(string theme, string dqbh, string gydw2) => Nodes(theme, dqbh, Ld, 3, 4, "Gydw3", "Gydw2", gydw2);
        public List<D_TreeNode> SelectTreeGydwNode4(string theme, string dqbh, string gydw3) => Nodes(theme, dqbh, Ld, 4, 4, "Gydw4", "Gydw3", gydw3);
        #endregion

        /// <summary>
        /// 一层节点：按 level 列分组（名称列为 level + "mc"，路线取 Bmmc，路段/设施取 Mc），filter 为“列, 值”对；
        /// 路线树统计路线数与里程，设施树统计设施数；depth 为该树的层数，末层为叶子
        /// </summary>
        private List<D_TreeNode> Nodes(string theme, string dqbh, string source, int jb, int depth, string level, params string[] filter)
        {
            // dqbh is always bound. A row qualifies when dqbh equals any of Xzqh1, Xzqh2 or Xzqh3,
            // so one code works for any region level. A null dqbh matches nothing, since NULL IN
            // (...) is never true.
            var param = new DynamicParameters(new { dqbh });
            string where = "";
            // filter holds column/value pairs, and each parameter is named from its pair's even
            // index, so two pairs give @p0 and @p2. Column names are concatenated into the SQL;
            // only the values are parameters.
            for (int i = 0; i < filter.Length; i += 2)
            {
                where += " and " + filter[i] + " = @p" + i;
                param.Add("p" + i, filter[i + 1]);
            }
            // Name column: Wzlxbm uses Bmmc, Guid uses Mc, and any other level appends "mc", so
            // Xzdj gives Xzdjmc.
            string name = level == "Wzlxbm" ? "Bmmc" : level == "Guid" ? "Mc" : level + "mc";
            // For route data, Sl counts distinct routes and Lc sums mileage. For facility data, Sl
            // counts rows and no Lc column is selected.
            string count = source == Ld ? "count(distinct Wzlxbm) as Sl, sum(Lc) as Lc" : "count(*) as Sl";
            // Example for region level 5 with the values A and B: select Wzlxbm as Id, max(Bmmc)
            // as Name, count(distinct Wzlxbm) as Sl, sum(Lc) as Lc from D_V_ALLLD where @dqbh in
            // (...) and Wzlxbm is not null and Xzqh3 = @p0 and Xzdj = @p2 group by Wzlxbm order by
            // Wzlxbm. The "is not null" test keeps nulls out of Id, and max yields one name per
            // group.
            string sql = "select " + level + " as Id, max(" + name + ") as Name, " + count + " from " + source
                + " where @dqbh in (Xzqh1, Xzqh2, Xzqh3) and " + level + " is not null" + where + " group by " + level + " order by " + level;
            // Rows map onto D_TreeNode by the aliases Id, Name, Sl and, for route data only, Lc.
            var nodes = new RepositoryFactory<D_TreeNode>().BaseRepository(Db(theme)).FindList(sql, param).ToList();
            // Pid is the last filter value, which is the immediate parent's id (null at level 1),
            // not a full path. IsParent is true below depth, which tells the client to request
            // another level.
            nodes.ForEach(n => { n.Pid = filter.Length > 0 ? filter[filter.Length - 1] : null; n.NodeJb = jb; n.IsParent = jb < depth; });
            return nodes;
        }

        #region 列表
        /// <summary>
        /// Takes theme directly, unlike SelectXzqh, which runs the same query but reads theme from
        /// queryJson.
        /// </summary>
        public IEnumerable<D_C_XZQH> SelectAllXzqh(string theme) => new RepositoryFactory<D_C_XZQH>().BaseRepository(Db(theme)).FindList("select * from D_C_XZQH order by Xzqh");
        public List<D_C_XZQH> SelectXzqh(string queryJson) => List<D_C_XZQH>(queryJson, "select * from D_C_XZQH order by Xzqh");
        /// <summary>
        /// Route segments are ordered by route code then Qdzh; the facility lists below are ordered
        /// by route code then Zxzh.
        /// </summary>
        public List<D_V_ALLLD> SelectAllld(string queryJson) => List<D_V_ALLLD>(queryJson, "select * from D_V_ALLLD order by Wzlxbm, Qdzh");
        public List<D_V_QL> SelectQl(string queryJson) => List<D_V_QL>(queryJson, "select * from D_V_QL order by Wzlxbm, Zxzh");
        public List<D_V_HD> SelectHd(string queryJson) => List<D_V_HD>(queryJson, "select * from D_V_HD order by Wzlxbm, Zxzh");
        public List<D_V_SD> SelectSd(string queryJson) => List<D_V_SD>(queryJson, "select * from D_V_SD order by Wzlxbm, Zxzh");
        public List<D_V_DK> SelectDk(string queryJson) => List<D_V_DK>(queryJson, "select * from D_V_DK order by Wzlxbm, Zxzh");
        /// <summary>
        /// guid is read from queryJson here, and theme is read again in List. A missing guid binds
        /// null, and Guid = NULL matches no row, so the list is empty.
        /// </summary>
        public List<D_V_XZ> SelectXzByGuid(string queryJson) => List<D_V_XZ>(queryJson, "select * from D_V_XZ where Guid = @guid", new { guid = queryJson.ToJObject()["guid"]?.ToString() });
        /// <summary>
        /// Same pattern as above, keyed by xzdm against the Xzdm column.
        /// </summary>
        public List<D_V_XZ> SelectXzByXzdm(string queryJson) => List<D_V_XZ>(queryJson, "select * from D_V_XZ where Xzdm = @xzdm", new { xzdm = queryJson.ToJObject()["xzdm"]?.ToString() });
        /// <summary>
        /// The lookup tables below are read whole, each ordered by its own code column.
        /// </summary>
        public List<D_C_XZCSSDX> SelectAllXzcssdx(string queryJson) => List<D_C_XZCSSDX>(queryJson, "select * from D_C_XZCSSDX order by Xzcssdx");
        public List<D_C_XZBSYTGLYY> SelectAllXzbsytglyy(string queryJson) => List<D_C_XZBSYTGLYY>(queryJson, "select * from D_C_XZBSYTGLYY order by Xzbsytglyy");
        public List<D_C_TDXZ> SelectAllTdxz(string queryJson) => List<D_C_TDXZ>(queryJson, "select * from D_C_TDXZ order by Tdxz");
        public List<D_C_XZTDWZ> SelectAllXztdwz(string queryJson) => List<D_C_XZTDWZ>(queryJson, "select * from D_C_XZTDWZ order by Xztdwz");
        public List<D_C_LXXZDJ> SelectAllLxxzdj(string queryJson) => List<D_C_LXXZDJ>(queryJson, "select * from D_C_LXXZDJ order by Lxxzdj");
        public List<D_C_TDFX> SelectAllTdfx(string queryJson) => List<D_C_TDFX>(queryJson, "select * from D_C_TDFX order by Tdfx");
        public List<D_C_TJDW> SelectAllTjdw(string queryJson) => List<D_C_TJDW>(queryJson, "select * from D_C_TJDW order by Tjdw");
        #endregion

        /// <summary>
        /// queryJson 的 theme 所指库中的查询结果
        /// </summary>
        private static List<T> List<T>(string queryJson, string sql, object param = null) where T : class, new()
        {
            // A missing theme key passes null to Db. ToList runs the query before the method
            // returns.
            return new RepositoryFactory<T>().BaseRepository(Db(queryJson.ToJObject()["theme"]?.ToString())).FindList(sql, param).ToList();
        }

        /// <summary>
        /// theme 对应的连接（Base_DatabaseLink）；无对应项时为默认连接
        /// </summary>
        private static string Db(string theme) => new DataBaseLinkService().GetDbConnection(theme);
    }
}
