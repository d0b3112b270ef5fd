/*
 * Hosts the role panel and the purview panel in gdContent, switched by two toggle buttons. Both
 * panels are built once with this control, so switching back shows the same instance with its
 * selection and ticks kept, and building the role panel here already runs its data load. Each
 * switch first checks the login user's permission, with a case-insensitive ADMIN account exempt.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common.Entities;
using Common.Services;
namespace ParkSettingManage.Controls.UserSetting
{
    /// <summary>
    /// UserSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserSettingControl : UserControl
    {
        PurviewManageControl _PurviewManageControl = new PurviewManageControl();
        RoleManageControl _RoleManageControl = new RoleManageControl();
        public UserSettingControl()
        {
            InitializeComponent();
            // Setting IsChecked raises the button's Checked event, so the first panel is shown
            // through the same permission path as a click.
            this.btnUser.IsChecked = true;
        }

        private void btnUser_Checked(object sender, RoutedEventArgs e)
        {
            if (ParkSetting.Common.ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                if (!SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK010601"))
                {
                    Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
            }
            // Clear before Add keeps exactly one panel in gdContent, and a WPF element can have
            // only one parent; on a denied check this point is never reached and the previous
            // content stays.
            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_RoleManageControl);
        }


        private void btnPurview_Checked(object sender, RoutedEventArgs e)
        {
            if (ParkSetting.Common.ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                if (!SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK010603"))
                {
                    Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
            }

            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_PurviewManageControl);
        }
    }
}
