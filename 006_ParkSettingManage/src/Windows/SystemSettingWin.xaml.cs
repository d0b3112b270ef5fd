using Framework.Controls;
using Framework.Utils;
using Framework.Utils.Helpers;
using Microsoft.Win32;
using ParkSetting.Common;
using ParkSetting.Common.Enums;
using System.Windows;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// 系统设置：数据库自动备份（是否备份、备份目录、每日或每月）。保存在独立存储中，登录时由
    /// LoginControl 读入 ShareData，主窗口的定时器按 ShareData 执行备份。
    /// </summary>
    public partial class SystemSettingWin : BaseWindow
    {
        public SystemSettingWin()
        {
            InitializeComponent();
            // The form starts from the values in effect now, not from isolated storage.
            chkAutoBackUp.IsChecked = ShareData.IsAutoBackUpMysqlData;
            txtBackUpPath.Text = ShareData.BackUpMysqlDataPath;
            // MainWindow treats EveryDay as daily and every other value as monthly.
            if (ShareData.MySqlBackupType == (int)MysqlBackupType.EveryDay)
            {
                rbEveryDay.IsChecked = true;
            }
            else
            {
                rbEveryMonth.IsChecked = true;
            }
        }

        private void btnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            OpenFolderDialog dlg = new OpenFolderDialog();
            dlg.Title = "选择备份目录";
            if (dlg.ShowDialog() == true)
            {
                txtBackUpPath.Text = dlg.FolderName;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            bool isAuto = chkAutoBackUp.IsChecked == true;
            string path = txtBackUpPath.Text.Trim();
            // A directory is required only when automatic backup is on. With it off, an empty path
            // is saved as it is.
            if (isAuto && path.IsEmpty())
            {
                MessageHelper.Show("请选择备份目录");
                return;
            }
            // Only two values are ever written, so a state that is not daily always becomes
            // monthly.
            int backupType = rbEveryDay.IsChecked == true ? (int)MysqlBackupType.EveryDay : (int)MysqlBackupType.EveryMonth;

            // Isolated storage keeps the choice for the next login. ShareData makes the running
            // timer use it now, without logging in again.
            IsolatedStorageHelper.IsAutoBackUpMysqlData = isAuto;
            IsolatedStorageHelper.BackUpMysqlDataPath = path;
            IsolatedStorageHelper.MySqlBackupType = backupType;
            ShareData.IsAutoBackUpMysqlData = isAuto;
            ShareData.BackUpMysqlDataPath = path;
            ShareData.MySqlBackupType = backupType;
            // Setting DialogResult closes the window. true tells the caller that the settings were
            // saved.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
