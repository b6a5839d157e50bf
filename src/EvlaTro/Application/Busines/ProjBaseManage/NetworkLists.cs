/*
 * Lists road segment detail rows, ranks statistics units by reported mileage, and reads small code
 * tables, each on the connection chosen by queryJson's theme. The segment lists combine a fixed
 * region filter, an optional caller condition and conditions generated from queryJson. The rank
 * queries reuse Network.Mileage over a self-join of D_C_TJDW so that each unit totals roads
 * reported under it. The L_C_SHX_* classes each forward to ReportForm.Items for one table.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Data_Class;
using EvlaTro.Util;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 路段明细（D_V_ALLLD）：Dqbh 限定范围，queryJson 中与 D_V_ALLLD 属性同名且有值的键为相等条件
    /// </summary>
    public class L_V_ALLLDBLL
    {
        private static List<D_V_ALLLD> Select(string queryJson, string where)
        {
            var param = queryJson.ToParams("Dqbh");
            // The caller's where text begins with and, so it follows the fixed clause directly,
            // before the ToFilter text. Rows are ordered by Wzlxbm then Qdzh.
            string sql = "select * from D_V_ALLLD where (@Dqbh is null or @Dqbh in (Xzqh1, Xzqh2, Xzqh3))" + where + queryJson.ToFilter<D_V_ALLLD>(param) + " order by Wzlxbm, Qdzh";
            // ToList materialises the result so the method can return a List.
            return ReportForm.Repository<D_V_ALLLD>(queryJson.ToJObject()?["theme"]?.ToString()).FindList(sql, param).ToList();
        }

        /// <summary>
        /// No extra condition: every detail row within the region and the queryJson filters.
        /// </summary>
        public List<D_V_ALLLD> Select_T_V_ALLLD_BY_LDMXCX(string queryJson) => Select(queryJson, "");

        /// <summary>
        /// 普通干线：国道、省道中的非高速公路路段
        /// </summary>
        public List<D_V_ALLLD> SelectPtgx(string queryJson) => Select(queryJson, " and Xzdj in ('G', 'S') and ifnull(Jsdj, '') <> '10'");
    }

    /// <summary>
    /// 年度里程治理成果表：统计单位各行为其本身及下级单位（至多三级）所报路段的各类里程；Dqbh（统计单位）限定为其本身及下级，Nd 限定年度
    /// </summary>
    public class L_C_TJDW_BLL
    {
        private static DataTable Rank(string queryJson, string jb, string order)
        {
            // Each road joins its unit a3 and a3's parent a2. Unit u collects a road when u is the
            // road's own unit, its parent or its grandparent. Example: a road reported by C, whose
            // parent is B and whose grandparent is A, adds to the rows of A, B and C. The Nd test
            // sits in the on clause, so units with no roads that year still appear, with zero
            // mileage.
            string sql = "select u.Tjdw, max(u.Tjdwmc) Tjdwmc, max(u.Jb) Jb, max(u.Sjtjdw) Sjtjdw, " + Network.Mileage
                + " from D_C_TJDW u left join D_C_TJDW u2 on u2.Tjdw = u.Sjtjdw"
                + " left join (T_Road a join D_C_TJDW a3 on a3.Tjdw = a.Tjdw left join D_C_TJDW a2 on a2.Tjdw = a3.Sjtjdw)"
                + " on u.Tjdw in (a3.Tjdw, a2.Tjdw, a2.Sjtjdw) and (@Nd is null or a.Nd = @Nd)"
                + " where u.Jb in (" + jb + ") and (@Dqbh is null or @Dqbh in (u.Tjdw, u.Sjtjdw, u2.Sjtjdw)) group by u.Tjdw order by " + order;
            // Binds Dqbh and Nd the same way as the network statistics.
            return Network.Repository(queryJson).FindTable(sql, Network.Params(queryJson));
        }

        /// <summary>
        /// Level-1 units only, ordered by code.
        /// </summary>
        public DataTable SelectTjdwRank1(string queryJson) => Rank(queryJson, "1", "u.Tjdw");

        /// <summary>
        /// 二、三级单位，各市后随其下级
        /// </summary>
        public DataTable SelectTjdwRank2_3(string queryJson) => Rank(queryJson, "2, 3", "max(case when u.Jb = 2 then u.Tjdw else u.Sjtjdw end), max(u.Jb), u.Tjdw");

        /// <summary>
        /// 编号为 Dqbh（并给出 Jb 时级别为 Jb）的统计单位
        /// </summary>
        public D_C_TJDW SelectTJDWByDqbh(string queryJson) => ReportForm.Repository<D_C_TJDW>(queryJson.ToJObject()?["theme"]?.ToString())
            .FindEntity("select * from D_C_TJDW where Tjdw = @Dqbh and (@Jb is null or Jb = @Jb)", queryJson.ToParams("Dqbh", "Jb"));
    }

    /// <summary>
    /// Returns every row of the table named after the entity type, ordered by px.
    /// </summary>
    public class L_C_SHX_GS_BLL { public List<D_C_SHX_GS> SelectAllShxGs(string queryJson) => ReportForm.Items<D_C_SHX_GS>(queryJson); }
    public class L_C_SHX_JJ_BLL { public List<D_C_SHX_JJ> SelectAllShxJj(string queryJson) => ReportForm.Items<D_C_SHX_JJ>(queryJson); }
    public class L_C_SHX_LH_BLL { public List<D_C_SHX_LH> SelectAllShxLh(string queryJson) => ReportForm.Items<D_C_SHX_LH>(queryJson); }
    public class L_C_SHX_NCGL_BLL { public List<D_C_SHX_NCGL> SelectAllShxNCGL(string queryJson) => ReportForm.Items<D_C_SHX_NCGL>(queryJson); }
    public class L_C_SHX_PT_BLL { public List<D_C_SHX_PT> SelectAllShxPt(string queryJson) => ReportForm.Items<D_C_SHX_PT>(queryJson); }
    public class L_C_SHX_PTGX_BLL { public List<D_C_SHX_PTGX> SelectAllShxPtgx(string queryJson) => ReportForm.Items<D_C_SHX_PTGX>(queryJson); }
    public class L_C_SHX_Ptgsgxglfwssmx_BLL { public List<D_C_SHX_Ptgsgxglfwssmx> PtgsgxglfwssmxSHEXSelectAll(string queryJson) => ReportForm.Items<D_C_SHX_Ptgsgxglfwssmx>(queryJson); }
    public class L_C_SHX_ZG_BLL { public List<D_C_SHX_ZG> SelectAllShxZg(string queryJson) => ReportForm.Items<D_C_SHX_ZG>(queryJson); }
}
