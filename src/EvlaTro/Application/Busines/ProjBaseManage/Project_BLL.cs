/*
 * Produces completion-management summaries by passing select lists to the shared ProjBLL.Sum, so
 * they share its filter, region-code normalisation and ordering by the group columns.
 */
using System.Data;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 完工管理：投资工况与完工情况汇总（过滤条件同 ProjBLL：ProjType、Dqbh、Jhnd、ProjName）
    /// Xmsl 项目数，Jhtz 计划投资，Wctz 完成投资，Wgsl 已完工数，Wwgsl 未完工数
    /// </summary>
    public class Project_BLL
    {
        /// <summary>
        /// Every method calls Sum without a fixed category, so ProjType comes from queryJson, and
        /// null there means all categories.
        /// </summary>
        private readonly ProjBLL projBLL = new ProjBLL();

        /// <summary>
        /// 累计投资工况：全部项目合计
        /// </summary>
        public DataTable GetSumTZGKList(string queryJson) => projBLL.Sum(ProjBLL.Investment, null, queryJson);

        /// <summary>
        /// 分地市投资工况：按行政区划合计
        /// </summary>
        public DataTable GetFDSTZGKList(string queryJson) => projBLL.Sum("p.Dqbh, x.Xzqhmc Dqbhmc, " + ProjBLL.Investment, "p.Dqbh, x.Xzqhmc", queryJson);

        /// <summary>
        /// 分地市项目完工情况：按行政区划的项目数、完工数与完成投资
        /// </summary>
        public DataTable GetFDSXMWGQKList(string queryJson) => projBLL.Sum("p.Dqbh, x.Xzqhmc Dqbhmc, " + ProjBLL.Completion + ", sum(p.Wctz) Wctz", "p.Dqbh, x.Xzqhmc", queryJson);

        /// <summary>
        /// 计划类别完工情况：按项目类别的完工数与投资
        /// </summary>
        public DataTable GetSumJHLBWGQKList(string queryJson) => projBLL.Sum("p.ProjType, " + ProjBLL.Completion + ", sum(p.Jhtz) Jhtz, sum(p.Wctz) Wctz", "p.ProjType", queryJson);
    }
}
