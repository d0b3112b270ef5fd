/*
 * Lists the current park's car models and opens CarModelEditWin, owned by the main window, to add
 * or edit one. The list reloads after a true result or Refresh, and each reload also refills the
 * shared ShareData.CarModels table.
 */
using Common.Entities;
using Common.Services;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// 车型管理：本车场的车型，新增、修改
    /// </summary>
    public partial class CarModelManageControl : UserControl
    {
        ObservableCollection<ParkCarModel> _Models = new ObservableCollection<ParkCarModel>();

        public CarModelManageControl()
        {
            InitializeComponent();
            dgModels.ItemsSource = _Models;
            LoadData();
        }

        private void LoadData()
        {
            // The grid list and the shared table are both cleared before the loop, so models
            // removed from the database drop out of both.
            _Models.Clear();
            // The shared table is refilled too, so the windows that list car models from
            // ShareData.CarModels (import, fee rules) see the saved ones.
            ShareData.CarModels.Clear();
            foreach (ParkCarModel item in ParkCarModelServices.QueryByParkingId(ShareData.Parkinfo.PKID))
            {
                _Models.Add(item);
                // Keyed by CarModelID, so if two rows share an id the later one wins.
                ShareData.CarModels[item.CarModelID] = item;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            CarModelEditWin win = new CarModelEditWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            ParkCarModel model = dgModels.SelectedItem as ParkCarModel;
            if (model == null)
            {
                MessageHelper.Show("请选择车型");
                return;
            }
            CarModelEditWin win = new CarModelEditWin(model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                LoadData();
            }
        }

        private void dgModels_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-click reuses the modify handler, which ignores its arguments.
            btnModify_Click(null, null);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }
    }
}
