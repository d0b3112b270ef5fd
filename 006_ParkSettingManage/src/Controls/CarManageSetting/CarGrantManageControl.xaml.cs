/*
 * Lists the grants of the current park, filtered by the plate and employee-name boxes. Each action
 * opens a modal window owned by the main window: add, edit, import, renewal, batch renewal, top-up
 * and gate rights. After a dialog reports true, or after any close for import, the list is queried
 * again with the current filters. Single-row actions go through GetSelected, which tells the user
 * when nothing is selected.
 */
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// 车辆授权：本车场的授权车辆，按车牌或车主查询；新增、修改、导入、续期、批量续期、充值、通道权限
    /// </summary>
    public partial class CarGrantManageControl : UserControl
    {
        ObservableCollection<ParkGrantView> _Models = new ObservableCollection<ParkGrantView>();

        public CarGrantManageControl()
        {
            InitializeComponent();
            dgModels.ItemsSource = _Models;
            LoadData();
        }

        private void LoadData()
        {
            // Cleared before the query, so if the query throws the grid stays empty rather than
            // showing stale rows.
            _Models.Clear();
            try
            {
                // Empty filters list every grant of the park.
                List<ParkGrantView> list = ParkGrantServices.QueryParkGrantView(ShareData.Parkinfo.PKID, txtPlateNo.Text.Trim(), txtEmployeeName.Text.Trim());
                foreach (ParkGrantView item in list)
                {
                    _Models.Add(item);
                }
            }
            catch (Exception ex)
            {
                ShareData.Loger.Error(ex);
                MessageHelper.Show("加载车辆信息失败:" + ex.Message);
            }
        }

        /// <summary>
        /// The selected row, or null after telling the user to pick one.
        /// </summary>
        private ParkGrantView GetSelected()
        {
            // With several rows selected, SelectedItem is the first one, so single-row actions act
            // on that row only.
            ParkGrantView model = dgModels.SelectedItem as ParkGrantView;
            if (model == null)
            {
                MessageHelper.Show("请选择车辆");
            }
            return model;
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Query and Refresh both reload with whatever text the filter boxes hold.
            LoadData();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            CarInfoEditWin win = new CarInfoEditWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            ParkGrantView model = GetSelected();
            if (model == null)
            {
                return;
            }
            // The edit window works on the stored grant, looked up by park and plate.
            ParkGrant grant = ParkGrantServices.QueryByParkingAndPlateNumber(ShareData.Parkinfo.PKID, model.PlateNo);
            // A null result stops here, and the edit window is not opened.
            if (grant == null)
            {
                MessageHelper.Show("未找到该车辆的授权信息");
                return;
            }
            // The window receives the stored ParkGrant, not the view row shown in the grid.
            CarInfoEditWin win = new CarInfoEditWin(grant);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                LoadData();
            }
        }

        private void dgModels_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-click reuses the modify handler, which ignores its sender and arguments.
            btnModify_Click(null, null);
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            CarImportWin win = new CarImportWin();
            win.Owner = ShareData.MainWindow;
            // The import window reports its rows itself and never closes with true, so the list
            // is reloaded whenever it closes.
            win.ShowDialog();
            LoadData();
        }

        /// <summary>
        /// 续期：按车类的月租金额计价
        /// </summary>
        private void btnMonthCharge_Click(object sender, RoutedEventArgs e)
        {
            ParkGrantView model = GetSelected();
            if (model == null)
            {
                return;
            }
            // The renewal price is the car class's Amount. The class is looked up by the row's
            // CarTypeID, and without one the window is not opened.
            ParkCarType cartype = ParkCarTypeServices.QueryParkCarTypeByRecordId(model.CarTypeID);
            if (cartype == null)
            {
                MessageHelper.Show("未找到该车辆的车类");
                return;
            }
            MonthChargeWin win = new MonthChargeWin(model, cartype.Amount);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                LoadData();
            }
        }

        /// <summary>
        /// 批量续期：选中的全部车辆
        /// </summary>
        private void btnMonthListCharge_Click(object sender, RoutedEventArgs e)
        {
            List<string> gids = new List<string>();
            // Collects the GID of every selected row, so the batch window works on ids only. The
            // cast holds because the grid is bound to ParkGrantView items.
            foreach (object item in dgModels.SelectedItems)
            {
                gids.Add(((ParkGrantView)item).GID);
            }
            // An empty selection is rejected here, before the window opens.
            if (gids.Count == 0)
            {
                MessageHelper.Show("请选择车辆");
                return;
            }
            MonthListChargeWin win = new MonthListChargeWin(gids);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                LoadData();
            }
        }

        /// <summary>
        /// 充值（储值车）
        /// </summary>
        private void btnValueCharge_Click(object sender, RoutedEventArgs e)
        {
            ParkGrantView model = GetSelected();
            if (model == null)
            {
                return;
            }
            // Unlike renewal, there is no car-class lookup; ValueCarChargeWin gets the row as it
            // is.
            ValueCarChargeWin win = new ValueCarChargeWin(model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                LoadData();
            }
        }

        /// <summary>
        /// 通道权限：按车类批量设置
        /// </summary>
        private void btnModifyGate_Click(object sender, RoutedEventArgs e)
        {
            // No selection is needed, because this window sets gate rights by car class; a true
            // result reloads the list.
            CarModifyGateWin win = new CarModifyGateWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                LoadData();
            }
        }
    }
}
