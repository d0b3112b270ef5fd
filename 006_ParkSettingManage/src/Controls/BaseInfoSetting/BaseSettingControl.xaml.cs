/*
 * Hosts one of three management panels in the gdContent grid and switches between them as the
 * matching buttons are checked. The three panels are created once with this control and reused, so
 * a panel keeps its state when the user switches away and back. Before showing a panel, each
 * Checked handler checks the logged-in user against that panel's permission code. If the check
 * fails, an error message is shown and the panel already on screen stays in place.
 */
using Common.Services;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    /// <summary>
    /// BaseSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class BaseSettingControl : UserControl
    {
        /// <summary>
        /// Created once and reused on every switch, rather than rebuilt each time a button is
        /// checked.
        /// </summary>
        ParkingManageControl _ParkingManageControl = new ParkingManageControl();//停车场管理
        AreaManageControl _AreaManageControl = new AreaManageControl();  //停车区域管理
        BoxManageControl _BoxManageControl = new BoxManageControl(); //岗亭管理

        public BaseSettingControl()
        {
            // Checking the parking button once the XAML is loaded makes the parking panel the
            // first view, and it still goes through the permission check in btnParking_Checked.
            InitializeComponent();
            //默认显示停车场管理
            btnParking.IsChecked = true;
        }

        /// <summary>
        /// 停车场管理 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnParking_Checked(object sender, RoutedEventArgs e)
        {
            // The check uses the logged-in user's RecordID and the code for this panel. If it
            // fails, nothing is cleared or added.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010103"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error);
                return;
            }
            // Clearing first leaves exactly one panel in the grid and detaches the previous panel
            // before another is added.
            gdContent.Children.Clear();
            gdContent.Children.Add(_ParkingManageControl);
        }

        /// <summary>
        /// 停车区域管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnArea_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010104"))  
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error);
                return;
            }
            gdContent.Children.Clear();
            gdContent.Children.Add(_AreaManageControl);
        }

        /// <summary>
        /// 岗亭管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBox_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010105"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error);
                return;
            }
            gdContent.Children.Clear();
            gdContent.Children.Add(_BoxManageControl);
        }

        private void btnGate_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
