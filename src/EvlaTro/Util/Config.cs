/*
 * Small helpers for reading appSettings and for timing code with a Stopwatch.
 */
using System.Configuration;
using System.Diagnostics;

namespace EvlaTro.Util
{
    public static class Config
    {
        /// <summary>
        /// 读取 Web.config appSettings
        /// </summary>
        public static string GetValue(string key) => ConfigurationManager.AppSettings[key];
    }

    public static class CommonHelper
    {
        /// <summary>
        /// Returns a running watch. Pass it to TimerEnd, which stops it and returns whole elapsed
        /// milliseconds as text; for example, 1.7 ms elapsed gives "1".
        /// </summary>
        public static Stopwatch TimerStart()
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            return watch;
        }

        /// <summary>
        /// 结束计时，返回耗时（毫秒）
        /// </summary>
        public static string TimerEnd(Stopwatch watch)
        {
            watch.Stop();
            return watch.ElapsedMilliseconds.ToString();
        }
    }
}
