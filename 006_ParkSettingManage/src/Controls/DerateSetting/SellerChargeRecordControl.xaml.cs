/*
 * Shows a paged list of seller recharge orders for the current park, filtered by date range and
 * seller, and can export the grid. Window_Loaded fills the seller combo. The query button and the
 * pager call BindData, which copies the filters into fields and starts a background thread running
 * DoBindData. DoBindData calls the recharge search and sends the total, each order and the hiding
 * of the loading indicator back through the Dispatcher.
 */
using Common.Entities;
using Common.Entities.Other;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Services.Park;
using Common.Services.Statistics;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ParkSettingManage.Controls.DerateSetting
{
    /// <summary>
    /// SellerChargeRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class SellerChargeRecordControl : UserControl
    {

        /// <summary>
        /// Item source of the grid; orders are added to it only on the UI thread.
        /// </summary>
        ObservableCollection<ParkOrder> _ParkOrders = new ObservableCollection<ParkOrder>();

        ObservableCollection<ParkSeller> _ParkSellers = new ObservableCollection<ParkSeller>();

        DateTime dateStart;
        DateTime dateEnd;
        int pageSize;
        int currentPage;
        string sellerID;

        public SellerChargeRecordControl()
        {
            InitializeComponent();
            // Default range: from midnight seven days ago to midnight tomorrow, so today is
            // covered.
            datestart.Value = DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);
            dgincar.ItemsSource = _ParkOrders;
            cbseller.ItemsSource = _ParkSellers;
            myDataPager.PageSize = 50;
            // A page change re-runs the whole query for the pager's new CurrentPage.
            myDataPager.OnPageChanged += new EventHandler(myDataPager_OnPageChanged);
        }

        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            List<ParkSeller> list = ParkSellerServices.QueryAll();
            _ParkSellers.Clear();
            // First entry stands for all sellers; its empty SellerID is passed as the filter when
            // it is selected.
            _ParkSellers.Add(new ParkSeller() { SellerName = "全部", SellerID = "" });
            foreach (ParkSeller item in list)
            {

                _ParkSellers.Add(item);
            }
            cbseller.SelectedIndex = 0;

        }

        private  void BindData()
        {
            _ParkOrders.Clear();
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            // Depends on a seller being selected, which Window_Loaded arranges by selecting index
            // 0.
            sellerID = (cbseller.SelectedItem as ParkSeller).SellerID;
            logingwait.Visibility = Visibility.Visible;
            // The search runs on a background thread so the UI stays responsive; it reads the
            // fields set above.
            Thread th = new Thread(DoBindData);
            th.IsBackground = true;
            th.Start();
        }

        private void DoBindData()
        {
            try
            {
                // Unlike the derate record query, this filters only by park, dates and seller,
                // with no plate or status.
                InParams InParams = new InParams() { ParkingID = ParkSetting.Common.ShareData.Parkinfo.PKID, StartTime = dateStart, EndTime = dateEnd, SellerID = this.sellerID, ReportType = Common.Entities.Enum.ReportType.ChargeStatistics };

                Pagination pageList = StatisticsServices.Search_SellerRecharge(InParams, pageSize, currentPage);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    myDataPager.RecordCount = pageList.Total;
                }));
                foreach (ParkOrder item in pageList.OrderList)
                {
                    // The pay-way display name is set on the UI thread just before the order is
                    // added, turning the PayWay enum into its description text.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        item.PayWayName = EnumHelper.GetDescription(item.PayWay);
                        _ParkOrders.Add(item);
                    }));
                }
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error(ex);
            }
            // Runs after the try/catch so the loading indicator is hidden even when the search
            // throws.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }


        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The boolean result of the export helper decides which message is shown.
            if (ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                MessageHelper.Show("导出成功");
            }
            else
            {
                MessageHelper.Show("导出失败");
            }
        }

       
       
    }
}
