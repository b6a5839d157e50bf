/*
 * Row types for the annual report forms, plus the code tables whose rows name their items. Every
 * form row inherits id and dqbh from ReportRow, and the rest are nullable columns that differ per
 * form. Several forms also carry lbid or xmjbid columns. The simple category tables share D_C_LB,
 * so its empty subclasses differ only by type. The last table keeps its own zbmc and dw columns,
 * which D_M_ZHSSHJTQK also has.
 */
using System;

namespace Data_Class
{
    /// <summary>
    /// 年报表单行：id 为空表示尚未保存；dqbh 为填报单位
    /// </summary>
    public abstract class ReportRow
    {
        public string id { get; set; }
        public string dqbh { get; set; }
    }

    /// <summary>
    /// 公路密度及通达情况（glmd 为合计时按 gllc、mj 算出）
    /// </summary>
    public class D_M_GLMDJTDQK : ReportRow
    {
        /// <summary>
        /// Counts are int? and amounts decimal?, so a blank cell stays null and can be told apart
        /// from an entered zero.
        /// </summary>
        public int? dwnd { get; set; }
        public decimal? gllc { get; set; }
        public decimal? mj { get; set; }
        public decimal? glmd { get; set; }
        public int? xzs { get; set; }
        public int? tdxzs { get; set; }
    }

    /// <summary>
    /// D_M_GLYJWZJJY and D_M_GLLHQK have the same three columns: each row holds one sl value for a
    /// given lbid and dwnd.
    /// </summary>
    public class D_M_GLYJWZJJY : ReportRow
    {
        public int? dwnd { get; set; }
        public string lbid { get; set; }
        public decimal? sl { get; set; }
    }

    public class D_M_GLLHQK : ReportRow
    {
        public int? dwnd { get; set; }
        public string lbid { get; set; }
        public decimal? sl { get; set; }
    }

    /// <summary>
    /// Property casing is mixed, as in dyxfx_mc beside DYXFX_ZB. Any mapping by name has to use
    /// these exact spellings.
    /// </summary>
    public class D_M_GSGLYHGC : ReportRow
    {
        public DateTime? bssj { get; set; }
        public string objid { get; set; }
        public string xmjbid { get; set; }
        public string bdqy { get; set; }
        public string dyxfx { get; set; }
        public string dyxfx_mc { get; set; }
        public string dyxfx_fz { get; set; }
        public string DYXFX_ZB { get; set; }
        public string SYJZLBH { get; set; }
        public string DCMBGM { get; set; }
        public string DCMRWJ { get; set; }
        public string DYXFX_ZT { get; set; }
    }

    public class D_M_GYJGZG : ReportRow
    {
        public int? pjqx { get; set; }
        public string objid { get; set; }
        public string c1 { get; set; }
        public string c6 { get; set; }
        public string c7 { get; set; }
        public string c8 { get; set; }
        public string c9 { get; set; }
        public string TYLB { get; set; }
    }

    public class D_M_PTGLJSZK : ReportRow
    {
        public DateTime? bssj { get; set; }
        public string sjbjfdwid { get; set; }
        public int? pjqx { get; set; }
        public string xmflid { get; set; }
        public string xmjbid { get; set; }
        public string kkmc { get; set; }
        public string jsqfzhd { get; set; }
    }

    public class D_M_PTGLYHGC : ReportRow
    {
        public string gsmc { get; set; }
        public string gsid { get; set; }
        public int? pjqx { get; set; }
        public string xmjbid { get; set; }
    }

    public class D_M_PTGSGXGLFWSSMX : ReportRow
    {
        public string objid { get; set; }
        public int? ndz { get; set; }
        public int? dz { get; set; }
        public DateTime? sj { get; set; }
        public string FWSSMC { get; set; }
        public decimal? blmj { get; set; }
        public decimal? sjckdl { get; set; }
        public string zkr { get; set; }
        public string bz { get; set; }
    }

    public class D_M_PTGXYHGC : ReportRow
    {
        public DateTime? bssj { get; set; }
        public string objid { get; set; }
        public string xmjbid { get; set; }
        public int? pjqx { get; set; }
        public string bdqy { get; set; }
        public string HDFXM { get; set; }
        public string jlbd { get; set; }
        public string dqz { get; set; }
        public string sqz { get; set; }
        public string btbqk { get; set; }
        public string khczs { get; set; }
        public string gjdjz { get; set; }
        public string DCQS { get; set; }
        public string slpsz { get; set; }
        public string slqdz { get; set; }
        public string rzpzz { get; set; }
        public string xyfxdj { get; set; }
        public string xyfxfz { get; set; }
        public string DYXFX { get; set; }
    }

    /// <summary>
    /// sjz is the only numeric value here. zbmc and dw share their names with the columns of
    /// D_C_ZHSSHQTQKLB.
    /// </summary>
    public class D_M_ZHSSHJTQK : ReportRow
    {
        public int? dwnd { get; set; }
        public string xmjbid { get; set; }
        public string wdbh { get; set; }
        public string zbmc { get; set; }
        public string dw { get; set; }
        public decimal? sjz { get; set; }
        public string ssbqk { get; set; }
    }

    /// <summary>
    /// 报表项目类别（代码表，按 px 排序）
    /// </summary>
    public class D_C_LB
    {
        public string id { get; set; }
        public string mc { get; set; }
        /// <summary>
        /// px is nullable, so any ordering by it must decide where rows without a position go.
        /// </summary>
        public int? px { get; set; }
    }

    /// <summary>
    /// These four add no members. Separate types keep each code table distinct while they share id,
    /// mc and px.
    /// </summary>
    public class D_C_YHJJLB : D_C_LB { }
    public class D_C_LHLB : D_C_LB { }
    public class D_C_PTGLJSZKLB : D_C_LB { }
    public class D_C_PTGLYHGCLB : D_C_LB { }

    /// <summary>
    /// Does not inherit D_C_LB: it has zbmc and dw in place of mc, so it cannot be passed where a
    /// D_C_LB is expected.
    /// </summary>
    public class D_C_ZHSSHQTQKLB
    {
        public string id { get; set; }
        public string zbmc { get; set; }
        public string dw { get; set; }
        public int? px { get; set; }
    }
}
