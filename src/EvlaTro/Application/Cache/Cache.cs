namespace EvlaTro.Application.Cache
{
    // 业务缓存命名空间（控制器引用）
}
