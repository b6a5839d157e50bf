// 过滤器命名空间（控制器引用；过滤器特性见 EvlaTro.SOA.SSO）
namespace EvlaTro.SOA.SSO.Filter
{
}
