/*
 * Row shapes for road network views: road segments plus bridges, culverts, tunnels and ferries,
 * each keyed by Form_id and tied to a route through Lxbm and Wzlxbm, Xzdj, Xzqh and Gydw.
 * Facilities carry a single Zxzh value, while segments carry Qdzh, Zdzh and Lc. A role-to-menu
 * link shares the namespace. Every class is property-only.
 */
namespace EvlaTro.Application.Entity.ItemManage
{
    /// <summary>
    /// 涵洞（视图 HDEntity，基础表 T_Culvert；Form_id 即 Guid）
    /// </summary>
    public class HDEntity
    {
        public string Form_id { get; set; }
        public string Hdbm { get; set; }
        public string Hdmc { get; set; }
        /// <summary>
        /// decimal? keeps an unset value as null instead of zero, which would otherwise look like a
        /// real position.
        /// </summary>
        public decimal? Zxzh { get; set; }
        public string Lxbm { get; set; }
        public string Wzlxbm { get; set; }
        public string Lxmc { get; set; }
        public string Xzdj { get; set; }
        public string Xzqh { get; set; }
        public string Gydw { get; set; }
    }

    /// <summary>
    /// 路段（视图 LDEntity，基础表 T_Road）
    /// </summary>
    public class LDEntity
    {
        public string Form_id { get; set; }
        public string Lxbm { get; set; }
        public string Wzlxbm { get; set; }
        public string Lxmc { get; set; }
        public string Xzdj { get; set; }
        public string Jsdj { get; set; }
        public string Lmlx { get; set; }
        public string Xzqh { get; set; }
        public string Gydw { get; set; }
        /// <summary>
        /// LDEntity and QLEntity carry Tjdw; the other facility shapes do not.
        /// </summary>
        public string Tjdw { get; set; }
        /// <summary>
        /// Nullable int, so rows without a value stay null.
        /// </summary>
        public int? Nd { get; set; }
        public decimal? Qdzh { get; set; }
        public decimal? Zdzh { get; set; }
        /// <summary>
        /// Lc is stored per row, independently of Qdzh and Zdzh; nothing here keeps it equal to
        /// their difference.
        /// </summary>
        public decimal? Lc { get; set; }
    }

    /// <summary>
    /// 隧道（视图 SDEntity，基础表 T_Tunnel）
    /// </summary>
    public class SDEntity
    {
        public string Form_id { get; set; }
        public string Sdbm { get; set; }
        public string Sdmc { get; set; }
        public decimal? Zxzh { get; set; }
        public string Lxbm { get; set; }
        public string Wzlxbm { get; set; }
        public string Lxmc { get; set; }
        public string Xzdj { get; set; }
        public string Xzqh { get; set; }
        public string Gydw { get; set; }
    }

    /// <summary>
    /// 渡口（视图 DKEntity，基础表 T_Ferry）
    /// </summary>
    public class DKEntity
    {
        /// <summary>
        /// Same layout as the tunnel and culvert shapes, with Dkbm and Dkmc as the code and name.
        /// </summary>
        public string Form_id { get; set; }
        public string Dkbm { get; set; }
        public string Dkmc { get; set; }
        public decimal? Zxzh { get; set; }
        public string Lxbm { get; set; }
        public string Wzlxbm { get; set; }
        public string Lxmc { get; set; }
        public string Xzdj { get; set; }
        public string Xzqh { get; set; }
        public string Gydw { get; set; }
    }

    /// <summary>
    /// 桥梁（视图 QLEntity，基础表 T_Bridge）：Kjfl 跨径分类，Synx 使用年限（代码见 db/07_network.sql）
    /// </summary>
    public class QLEntity
    {
        public string Form_id { get; set; }
        public string Qlbm { get; set; }
        public string Qlmc { get; set; }
        /// <summary>
        /// decimal?, matching the other facilities, so a missing value stays null rather than zero.
        /// </summary>
        public decimal? Zxzh { get; set; }
        public string Lxbm { get; set; }
        public string Wzlxbm { get; set; }
        public string Lxmc { get; set; }
        public string Xzdj { get; set; }
        public string Xzqh { get; set; }
        public string Gydw { get; set; }
        public string Tjdw { get; set; }
        /// <summary>
        /// Kjfl and Synx are held as code strings, not numbers.
        /// </summary>
        public string Kjfl { get; set; }
        public string Synx { get; set; }
    }

    /// <summary>
    /// Links menus to roles like Base_MenuManageEntity, but with its own id property name,
    /// MenuManage_id.
    /// </summary>
    public class MenuManageEntity
    {
        public string MenuManage_id { get; set; }
        public string RoleId { get; set; }
    }
}

namespace EvlaTro.Application.Entity.ItemManage.ModuleApproveVerifyData
{
}
