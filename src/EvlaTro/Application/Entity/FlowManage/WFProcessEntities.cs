namespace EvlaTro.Application.Entity.FlowManage
{
    /// <summary>
    /// 流程实例
    /// </summary>
    public class WFProcessInstanceEntity
    {
    }

    /// <summary>
    /// 流程模板
    /// </summary>
    public class WFProcessSchemeEntity
    {
    }
}
