/*
 * Extends DataBase with calls that fill a DataTable or DataSet from text or stored-procedure
 * commands. Each call builds an adapter through the base helpers, fills it, disposes the adapter,
 * and then closes the connection when allowCloseConnect is true. Setting it false keeps the
 * connection open across calls.
 */
using System.Data;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
namespace DBUpdataTool
{
    /// <summary>
    /// 一般操作
    /// </summary>
    public class DataComponent : DataBase
    {
        /// <summary>
        /// Defaults to true, which the parameterless constructor keeps.
        /// </summary>
        private bool allowCloseConnect = true;

        #region 属性
        /// <summary>
        /// 是否允许在操作完毕后自动关闭数据库连接
        /// </summary>
        public bool AllowCloseConnect
        {
            get { return allowCloseConnect; }
            set { allowCloseConnect = value; }
        }
        #endregion 属性

        #region 构造函数
        /// <summary>
        /// The string goes to the base class's static field and is shared by all instances.
        /// </summary>
        public DataComponent(string connectString, bool closeConnect)
            : base(connectString)
        {
            allowCloseConnect = closeConnect;
        }
        public DataComponent(MySqlConnection connection, bool closeConnect)
            : base(connection)
        {
            allowCloseConnect = closeConnect;
        }
        public DataComponent()
        {
        }

        #endregion 构造函数

        #region dateTable
        public DataTable GetDataTable(string cmdText, Dictionary<string, object> procArgList)
        {
            MySqlCommand cmd = GetSqlCommand(cmdText);
            
            // Parameters from procArgList are added to the text command before filling; a null
            // dictionary adds none.
            CommnadParametersBuilder(cmd,procArgList);
            MySqlDataAdapter da = new MySqlDataAdapter(cmd);
            return GetDataTable(da);
        }
        public DataTable GetDataTable(string cmdText, string[] keys)
        {
            DataTable dt= GetDataTable(cmdText);
            // Each name in keys is looked up among the filled table's columns, and those columns
            // become the primary key. For example, keys { "id" } makes the id column the key, so
            // Rows.Find can locate rows by it. Null keys leaves the table without a key.
            if (keys != null)
            {
                DataColumn[] ks = new DataColumn[keys.Length];
                for(int i=0;i<keys.Length;i++)
                {
                    ks[i] = dt.Columns[keys[i]];
                }
                dt.PrimaryKey = ks;
            }
            return dt;
        }
        public DataTable GetDataTable(string cmdText)
        {
            return GetDataTable(cmdText, CommandType.Text);
        }
        public DataTable GetDataTable(string cmdText, CommandType commandType)
        {
            return GetDataTable(null, cmdText, commandType);
        }

        public DataTable GetDataTable(MySqlCommand command, string cmdText)
        {
            return GetDataTable(command, cmdText, CommandType.Text);
        }
        public DataTable GetDataTable(MySqlCommand command, string cmdText, CommandType commandType)
        {
            MySqlDataAdapter da = GetSqlDataAdapter(command, cmdText, commandType);
            return GetDataTable(da);
        }
        public DataTable GetDataTable(MySqlDataAdapter da)
        {
            DataTable dt = new DataTable();
            try
            {
                da.Fill(dt);
            }
            finally
            {
                da.Dispose();
                if (allowCloseConnect) Close();
            }
            return dt;
        }
        public DataTable GetDataTableWithProc(string cmdText, Dictionary<string, object> procArgList)
        {
            MySqlDataAdapter da = GetSqlDataAdapterWithProc(cmdText, procArgList);
            DataTable dataTable = new DataTable();
            // Here cleanup runs only after a successful Fill, unlike GetDataTable(da), which
            // cleans up in a finally block.
            da.Fill(dataTable);
            da.Dispose();
            if (allowCloseConnect) Close();
            return dataTable;
        }
        #endregion dateTable

        #region dataSet

        /// <summary>
        /// 得到DataSet
        /// </summary>
        private DataSet GetDataSet(string cmdText, CommandType commandType)
        {
            MySqlDataAdapter da = GetSqlDataAdapter(cmdText, commandType);
            DataSet ds = new DataSet();
            // Each result set returned by the command becomes one table in the DataSet.
            da.Fill(ds);
            da.Dispose();
            if (allowCloseConnect) Close();
            return ds;
        }
        public DataSet GetDataSetWithProc(string cmdText)
        {
            return GetDataSet(cmdText, CommandType.StoredProcedure);
        }
        public DataSet GetDataSetWithText(string cmdText)
        {
            return GetDataSet(cmdText, CommandType.Text);
        }
        #endregion dataSet
    }
}
