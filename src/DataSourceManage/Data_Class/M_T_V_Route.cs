/*
 * Row shape for one route summary: Dqbh and Dqbhmc, the route's Wzlxbm and Lxmc, and the nullable
 * stake values Qdzh and Zdzh.
 */
namespace DataSourceManage.Data_Class
{
    /// <summary>
    /// 地区路线（由视图 T_V_RoadAll 按 Tbdw3、路线汇总）：起止桩号
    /// </summary>
    public class M_T_V_Route
    {
        public string Dqbh { get; set; }
        public string Dqbhmc { get; set; }
        public string Wzlxbm { get; set; }
        public string Lxmc { get; set; }
        public decimal? Qdzh { get; set; }
        public decimal? Zdzh { get; set; }
    }
}
