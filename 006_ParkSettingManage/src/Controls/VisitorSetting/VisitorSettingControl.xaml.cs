/*
 * Host that swaps between the visitor management view and the visitor in/out record view inside
 * gdContent as their toggle buttons are checked. Each child view is created on first use and then
 * reused, so its filters and page stay as the user left them. The constructor checks the vehicle
 * button, which raises its Checked handler and shows the management view at start, subject to the
 * same permission check.
 */
using Common.Entities;
using Common.Entities.WX;
using Common.Services;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.VisitorSetting
{
    /// <summary>
    /// VisitorSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class VisitorSettingControl : UserControl
    {

        private VisitorManageControl _VisitorManageControl = null;//访客车辆管理
        private VisitorIORecordControl _VisitorIORecordControl = null;//访客进出记录

        public VisitorSettingControl()
        {
            InitializeComponent();
            btnVisitorCar.IsChecked = true;
        }

        private void btnVisitorCar_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "VR010101"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }

            // The permission check runs before Clear, so a refused switch leaves the view that was
            // already shown.
            gdContent.Children.Clear();
            if (_VisitorManageControl == null)
            {
                _VisitorManageControl = new VisitorManageControl();
            }
            // Re-adding a cached control raises its Loaded event again, so its grid reloads each
            // time the user switches back to it.
            gdContent.Children.Add(_VisitorManageControl);
        }

        private void btnIoOutRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "VR010103"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }

            gdContent.Children.Clear();
            if (_VisitorIORecordControl == null)
            {
                _VisitorIORecordControl = new VisitorIORecordControl();
            }
            // Uses the same create-once, reuse pattern as the management view, gated by its own
            // permission code.
            gdContent.Children.Add(_VisitorIORecordControl);
        }
    }
}
