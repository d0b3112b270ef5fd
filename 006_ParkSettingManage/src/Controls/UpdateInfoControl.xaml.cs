/*
 * Popup content that shows an app update's version, time and detail lines. It lets the user either
 * ignore that version or start the update through the shared CheckAPPUpdateTask instance. Both
 * buttons close the host by casting Parent to Popup, so this control has to be the direct child of
 * a Popup.
 */
using ParkSettingManage.Models;
using ParkSettingManage.Task;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// UpdateInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateInfoControl : UserControl
    {
        AppUpdateInfo _AppUpdateInfo = null;

        public UpdateInfoControl(AppUpdateInfo info)
        {
            InitializeComponent();
            _AppUpdateInfo = info;

            txtVersion.Text = info.Version;
            txtTime.Text = info.Updatetime;
            // Each entry in UpdateDetails is shown on its own line in the details box.
            var contentDetails = string.Join(Environment.NewLine, info.UpdateDetails);
            txtUpdateDetails.Text = contentDetails;
        }

        private void BtnNoUpdate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckAPPUpdateTask.GetInstance().SetIgnoreAppUpdateVersion();
            (this.Parent as Popup).IsOpen = false;
        }

        private void BtnUpdate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_AppUpdateInfo != null)
            {
                // A download starts only when an update info was supplied, using its DownloadUrl;
                // the popup closes either way.
                CheckAPPUpdateTask.GetInstance().StartUpdate(_AppUpdateInfo.DownloadUrl);
            }

            (this.Parent as Popup).IsOpen = false;
        }
    }
}
