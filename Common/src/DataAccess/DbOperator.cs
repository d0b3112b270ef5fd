/*
 * Runs text SQL on one MySQL connection that is opened in the constructor and closed by Dispose.
 * Parameters from AddParameter stay in a shared list, and every later command gets copies of all
 * of them until ClearParameters runs. BeginTransaction stores a transaction that CreateCommand
 * attaches to each command until Commit or Rollback sets it back to null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MySql.Data.MySqlClient;

namespace Common.DataAccess
{
    /// <summary>
    /// 一个数据库连接上的命令执行器。参数名不带 '@'，SQL 中写作 @名称；
    /// 同一连接上一次只能有一个打开的 DataReader。
    /// </summary>
    public class DbOperator : IDisposable
    {
        private readonly MySqlConnection _Connection;
        /// <summary>
        /// Only ClearParameters empties this list, so a parameter added for one query is also sent
        /// with the next.
        /// </summary>
        private readonly List<MySqlParameter> _Parameters = new List<MySqlParameter>();
        private MySqlTransaction _Transaction;

        /// <summary>
        /// 按连接字符串打开连接
        /// </summary>
        public DbOperator(string connectionString)
        {
            _Connection = new MySqlConnection(connectionString);
            _Connection.Open();
        }

        /// <summary>
        /// 清除已添加的参数
        /// </summary>
        public void ClearParameters()
        {
            _Parameters.Clear();
        }

        /// <summary>
        /// 添加参数（名称不带 '@'）。null 存为 NULL，枚举存为其整数值；同名参数后加的覆盖先加的。
        /// </summary>
        public void AddParameter(string name, object value)
        {
            if (value == null)
            {
                value = DBNull.Value;
            }
            else if (value.GetType().IsEnum)
            {
                // Enums go in as their integer value, e.g. DataStatus.Delete is sent as 2.
                value = Convert.ToInt32(value);
            }
            string pname = "@" + name;
            // The match ignores case, so AddParameter("pkid", x) replaces an earlier "@PKID".
            _Parameters.RemoveAll(p => string.Equals(p.ParameterName, pname, StringComparison.OrdinalIgnoreCase));
            _Parameters.Add(new MySqlParameter(pname, value));
        }

        /// <summary>
        /// 执行查询，返回 DataReader（用后需关闭）
        /// </summary>
        public DbDataReader ExecuteReader(string sql)
        {
            // The command is not disposed here, and the reader keeps the connection busy until the
            // caller closes it.
            return CreateCommand(sql).ExecuteReader();
        }

        /// <summary>
        /// 执行命令，返回受影响的行数
        /// </summary>
        public int ExecuteNonQuery(string sql)
        {
            using (MySqlCommand cmd = CreateCommand(sql))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行查询，返回第一行第一列；没有结果时为 null
        /// </summary>
        public object ExecuteScalar(string sql)
        {
            using (MySqlCommand cmd = CreateCommand(sql))
            {
                object value = cmd.ExecuteScalar();
                // Both no row and a NULL first column come back as null.
                return value == DBNull.Value ? null : value;
            }
        }

        /// <summary>
        /// 执行查询，每一行按列名填成一个实体（见 DataReaderToModel）
        /// </summary>
        public List<T> ExecuteList<T>(string sql) where T : new()
        {
            List<T> list = new List<T>();
            // The using closes the reader even if mapping throws, which frees the connection.
            using (DbDataReader reader = ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    list.Add(DataReaderToModel<T>.ToModel(reader));
                }
            }
            return list;
        }

        /// <summary>
        /// 开始事务：之后的命令都在事务中执行，直到提交或回滚
        /// </summary>
        public void BeginTransaction()
        {
            _Transaction = _Connection.BeginTransaction();
        }

        /// <summary>
        /// 提交事务
        /// </summary>
        public void CommitTransaction()
        {
            // Needs an active transaction; without one this field is null and the call throws
            // NullReferenceException.
            _Transaction.Commit();
            _Transaction = null;
        }

        /// <summary>
        /// 回滚事务（没有未提交的事务时什么也不做）
        /// </summary>
        public void RollbackTransaction()
        {
            // The check lets error paths call this whether no transaction was begun or it has
            // already ended.
            if (_Transaction != null)
            {
                _Transaction.Rollback();
                _Transaction = null;
            }
        }

        private MySqlCommand CreateCommand(string sql)
        {
            MySqlCommand cmd = new MySqlCommand(sql, _Connection, _Transaction);
            cmd.CommandType = CommandType.Text;
            foreach (MySqlParameter p in _Parameters)
            {
                // Each command gets copies, so the shared list keeps its own parameters however
                // many commands are built.
                cmd.Parameters.Add(p.Clone());
            }
            return cmd;
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Dispose()
        {
            _Connection.Dispose();
        }
    }
}
