using Common.Core.Helpers;

namespace Common.DataAccess
{
    /// <summary>
    /// 数据库连接管理：按登录时设置的 SystemDefaultConfig.ReadConnectionString 打开连接。
    /// </summary>
    public static class ConnectionManager
    {
        /// <summary>
        /// 打开一个读连接（同步代码也用它写库）
        /// </summary>
        public static DbOperator CreateReadConnection()
        {
            return new DbOperator(SystemDefaultConfig.ReadConnectionString);
        }
    }
}
