namespace EvlaTro.Application.Entity
{
    /// <summary>
    /// 请求参数实体基类
    /// </summary>
    public class BaseEntity
    {
    }
}
