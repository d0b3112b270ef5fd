namespace Common.Core.Helpers
{
    /// <summary>
    /// 日志来源
    /// </summary>
    public enum LogFrom
    {
        /// <summary>
        /// 客户端
        /// </summary>
        Client = 0
    }

    /// <summary>
    /// 进程内的系统配置：登录时由程序设置，数据访问层按此连接数据库。
    /// </summary>
    public static class SystemDefaultConfig
    {
        /// <summary>
        /// 是否客户端/服务器模式
        /// </summary>
        public static bool IsCS { get; set; }

        /// <summary>
        /// 写库连接字符串
        /// </summary>
        public static string WriteConnectionString { get; set; }

        /// <summary>
        /// 读库连接字符串；ConnectionManager 按此连接。
        /// </summary>
        public static string ReadConnectionString { get; set; }

        /// <summary>
        /// 日志来源
        /// </summary>
        public static LogFrom LogFrom { get; set; }

        /// <summary>
        /// 数据更新标志
        /// </summary>
        public static int DataUpdateFlag { get; set; }

        /// <summary>
        /// 数据库类型
        /// </summary>
        public static string DatabaseProvider { get; set; }

        /// <summary>
        /// 当前操作员账号
        /// </summary>
        public static string OperatorUserAccount { get; set; }
    }
}
