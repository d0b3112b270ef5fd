/*
 * Provides a provider-neutral base for database helpers. Subclasses supply the DbConnection and
 * DbTransaction and implement non-query, table and data set execution. The connection string lives
 * in a static field, so the ConnectString property of every instance reads and writes the same
 * value. BeginTrans opens the connection and starts a transaction in DbTrans. Commit or Rollback
 * end it explicitly, while Close and Dispose end a pending one by committing when AutoCommit is
 * true and rolling back otherwise. The public GetDataTable and GetDataSet overloads pass a null
 * command to the abstract versions, leaving command creation to the subclass.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
namespace DBUpdataTool
{
    /// <summary>
    /// 数据库操作类
    /// </summary>
    public abstract class DataHelper : IDisposable
    {
        public abstract int ExecuteNonQuery(string sqlText);

        protected abstract DataTable GetDataTable(DbCommand command, string sqlText, CommandType commandType);

        protected abstract DataSet GetDataSet(DbCommand command, string sqlText, CommandType commandType);

        /// <summary>
        /// Subclasses override these two properties; Open, BeginTrans and Close require DbCon to be
        /// set.
        /// </summary>
        protected virtual DbTransaction DbTrans { get; set; }

        protected virtual DbConnection DbCon { get; set; }

        /// <summary>
        /// Backed by the static field, so setting it on one instance changes it for all.
        /// </summary>
        public string ConnectString
        {
            get { return mConnectString; }
            set { mConnectString = value; }
        }

        /// <summary>
        /// Decides whether Close commits or rolls back a transaction that is still pending.
        /// </summary>
        public bool AutoCommit
        {
            get;
            set;
        }

        public int CommandTimeOut
        {
            get { return mCommandTimeOut; }
            set { mCommandTimeOut = value; }
        }
        private int mCommandTimeOut = 30000;

        protected DataHelper()
        {
        }

        private static string mConnectString = string.Empty;

        public static string GetConnectString()
        {
            return mConnectString;
        }

        public static void SetConnectString(string connectString)
        {
            mConnectString = connectString;
        }

        public void BeginTrans()
        {
            BeginTrans(IsolationLevel.Unspecified);
        }

        /// <summary>
        /// Opens first so the transaction starts on a live connection; the new transaction replaces
        /// the reference in DbTrans.
        /// </summary>
        public virtual void BeginTrans(IsolationLevel iso)
        {
            Open();
            DbTrans = DbCon.BeginTransaction(iso);
        }

        public virtual void Open()
        {
            // An already open connection is kept as it is, so a pending transaction on it stays
            // valid; otherwise the connection is closed and reopened.
            if (DbCon.State == ConnectionState.Open) return;
            // The current shared string is applied before reopening, so a changed string takes
            // effect the next time a closed connection is opened.
            DbCon.ConnectionString = ConnectString;
            DbCon.Close();
            DbCon.Open();
        }

        #region IDisposable 成员
        public virtual void Dispose()
        {
            try
            {
                // The connection is disposed and dropped even if Close throws.
                Close();
            }
            finally
            {
                if (DbCon != null)
                {
                    DbCon.Dispose();
                    DbCon = null;
                }
            }
        }
        public virtual void Close()
        {

            try
            {
                // A pending transaction is committed when AutoCommit is true and rolled back
                // otherwise, then disposed and cleared before the connection is closed.
                if (DbTrans != null)
                {
                    if (AutoCommit) DbTrans.Commit();
                    else
                        DbTrans.Rollback();
                    DbTrans.Dispose();
                    DbTrans = null;
                }
                if (DbCon.State != ConnectionState.Closed)
                {
                    DbCon.Close();
                }
            }
            catch
            {
                // Errors are swallowed except when a commit fails with AutoCommit on, since
                // DbTrans is still set then. A failed rollback or a failed connection close is
                // ignored.
                if (DbTrans != null && AutoCommit) throw;
            }
        }
        #endregion
        /// <summary>
        /// Commit transaction
        /// </summary>
        public virtual void Commit(bool dispose)
        {
            // Commits only when a transaction exists and its connection isn't closed; otherwise
            // DbTrans keeps its value.
            if ((DbTrans != null) && (DbTrans.Connection != null) &&
                (DbTrans.Connection.State != ConnectionState.Closed))
            {
                DbTrans.Commit();
                if (dispose) DbTrans.Dispose();
                DbTrans = null;
            }
        }
        public void Commit()
        {
            Commit(true);
        }
        public void Rollback()
        {
            // Requires a pending transaction; unlike Commit, it checks neither DbTrans nor the
            // connection state.
            DbTrans.Rollback();
            DbTrans.Dispose();
            DbTrans = null;
        }

        protected object GetItemObject(DbCommand command, string sqlText, CommandType cmdType)
        {
            // The command's text and type are overwritten for good; ExecuteNonQuery with keepOld
            // can restore them instead.
            command.CommandText = sqlText;
            command.CommandType = cmdType;
            return command.ExecuteScalar();
        }

        protected int ExecuteNonQuery(DbCommand command, string sqlText, CommandType cmdType, bool keepOld)
        {
            // With keepOld, the previous text and type are restored even when execution throws.
            // For example, a command holding a select that is run with an update and keepOld true
            // holds the select again afterwards.
            CommandType oldType = command.CommandType;
            string oldSql = command.CommandText;
            try
            {
                command.CommandText = sqlText;
                command.CommandType = cmdType;
                return command.ExecuteNonQuery();
            }
            finally
            {
                if (keepOld)
                {
                    command.CommandText = oldSql;
                    command.CommandType = oldType;
                }
            }
        }

        public DataTable GetDataTable(string sqlText, string[] keys)
        {
            // Each name in keys must match a column of the filled table; together these columns
            // become the primary key, and null keys leaves none.
            DataTable dt= GetDataTable(sqlText);
            if (keys != null)
            {
                DataColumn[] ks = new DataColumn[keys.Length];
                for (int i = 0; i < keys.Length; i++)
                {
                    ks[i] = dt.Columns[keys[i]];
                }
                dt.PrimaryKey = ks;
            }
            return dt;
        }
        public DataTable GetDataTable(string sqlText)
        {
            return GetDataTable(sqlText, CommandType.Text);
        }
        public DataTable GetDataTable(string sqlText, CommandType commandType)
        {
            return GetDataTable(null, sqlText, commandType);
        }
        protected DataTable GetDataTable(DbDataAdapter da)
        {
            // The adapter is not disposed and the connection is not closed here; both stay with
            // the caller.
            DataTable dt = new DataTable();
            da.Fill(dt);
            return dt;
        }


        public DataSet GetDataSetWithProc(string cmdText)
        {
            return GetDataSet(cmdText, CommandType.StoredProcedure);
        }
        public DataSet GetDataSetWithText(string cmdText)
        {
            return GetDataSet(cmdText, CommandType.Text);
        }
        public DataSet GetDataSet(string sqlText)
        {
            return GetDataSet(sqlText, CommandType.Text);
        }
        public DataSet GetDataSet(string sqlText, CommandType commandType)
        {
            return GetDataSet(null, sqlText, commandType);
        }
        protected DataSet GetDataSet(DbDataAdapter da)
        {
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds;
        }
    }
}
