namespace EvlaTro.Application.Entity.MessageManage
{
    /// <summary>
    /// 巡查记录
    /// </summary>
    public class InspectionRecordEntity
    {
    }

    /// <summary>
    /// 巡查案件
    /// </summary>
    public class InspectionCaseEntity
    {
    }
}
