/*
 * Dialog that applies one device type, port, credentials and board type to every parking device at
 * once. The constructor checks the first radio button and fills the board-type combo from the
 * DeviceTypeBK enum. OK checks that a board type is chosen, asks for confirmation, maps the
 * checked radio button to port and login values, then loads all devices and saves each one. Cancel
 * closes the dialog with DialogResult false.
 */
using Common.Entities;
using Common.Services;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Controls;
using Framework.Utils.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    /// <summary>
    /// SettingDeviceTypeWin.xaml 的交互逻辑
    /// </summary>
    public partial class SettingDeviceTypeWin : BaseWindow
    {
        /// <summary>
        /// Bound as the combo's ItemsSource before it is filled, so the added items appear through
        /// collection change notifications.
        /// </summary>
        private ObservableCollection<EnumContext> _Bktypes = new ObservableCollection<EnumContext>();

        public SettingDeviceTypeWin()
        {
            InitializeComponent();
            this.rdTQY.IsChecked = true;
            this.cbBktype.ItemsSource = _Bktypes;
            foreach (var ec in EnumHelper.GetEnumContextList(typeof(DeviceTypeBK)))
            {
                _Bktypes.Add(ec);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (this.cbBktype.SelectedIndex < 0)
            {
                MessageHelper.Show("请选择板卡类型");
                return;
            }
            // Nothing is written unless the user answers Yes.
            if (MessageHelper.MessageYesNo(this, "确定要按次类型配置所有的相机和板卡类型么,设置后，系统中所有设备(包含非相机设备)都会按此配置修改，确定要继续么？") != MessageBoxResult.Yes)
                return;


            // These defaults (port 80, admin/admin) apply only if none of the three radio buttons
            // is checked. Example: with rdThx checked, devices get port 0 and an empty user name
            // and password.
            DeviceType type = DeviceType.兔起鹘落;
            DeviceTypeBK bkType = DeviceTypeBK.无板;
            int iPort = 80;
            string usr = "admin";
            string pwd = "admin";
            if (this.rdTQY.IsChecked.Value)
            {
                type = DeviceType.兔起鹘落;
                iPort = 30000;
                usr = "admin";
                pwd = "admin";
            }
            else if (this.rdThx.IsChecked.Value)
            {
                type = DeviceType.新伊适配;
                iPort = 0;
                usr = "";
                pwd = "";
            }
            else if (this.rdThy.IsChecked.Value)
            {
                type = DeviceType.原伊适配;
                iPort = 80;
                usr = "admin";
                pwd = "admin";
            }
            // SelectedIndex was checked above, so SelectedItem is not null here.
            bkType = (DeviceTypeBK)(this.cbBktype.SelectedItem as EnumContext).EnumValue;
            List<Common.Entities.Parking.ParkDevice> list = ParkDeviceServices.QueryParkDeviceAll();
            foreach (Common.Entities.Parking.ParkDevice device in list)
            {
                device.IpPort = iPort;
                device.UserName = usr;
                device.UserPwd = pwd;
                device.DeviceType = type;
                device.ControllerType = bkType;
                // Each device is saved by its own Update call, so devices saved before a failure
                // keep the new values.
                ParkDeviceServices.Update(device);
            }
            this.DialogResult = true;
            MessageHelper.Show("设置成功");
        }
    }
}
