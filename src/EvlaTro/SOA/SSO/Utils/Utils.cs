namespace EvlaTro.SOA.SSO.Utils
{
    // 接口工具命名空间（控制器引用）
}
