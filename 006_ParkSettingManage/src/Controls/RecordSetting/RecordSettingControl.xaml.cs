/*
 * Hosts the record pages and switches among six record views as their toggle buttons are checked.
 * Each handler first asks SysRoleAuthorizeServices whether the logged-in user holds that page's
 * permission code. It then creates the view on first use, caches it in a field and makes it the
 * only child of gdContent. Because views are cached, returning to a page shows the same instance
 * with whatever state it had when it was last left.
 */
using Common.Services;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// RecordSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class RecordSettingControl : UserControl
    {
        /// <summary>
        /// Holds one cached view per page; each stays null until a permitted user first checks its
        /// button, and once created it is kept for the life of this control.
        /// </summary>
        private RecordViewControl _RecordViewControl = null;
        private EventRecordControl _EventRecordControl = null;
        private MonthChargeRecordControl _MonthChargeRecordControl = null;
        private ValueChargeRecordControl _ValueChargeRecordControl = null;
        private TempCarChargeRecordControl _TempCarChargeRecordControl = null;
        private ValueCarPayRecordControl _ValueCarPayRecordControl = null;

        public RecordSettingControl()
        {
            InitializeComponent();
            // Checking this button during construction makes the in/out record page the starting
            // page, subject to the same permission check as a user click.
            this.btnInoutRecord.IsChecked = true;
        }

        private void BtnInoutRecord_Checked(object sender, RoutedEventArgs e)
        {
            // On denial a warning is shown and the handler returns before touching gdContent, so
            // the page shown before (or nothing, on first load) stays visible even though the new
            // button is now checked.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010403"))
            {
                MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warm, 5);
                return;
            }

            if (null == _RecordViewControl)
            {
                _RecordViewControl = new RecordViewControl();
            }
            // Clearing first keeps exactly one page in the grid; adding a cached view that is
            // still a child would otherwise fail, because a WPF element can have only one logical
            // parent.
            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_RecordViewControl);
        }

        /// <summary>
        /// Follows the same check, create-once and swap pattern as the in/out page, with its own
        /// permission code; the handlers below repeat it for their views.
        /// </summary>
        private void BtnEventRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010405"))
            {
                MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warm, 5);
                return;
            }

            if (null == _EventRecordControl)
            {
                _EventRecordControl = new EventRecordControl();
            }
            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_EventRecordControl);
        }

        private void BtnMonthChargeRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010409"))
            {
                MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warm, 5);
                return;
            }

            if (null == _MonthChargeRecordControl)
            {
                _MonthChargeRecordControl = new MonthChargeRecordControl();
            }
            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_MonthChargeRecordControl);
        }

        private void BtnValueChargeRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010413"))
            {
                MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warm, 5);
                return;
            }

            if (null == _ValueChargeRecordControl)
            {
                _ValueChargeRecordControl = new ValueChargeRecordControl();
            }
            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_ValueChargeRecordControl);
        }

        private void BtnTempCharge_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010410"))
            {
                MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warm, 5);
                return;
            }

            if (null == _TempCarChargeRecordControl)
            {
                _TempCarChargeRecordControl = new TempCarChargeRecordControl();
            }
            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_TempCarChargeRecordControl);
        }

        private void BtnValuePayRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010412"))
            {
                MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warm, 5);
                return;
            }

            if (null == _ValueCarPayRecordControl)
            {
                _ValueCarPayRecordControl = new ValueCarPayRecordControl();
            }
            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_ValueCarPayRecordControl);
        }
    }
}
