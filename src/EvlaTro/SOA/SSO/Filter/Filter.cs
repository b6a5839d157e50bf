namespace EvlaTro.SOA.SSO.Filter
{
    // 过滤器命名空间（控制器引用；筛选特性见 EvlaTro.SOA.SSO.AjaxOnlyAttribute）
}
