/*
 * Shows the stored MySQL connection settings in a dialog and lets the user test them by opening a
 * connection. On save, it writes the rebuilt string back to IsolatedStorageHelper.ConnectionString
 * and ends with DialogResult true.
 */
using System;
using System.Windows;
using MySql.Data.MySqlClient;

namespace DBUpdataTool
{
    /// <summary>
    /// DataBaseSettingWin.xaml 的交互逻辑：编辑、测试升级所用的数据库连接
    /// </summary>
    public partial class DataBaseSettingWin : Window
    {
        public DataBaseSettingWin()
        {
            InitializeComponent();
            MySqlConnectionStringBuilder builder = SqlStringHelper.GetSqlConnectionStringBuilder(IsolatedStorageHelper.ConnectionString);
            txtServer.Text = builder.Server;
            // Port is numeric in the builder, so it is shown as text here and parsed back in
            // GetBuilder.
            txtPort.Text = builder.Port.ToString();
            txtDataBase.Text = builder.Database;
            txtUser.Text = builder.UserID;
            txtPassword.Password = builder.Password;
        }

        /// <summary>
        /// 以界面上的值改写当前连接字符串，其余选项（如 Allow User Variables）保留
        /// </summary>
        private MySqlConnectionStringBuilder GetBuilder()
        {
            MySqlConnectionStringBuilder builder = SqlStringHelper.GetSqlConnectionStringBuilder(IsolatedStorageHelper.ConnectionString);
            uint port = 0;
            // Text that doesn't parse as a uint, such as "abc" or "-1", leaves port at 0, and 0 is
            // then written into the builder.
            uint.TryParse(txtPort.Text.Trim(), out port);
            builder.Server = txtServer.Text.Trim();
            builder.Port = port;
            builder.Database = txtDataBase.Text.Trim();
            builder.UserID = txtUser.Text.Trim();
            builder.Password = txtPassword.Password;
            return builder;
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The connection is only opened and disposed; any exception from building or
                // opening it, such as a refused login, is caught below and its message is shown.
                using (MySqlConnection conn = new MySqlConnection(GetBuilder().ToString()))
                {
                    conn.Open();
                }
                MessageBox.Show("连接成功.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("连接失败:" + ex.Message);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            IsolatedStorageHelper.ConnectionString = GetBuilder().ToString();
            DialogResult = true;
        }
    }
}
