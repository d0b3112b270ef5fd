using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.StatisticsSetting
{
    /// <summary>
    /// 统计信息查询：交班统计、月度统计两个页面（模块权限 PK0105 由 MainControl 检查）
    /// </summary>
    public partial class StatisticsSettingControl : UserControl
    {
        OndutyRecordControl _OndutyRecordControl = null;
        MonthDetailsRecordControl _MonthDetailsRecordControl = null;

        public StatisticsSettingControl()
        {
            InitializeComponent();
            //默认显示交班统计
            btnOnduty.IsChecked = true;
        }

        #region 菜单
        /// <summary>
        /// 交班统计
        /// </summary>
        private void btnOnduty_Checked(object sender, RoutedEventArgs e)
        {
            if (_OndutyRecordControl == null)
            {
                _OndutyRecordControl = new OndutyRecordControl();
            }
            gdContent.Children.Clear();
            gdContent.Children.Add(_OndutyRecordControl);
        }

        /// <summary>
        /// 月度统计
        /// </summary>
        private void btnMonthDetails_Checked(object sender, RoutedEventArgs e)
        {
            if (_MonthDetailsRecordControl == null)
            {
                _MonthDetailsRecordControl = new MonthDetailsRecordControl();
            }
            gdContent.Children.Clear();
            gdContent.Children.Add(_MonthDetailsRecordControl);
        }
        #endregion
    }
}
