using System;
using System.Windows;
using System.Windows.Threading;

namespace Framework.Utils
{
    /// <summary>
    /// 处理UI切换
    /// </summary>
    public class DispatcherHelper
    {
        /// <summary>
        /// Holds one dispatcher for the whole process; InitDispatcher must run before RunAsync or
        /// RunSync, or they dereference null.
        /// </summary>
        private static Dispatcher _dispatcherObject = null;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="dispatcher"></param>
        public static void InitDispatcher(Dispatcher dispatcher)
        {
            _dispatcherObject = dispatcher;
        }

        /// <summary>
        /// 异步的方式
        /// </summary>
        /// <param name="delAction"></param>
        /// <param name="args"></param>
        public static void RunAsync(Delegate delAction, params object[] args)
        {
            // Queues the delegate on the stored dispatcher and returns at once; args are passed to
            // the delegate in order.
            _dispatcherObject.BeginInvoke(delAction, args);
        }

        /// <summary>
        /// 同步的方式
        /// </summary>
        /// <param name="delAction"></param>
        /// <param name="args"></param>
        public static void RunSync(Delegate delAction, params object[] args)
        {
            // Blocks the caller until the delegate has run on the dispatcher thread.
            _dispatcherObject.Invoke(delAction, args);
        }
    }
}
