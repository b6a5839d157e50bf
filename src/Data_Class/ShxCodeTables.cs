/*
 * Tree-shaped code tables: each row links to a parent through pid and has an order in px. Each
 * empty subclass gives one D_C_SHX_* table its own type with identical columns.
 */
namespace Data_Class
{
    /// <summary>
    /// 树形项目代码表（D_C_SHX_*）：pid 为上级项目，px 为顺序
    /// </summary>
    public class D_C_SHX
    {
        public string id { get; set; }
        public string pid { get; set; }
        public string mc { get; set; }
        public int? px { get; set; }
    }

    public class D_C_SHX_GS : D_C_SHX { }
    public class D_C_SHX_JJ : D_C_SHX { }
    public class D_C_SHX_LH : D_C_SHX { }
    public class D_C_SHX_NCGL : D_C_SHX { }
    public class D_C_SHX_PT : D_C_SHX { }
    public class D_C_SHX_PTGX : D_C_SHX { }
    public class D_C_SHX_Ptgsgxglfwssmx : D_C_SHX { }
    public class D_C_SHX_ZG : D_C_SHX { }
}
