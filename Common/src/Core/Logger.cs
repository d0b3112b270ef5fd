using System;
using System.IO;
using System.Text;

namespace Common.Core
{
    /// <summary>
    /// 日志记录器：按名称写入程序目录下 Log 文件夹中的日志文件（每个名称每天一个文件）。
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// The lock is static because loggers with the same name append to the same file.
        /// </summary>
        private static readonly object lockfile = new object();
        private readonly string _Name;

        /// <summary>
        /// 创建指定名称的日志记录器
        /// </summary>
        /// <param name="name">日志名称，也是日志文件名的前缀</param>
        public Logger(string name)
        {
            _Name = name;
        }

        /// <summary>
        /// 记录错误信息
        /// </summary>
        public void Error(string msg)
        {
            Write("ERROR", msg, null);
        }

        /// <summary>
        /// 记录异常
        /// </summary>
        public void Error(Exception ex)
        {
            Write("ERROR", null, ex);
        }

        /// <summary>
        /// 记录错误信息及异常
        /// </summary>
        public void Error(string msg, Exception ex)
        {
            Write("ERROR", msg, ex);
        }

        /// <summary>
        /// 记录严重错误
        /// </summary>
        public void Fatal(string msg)
        {
            Write("FATAL", msg, null);
        }

        /// <summary>
        /// 记录一般信息
        /// </summary>
        public void Info(string msg)
        {
            Write("INFO", msg, null);
        }

        /// <summary>
        /// 记录警告信息及异常
        /// </summary>
        public void Warn(string msg, Exception ex)
        {
            Write("WARN", msg, ex);
        }

        /// <summary>
        /// 追加一行日志；写文件失败时不影响调用方。
        /// </summary>
        private void Write(string level, string msg, Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(" [").Append(level).Append("] ").Append(_Name).Append(" - ");
            if (msg != null)
            {
                sb.Append(msg);
            }
            if (ex != null)
            {
                // An exception goes on the line after the message, as its full ToString with the
                // stack trace.
                sb.AppendLine().Append(ex.ToString());
            }
            sb.AppendLine();
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                // The date is taken at each write, so one logger moves to a new file at midnight,
                // named like "name_yyyyMMdd.log".
                string file = Path.Combine(dir, _Name + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
                lock (lockfile)
                {
                    // CreateDirectory does nothing when the folder already exists.
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(file, sb.ToString(), Encoding.UTF8);
                }
            }
            catch
            {
            }
        }
    }
}
