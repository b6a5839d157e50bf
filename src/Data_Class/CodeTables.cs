/*
 * Plain code tables, each pairing a code with its display name in the mc-suffixed property. The
 * administrative-division and statistics-unit tables also carry a level Jb and a parent code, so
 * their rows can be linked into hierarchies.
 */
namespace Data_Class
{
    /// <summary>
    /// 行政区划：Jb 1 省、2 市、3 区县
    /// </summary>
    public class D_C_XZQH
    {
        public string Xzqh { get; set; }
        public string Xzqhmc { get; set; }
        /// <summary>
        /// Jb is a string here but int? in D_C_TJDW, so code that compares levels must use the type
        /// of the table it reads.
        /// </summary>
        public string Jb { get; set; }
        public string Sjxzqh { get; set; }
        /// <summary>
        /// The parent's name is stored beside its code, so a child row can show its parent without
        /// a second lookup.
        /// </summary>
        public string Sjxzqhmc { get; set; }
    }

    /// <summary>
    /// 统计单位
    /// </summary>
    public class D_C_TJDW
    {
        public string Tjdw { get; set; }
        public string Tjdwmc { get; set; }
        public int? Jb { get; set; }
        public string Sjtjdw { get; set; }
    }

    /// <summary>
    /// 路线行政等级
    /// </summary>
    public class D_C_LXXZDJ
    {
        public string Lxxzdj { get; set; }
        public string Lxxzdjmc { get; set; }
    }

    public class D_C_XZCSSDX
    {
        public string Xzcssdx { get; set; }
        public string Xzcssdxmc { get; set; }
    }

    public class D_C_XZBSYTGLYY
    {
        public string Xzbsytglyy { get; set; }
        public string Xzbsytglyymc { get; set; }
    }

    public class D_C_TDXZ
    {
        public string Tdxz { get; set; }
        public string Tdxzmc { get; set; }
    }

    public class D_C_XZTDWZ
    {
        public string Xztdwz { get; set; }
        public string Xztdwzmc { get; set; }
    }

    public class D_C_TDFX
    {
        public string Tdfx { get; set; }
        public string Tdfxmc { get; set; }
    }
}
