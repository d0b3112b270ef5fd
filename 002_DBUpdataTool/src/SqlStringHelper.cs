using MySql.Data.MySqlClient;

namespace DBUpdataTool
{
    /// <summary>
    /// 数据库连接字符串帮助类
    /// </summary>
    public static class SqlStringHelper
    {
        /// <summary>
        /// 由连接字符串取得 MySqlConnectionStringBuilder
        /// </summary>
        /// <param name="connectString">连接字符串</param>
        /// <returns></returns>
        public static MySqlConnectionStringBuilder GetSqlConnectionStringBuilder(string connectString)
        {
            return new MySqlConnectionStringBuilder(connectString);
        }

        /// <summary>
        /// 由连接字符串取得 MySqlConnectionStringBuilder
        /// </summary>
        /// <param name="connectString">连接字符串</param>
        /// <returns></returns>
        public static MySqlConnectionStringBuilder GetConnectBuilder(string connectString)
        {
            return GetSqlConnectionStringBuilder(connectString);
        }
    }
}
