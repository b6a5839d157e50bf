namespace Data_Class
{
    /// <summary>
    /// 全部路段（视图 T_V_RoadAll，基础表 T_Road）：Zp 照片地址（分号分隔）
    /// </summary>
    public class M_T_V_RoadAll : D_V_ALLLD
    {
        public string Ldjsdj { get; set; }
        public string Tbdw3 { get; set; }
        public string Tbdw3mc { get; set; }
        public string Zp { get; set; }
    }

    /// <summary>
    /// 路段基础表（路段录入）
    /// </summary>
    public class T_Road : D_V_ALLLD
    {
    }

    /// <summary>
    /// 全部桥梁（视图 T_V_BridgeAll，基础表 T_Bridge）：Pddj 评定等级（4、5 类为危桥）
    /// </summary>
    public class M_T_V_BridgeAll : D_V_QL
    {
        public string Pddj { get; set; }
        public string Zp { get; set; }
    }

    /// <summary>
    /// 全部涵洞（视图 T_V_CulvertAll）
    /// </summary>
    public class M_T_V_CulvertAll : D_V_HD
    {
        public string Zp { get; set; }
    }

    /// <summary>
    /// 全部隧道（视图 T_V_TunnelAll）
    /// </summary>
    public class M_T_V_TunnelAll : D_V_SD
    {
        public string Zp { get; set; }
    }

    /// <summary>
    /// 全部渡口（视图 T_V_FerryAll）
    /// </summary>
    public class M_T_V_FerryAll : D_V_DK
    {
        public string Zp { get; set; }
    }

    /// <summary>
    /// 沿线设施共有的列：中心桩号，所在路线、行政等级、区县、管养单位
    /// </summary>
    public class RoadFacility
    {
        public string Guid { get; set; }
        public decimal? Zxzh { get; set; }
        public string Lxbm { get; set; }
        public string Wzlxbm { get; set; }
        public string Lxmc { get; set; }
        public string Xzdj { get; set; }
        public string Xzqh { get; set; }
        public string Gydw { get; set; }
    }

    /// <summary>
    /// 平交道口（视图 T_V_Crossing，基础表 T_Crossing）
    /// </summary>
    public class M_T_V_Crossing : RoadFacility
    {
        public string Pjdkbm { get; set; }
        public string Pjdkmc { get; set; }
    }

    /// <summary>
    /// 收费站（视图 T_V_TollStation，基础表 T_TollStation）
    /// </summary>
    public class M_T_V_TollStation : RoadFacility
    {
        public string Sfzbm { get; set; }
        public string Sfzmc { get; set; }
    }

    /// <summary>
    /// 加油站（视图 T_V_GasStation，基础表 T_GasStation）
    /// </summary>
    public class M_T_V_GasStation : RoadFacility
    {
        public string Jyzbm { get; set; }
        public string Jyzmc { get; set; }
    }

    /// <summary>
    /// 交通观测站（视图 T_V_IntermodulationStation，基础表 T_IntermodulationStation）
    /// </summary>
    public class M_T_V_IntermodulationStation : RoadFacility
    {
        public string Jdzbm { get; set; }
        public string Jdzmc { get; set; }
    }

    /// <summary>
    /// 养护中心（工区）（视图 T_V_ConservationCenter，基础表 T_ConservationCenter）
    /// </summary>
    public class M_T_V_ConservationCenter : RoadFacility
    {
        public string Yhgqbm { get; set; }
        public string Yhgqmc { get; set; }
    }

    /// <summary>
    /// 服务区（视图 T_V_ServiceArea，基础表 T_ServiceArea）
    /// </summary>
    public class M_T_V_ServiceArea : RoadFacility
    {
        public string Fwqbm { get; set; }
        public string Fwqmc { get; set; }
    }

    /// <summary>
    /// 匝道（视图 T_V_RoadRamp，基础表 T_RoadRamp）
    /// </summary>
    public class M_T_V_RoadRamp : RoadFacility
    {
        public string Zdbm { get; set; }
        public string Zdmc { get; set; }
    }

    /// <summary>
    /// 超限检测站（视图 T_V_OverrunDetectionStation，基础表 T_OverrunDetectionStation）
    /// </summary>
    public class M_T_V_OverrunDetectionStation : RoadFacility
    {
        public string Cxjczbm { get; set; }
        public string Cxjczmc { get; set; }
    }

    /// <summary>
    /// 龙门架（视图 T_V_DoorFrame，基础表 T_DoorFrame）
    /// </summary>
    public class M_T_V_DoorFrame : RoadFacility
    {
        public string Lmjbm { get; set; }
        public string Lmjmc { get; set; }
    }

    /// <summary>
    /// 标志标牌（视图 T_V_Signage，基础表 T_Signage）
    /// </summary>
    public class M_T_V_Signage : RoadFacility
    {
        public string Bzbpbm { get; set; }
        public string Bzbpmc { get; set; }
    }

    /// <summary>
    /// 建制村（所属乡镇 Xzdm）
    /// </summary>
    public class T_Village
    {
        public string Guid { get; set; }
        public string Jzcdm { get; set; }
        public string Jzcmc { get; set; }
        public string Xzdm { get; set; }
        public string Xzqh { get; set; }
    }

    /// <summary>
    /// 自然村（所属建制村 Jzcdm）
    /// </summary>
    public class T_NaturalVillage
    {
        public string Guid { get; set; }
        public string Zrcdm { get; set; }
        public string Zrcmc { get; set; }
        public string Jzcdm { get; set; }
        public string Xzqh { get; set; }
    }

    /// <summary>
    /// 乡镇养护站（所在乡镇 Xzdm）
    /// </summary>
    public class T_TownMaintenance
    {
        public string Guid { get; set; }
        public string Yhzbm { get; set; }
        public string Yhzmc { get; set; }
        public string Xzdm { get; set; }
        public string Xzqh { get; set; }
    }

    /// <summary>
    /// 资产照片：Lx 资产类别（gl、ql、hd、sd、dk），Guid 资产，Number 序号
    /// </summary>
    public class T_Photo
    {
        public string Lx { get; set; }
        public string Guid { get; set; }
        public int Number { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// 规划项目：lx 所在路线，Gjlx 工管类型，Lb 立交类别
    /// </summary>
    public class T_PlanProject
    {
        public string RID { get; set; }
        public string Xmmc { get; set; }
        public string lx { get; set; }
        public string Gjlx { get; set; }
        public string Lb { get; set; }
        public int? Jhnd { get; set; }
        public decimal? Lc { get; set; }
        public decimal? Tz { get; set; }
    }

    /// <summary>
    /// 规划项目字段选项：OptionType 字段（Gjlx、Lb）
    /// </summary>
    public class T_PlanProjectOption
    {
        public string OptionType { get; set; }
        public string OptionValue { get; set; }
        public string OptionText { get; set; }
    }
}
