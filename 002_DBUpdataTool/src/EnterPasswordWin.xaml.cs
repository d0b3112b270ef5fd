/*
 * Dialog that ends with DialogResult true only when the typed password equals the one in the
 * stored connection string.
 */
using System.Windows;

namespace DBUpdataTool
{
    /// <summary>
    /// EnterPasswordWin.xaml 的交互逻辑：编辑脚本前核对数据库密码
    /// </summary>
    public partial class EnterPasswordWin : Window
    {
        public EnterPasswordWin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 输入的密码与当前连接字符串中的数据库密码相同时返回 true
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (txtPassword.Password != SqlStringHelper.GetSqlConnectionStringBuilder(IsolatedStorageHelper.ConnectionString).Password)
            {
                MessageBox.Show("密码错误.");
                // On a mismatch the box is emptied and the dialog stays open for another try.
                txtPassword.Clear();
                return;
            }
            DialogResult = true;
        }
    }
}
