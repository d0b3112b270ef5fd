/*
 * MySQL implementation of the DataHelper base. It supplies the connection object, opens it with
 * pooling settings, and builds MySqlCommand objects bound to that single connection and, by
 * default, to the transaction held in SqlTrans. Most public methods are overload chains that fill
 * in the command type, transaction or parameters and end in a base-class execute or fill call, or
 * in ExecuteNonQuery with its own commit, rollback and close. Commands open the connection on
 * demand when it is closed, and Open never throws, so connection problems appear when a command
 * executes. A transaction begun by BeginTrans, or by GetSqlCommand with istranName true, is used
 * by later command builders until it is replaced or cleared.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using System.Data.Common;

namespace DBUpdataTool
{
    /// <summary>
    /// MySql 帮助类
    /// </summary>
    public class SqlDataHelper : DataHelper
    {
        #region 属性 与构造函数
        /// <summary>
        /// Open reads this value each time it runs, so a change takes effect at the next Open.
        /// </summary>
        private uint mConnectTimeOut = 30000;
        public uint ConnectTimeOut
        {
            get { return mConnectTimeOut; }
            set { mConnectTimeOut = value; }
        }
        /// <summary>
        /// The first read creates an unopened MySqlConnection and stores it in the base, so reading
        /// SqlCon does not give null unless a connection of another type was assigned.
        /// </summary>
        protected override System.Data.Common.DbConnection DbCon
        {
            get
            {
                if (base.DbCon == null)
                {
                    base.DbCon = new MySqlConnection();
                }
                return base.DbCon;
            }
            set
            {
                base.DbCon = value;
            }
        }
        /// <summary>
        /// Typed view over the base DbTrans; it reads null when no transaction is held.
        /// GetSqlCommand overloads without an explicit transaction pass this value.
        /// </summary>
        public MySqlTransaction SqlTrans
        {
            get
            {
                return DbTrans as MySqlTransaction;
            }
            set
            {
                DbTrans = value;
            }
        }
        /// <summary>
        /// Typed view over DbCon, so reading it can create the connection through the DbCon getter.
        /// </summary>
        public MySqlConnection SqlCon
        {
            get
            {
                return DbCon as MySqlConnection;
            }
            set
            {
                DbCon = value;
            }
        }
        /// <summary>
        /// Only stores the connection string. Nothing connects until Open runs, or until
        /// GetSqlCommand finds the connection closed.
        /// </summary>
        public SqlDataHelper(string sqlConnectString)
        {
            this.ConnectString = sqlConnectString;
        }
        /// <summary>
        /// Leaves ConnectString for the caller to set before opening.
        /// </summary>
        public SqlDataHelper()
        {
        }
        #endregion
        #region 链接控制
        public override void Open()
        {
            // Every exception is swallowed, whether from building the string or from base.Open. A
            // failed open leaves the connection closed, and the error appears when a command first
            // executes.
            try
            {
                // Each Open parses ConnectString again and writes the rebuilt string back. The
                // pooling values are fixed, so opening again gives the same settings.
                MySqlConnectionStringBuilder sqlCSB = SqlStringHelper.GetSqlConnectionStringBuilder(ConnectString);
                sqlCSB.ConnectionTimeout = mConnectTimeOut;
                sqlCSB.Pooling = true;
                sqlCSB.MinimumPoolSize = 0;
                sqlCSB.MaximumPoolSize = 30000;
                sqlCSB.ConnectionLifeTime = 0;

                ConnectString = sqlCSB.ToString();
                base.Open();
            }
            catch
            {
            }
        }
        #endregion
        #region 事务控制
        public void BeginTrans()
        {
            // Opens first because BeginTransaction needs an open connection. The transaction is
            // stored in DbTrans, so later GetSqlCommand(sqlText) calls attach their commands to
            // it.
            Open();
            DbTrans = this.SqlCon.BeginTransaction();
        }
        public void BeginTrans(IsolationLevel iso)
        {
            // Same as BeginTrans, but with the caller's isolation level.
            Open();
            DbTrans = this.SqlCon.BeginTransaction(iso);
        }
        /// <summary>
        /// 事务回滚
        /// </summary>
        /// <param name="dispose">释放事务</param>
        public virtual void RollBack(bool dispose)
        {
            // Does nothing when no transaction has begun. DbTrans is cleared once the transaction
            // has been rolled back.
            if (DbTrans != null)
            {
                (DbTrans as MySqlTransaction).Rollback();
                if (dispose)
                    DbTrans.Dispose();
                DbTrans = null;
            }
        }
        #endregion
        #region 构造参数
        #region SqlCommand
        /// <summary>
        /// 获取指定语句、事务、类型的一个SqlCommand
        /// </summary>
        /// <param name="sqlText"></param>
        /// <param name="commandType"></param>
        /// <param name="istranName"></param>
        /// <returns></returns>
        public MySqlCommand GetSqlCommand(string sqlText, CommandType commandType,bool istranName=false)
        {
            if (this.SqlCon.State == ConnectionState.Closed)
                Open();

            // This overload always replaces the current transaction. true begins a new one on the
            // connection; false sets SqlTrans to null, so commands built from SqlTrans afterwards
            // run without a transaction.
            SqlTrans = istranName ? this.SqlCon.BeginTransaction() : null;

            // The command is bound to the helper's single connection and takes its timeout from
            // the base CommandTimeOut.
            MySqlCommand sqlcmm = new MySqlCommand(sqlText, this.SqlCon, SqlTrans);
            sqlcmm.CommandType = commandType;
            sqlcmm.CommandTimeout = CommandTimeOut;
            return sqlcmm;
        }
        /// <summary>
        /// 获取指定语句、事务、类型的一个SqlCommand
        /// </summary>
        /// <param name="sqlText"></param>
        /// <param name="transaction"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        public MySqlCommand GetSqlCommand(string sqlText, MySqlTransaction transaction, CommandType commandType)
        {
            // The connection is opened only when its state is Closed; any other state is left as
            // it is.
            if (this.SqlCon.State == ConnectionState.Closed)
            {
                try
                {
                    Open();
                }
                catch { }
            }

            // transaction may be null, which gives a command outside any transaction.
            MySqlCommand sqlcmm = new MySqlCommand(sqlText, this.SqlCon, transaction);
            sqlcmm.CommandType = commandType;
            sqlcmm.CommandTimeout = CommandTimeOut;
            return sqlcmm;
        }
        /// <summary>
        /// 获取指定语句、事务的一个SqlCommand
        /// </summary>
        /// <param name="sqlText"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public MySqlCommand GetSqlCommand(string sqlText, MySqlTransaction transaction)
        {
            return GetSqlCommand(sqlText, transaction, CommandType.Text);
        }
        /// <summary>
        /// 获取指定语句、类型的一个SqlCommand
        /// </summary>
        /// <param name="sqlText"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        public MySqlCommand GetSqlCommand(string sqlText, CommandType commandType)
        {
            // Passes whatever SqlTrans holds now, so after BeginTrans the command joins that
            // transaction.
            return GetSqlCommand(sqlText, SqlTrans, commandType);
        }
        public MySqlCommand GetSqlCommand(string sqlText)
        {
            // Same as above with CommandType.Text. Most callers, including the update window,
            // reach commands through this overload.
            return GetSqlCommand(sqlText, SqlTrans, CommandType.Text);
        }
        #endregion
        #region Parameter
        /// <summary>
        /// Creates a parameter with an explicit type and assigns the value as given, null included.
        /// </summary>
        public MySqlParameter GetParameters(string parametertext, MySqlDbType type, object o)
        {
            MySqlParameter para = new MySqlParameter(parametertext, type);
            para.Value = o;
            return para;
        }
        /// <summary>
        /// 设置Command的参数列表
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <param name="paraList"></param>
        public void BuildCommnadParameters(MySqlCommand sqlCommand, Dictionary<string, object> paraList)
        {
            // A null list leaves the command's existing parameters untouched. A non-null list,
            // even an empty one, clears them first.
            if (paraList != null)
            {
                sqlCommand.Parameters.Clear();
                foreach (KeyValuePair<string, object> keyValue in paraList)
                {
                    object value = keyValue.Value;
                    // Only values whose exact type is byte[] are bound as MySqlDbType.Binary. Any
                    // other value, including null, gets a parameter whose type the provider
                    // infers. Example: {"@id", 5} infers an integer type, while {"@data", new
                    // byte[] {1, 2}} becomes Binary.
                    if (value != null && value.GetType() == typeof(Byte[]))
                    {
                        MySqlParameter sqlpara = sqlCommand.Parameters.Add(keyValue.Key, MySqlDbType.Binary);
                        sqlpara.Value = value;
                    }
                    else
                    {
                        MySqlParameter mysqlpara = new MySqlParameter(keyValue.Key, value);
                        mysqlpara.IsNullable = true;
                        sqlCommand.Parameters.Add(mysqlpara);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region 封装语句、dataReader和command操作*
        /// <summary>
        /// 执行一个已知语句、类型、参数Command
        /// MySql数据库专用写法
        /// </summary>
        /// <param name="sqlCommand">MySqlCommand对象</param>
        /// <param name="paraList">sql语句参数</param>
        /// <param name="dispose">false表示Command使用完不dispose，true表示使用完马上dispose</param>
        /// <returns>作用的行数，一般为0和1.</returns>
        public int ExecuteNonQuery(MySqlCommand sqlCommand, Dictionary<string, object> paraList, bool dispose)
        {
            // A failed execute rethrows, so -1 never comes back from a failure; callers get either
            // the affected-row count or an exception. Exceptions other than MySqlException skip
            // the catch and propagate unchanged.
            int result = -1;
            bool succeeded = false;
            try
            {
                BuildCommnadParameters(sqlCommand, paraList);
                result = sqlCommand.ExecuteNonQuery();
                succeeded = true;
            }
            catch (MySqlException se)
            {
                throw se;
            }
            finally
            {
                // With dispose true the helper commits on success, rolls back when the statement
                // threw, and closes the connection. With false the connection stays open for the caller.
                if (dispose)
                {
                    if (succeeded)
                        Commit(true);
                    else
                        RollBack(true);
                    Close();
                }

                // A non-null command is disposed whatever dispose says, so it cannot be reused
                // after this call.
                if (sqlCommand != null)
                    sqlCommand.Dispose();
            }
            return result;
        }
        public int ExecuteNonQuery(string sqlText, Dictionary<string, object> paraList, bool dispose)
        {
            // Built with the current SqlTrans and CommandType.Text before the parameters are
            // applied.
            MySqlCommand sqlcommand = GetSqlCommand(sqlText);
            return ExecuteNonQuery(sqlcommand, paraList, dispose);
        }
        /// <summary>
        /// 获取MySqlDataReader
        /// </summary>
        /// <param name="sqlText">执行sql语句</param>
        /// <returns>MySqlDataReader</returns>
        public MySqlDataReader GetSqlDataReader(string sqlText)
        {
            // Defaults to CommandBehavior.CloseConnection, so closing the returned reader also
            // closes the helper's shared connection.
            return GetSqlDataReader(sqlText, CommandBehavior.CloseConnection);
        }
        public MySqlDataReader GetSqlDataReader(string sqlText, CommandBehavior commandBehavior)
        {
            return GetSqlDataReader(null, sqlText, commandBehavior);
        }
        public MySqlDataReader GetSqlDataReader(MySqlCommand command, string sqlText, CommandBehavior commandBehavior)
        {
            MySqlDataReader datareader = null;
            // A null command is built from sqlText with the current transaction. A supplied
            // command only has its text replaced and keeps its type, parameters and connection.
            if (command == null)
                command = GetSqlCommand(sqlText);
            else
            {
                command.CommandText = sqlText;
            }
            datareader = command.ExecuteReader(commandBehavior);
            return datareader;
        }
        public MySqlDataReader GetSqlDataReader(MySqlCommand command, CommandBehavior commandBehavior = CommandBehavior.Default)
        {
            MySqlDataReader datareader = null;
            // Rebinds the command to this helper's connection without opening it, so the
            // connection must already be open. The command keeps its own text and parameters.
            command.Connection = this.SqlCon;
            datareader = command.ExecuteReader(commandBehavior);
            return datareader;
        }
        /// <summary>
        /// 执行一个已知语句、类型、参数Command
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <param name="sqlText"></param>
        /// <param name="paraList"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(MySqlCommand sqlCommand, string sqlText, Dictionary<string, object> paraList)
        {
            // Parameters are set before the base execute; a null paraList keeps any parameters the
            // command already has.
            BuildCommnadParameters(sqlCommand, paraList);
            return ExecuteNonQuery(sqlCommand, sqlText);
        }
        /// <summary>
        /// 执行已知的语句
        /// </summary>
        /// <param name="command">执行对象</param>
        /// <param name="sqlText">执行语句</param>
        /// <param name="cmdType">命令类型</param>
        /// <param name="keepOld">是否保留之前命令操作的类型</param>
        /// <returns></returns>
        public int ExecuteNonQuery(MySqlCommand command, string sqlText, CommandType cmdType, bool keepOld)
        {
            return base.ExecuteNonQuery(command, sqlText, cmdType, keepOld);
        }
        /// <summary>
        /// 执行已知的语句
        /// </summary>
        /// <param name="command">执行对象</param>
        /// <param name="sqlText">执行语句</param>
        /// <param name="cmdType">命令类型</param>
        /// <returns></returns>
        public int ExecuteNonQuery(MySqlCommand command, string sqlText, CommandType cmdType)
        {
            return ExecuteNonQuery(command, sqlText, cmdType, false);
        }
        /// <summary>
        /// 执行已知的语句
        /// </summary>
        public int ExecuteNonQuery(MySqlCommand command, string sqlText)
        {
            return ExecuteNonQuery(command, sqlText, CommandType.Text);
        }
        /// <summary>
        /// 执行语句
        /// </summary>
        /// <param name="sqlText"></param>
        /// <returns></returns>
        public override int ExecuteNonQuery(string sqlText)
        {
            // The using block disposes the command once the base execute returns.
            using (MySqlCommand mainCmd = GetSqlCommand(sqlText))
            {
                return ExecuteNonQuery(mainCmd, sqlText);
            }
        }
        /// <summary>
        /// 返回指定cmdText语句的字符串结果
        /// </summary>
        /// <param name="cmdText">语句</param>
        /// <returns></returns>
        public string GetItemString(string cmdText)
        {
            // Convert.ToString turns null and DBNull into an empty string, so an empty result
            // reads as "" here.
            return Convert.ToString(GetItemObject(cmdText));
        }
        /// <summary>
        /// 执行指定语句
        /// </summary>
        /// <returns>返回结果</returns>
        public object GetItemObject(string sqlText)
        {
            // The command carries the current transaction and is disposed after the base call
            // returns its value.
            using(MySqlCommand mainCmd = GetSqlCommand(sqlText))
            {
                return GetItemObject(mainCmd, sqlText);
            }
        }
        public object GetItemObject(MySqlCommand command, string sqlText)
        {
            return GetItemObject(command, sqlText, CommandType.Text);
        }
        public object GetItemObject(MySqlCommand command, string sqlText,CommandType cmdType)
        {
            return base.GetItemObject(command, sqlText, cmdType);
        }
        /// <summary>
        /// 获取指定整数结果的值
        /// </summary>
        /// <param name="sqlText">执行语句</param>
        /// <returns></returns>
        public int GetItemInt(string sqlText)
        {
            using (MySqlCommand mainCmd = GetSqlCommand(sqlText))
            {
                return GetItemInt(mainCmd, sqlText);
            }
        }
        /// <summary>
        /// 获取已知语句、命令类型的整数结果值
        /// </summary>
        /// <param name="command"></param>
        /// <param name="sqlText"></param>
        /// <returns></returns>
        public int GetItemInt(MySqlCommand command, string sqlText)
        {
            // A null command defaults to CommandType.Text; otherwise the command's own type is
            // kept.
            return GetItemInt(command, sqlText,command==null?CommandType.Text:command.CommandType);
        }
        public int GetItemInt(MySqlCommand command, string sqlText,CommandType cmdType)
        {
            object result = GetItemObject(command,sqlText,cmdType);
            int intResult = 0;
            // Any result that is not integer text becomes -1. Null or DBNull gives "" and so -1,
            // "42" gives 42, and "3.5" gives -1.
            if (!int.TryParse(Convert.ToString(result), out intResult))
                intResult = -1;

            return intResult;
        }
        #endregion
        #region 数据读取
        /// <summary>
        /// 获取SqlDataAdapter对象
        /// </summary>
        /// <param name="command"></param>
        /// <param name="sqlText"></param>
        /// <returns></returns>
        public virtual MySqlDataAdapter GetSqlDataAdapter(MySqlCommand command,string sqlText,CommandType cmdType)
        {
            // Overwrites the command's text and type, and the adapter wraps that same command, so
            // command must not be null.
            command.CommandText = sqlText;
            command.CommandType = cmdType;
            return new MySqlDataAdapter(command);
        }
        /// <summary>
        /// 执行获取一个DataTable
        /// </summary>
        /// <param name="command"></param>
        /// <param name="sqlText">sqlText</param>
        /// <returns></returns>
        public DataTable GetDataTable(MySqlCommand command, string sqlText)
        {
            // A non-null command keeps its own CommandType; a null one goes to the (sqlText,
            // CommandType.Text) overload.
            return command != null ? GetDataTable(command, sqlText, command.CommandType) : GetDataTable(sqlText, CommandType.Text);
        }
        /// <summary>
        /// 执行获取一个DataTable
        /// </summary>
        /// <param name="command"></param>
        /// <param name="sqlText"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        public DataTable GetDataTable(MySqlCommand command, string sqlText, CommandType commandType)
        {
            DbDataAdapter da = GetSqlDataAdapter(command, sqlText, commandType);
            return base.GetDataTable(da);
        }
        /// <summary>
        /// 通过Data Adapter取得DataTable
        /// </summary>
        /// <param name="da">DataAdapter</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataTable(MySqlDataAdapter da)
        {
            return base.GetDataTable(da);
        }
        /// <summary>
        /// 通过Data Adapter取得DataTable
        /// </summary>
        /// <param name="command">SqlCommand或者null</param>
        /// <param name="sqlText">查询语句</param>
        /// <returns>DataTable</returns>
        protected override DataTable GetDataTable(DbCommand command, string sqlText, CommandType commandType)
        {
            bool createDBCommand = false;
            if (command == null)
            {
                command = GetSqlCommand(sqlText);
                createDBCommand = true;
            }
            try
            {
                // The cast selects the public MySqlCommand overload instead of re-entering this
                // one. Only a command created here is disposed afterwards; a caller's command
                // stays usable.
                return GetDataTable(command as MySqlCommand, sqlText, commandType);
            }
            finally
            {
                if (createDBCommand)
                    command.Dispose();
            }
        }
        #region for Data Service
        /// <summary>
        /// 获取DataTable
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="procArgList"></param>
        /// <returns></returns>
        public DataTable GetDataTable(string cmdText, Dictionary<string, object> procArgList)
        {
            // The command carries the current SqlTrans, and the procArgList entries replace any
            // parameters it had.
            MySqlCommand command = GetSqlCommand(cmdText);
            BuildCommnadParameters(command, procArgList);
            MySqlDataAdapter da = new MySqlDataAdapter(command);
            return GetDataTable(da);
        }
        #endregion
        /// <summary>
        /// 获取DataSet
        /// </summary>
        /// <param name="command"></param>
        /// <param name="sqlText"></param>
        /// <returns>DataSet</returns>
        public DataSet GetDataSet(MySqlCommand command, string sqlText)
        {
            // Always passes CommandType.Text, replacing the command's own type, unlike
            // GetDataTable(command, sqlText).
            return GetDataSet(command,sqlText, CommandType.Text);
        }
        /// <summary>
        /// 获取DataSet
        /// </summary>
        /// <param name="command"></param>
        /// <param name="sqlText"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        public DataSet GetDataSet(MySqlCommand command, string sqlText, CommandType commandType)
        {
            // The adapter is disposed once base.GetDataSet returns.
            using (DbDataAdapter da = GetSqlDataAdapter(command,sqlText,commandType))
            {
                return base.GetDataSet(da);
            }
        }
        /// <summary>
        /// 获取DataSet
        /// </summary>
        /// <param name="da">DataAdapter</param>
        /// <returns>DataSet</returns>
        public DataSet GetDataSet(MySqlDataAdapter da)
        {
            return base.GetDataSet(da);
        }
        /// <summary>
        /// 获取DataSet，提供给DbHelper调用
        /// </summary>
        /// <param name="sqlText"></param>
        /// <returns></returns>
        protected override DataSet GetDataSet(DbCommand command, string sqlText, CommandType commandType)
        {
            bool createDBCommand = false;
            if (command == null)
            {
                command = GetSqlCommand(sqlText);
                createDBCommand = true;
            }
            try
            {
                // Same pattern as GetDataTable: the MySqlCommand cast picks the public overload,
                // and only a command created here is disposed.
                return GetDataSet(command as MySqlCommand, sqlText, commandType);
            }
            finally
            {
                if (createDBCommand)
                    command.Dispose();
            }
        }
        #endregion
    }
}
