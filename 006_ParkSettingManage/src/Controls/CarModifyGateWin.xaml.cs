/*
 * Sets which gates a chosen car type may pass. The constructor lists only the standard-car and
 * big-car types, plus every gate from the shared data. On OK, either all gates or the ticked gates
 * are sent to ParkGrantServices.ModifyGatePurviews. Ticking the all-gates box hides the gate list.
 */
using Common.Entities;
using Common.Entities.BaseData;
using Common.Services;
using Common.Services.Park;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// CarModifyGateWin.xaml 的交互逻辑
    /// </summary>
    public partial class CarModifyGateWin : BaseWindow
    {
        private ObservableCollection<ParkCarType> _CarTypes = new ObservableCollection<ParkCarType>();
        private ObservableCollection<ParkGate> _ParkGates = new ObservableCollection<ParkGate>();

        public CarModifyGateWin()
        {
            InitializeComponent();
            this.cbCarType.ItemsSource = _CarTypes;
            this.lbGates.ItemsSource = _ParkGates;
            foreach (var item in ShareData.CarTypes.Values)
            {
                // Only car types whose base type is StandardCar or BigCar can be chosen here.
                if (item.BaseTypeID != BaseCarType.StandardCar && item.BaseTypeID != BaseCarType.BigCar) { continue; }
                _CarTypes.Add(item);
            }
            foreach (var item in ShareData.Gates.Values)
            {
                _ParkGates.Add(item);
            }

            cbCarType.SelectedIndex = 0;

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The window stays disabled while the request runs; every failure path re-enables it
            // before returning.
            this.IsEnabled = false;

            var ctype = cbCarType.SelectedItem as ParkCarType;
            if (ctype == null)
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择车类.", Framework.Utils.Enums.MessageType.Error);
                return;
            }

            string gatestr = "";
            if (chkAllPurview.IsChecked.Value)
            {
                // An empty gate string is what this window sends when every gate is allowed.
                gatestr = "";
            }
            else
            {
                // Joins the GateIDs of the ticked gates with commas; for example, ticking gates 3
                // and 7 gives "3,7".
                gatestr = _ParkGates.FindCollection(g => g.IsChecked).Join(",", g => g.GateID);
            }

            if (!ParkGrantServices.ModifyGatePurviews(ctype.CarTypeID, gatestr))
            {
                this.IsEnabled = true;
                MessageHelper.Show("修改失败.", Framework.Utils.Enums.MessageType.Error);
                return;
            }

            this.DialogResult = true;
        }

        private void ChkAllPurview_Checked(object sender, RoutedEventArgs e)
        {
            // The checkbox events can fire while the XAML is still loading, before spGate is
            // assigned, so a null panel is skipped.
            if (this.spGate == null) { return; }
            this.spGate.Visibility = Visibility.Collapsed;
        }

        private void ChkAllPurview_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.spGate == null) { return; }
            this.spGate.Visibility = Visibility.Visible;
        }
    }
}
