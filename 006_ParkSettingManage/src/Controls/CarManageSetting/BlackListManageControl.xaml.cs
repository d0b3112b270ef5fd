/*
 * Lists the current park's blacklisted vehicles in a grid and opens BlackListCarWin, owned by the
 * main window, to add or edit one. The list reloads from the database only when the dialog returns
 * true or Refresh is pressed.
 */
using Common.Entities.Parking;
using Common.Services.Park;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// 黑名单：本车场的黑名单车辆，新增、修改
    /// </summary>
    public partial class BlackListManageControl : UserControl
    {
        /// <summary>
        /// Bound once as the grid's ItemsSource and refilled in place, so the grid follows without
        /// rebinding.
        /// </summary>
        ObservableCollection<ParkBlacklist> _Models = new ObservableCollection<ParkBlacklist>();

        public BlackListManageControl()
        {
            InitializeComponent();
            dgModels.ItemsSource = _Models;
            // Loaded only in the constructor. The host page reuses this instance, so switching
            // back to it shows the old list until a reload.
            LoadData();
        }

        private void LoadData()
        {
            _Models.Clear();
            foreach (ParkBlacklist item in ParkBlacklistServices.QueryByParkingId(ShareData.Parkinfo.PKID))
            {
                _Models.Add(item);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            BlackListCarWin win = new BlackListCarWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            ParkBlacklist model = dgModels.SelectedItem as ParkBlacklist;
            if (model == null)
            {
                MessageHelper.Show("请选择黑名单车辆");
                return;
            }
            BlackListCarWin win = new BlackListCarWin(model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                LoadData();
            }
        }

        private void dgModels_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-click reuses the modify handler, which ignores its sender and arguments, so
            // nulls are passed.
            btnModify_Click(null, null);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }
    }
}
