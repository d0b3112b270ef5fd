/*
 * Writes exceptions caught by the screens to a log, since there is no table for them.
 */
using System;
using Common.Core;

namespace Common.Services
{
    /// <summary>
    /// 界面捕获的异常记录。库中没有异常表，记入日志（Log 文件夹下“异常记录”日志）。
    /// </summary>
    public static class ExceptionsServices
    {
        private static Logger logger = LogManager.GetLogger("异常记录");

        /// <summary>
        /// 记录一个异常及发生时所做的操作
        /// </summary>
        public static void AddExceptions(Exception ex, string message)
        {
            // The caller's message is logged first, followed by the exception.
            logger.Error(message, ex);
        }
    }
}
