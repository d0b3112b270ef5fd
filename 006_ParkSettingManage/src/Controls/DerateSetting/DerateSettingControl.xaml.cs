/*
 * Hosts three sub-views (seller management, seller charge records and derate records) inside
 * gdContent and switches between them from checked menu buttons. Each handler first checks the
 * logged-in user's permission code and stops with a message if it is denied. Otherwise it creates
 * its view once, caches it in a field and makes it the content grid's only child.
 */
using Common.Services;
using Framework.Utils.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.DerateSetting
{
    /// <summary>
    /// DerateSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class DerateSettingControl : UserControl
    {
        /// <summary>
        /// Cached views: each is created on first use and reused, so a view keeps its filters and
        /// loaded rows when the user switches away and back.
        /// </summary>
        SellerManageControl _SellerManageControl = null;
        DerateRecordControl _DerateRecordControl = null;
        SellerChargeRecordControl _SellerChargeRecordControl = null;

        public DerateSettingControl()
        {
            InitializeComponent();
            // Checking the seller button here makes seller management the initial selection.
            btnSeller.IsChecked = true;
        }

        #region 菜单
        private void btnSeller_Checked(object sender, RoutedEventArgs e)
        {
            // The check uses the logged-in user's RecordID; on denial the handler returns before
            // touching gdContent, so the current view stays.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK010301"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            if (_SellerManageControl == null)
            {
                _SellerManageControl = new Controls.DerateSetting.SellerManageControl();
            }
            // Clearing first keeps exactly one view in the content grid.
            gdContent.Children.Clear();
            gdContent.Children.Add(_SellerManageControl);
        }

        private void btnChargeRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK010303"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            if (_SellerChargeRecordControl == null)
            {
                _SellerChargeRecordControl = new Controls.DerateSetting.SellerChargeRecordControl();
            }
            gdContent.Children.Clear();
            gdContent.Children.Add(_SellerChargeRecordControl);
        }

        private void btnDerateRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK010303"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            if (_DerateRecordControl == null)
            {
                _DerateRecordControl = new Controls.DerateSetting.DerateRecordControl();
            }
            gdContent.Children.Clear();
            gdContent.Children.Add(_DerateRecordControl);
        } 
        #endregion
    }
}
