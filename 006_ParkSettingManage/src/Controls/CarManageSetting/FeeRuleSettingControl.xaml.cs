/*
 * Shows the current parking lot's fee rules in a single grid as ParkFeeRuleView items, with area,
 * car model and car type names filled in from the ShareData dictionaries. Data is loaded in the
 * constructor and again after a refresh click or an add or edit dialog that returns true. Delete
 * removes the row from the bound collection only when the service reports success, without
 * reloading the rest.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using Common.Entities.Parking;
using Common.Services.Park;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// FeeRuleSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class FeeRuleSettingControl : UserControl
    {


        /// <summary>
        /// Bound to the grid in the constructor before the first LoadData, so every refill must
        /// reuse this instance.
        /// </summary>
        ObservableCollection<ParkFeeRuleView> _ParkFeeRules = new ObservableCollection<ParkFeeRuleView>();

        public FeeRuleSettingControl()
        {
            InitializeComponent();
            dgAreaFeerule.ItemsSource = _ParkFeeRules;
            LoadData();
        }

        private void LoadData()
        {
            _ParkFeeRules.Clear();
            List<ParkFeeRule> feerules = ParkFeeRuleServices.QueryParkFeeRuleByParkingId(ShareData.Parkinfo.PKID);
            foreach (ParkFeeRule item in feerules)
            {
                // Each entity is converted to a view item; a name is set only when its ID is a key
                // in the matching ShareData dictionary, otherwise that name keeps whatever the
                // conversion gave it.
                ParkFeeRuleView viewItem = ParkFeeRuleExtensions.ToParkFeeRuleView(item);
                if (ShareData.Areas.ContainsKey(viewItem.AreaID))
                {
                    viewItem.AreaName = ShareData.Areas[viewItem.AreaID].AreaName;
                }
                if (ShareData.CarModels.ContainsKey(viewItem.CarModelID))
                {
                    viewItem.CarModelName = ShareData.CarModels[viewItem.CarModelID].CarModelName;
                }
                if (ShareData.CarTypes.ContainsKey(viewItem.CarTypeID))
                {
                    viewItem.CarTypeName = ShareData.CarTypes[viewItem.CarTypeID].CarTypeName;
                }

                _ParkFeeRules.Add(viewItem);
            }
        }

        private void DgAreaFeerule_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Passes null arguments, which the modify handler does not read, so a double-click
            // behaves like the Modify button, including its no-selection message.
            btnModify_Click(null, null);
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            FeeRuleEditWin win = new FeeRuleEditWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (dgAreaFeerule.SelectedItem == null)
            {
                MessageHelper.Show("请选择收费规则");
                return;
            }
            ParkFeeRuleView model = dgAreaFeerule.SelectedItem as ParkFeeRuleView;
            FeeRuleEditWin win = new FeeRuleEditWin(model);
            win.Owner = ShareData.MainWindow;
            // The list is reloaded only on a true dialog result; cancelling keeps the current
            // rows.
            if (win.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (dgAreaFeerule.SelectedItem == null)
            {
                MessageHelper.Show("请选择收费规则");
                return;
            }
            if (MessageHelper.MessageYesNo(this,"确定要删除选中的项么？") != MessageBoxResult.Yes)
            {
                return;
            }
            ParkFeeRuleView model = dgAreaFeerule.SelectedItem as ParkFeeRuleView;
            // On success the row is removed locally instead of by reloading, so the other rows are
            // not re-read; on failure the grid is left unchanged and a message is shown.
            bool result = ParkFeeRuleServices.Delete(model.FeeRuleID);
            if (!result)
            {
                MessageHelper.Show("删除失败");
            }
            else
            {
                _ParkFeeRules.Remove(model);
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void btnTestFee_Click(object sender, RoutedEventArgs e)
        {
            ParkFeeRuleView model = dgAreaFeerule.SelectedItem as ParkFeeRuleView;
            if (model == null)
            {
                MessageHelper.Show("请选择要操作的项");
                return;
            }

            // The selected view item itself goes to the test window, whereas the vehicle-type rule
            // control re-reads its area rule from the service first.
            TestFeeWin win = new TestFeeWin(model);
            win.Owner = ShareData.MainWindow;

            win.ShowDialog();
        }
    }
}
