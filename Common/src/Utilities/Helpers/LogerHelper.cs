using Common.Core;

namespace Common.Utilities.Helpers
{
    /// <summary>
    /// 公共日志
    /// </summary>
    public static class LogerHelper
    {
        /// <summary>
        /// 公共日志记录器
        /// </summary>
        public static readonly Logger Loger = LogManager.GetLogger("公共");
    }
}
