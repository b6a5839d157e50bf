namespace EvlaTro.Util.Log
{
    /// <summary>
    /// 控制器引用此命名空间（using EvlaTro.Util.Log），其中的成员尚无调用方；C# 的命名空间须至少含一个类型
    /// </summary>
    internal static class LogNamespace
    {
    }
}
