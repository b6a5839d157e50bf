/*
 * Provides thin per-report wrappers over the shared ReportFormBLL base. Most methods forward
 * queryJson to the base Select, along with the names of the query keys that apply to that report,
 * and read or save through the base. Single-entity saves wrap the entity in a one-element array so
 * they use the same list-based Save. Classes without a base only read code tables through
 * ReportForm.Items. Two methods do their own work: the density total builds a grouped SQL sum, and
 * the previous-year lookup rewrites pjqx before selecting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Data_Class;
using EvlaTro.Util;
using EvlaTro.Util.Extension;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 公路密度及通达情况
    /// </summary>
    public class L_M_GLMDJTDQK_BLL : ReportFormBLL<D_M_GLMDJTDQK>
    {
        /// <summary>
        /// 填报单位（及 dwnd 年度）各行的合计；未填报时为 null
        /// </summary>
        public D_M_GLMDJTDQK SelectGlmdjtdqkByDqbh_Tjhj(string queryJson)
        {
            var query = queryJson.ToJObject();
            var parameters = new DynamicParameters();
            // glmd is recomputed from the sums rather than summed per row. For example, gllc 150
            // and mj 1000 give round(150 * 100 / 1000, 2) = 15. Rows group by dqbh, and dwnd
            // reports the largest value in the group.
            string sql = "select dqbh, max(dwnd) dwnd, sum(gllc) gllc, sum(mj) mj, round(sum(gllc) * 100 / sum(mj), 2) glmd, sum(xzs) xzs, sum(tdxzs) tdxzs from "
                + Table + Where(query, new[] { "dwnd" }, parameters) + " group by dqbh";
            // theme in queryJson picks the repository the grouped row is read from.
            return ReportForm.Repository<D_M_GLMDJTDQK>(query["theme"]?.ToString()).FindEntity(sql, parameters);
        }
    }

    public class L_M_GLYJWZJJY_BLL : ReportFormBLL<D_M_GLYJWZJJY>
    {
        public List<D_M_GLYJWZJJY> SelectGLYJWZJJYByDqbh(string queryJson) => Select(queryJson, "dwnd");
        public List<D_C_YHJJLB> SelectAll_Yhjjlb(string queryJson) => ReportForm.Items<D_C_YHJJLB>(queryJson);
        public void Update(List<D_M_GLYJWZJJY> list, string theme) => Save(list, theme);
    }

    public class L_M_GLLHQKBLL : ReportFormBLL<D_M_GLLHQK>
    {
        public List<D_M_GLLHQK> SelectAllGllhqkByDqbh(string queryJson) => Select(queryJson, "dwnd");
        public void Update(List<D_M_GLLHQK> list, string theme) => Save(list, theme);
    }

    /// <summary>
    /// Read-only: this class exposes only the code-table list and has no save path.
    /// </summary>
    public class L_C_LHLB_BLL
    {
        public List<D_C_LHLB> SelectAllLhlb(string queryJson) => ReportForm.Items<D_C_LHLB>(queryJson);
    }

    public class L_M_GSGLYHGC_BLL : ReportFormBLL<D_M_GSGLYHGC>
    {
        /// <summary>
        /// True when at least one row matches the objid, xmjbid and bssj keys. SelectGsglyhgc uses
        /// the same keys plus id to pick a single row, or null when none matches.
        /// </summary>
        public bool IsInputGSGLYHGC(string queryJson) => Select(queryJson, "objid", "xmjbid", "bssj").Count > 0;
        public D_M_GSGLYHGC SelectGsglyhgc(string queryJson) => Select(queryJson, "id", "objid", "xmjbid", "bssj").FirstOrDefault();
        public List<D_M_GSGLYHGC> SelectAllGsglyhgcByDqbh_bssj(string queryJson) => Select(queryJson, "bssj");
        public List<D_M_GSGLYHGC> SelectAllGsglyhgcByDqbh(string queryJson) => Select(queryJson);
        /// <summary>
        /// The entity goes into a one-element array so the list-based Save handles it.
        /// </summary>
        public void UpdateGsglyhgc(D_M_GSGLYHGC entity, string theme) => Save(new[] { entity }, theme);
    }

    /// <summary>
    /// pjqx 为年度；SN 为上年（pjqx 省略时为今年的上一年）
    /// </summary>
    public class L_M_GYJGZG_BLL : ReportFormBLL<D_M_GYJGZG>
    {
        public List<D_M_GYJGZG> SelectGyjgzg_By_Dqbh(string queryJson) => Select(queryJson, "pjqx");

        public List<D_M_GYJGZG> SelectGyjgzg_By_DqbhSN(string queryJson)
        {
            var query = queryJson.ToJObject();
            // pjqx is replaced in the parsed object before Select sees it, so a pjqx of N queries
            // N - 1. A missing or empty pjqx uses the current year minus one. A pjqx that cannot
            // be cast to int throws here.
            query["pjqx"] = (query["pjqx"].IsEmpty() ? DateTime.Now.Year : (int)query["pjqx"]) - 1;
            return Select(query, "pjqx");
        }

        public void Update(List<D_M_GYJGZG> list, string theme) => Save(list, theme);
        /// <summary>
        /// Returns the number of matching rows rather than a bool, so callers see how many entries
        /// exist for pjqx, objid and TYLB.
        /// </summary>
        public int IsInputGxFgx(string queryJson) => Select(queryJson, "pjqx", "objid", "TYLB").Count;
    }

    public class L_M_PTGLJSZK_BLL : ReportFormBLL<D_M_PTGLJSZK>
    {
        public List<D_M_PTGLJSZK> SelectPtgljszk(string queryJson) => Select(queryJson, "pjqx", "xmjbid", "xmflid", "bssj");
        public void Update(List<D_M_PTGLJSZK> list, string theme) => Save(list, theme);
    }

    public class L_C_PTGLJSZKLB_BLL
    {
        public List<D_C_PTGLJSZKLB> SelectAllPtgljszklbList(string queryJson) => ReportForm.Items<D_C_PTGLJSZKLB>(queryJson);
    }

    public class L_M_PTGLYHGC_BLL : ReportFormBLL<D_M_PTGLYHGC>
    {
        public List<D_C_PTGLYHGCLB> SelectAllPtglyhgclb(string queryJson) => ReportForm.Items<D_C_PTGLYHGCLB>(queryJson);
        public List<D_M_PTGLYHGC> SelectAllPtglyhgcByDqbh(string queryJson) => Select(queryJson, "pjqx", "xmjbid");
        public void Update(List<D_M_PTGLYHGC> list, string theme) => Save(list, theme);
    }

    /// <summary>
    /// 明细按 objid（项目关系的 Guid）取出
    /// </summary>
    public class L_M_PTGSGXGLFWSSMX_BLL : ReportFormBLL<D_M_PTGSGXGLFWSSMX>
    {
        public List<D_M_PTGSGXGLFWSSMX> SelectPtgsgxglfwssmx(string queryJson) => Select(queryJson, "ndz", "dz");
        public List<D_M_PTGSGXGLFWSSMX> SelectPtgsgxglfwssmxByGuid(string queryJson) => Select(queryJson, "objid");
        public void DeletePtgsgxglfwssmx(D_M_PTGSGXGLFWSSMX entity, string theme) => Delete(entity, theme);
        public void SavePtgsgxglfwssmx(D_M_PTGSGXGLFWSSMX entity, string theme) => Save(new[] { entity }, theme);
    }

    public class L_M_PTGXYHGC_BLL : ReportFormBLL<D_M_PTGXYHGC>
    {
        public List<D_M_PTGXYHGC> SelectPtgxyhgc_bssj(string queryJson) => Select(queryJson, "bssj");
        /// <summary>
        /// FirstOrDefault yields null when no row matches the four keys. IsInputPTGXYHGC checks the
        /// same keys without id.
        /// </summary>
        public D_M_PTGXYHGC SelectPtgxyghc(string queryJson) => Select(queryJson, "id", "objid", "xmjbid", "pjqx").FirstOrDefault();
        public bool IsInputPTGXYHGC(string queryJson) => Select(queryJson, "objid", "xmjbid", "pjqx").Count > 0;
        public void UpdatePtgxyhgc(D_M_PTGXYHGC entity, string theme) => Save(new[] { entity }, theme);
        public List<D_M_PTGXYHGC> SelectPtgxyhgc(string queryJson) => Select(queryJson, "pjqx", "xmjbid");
    }

    public class L_M_ZHSSHJTQK_BLL : ReportFormBLL<D_M_ZHSSHJTQK>
    {
        public List<D_M_ZHSSHJTQK> SelectZhsshjtqk(string queryJson) => Select(queryJson, "dwnd", "xmjbid", "wdbh");
        public void Update(List<D_M_ZHSSHJTQK> list, string theme) => Save(list, theme);
    }

    public class L_C_ZHSSHQTQKLBBLL
    {
        public List<D_C_ZHSSHQTQKLB> SelectAllZhsshqtqklb(string queryJson) => ReportForm.Items<D_C_ZHSSHQTQKLB>(queryJson);
    }
}
