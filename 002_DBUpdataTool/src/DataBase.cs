/*
 * Wraps one MySQL connection and an optional transaction behind helpers that build commands, data
 * adapters and readers, and that run scalar and non-query calls. Every helper reaches the server
 * through the SqlConnection property. On first use that property creates and opens the connection
 * from a connection string held in a static field, so all instances share one string while each
 * keeps its own connection. GetSqlCommand with isTrans starts a transaction and records it. A
 * later Commit, RollBack, or ExecuteNonQuery with dispose set ends that transaction. Close and
 * Dispose release the connection, so the next access builds or reopens one.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Net.Sockets;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
namespace DBUpdataTool
{
    /// <summary>
    /// 数据库基础操作类
    /// </summary>
    public class DataBase : IDisposable
    {
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        private static string m_connectString = string.Empty;
        /// <summary>
        /// SqlConnection 
        /// </summary>
        private MySqlConnection m_sqlConnection;
        /// <summary>
        /// Holds only the most recent transaction recorded by GetSqlCommand or the SqlTransaction
        /// setter; Commit and RollBack act on it and clear it.
        /// </summary>
        private MySqlTransaction m_sqlTransaction;
        /// <summary>
        /// Set to true by OpenDataBase after every open attempt, whether or not the open succeeded.
        /// </summary>
        private bool openFinished;
        private bool isShowProgress = false;
        /// <summary>
        /// GetSqlConnection saves this value before opening a connection and writes it back
        /// afterwards.
        /// </summary>
        public bool IsShowProgress
        {
            get { return isShowProgress; }
            set { isShowProgress = value; } 
        }
        /// <summary>
        /// Setting a transaction here makes later Commit and RollBack calls end it, just like one
        /// begun through GetSqlCommand.
        /// </summary>
        public MySqlTransaction SqlTransaction
        {
            get { return m_sqlTransaction; }
            set { m_sqlTransaction = value; }
        }

        #region 构造函数
        public DataBase()
        {
        }
        /// <summary>
        /// Writes the string into the static field, so it also replaces the string used by every
        /// other DataBase instance.
        /// </summary>
        public DataBase(string connectString)
        {
            m_connectString = connectString;
        }
        /// <summary>
        /// Adopts the given connection as is, open or not; the SqlConnection getter opens it on
        /// first use if needed. Its string also becomes the shared static one.
        /// </summary>
        public DataBase(MySqlConnection sqlConnection)
        {
            m_sqlConnection = sqlConnection;
            if (sqlConnection != null) m_connectString = sqlConnection.ConnectionString;
        }
        public DataBase(MySqlConnection sqlConnection, int timeOut)
        {
            m_sqlConnection = sqlConnection;
            if (sqlConnection != null) m_connectString = sqlConnection.ConnectionString;
        }
        #endregion 构造函数

        /// <summary>
        /// 切换数据库
        /// </summary>
        /// <param name="dataBase">数据库名</param>
        public void ChangeDataBase(string dataBase)
        {
            // Switches the live connection first; the property creates or reopens the connection
            // when necessary.
            SqlConnection.ChangeDatabase(dataBase);
            // Then rewrites the shared connection string, so connections built later also start in
            // the new database.
            MySqlConnectionStringBuilder builder = SqlStringHelper.GetConnectBuilder(m_connectString);
            builder.Database = dataBase;
            m_connectString = builder.ToString();
        }

        #region 属性
        public string ConnectString
        {
            get { return m_connectString; }
            set
            {
                // Null or empty values are ignored and the current string is kept.
                if (string.IsNullOrEmpty(value)) return;
                // A different string closes and drops the current connection, so the next
                // SqlConnection access connects with the new string; setting the same string keeps
                // the connection.
                if (value.Length > 0)
                    if (m_connectString != value) Dispose();
                m_connectString = value;
            }
        }

        public static string GetConnectString()
        {
            return m_connectString;
        }
        /// <summary>
        /// Clears the string for all instances; afterwards Connect throws and no new connection can
        /// be built from it.
        /// </summary>
        public void ResetConnectString()
        {
            m_connectString = string.Empty;
        }
        public MySqlConnection SqlConnection
        {
            get
            {
                // With no connection yet, a new one is built and opened from the shared string.
                // GetSqlConnection returns null when opening fails, so the property can return
                // null. An existing connection that isn't open is reopened in place.
                if (m_sqlConnection == null && m_connectString.Length > 0)
                    m_sqlConnection = GetSqlConnection(m_connectString);
                else if (m_sqlConnection.State != ConnectionState.Open)
                    OpenDataBase(m_sqlConnection);
                return m_sqlConnection;
                }
            // Replaces the reference only; the previous connection is not closed here.
            set { m_sqlConnection = value; }
        }
        /// <summary>
        /// 数据库服务器名
        /// </summary>
        public string DataSource
        {
            // Reads the field directly, so unlike SqlConnection it never creates or opens a
            // connection; it is empty until one exists.
            get { return (m_sqlConnection == null) ? string.Empty : m_sqlConnection.DataSource; }
        }

        /// <summary>
        /// 是否已连接
        /// </summary>
        public bool Connected
        {
            // Also reads the field directly, so checking it never triggers a connect.
            get { return ((m_sqlConnection != null) && (m_sqlConnection.State == ConnectionState.Open)); }
        }
        #endregion 属性

       
        


        #region 公共方法

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {
            // Closing and then dropping the reference makes the next SqlConnection access build a
            // fresh connection. The recorded transaction is left as it is.
            Close();
            m_sqlConnection = null;
        }
        /// <summary>
        /// 关闭数据库
        /// </summary>
        public virtual void Close()
        {
            // Only an open connection is closed, and any error from closing is swallowed, so Close
            // can be called repeatedly.
            if (m_sqlConnection != null && m_sqlConnection.State == ConnectionState.Open)
            {
                try
                {
                    m_sqlConnection.Close();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 打开数据库
        /// </summary>
        public virtual void Connect()
        {
            // Requires the shared string to be set. Each call builds and opens a new connection
            // and stores it, or stores null when opening fails.
            if (m_connectString.Length == 0)
                throw new ArgumentNullException("请提供数据库连接字符串！");
            m_sqlConnection = GetSqlConnection(m_connectString);
        }
        /// <summary>
        /// Commit transaction
        /// </summary>
        public virtual void Commit()
        {
            Commit(true);
        }
        /// <summary>
        /// Commit transaction
        /// </summary>
        public virtual void Commit(bool dispose)
        {

            // Commits only when a transaction exists and its connection isn't closed; otherwise
            // nothing happens and the field keeps its value.
            if ((m_sqlTransaction != null) && (m_sqlTransaction.Connection != null) &&
                (m_sqlTransaction.Connection.State != ConnectionState.Closed))
            {
                m_sqlTransaction.Commit();
                // m_sqlTransaction is cleared, so a later Commit or RollBack does nothing.
                if (dispose) m_sqlTransaction.Dispose();
                m_sqlTransaction = null;
            }
        }

        /// <summary>
        /// Rollback transaction
        /// </summary>
        public virtual void RollBack()
        {
            RollBack(string.Empty, true);
        }
        /// <summary>
        /// Rollback transaction
        /// </summary>
        public virtual void RollBack(bool dispose)
        {
            RollBack(string.Empty, dispose);
        }
        /// <summary>
        /// Rollback transaction
        /// </summary>
        /// <param name="transName">Name of the transaction to rollback</param>
        /// <param name="dispose">Whether or not to dispose of the transaction after it has been rolled back</param>
        private void RollBack(string transName, bool dispose)
        {
            // Unlike Commit, this rolls back whenever a transaction is recorded, without checking
            // the connection state.
            if (m_sqlTransaction != null)
            {
                m_sqlTransaction.Rollback();
                if (dispose) m_sqlTransaction.Dispose();
                m_sqlTransaction = null;
            }
        }
        /// <summary>
        /// Sets ConnectionTimeout in seconds from timeOut, or to 50 when timeOut is zero or
        /// negative: timeOut 0 gives 50, and timeOut 10 gives 10.
        /// </summary>
        public MySqlConnection GetSqlConnection(string connectString, int timeOut)
        {
            MySqlConnectionStringBuilder builder=new MySqlConnectionStringBuilder(connectString);

            if (timeOut > 0) builder.ConnectionTimeout = (uint)timeOut;
            else builder.ConnectionTimeout = 50;
            MySqlConnection mconn = new MySqlConnection(builder.ConnectionString);
            bool show = IsShowProgress;
            // OpenDataBase catches open errors and only writes them to the console, so failure is
            // detected through State below.
            OpenDataBase(mconn);
               
                IsShowProgress = show;
                 
            // A connection that didn't reach Open is closed, and null is returned instead of an
            // exception.
            if (mconn.State != ConnectionState.Open)
            {
                if (mconn != null) mconn.Close();
                return null;
            }
            return mconn;
           
        }

        public static void SetConnectString(string connectString)
        {
            m_connectString = connectString;
        }

        private void OpenDataBase(object data)
        {
            // Every exception from Open is caught, its message written to the console and not
            // rethrown, so callers must check the connection State.
            MySqlConnection conn = data as MySqlConnection;
            try
            {
              
                conn.Open();
                openFinished = true;
            }
            catch (Exception ex)
            {
                openFinished = true;
                Console.Write(ex.Message);
            }
        }
        public MySqlConnection GetSqlConnection(string connectString)
        {
            // A timeout of 0 means the 50-second default above.
            return GetSqlConnection(connectString, 0);
        }
        /// <summary>
        /// check server availability with port
        /// </summary>
        public static bool CheckServerExists(string serverName, int port)
        {
            // The server counts as reachable when a TCP connection to serverName on port succeeds;
            // the probe connection is closed before returning.
            try
            {
                TcpClient tcpClient = new TcpClient(serverName, port);
                tcpClient.Connect(serverName, port);
                bool state = tcpClient.Connected;
                tcpClient.Close();
                tcpClient = null;
                return state;
            }
            catch (SocketException e)
            {

                // A SocketException whose code is IsConnected means the socket was already
                // connected, which counts as reachable. Any other socket error returns false, and
                // other exception types are not caught.
                if (e.ErrorCode == (int)SocketError.IsConnected && e.SocketErrorCode == SocketError.IsConnected)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }

        public MySqlCommand GetSqlCommand(string cmdText, CommandType commandType, bool isTrans)
        {
            // With isTrans, a transaction is begun on the shared connection and recorded so Commit
            // or RollBack act on it later. Without isTrans the recorded transaction is set to
            // null.
            MySqlTransaction trans = isTrans ? SqlConnection.BeginTransaction() : null;
            m_sqlTransaction = trans;
            return GetSqlCommand(cmdText, trans, commandType);
        }
        /// <summary>
        /// 构造一个SqlCommand对象
        /// </summary>
        public MySqlCommand GetSqlCommand(string cmdText, MySqlTransaction transaction, CommandType commandType)
        {
            // The command is bound to the SqlConnection property, which opens the connection if
            // needed. CommandTimeout here is 60000 seconds.
            MySqlCommand cmd = new MySqlCommand(cmdText, SqlConnection, transaction);
            cmd.CommandType = commandType;
            cmd.CommandTimeout = 60000;
            return cmd;
        }
        public MySqlCommand GetSqlCommand(string cmdText, MySqlTransaction transaction)
        {
            return GetSqlCommand(cmdText, transaction, CommandType.Text);
        }
        public MySqlCommand GetSqlCommand(string cmdText, CommandType commandType)
        {
            // Passes a null transaction, whatever is recorded in m_sqlTransaction.
            return GetSqlCommand(cmdText, null, commandType);
        }
        public MySqlCommand GetSqlCommand(string cmdText)
        {
            return GetSqlCommand(cmdText, CommandType.Text);
        }
        #endregion 公共方法

        #region Adapter

        /// <summary>
        /// 改变SqlDataAdapter的SelectCommand
        /// </summary>
        /// <param name="sqlString">新SelecCommand的SqlString</param>
        public void ChangeDataAdapter(ref MySqlDataAdapter dataAdapter, string sqlString)
        {
            ChangeDataAdapter(ref dataAdapter, sqlString, "");
        }

        /// <summary>
        /// 改变SqlDataAdapter的SelectCommand
        /// </summary>
        /// <param name="sqlString">新SelecCommand的SqlString</param>
        public void ChangeDataAdapter(ref MySqlDataAdapter dataAdapter, string sqlString, string transName)
        {
            // A null adapter is replaced by a new one with all three write commands generated.
            if (dataAdapter == null)
            {
                dataAdapter = GetDataAdapter(sqlString, CommandType.Text, transName, true);
            }
            else
            {
                // An existing adapter keeps its select command object and transaction. Only the
                // text changes, and the delete, update and insert commands are then regenerated
                // from the new select.
                dataAdapter.SelectCommand.CommandText = sqlString;


                MySqlCommandBuilder myCommandBuilder = new MySqlCommandBuilder(dataAdapter);

                // Passing true asks the builder to name parameters after the columns.
                MySqlCommand myCommand = (MySqlCommand)myCommandBuilder.GetDeleteCommand(true);
                // Each generated command gets the select command's transaction, so writes run
                // inside the same transaction as the read.
                myCommand.Transaction = dataAdapter.SelectCommand.Transaction;
                dataAdapter.DeleteCommand = myCommand;

                myCommand = (MySqlCommand)myCommandBuilder.GetUpdateCommand(true);
                myCommand.Transaction = dataAdapter.SelectCommand.Transaction;
                dataAdapter.UpdateCommand = myCommand;

                myCommand = (MySqlCommand)myCommandBuilder.GetInsertCommand(true);
                myCommand.Transaction = dataAdapter.SelectCommand.Transaction;
                dataAdapter.InsertCommand = myCommand;
            }
        }

        public MySqlDataAdapter GetDataAdapter(string sqlString)
        {
            return GetDataAdapter(sqlString, CommandType.Text, "", false);
        }
        public MySqlDataAdapter GetDataAdapter(string sqlString, CommandBuilderType builderType)
        {
            return GetDataAdapter(sqlString, CommandType.Text, "", builderType);
        }
        public MySqlDataAdapter GetDataAdapter(string sqlString, CommandType cmdType)
        {
            return GetDataAdapter(sqlString, cmdType, "", false);
        }

        public MySqlDataAdapter GetDataAdapter(string sqlString, bool allowCommandBuilder)
        {
            return GetDataAdapter(sqlString, CommandType.Text, "", allowCommandBuilder);
        }
        public MySqlDataAdapter GetDataAdapter(string sqlString, CommandType cmdType, string transName)
        {
            return GetDataAdapter(sqlString, cmdType, transName, false);
        }


        public MySqlDataAdapter GetDataAdapter(string sqlString, CommandType cmdType, bool allowCommandBuilder)
        {
            return GetDataAdapter(sqlString, cmdType, "", allowCommandBuilder);
        }
        public MySqlDataAdapter GetDataAdapter(string sqlString, CommandType cmdType, string transName, bool allowCommandBuilder)
        {
            // True maps to CommandBuilderType.All and false to CommandBuilderType.None.
            return GetDataAdapter(sqlString, cmdType, transName, allowCommandBuilder ? CommandBuilderType.All : CommandBuilderType.None);
        }
        public MySqlDataAdapter GetDataAdapter(string sqlString, CommandType cmdType, string transName, CommandBuilderType builderType)
        {
            // The select command is built with a null transaction, so the generated write commands
            // also get none.
            MySqlCommand sqlCommand = GetSqlCommand(sqlString, cmdType);
            return GetDataAdapter(sqlCommand, builderType);
        }

        public MySqlDataAdapter GetDataAdapter(MySqlCommand command, CommandBuilderType builderType)
        {
            MySqlDataAdapter dataAdapter = new MySqlDataAdapter(command);

            if (builderType != CommandBuilderType.None)
            {
                MySqlCommandBuilder dataAdapterCB = new MySqlCommandBuilder(dataAdapter);

                MySqlCommand myCommand = null;
                // builderType is tested as flags. For UpdateCommand | InsertCommand, this delete
                // test fails and only the update and insert commands are set.
                if ((builderType & CommandBuilderType.DeleteCommand) == CommandBuilderType.DeleteCommand)
                {
                    myCommand = (MySqlCommand)dataAdapterCB.GetDeleteCommand(true);
                    myCommand.Transaction = command.Transaction;
                    dataAdapter.DeleteCommand = myCommand;
                }
                if ((builderType & CommandBuilderType.UpdateCommand) == CommandBuilderType.UpdateCommand)
                {
                    myCommand = (MySqlCommand)dataAdapterCB.GetUpdateCommand(true);
                    myCommand.Transaction = command.Transaction;
                    dataAdapter.UpdateCommand = myCommand;
                }
                if ((builderType & CommandBuilderType.InsertCommand) == CommandBuilderType.InsertCommand)
                {
                    myCommand = (MySqlCommand)dataAdapterCB.GetInsertCommand(true);
                    myCommand.Transaction = command.Transaction;
                    dataAdapter.InsertCommand = myCommand;
                }
            }
            command.Dispose();
            return dataAdapter;
        }
        public MySqlDataAdapter GetSqlDataAdapterWithProc(string cmdText, Dictionary<string, object> paraList)
        {
            MySqlCommand cmd = GetSqlCommand(cmdText, CommandType.StoredProcedure);

            // Parameters are added before the adapter is built; a null paraList adds none.
            CommnadParametersBuilder(cmd, paraList);

            MySqlDataAdapter da = new MySqlDataAdapter(cmd);
            cmd.Dispose();
            return da;
        }

        public MySqlDataAdapter GetSqlDataAdapter(string cmdText, CommandType commandType)
        {
            return GetSqlDataAdapter(null, cmdText, commandType);
        }
        public MySqlDataAdapter GetSqlDataAdapter(MySqlCommand command, string cmdText, CommandType commandType)
        {
            // flag marks a command created here, which is disposed once the adapter is built. A
            // command passed in is reused with its text replaced and is left to its owner.
            bool flag = false;
            if (command == null)
            {
                command = GetSqlCommand(cmdText, commandType);
                flag = true;
            }
            else command.CommandText = cmdText;

            MySqlDataAdapter da = new MySqlDataAdapter(command);
            if (flag) command.Dispose();
            return da;
        }
        #endregion Adapter

        #region Reader
        public MySqlDataReader GetSqlDataReader(string cmdText)
        {
            // CommandBehavior.CloseConnection means closing the reader also closes this instance's
            // connection; the next SqlConnection access reopens it.
            return GetSqlDataReader(cmdText, CommandBehavior.CloseConnection);
        }
        public MySqlDataReader GetSqlDataReader(string cmdText, CommandBehavior commandBehavior)
        {
            return GetSqlDataReader(null, cmdText, commandBehavior);
        }
        public MySqlDataReader GetSqlDataReader(MySqlCommand command, string cmdText, CommandBehavior commandBehavior)
        {
            MySqlDataReader reader = null;
            // flag stays true only for a command created here, which the finally block disposes. A
            // caller's command gets its text replaced and is not disposed.
            bool flag = true;
            try
            {
                if (command == null)
                    command = GetSqlCommand(cmdText);
                else
                {
                    command.CommandText = cmdText;
                    flag = false;
                }
                reader = command.ExecuteReader(commandBehavior);
            }
            catch (MySqlException e)
            {
                throw e;
            }
            finally
            {
                if (flag && command != null) command.Dispose();
            }
            return reader;
        }
        #endregion Reader

        #region ItemInt
        public object GetItemObject(MySqlCommand command, string cmdText)
        {
            // A command passed in gets its text replaced. Either way the command is disposed after
            // ExecuteScalar, so a caller's command can't be reused afterwards.
            if (command == null)
                command = GetSqlCommand(cmdText, CommandType.Text);
            else
                command.CommandText = cmdText;
            try
            {
                object ret = command.ExecuteScalar();
                return ret;
            }
            finally
            {
                command.Dispose();
            }
        }

        public string GetItemString(string cmdText)
        {
            // A null or DBNull result becomes an empty string.
            return Convert.ToString(GetItemObject(cmdText));
        }
        public object GetItemObject(string cmdText)
        {
            return GetItemObject(null, cmdText);
        }

        public int GetItemInt(string cmdText)
        {

            return GetItemInt(null, cmdText);
        }

        public int GetItemInt(MySqlCommand command, string cmdText)
        {
            // The scalar is turned into text and parsed. Null or DBNull gives an empty string and
            // returns 0, and a result of 42 gives "42" and returns 42. Text that isn't an integer
            // makes Convert.ToInt32 throw.
            string txt=Convert.ToString(GetItemObject(command,cmdText));
            if (txt.Length == 0) return 0;
            return Convert.ToInt32(txt);
        }
        #endregion
     

        #region NonQuery
        public int ExecuteNonQuery(MySqlCommand sqlCommand, Dictionary<string, object> paraList, bool dispose)
        {
            int result = -1;
            bool succeeded = false;
            try
            {
                // Parameters are applied just before execution; with a null paraList the command
                // keeps its existing parameters.
                CommnadParametersBuilder(sqlCommand, paraList);
                result = sqlCommand.ExecuteNonQuery();
                succeeded = true;
            }
            catch (MySqlException e)
            {
                throw e;
            }
            finally
            {
                // dispose true commits the current transaction, or rolls it back when the command
                // failed, and closes the connection.
                if (dispose)
                {
                    if (succeeded) Commit(true);
                    else RollBack(true);
                    Close();
                }
                // The command is disposed in every case, including one passed in by the caller.
                if (sqlCommand != null) sqlCommand.Dispose();
            }
            return result;
        }

        public int ExecuteNonQuery(string sqlText, Dictionary<string, object> paraList, bool dispose)
        {
            MySqlCommand sqlCommand = GetSqlCommand(sqlText);
            return ExecuteNonQuery(sqlCommand, paraList, dispose);
        }


        public int ExecuteNonQuery(string cmdText, bool dispose)
        {
            MySqlCommand sqlCommand = GetSqlCommand(cmdText);
            return ExecuteNonQuery(sqlCommand, null, dispose);
        }
        public int ExecuteNonQuery(string cmdText)
        {
            MySqlCommand sqlCommand = GetSqlCommand(cmdText);
            // dispose false leaves any recorded transaction and the connection open, so several
            // statements can run before Commit or RollBack.
            return ExecuteNonQuery(sqlCommand, null, false);
        }
        #endregion NonQuery

        #region Commnad

        public void CommnadParametersBuilder(MySqlCommand sqlCommand, Dictionary<string, object> paraList)
        {
            // A null list leaves the command's parameters untouched. Otherwise existing parameters
            // are cleared and one is added per entry, named by its dictionary key.
            if (paraList != null)
            {
                sqlCommand.Parameters.Clear();
                foreach (KeyValuePair<string, object> kvp in paraList)
                {
                    object val = kvp.Value;
                    // Byte arrays are added with an explicit Binary type. Other values, null
                    // included, become parameters whose type is inferred from the value and which
                    // are marked nullable.
                    if (val != null && val.GetType() == typeof(byte[]))
                    {
                        MySqlParameter p = sqlCommand.Parameters.Add(kvp.Key, MySqlDbType.Binary);
                        p.Value = val;
                    }
                    else
                    {
                        MySqlParameter p = new MySqlParameter(kvp.Key, val);
                        p.IsNullable = true;
                        sqlCommand.Parameters.Add(p);
                    }

                }
            }
        }
        #endregion Commnad
    }
}
