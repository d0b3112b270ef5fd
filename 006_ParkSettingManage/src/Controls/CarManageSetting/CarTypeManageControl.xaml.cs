/*
 * Lists the current park's car classes and opens CarTypeEditWin, owned by the main window, to add
 * or edit one. The list reloads after a true result or Refresh, and each reload also refills the
 * shared ShareData.CarTypes table that CarTypeNameConverter reads.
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
    /// 车类管理：本车场的车类，新增、修改
    /// </summary>
    public partial class CarTypeManageControl : UserControl
    {
        ObservableCollection<ParkCarType> _Models = new ObservableCollection<ParkCarType>();

        public CarTypeManageControl()
        {
            InitializeComponent();
            dgModels.ItemsSource = _Models;
            LoadData();
        }

        private void LoadData()
        {
            // The grid list and the shared table are both cleared before the loop, so classes
            // removed from the database drop out of both.
            _Models.Clear();
            // The shared table is refilled too, so the windows that list car classes from
            // ShareData.CarTypes (import, gate rights, fee rules) see the saved ones.
            ShareData.CarTypes.Clear();
            foreach (ParkCarType item in ParkCarTypeServices.QueryParkCarTypeByParkingId(ShareData.Parkinfo.PKID))
            {
                _Models.Add(item);
                // Keyed by CarTypeID, so if two rows share an id the later one wins.
                ShareData.CarTypes[item.CarTypeID] = item;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            CarTypeEditWin win = new CarTypeEditWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            ParkCarType model = dgModels.SelectedItem as ParkCarType;
            if (model == null)
            {
                MessageHelper.Show("请选择车类");
                return;
            }
            CarTypeEditWin win = new CarTypeEditWin(model);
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
