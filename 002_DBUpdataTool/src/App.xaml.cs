/*
 * Starts the WPF upgrade tool. A static constructor sets up a log4net file log before any instance
 * exists. Main creates the app and opens the main page. OnStartup marks an automatic run and
 * stores the connection string when command-line arguments are present.
 */
using System;
using System.IO;
using System.Windows;
using log4net;

namespace DBUpdataTool
{
    /// <summary>
    /// App.xaml.cs 的交互逻辑
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// 是否自动升级：带连接字符串参数启动时（登录后由管理程序启动）为 true
        /// </summary>
        public static bool IsAutoRun = false;

        /// <summary>
        /// 日志，写入程序目录下的 DBUpdataTool.log
        /// </summary>
        public static readonly ILog Loger = LogManager.GetLogger(typeof(App));

        static App()
        {
            log4net.Appender.FileAppender appender = new log4net.Appender.FileAppender();
            // The log sits beside the executable, not in the current working directory.
            appender.File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DBUpdataTool.log");
            appender.Layout = new log4net.Layout.PatternLayout("%date %-5level %message%newline%exception");
            appender.ActivateOptions();
            log4net.Config.BasicConfigurator.Configure(LogManager.GetRepository(typeof(App).Assembly), appender);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // 管理程序把连接字符串不加引号地传入，其中的空格把它分成了多个参数
            if (e.Args.Length > 0)
            {
                IsAutoRun = true;
                // Joining with single spaces rebuilds the string exactly only when every gap held
                // one space; a run of spaces comes back as a single space.
                IsolatedStorageHelper.ConnectionString = string.Join(" ", e.Args);
            }
            base.OnStartup(e);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.StartupUri = new Uri("src/MainPageWin.xaml", UriKind.Relative);
            app.Run();
        }
    }
}
