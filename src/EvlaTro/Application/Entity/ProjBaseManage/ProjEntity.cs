using System;

namespace EvlaTro.Application.Entity.ProjBaseManage
{
    /// <summary>
    /// 项目：ProjType 为项目类别（RoadTrans 路政、RoadRepair 养护小修、RoadCountry 县道、Bridge 桥梁、Protection 防护、Disaster 沿线灾害），
    /// Dqbh 所属行政区划，Jhnd 计划年度，Lc 里程，Jhtz 计划投资，Wctz 完成投资，Wcrq 完工日期（空为未完工）
    /// </summary>
    public class ProjEntity
    {
        public string ProjId { get; set; }
        public string ProjType { get; set; }
        public string ProjName { get; set; }
        public string Dqbh { get; set; }
        public int? Jhnd { get; set; }
        public decimal? Lc { get; set; }
        public decimal? Jhtz { get; set; }
        public decimal? Wctz { get; set; }
        public DateTime? Wcrq { get; set; }
    }
}
