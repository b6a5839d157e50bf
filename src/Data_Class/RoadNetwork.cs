/*
 * Road-network record shapes. A road section carries its own route and stake columns. Bridges,
 * culverts, tunnels and ferries inherit the shared facility columns from RoadFacility and add only
 * a code and a name.
 */
namespace Data_Class
{
    /// <summary>
    /// 路段（视图 D_V_ALLLD，基础表 T_Road）
    /// </summary>
    public class D_V_ALLLD
    {
        public string Guid { get; set; }
        public string Lxbm { get; set; }
        public string Wzlxbm { get; set; }
        public string Lxmc { get; set; }
        public string Xzdj { get; set; }
        public string Jsdj { get; set; }
        public string Lmlx { get; set; }
        public string Xzqh { get; set; }
        public string Gydw { get; set; }
        public string Tjdw { get; set; }
        public int? Nd { get; set; }
        public string Pzlx { get; set; }
        public decimal? Qdzh { get; set; }
        public decimal? Zdzh { get; set; }
        /// <summary>
        /// Lc is its own nullable column next to Qdzh and Zdzh, so it is read as stored rather than
        /// worked out from the two stakes here.
        /// </summary>
        public decimal? Lc { get; set; }
    }

    /// <summary>
    /// 桥梁（视图 D_V_QL，基础表 T_Bridge）
    /// </summary>
    public class D_V_QL : RoadFacility
    {
        /// <summary>
        /// RoadFacility supplies Guid, Zxzh and the route, grade, division and unit columns, so
        /// only Qlbm and Qlmc belong to this type.
        /// </summary>
        public string Qlbm { get; set; }
        public string Qlmc { get; set; }
    }

    /// <summary>
    /// 涵洞（视图 D_V_HD，基础表 T_Culvert）
    /// </summary>
    public class D_V_HD : RoadFacility
    {
        public string Hdbm { get; set; }
        public string Hdmc { get; set; }
    }

    /// <summary>
    /// 隧道（视图 D_V_SD，基础表 T_Tunnel）
    /// </summary>
    public class D_V_SD : RoadFacility
    {
        public string Sdbm { get; set; }
        public string Sdmc { get; set; }
    }

    /// <summary>
    /// 渡口（视图 D_V_DK，基础表 T_Ferry）
    /// </summary>
    public class D_V_DK : RoadFacility
    {
        public string Dkbm { get; set; }
        public string Dkmc { get; set; }
    }

    /// <summary>
    /// 乡镇（视图 D_V_XZ，基础表 T_Town）
    /// </summary>
    public class D_V_XZ
    {
        /// <summary>
        /// Unlike the facilities, a town record has no route or stake columns; Xzqh is its only tie
        /// to an administrative division.
        /// </summary>
        public string Guid { get; set; }
        public string Xzdm { get; set; }
        public string Xzmc { get; set; }
        public string Xzqh { get; set; }
    }
}
