/*
 * Shows a paged list of car derate records for the current park, filtered by date range, plate
 * number, seller and status, and can export the grid. On Loaded it fills the seller combo. The
 * query button and the pager both call BindData, which copies the filter values from the controls
 * into fields on the UI thread and then starts a background thread running DoBindData. DoBindData
 * queries the statistics service with those fields and posts the total count, each row and the
 * hiding of the loading indicator back through the Dispatcher.
 */
using Common.Entities;
using Common.Entities.Other;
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
    /// DerateRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class DerateRecordControl : UserControl
    {

        /// <summary>
        /// Bound as the grid's item source in the constructor, so rows appear as items are added;
        /// it is only changed on the UI thread.
        /// </summary>
        ObservableCollection<ParkCarDerate> _ParkCarDerates = new ObservableCollection<ParkCarDerate>();

        ObservableCollection<ParkSeller> _ParkSellers = new ObservableCollection<ParkSeller>();

        /// <summary>
        /// Filter values copied in BindData so that the background thread reads these fields
        /// instead of the UI controls.
        /// </summary>
        DateTime dateStart;
        DateTime dateEnd;
        string platenumber;
        int pageSize;
        int currentPage;
        string sellerID;
        int status = -1;//-1 全部，0已经大卖 1未大卖 2已撤销 3已超时



        public DerateRecordControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DerateRecordControl_Loaded);
            // The default range runs from midnight seven days ago to midnight tomorrow, so today's
            // records are included.
            datestart.Value = DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);
            dgincar.ItemsSource = _ParkCarDerates;
            cbseller.ItemsSource = _ParkSellers;
            myDataPager.PageSize = 50;
            myDataPager.OnPageChanged += new EventHandler(myDataPager_OnPageChanged);
        }

        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();

        }

        void DerateRecordControl_Loaded(object sender, RoutedEventArgs e)
        {
            List<ParkSeller> list = ParkSellerServices.QueryAll();
            _ParkSellers.Clear();
            // Placeholder entry placed first; its empty SellerID is what the query receives when
            // it is chosen.
            _ParkSellers.Add(new ParkSeller() { SellerName = "全部", SellerID = "" });
            foreach (ParkSeller item in list)
            {

                _ParkSellers.Add(item);
            }
            // Selecting the first entry makes cbseller.SelectedItem non-null, which BindData needs
            // before it will query.
            cbseller.SelectedIndex = 0;

        }

        private  void BindData()
        {
            // A query before the seller list has loaded does nothing.
            if (cbseller.SelectedItem == null) return;
            _ParkCarDerates.Clear();
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            pageSize = myDataPager.PageSize;
            // The status combo's index is shifted down by one, so index 0 gives -1 and index 3
            // gives 2.
            status = cbStatus.SelectedIndex - 1;
            currentPage = myDataPager.CurrentPage;
            sellerID = (cbseller.SelectedItem as ParkSeller).SellerID;
            platenumber = txtPlatenumber.Text.Trim();
            logingwait.Visibility = Visibility.Visible;
            Thread th = new Thread(DoBindData);
            th.IsBackground = true;
            th.Start();
        }

        private void DoBindData()
        {
            try
            {
                InParams InParams = new InParams() { ParkingID = ParkSetting.Common.ShareData.Parkinfo.PKID, Status = this.status, PlateNumber = platenumber, StartTime = dateStart, EndTime = dateEnd, SellerID = this.sellerID, ReportType = Common.Entities.Enum.ReportType.CarDerateStatistics };

                Pagination pageList = StatisticsServices.Search_CarDerates(InParams, pageSize, currentPage);
                // BeginInvoke queues work on the UI thread in call order, so the count, then the
                // rows, then the hidden indicator are applied in that sequence.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    myDataPager.RecordCount = pageList.Total;
                }));
                foreach (ParkCarDerate item in pageList.CarDerateList)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _ParkCarDerates.Add(item);
                    }));
                }
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error(ex);
            }
            // Outside the try block so the loading indicator is hidden whether the query succeeded
            // or threw.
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
            // The helper's boolean result decides which message is shown.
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
