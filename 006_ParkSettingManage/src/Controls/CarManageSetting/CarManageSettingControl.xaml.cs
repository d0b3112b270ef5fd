/*
 * Hosts the vehicle-management pages behind a row of menu buttons. Each button's Checked handler
 * creates its page on first use, keeps it in a field and swaps it into gdContent, so a page keeps
 * its filters and rows between visits. The constructor checks the grant button, so that page
 * appears first. Two value converters turn car-class ids and enum values into display text for the
 * grids.
 */
using Common.Utilities.Helpers;
using ParkSetting.Common;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// 车辆信息管理：车辆授权、收费规则、高级收费规则、车类、车型、黑名单、部门（模块权限 PK0102 由
    /// MainControl 检查）；放行备注在对话框中维护。
    /// </summary>
    public partial class CarManageSettingControl : UserControl
    {
        /// <summary>
        /// Each field stays null until its button is first checked. The pages load their data in
        /// their constructors, so a revisited page is not queried again by itself.
        /// </summary>
        CarGrantManageControl _CarGrantManageControl = null;
        FeeRuleSettingControl _FeeRuleSettingControl = null;
        FeeRuleExSettingControl _FeeRuleExSettingControl = null;
        CarTypeManageControl _CarTypeManageControl = null;
        CarModelManageControl _CarModelManageControl = null;
        BlackListManageControl _BlackListManageControl = null;
        DeptPageControl _DeptPageControl = null;

        public CarManageSettingControl()
        {
            InitializeComponent();
            //默认显示车辆授权
            btnCarGrant.IsChecked = true;
        }

        /// <summary>
        /// gdContent holds one page at a time; each page is created on first use and then reused.
        /// </summary>
        private void ShowPage(UserControl page)
        {
            // Clearing first detaches the previous page. A control can have only one parent, so
            // adding a page still held elsewhere in the tree would fail.
            gdContent.Children.Clear();
            gdContent.Children.Add(page);
        }

        #region 菜单
        private void btnCarGrant_Checked(object sender, RoutedEventArgs e)
        {
            if (_CarGrantManageControl == null)
            {
                _CarGrantManageControl = new CarGrantManageControl();
            }
            ShowPage(_CarGrantManageControl);
        }

        private void btnFeeRule_Checked(object sender, RoutedEventArgs e)
        {
            if (_FeeRuleSettingControl == null)
            {
                _FeeRuleSettingControl = new FeeRuleSettingControl();
            }
            ShowPage(_FeeRuleSettingControl);
        }

        private void btnFeeRuleEx_Checked(object sender, RoutedEventArgs e)
        {
            if (_FeeRuleExSettingControl == null)
            {
                _FeeRuleExSettingControl = new FeeRuleExSettingControl();
            }
            ShowPage(_FeeRuleExSettingControl);
        }

        private void btnCarType_Checked(object sender, RoutedEventArgs e)
        {
            if (_CarTypeManageControl == null)
            {
                _CarTypeManageControl = new CarTypeManageControl();
            }
            ShowPage(_CarTypeManageControl);
        }

        private void btnCarModel_Checked(object sender, RoutedEventArgs e)
        {
            if (_CarModelManageControl == null)
            {
                _CarModelManageControl = new CarModelManageControl();
            }
            ShowPage(_CarModelManageControl);
        }

        private void btnBlackList_Checked(object sender, RoutedEventArgs e)
        {
            if (_BlackListManageControl == null)
            {
                _BlackListManageControl = new BlackListManageControl();
            }
            ShowPage(_BlackListManageControl);
        }

        private void btnDept_Checked(object sender, RoutedEventArgs e)
        {
            if (_DeptPageControl == null)
            {
                _DeptPageControl = new DeptPageControl();
            }
            ShowPage(_DeptPageControl);
        }

        /// <summary>
        /// 放行备注：PassRemarkWin 是对话框，保存即时生效，不占用页面区域
        /// </summary>
        private void btnPassRemark_Click(object sender, RoutedEventArgs e)
        {
            PassRemarkWin win = new PassRemarkWin();
            win.Owner = ShareData.MainWindow;
            // The dialog result is ignored, and no page is reloaded afterwards.
            win.ShowDialog();
        }
        #endregion
    }

    /// <summary>
    /// 列表显示用：车类ID转车类名称(ShareData.CarTypes)
    /// </summary>
    public class CarTypeNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values and ids missing from ShareData.CarTypes give an empty string, so a
            // class not yet in the table shows a blank name. CarTypeManageControl.LoadData refills
            // that table.
            string id = value as string;
            if (id != null && ShareData.CarTypes.ContainsKey(id))
            {
                return ShareData.CarTypes[id].CarTypeName;
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion is for display only; nothing is written back.
            return null;
        }
    }

    /// <summary>
    /// 列表显示用：枚举值转其描述文字
    /// </summary>
    public class EnumDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Enum item = value as Enum;
            // Null or non-enum values show as an empty string; otherwise EnumHelper supplies the
            // description text.
            return item == null ? "" : EnumHelper.GetDescription(item);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
