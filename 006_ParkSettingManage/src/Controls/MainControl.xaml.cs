/*
 * Hosts the management pages inside one transition element and switches between them on request.
 * SetManagePage first checks whether the logged-in user may open the page, skipping the check for
 * the ADMIN account. It then creates the page control on first use, caches it in a field and shows
 * it as the transition element's content, so later visits reuse the same instance and its state.
 * CheckHavePruview maps each menu type to a permission code and asks SysRoleAuthorizeServices. The
 * transition effect is set once when the control is built.
 */
using ParkSetting.Common.Enums;
using System;
using System.Windows;
using System.Windows.Controls;
using Transitionals.Transitions;
namespace ParkSettingManage.Controls
{
    /// <summary>
    /// MainControl.xaml 的交互逻辑
    /// </summary>
    public partial class MainControl : UserControl
    {
        /// <summary>
        /// Page controls are created lazily and kept for the life of this control; null means that
        /// page has not been opened yet.
        /// </summary>
        ParkSettingManage.Controls.BaseInfoSetting.BaseSettingControl _BaseSettingControl = null;
        ParkSettingManage.Controls.CarManageSetting.CarManageSettingControl _CarManageSettingControl = null;
        ParkSettingManage.Controls.VisitorSetting.VisitorSettingControl _VisitorSettingControl = null;
        ParkSettingManage.Controls.DerateSetting.DerateSettingControl _DerateSettingControl = null;
        ParkSettingManage.Controls.LogSetting.LogSettingControl _LogSettingControl = null;
        ParkSettingManage.Controls.RecordSetting.RecordSettingControl _RecordSettingControl = null;
        ParkSettingManage.Controls.StatisticsSetting.StatisticsSettingControl _StatisticsSettingControl = null;
        ParkSettingManage.Controls.UserSetting.UserSettingControl _UserSettingControl = null;
        ReportMainControl _ReportMainControl = null;
        public MainControl()
        {
            InitializeComponent();
            SetTran();
        }

        #region public

        public void SetManagePage(ManageMenuType type)
        {
            // Because of ToUpper, any casing of the account name, such as "admin" or "Admin",
            // skips the permission check.
            if (ParkSetting.Common.ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                // When access is denied, a warning is shown and the page currently on screen stays
                // as it was.
                if (!CheckHavePruview(type))
                {
                    Framework.Utils.Helpers.MessageHelper.Show("没有该模块权限", Framework.Utils.Enums.MessageType.Warning, 5);
                    return;
                }
            }
            switch (type)
            {
                //基础设置
                case ManageMenuType.BaseSetting:
                    if (this._BaseSettingControl == null)
                    {
                        this._BaseSettingControl = new ParkSettingManage.Controls.BaseInfoSetting.BaseSettingControl();
                    }
                    // Assigning Content makes the transition element animate from the current page
                    // to this one.
                    transitionElement.Content = this._BaseSettingControl;
                    break;
                //车辆管理设置
                case ManageMenuType.CarManageSetting:
                    if (this._CarManageSettingControl == null)
                    {
                        this._CarManageSettingControl = new ParkSettingManage.Controls.CarManageSetting.CarManageSettingControl();
                    }
                    transitionElement.Content = this._CarManageSettingControl;
                    break;
                //访客设置
                case ManageMenuType.VisitorSetting:
                    if (this._VisitorSettingControl == null)
                    {
                        this._VisitorSettingControl = new ParkSettingManage.Controls.VisitorSetting.VisitorSettingControl();
                    }
                    transitionElement.Content = this._VisitorSettingControl;
                    break;
               
                //优惠管理
                case ManageMenuType.DerateSetting:
                    if (this._DerateSettingControl == null)
                    {
                        this._DerateSettingControl = new ParkSettingManage.Controls.DerateSetting.DerateSettingControl();
                    }
                    transitionElement.Content = this._DerateSettingControl;
                    break; 
                //日志管理
                case ManageMenuType.LogSetting:
                    if (this._LogSettingControl == null)
                    {
                        this._LogSettingControl = new ParkSettingManage.Controls.LogSetting.LogSettingControl();
                    }
                    transitionElement.Content = this._LogSettingControl;
                    break;
                //数据管理
                case ManageMenuType.ReportSetting:
                    if (this._RecordSettingControl == null)
                    {
                        this._RecordSettingControl = new ParkSettingManage.Controls.RecordSetting.RecordSettingControl();
                    }
                    transitionElement.Content = this._RecordSettingControl;
                    break;
                //统计管理
                case ManageMenuType.AnalisysSetting:
                    if (this._StatisticsSettingControl == null)
                    {
                        this._StatisticsSettingControl = new ParkSettingManage.Controls.StatisticsSetting.StatisticsSettingControl();
                    }
                    transitionElement.Content = this._StatisticsSettingControl;
                    break;
                //用户管理
                case ManageMenuType.UserPurviewSetting:
                    if (this._UserSettingControl == null)
                    {
                        this._UserSettingControl = new ParkSettingManage.Controls.UserSetting.UserSettingControl();
                    }
                    transitionElement.Content = this._UserSettingControl;

                    break;
                //报表管理
                case ManageMenuType.MainPage:
                    if (this._ReportMainControl == null)
                    {
                        this._ReportMainControl = new ReportMainControl();
                    }
                    transitionElement.Content = this._ReportMainControl;
                    // Unlike the other pages, the report page reloads its data on every visit, not
                    // only when it is first created.
                    _ReportMainControl.LoadData();
                    break;
             
                // Unknown menu types leave the displayed page unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true when no permission code applies, or when the service grants the code to the
        /// logged-in user's RecordID.
        /// </summary>
        private bool CheckHavePruview(ManageMenuType type)
        {
            string pageType = "";
            switch (type)
            {
                //基础设置
                case ManageMenuType.BaseSetting:
                    pageType = "PK0101";
                    break;
                case ManageMenuType.CarManageSetting:
                    pageType = "PK0102";
                    break;
                case ManageMenuType.VisitorSetting:
                    pageType = "VR0101";
                    break;
                case ManageMenuType.DerateSetting:
                    pageType = "PK0103";
                    break;
                case ManageMenuType.LogSetting:
                    pageType = "PK0108";
                    break;
                case ManageMenuType.ReportSetting:
                    pageType = "PK0104";
                    break;
                case ManageMenuType.AnalisysSetting:
                    pageType = "PK0105";
                    break;
                case ManageMenuType.UserPurviewSetting:
                    pageType = "PK0106";
                    break;
                case ManageMenuType.MainPage:
                    // An empty code means no permission is needed, so every user can open the main
                    // page; the default case also leaves the code empty, so unknown types pass as
                    // well.
                    pageType = "";
                    break;
                default:
                    break;
            }
            // Only non-empty codes reach the service; for example LogSetting sends PK0108 with the
            // user's RecordID.
            if (!string.IsNullOrWhiteSpace(pageType))
            {
                if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, pageType))
                {
                    return false;
                }
            }
            return true;
             
        }
        #endregion

        private void SetTran()
        {
            // This is set before any page is shown, so each later change of Content uses the
            // diagonal wipe.
            transitionElement.Transition = new DiagonalWipeTransition();
        }

       
    }
}
