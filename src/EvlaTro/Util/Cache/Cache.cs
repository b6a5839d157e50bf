namespace EvlaTro.Util.Cache
{
    // 缓存工具命名空间（控制器引用；缓存见 EvlaTro.Cache.Factory.CacheFactory）
}
