/*
 * Fills a MySqlConnectionStringBuilder from separate server, port, database, user and password
 * values.
 */
using MySql.Data.MySqlClient;

namespace Common.DataAccess.MySql
{
    /// <summary>
    /// MySql 连接字符串帮助类
    /// </summary>
    public static class MySqlStringHelper
    {
        /// <summary>
        /// 由地址、库名、用户名、密码和端口生成连接字符串
        /// </summary>
        public static MySqlConnectionStringBuilder GetConnectBuilder(string IP, string DataBase, string UserName, string Password, uint Port)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
            builder.Server = IP;
            // Port is unsigned, matching the builder's property type.
            builder.Port = Port;
            builder.Database = DataBase;
            builder.UserID = UserName;
            builder.Password = Password;
            // Returns the builder itself; its ConnectionString gives the text that DbOperator's
            // constructor takes.
            return builder;
        }
    }
}
