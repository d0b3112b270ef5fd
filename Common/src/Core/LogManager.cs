using System.Collections.Concurrent;

namespace Common.Core
{
    /// <summary>
    /// 日志管理：按名称取得日志记录器，同名共用一个实例。
    /// </summary>
    public static class LogManager
    {
        private static readonly ConcurrentDictionary<string, Logger> loggers = new ConcurrentDictionary<string, Logger>();

        /// <summary>
        /// 取得指定名称的日志记录器
        /// </summary>
        public static Logger GetLogger(string name)
        {
            // Under a race the factory may run twice, but every caller gets the one stored
            // instance.
            return loggers.GetOrAdd(name, n => new Logger(n));
        }
    }
}
