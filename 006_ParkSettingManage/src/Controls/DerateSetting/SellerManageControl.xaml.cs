/*
 * Lists all sellers in one grid and, for the selected seller, that seller's derate entries in a
 * second grid. Loaded fills the seller list, and each selection change reloads the derate grid
 * synchronously on the UI thread.
 */
using Common.Entities;
using Common.Entities.Statistics;
using Common.Services.Park;
using Common.Utilities.Helpers;
using ParkSetting.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ParkSettingManage.Controls.DerateSetting
{
    /// <summary>
    /// SellerManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class SellerManageControl : UserControl
    {
        ObservableCollection<ParkSeller> _Models = new ObservableCollection<ParkSeller>();

        ObservableCollection<ParkDerate> _Derates = new ObservableCollection<ParkDerate>();

        public SellerManageControl()
        {
            InitializeComponent();
            dgModels.ItemsSource = _Models;
            dgDerates.ItemsSource = _Derates;
            this.Loaded += new RoutedEventHandler(BoxManageControl_Loaded);
        }

        void BoxManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void LoadData()
        {
            _Models.Clear();
            // Derates belong to a previously selected seller, so they are cleared along with the
            // seller list.
            _Derates.Clear();
           //查询商户
            List<ParkSeller> sellers = ParkSellerServices.QueryAll();
            foreach (ParkSeller manager in sellers)
            {
                _Models.Add(manager);
            }
        }

        private void LoadDerateData()
        {
            // Cleared before the null check so an empty selection leaves the derate grid empty.
            _Derates.Clear();
            if (dgModels.SelectedItem == null)
                return;
            ParkSeller seller = dgModels.SelectedItem as ParkSeller;
            List<ParkDerate> list = ParkDerateServices.QueryBySellerID(seller.SellerID);
            foreach (ParkDerate item in list)
            {
                // Fills the display text from the DerateType enum's description before the row is
                // bound.
                item.StrDerateType = EnumHelper.GetDescription(item.DerateType);
                _Derates.Add(item);
            }
        }

        private void dgModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadDerateData();
        }
    }
}
