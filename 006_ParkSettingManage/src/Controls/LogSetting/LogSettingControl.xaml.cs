using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.LogSetting
{
    /// <summary>
    /// 日志设置控件
    /// </summary>
    public partial class LogSettingControl : UserControl
    {
        /// <summary>
        /// 构造
        /// </summary>
        public LogSettingControl()
        {
            // Builds the tree from LogSettingControl.xaml, setting spMenu, gdContent and the three
            // buttons and hooking their Checked handlers. Those fields stay null until this call
            // returns.
            InitializeComponent();
        }

        /// <summary>
        /// 登陆日志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLogin_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 操作日志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOperator_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 异常日志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnException_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
