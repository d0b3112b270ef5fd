/*
 * Lists month-card renewal orders in a paged, filtered grid and exports either the shown page or
 * all matching rows to Excel. BindData saves the filter controls and pager state into fields on
 * the UI thread and starts DoBindData on a background thread. DoBindData queries
 * Search_CardExtension with ReportType MonthCardRenewal and posts the total, every scaled order
 * and the hiding of the wait indicator back through the Dispatcher. Page changes and the query
 * button both call BindData, and btnExportAll_Click builds its request from the fields saved by
 * the last BindData.
 */
using ParkSettingManage.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Framework.Controls;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// 月卡续期记录
    /// </summary>
    public partial class MonthChargeRecordControl
    {
        /// <summary>
        /// These fields let the worker thread see the filters captured by BindData without reading
        /// UI controls.
        /// </summary>
        private DateTime dateStart;
        private DateTime dateEnd;
        private int pageSize;
        private int currentPage;
        private string platenumber;
        /// <summary>
        /// The grid's item source, set once in the constructor; it is only cleared and appended to,
        /// never reassigned.
        /// </summary>
        private ObservableCollection<Common.Entities.Parking.ParkOrder> _ParkOrders = new ObservableCollection<Common.Entities.Parking.ParkOrder>();
        private ObservableCollection<Common.Entities.SysUser> _SysUsers = new ObservableCollection<Common.Entities.SysUser>();
        /// <summary>
        /// Set to the charge-type combo index minus one, so the first entry gives -1.
        /// </summary>
        private int OnLineOffLine = -1;
        private string Owner = "";
        private string operatorid;
        public MonthChargeRecordControl()
        {
            InitializeComponent();
            // Midnight seven days ago up to midnight tomorrow: for day D, the range is D-7 00:00
            // to D+1 00:00, which takes in all of today.
            datestart.Value = DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);
            this.dgincar.ItemsSource = _ParkOrders;
            this.cbuser.ItemsSource = this._SysUsers;
            myDataPager.PageSize = 50;
            myDataPager.OnPageChanged += myDataPager_OnPageChanged;
        }
        /// <summary>
        /// 翻页时触发事件，加载当前页的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void myDataPager_OnPageChanged(object sender, System.EventArgs e)
        {
            BindData();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Rebuilt from scratch on every Loaded event, so reloading the control does not
            // duplicate users.
            this._SysUsers.Clear();
            // Selecting this first entry sends an empty RecordID as AdminID.
            this._SysUsers.Add(new Common.Entities.SysUser { UserName = "全部", RecordID = "" });
            foreach (Common.Entities.SysUser user in ParkSetting.Common.ShareData.SysUsers.Values)
            {
                this._SysUsers.Add(user);
            }
            this.cbuser.SelectedIndex = 0;
        }

        private void BindData()
        {
            // Clearing first means a new page or search never shows leftover rows.
            _ParkOrders.Clear();
            OnLineOffLine = this.cbChargeType.SelectedIndex - 1;
            // Reading the nullable picker values this way throws if either date is empty.
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            platenumber = txtlp.Text;
            Owner = this.txtEmploye.Text;
            operatorid = (this.cbuser.SelectedItem as Common.Entities.SysUser).RecordID;
            this.logingwait.Visibility = Visibility.Visible;
            // The query runs on a background thread so the UI stays responsive, and the thread
            // ends with the process.
            Thread thread = new Thread(new ThreadStart(DoBindData));
            thread.IsBackground = true;
            thread.Start();
        }
        private void DoBindData()
        {
            try
            {
                Common.Entities.Statistics.InParams inparams = new Common.Entities.Statistics.InParams
                {
                    ParkingID = ParkSetting.Common.ShareData.Parkinfo.PKID,
                    OnLineOffLine = OnLineOffLine,
                    Owner = Owner,
                    StartTime = dateStart,
                    EndTime = dateEnd,
                    PlateNumber = platenumber,
                    ReportType = Common.Entities.Enum.ReportType.MonthCardRenewal,
                    AdminID = operatorid
                };
                // This call runs on the worker thread, so the pager and grid are updated only
                // through Dispatcher.BeginInvoke.
                var pageList = Common.Services.Statistics.StatisticsServices.Search_CardExtension(inparams, pageSize, currentPage);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    myDataPager.RecordCount = pageList.Total;
                }));
                foreach (var order in pageList.OrderList)
                {
                    // Each order is queued separately and the queue runs in order, keeping the
                    // service's ordering. Amount, DiscountAmount, UnPayAmount and PayAmount are
                    // multiplied by DisPlayFeeScale first, e.g. 250 at scale 0.01 shows 2.5.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        order.Amount = order.Amount * ParkSetting.Common.ShareData.LoginUser.DisPlayFeeScale;
                        order.DiscountAmount = order.DiscountAmount * ParkSetting.Common.ShareData.LoginUser.DisPlayFeeScale;
                        order.UnPayAmount = order.UnPayAmount * ParkSetting.Common.ShareData.LoginUser.DisPlayFeeScale;
                        order.PayAmount = order.PayAmount * ParkSetting.Common.ShareData.LoginUser.DisPlayFeeScale;
                        this._ParkOrders.Add(order);
                    }));
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the grid stays empty after the Clear.
                Common.Utilities.Helpers.LogerHelper.Loger.Error(ex);
            }
            // Placed after the try/catch so the wait indicator is hidden on both paths.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.logingwait.Visibility = Visibility.Hidden;
            }));
        }
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {

            // Saves only the rows currently in the grid, meaning the page on screen.
            if (Common.Utilities.ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                MessageHelper.Show("导出成功", Framework.Utils.Enums.MessageType.Info);
            }
            else
            {
                MessageHelper.Show("导出失败", Framework.Utils.Enums.MessageType.Info);
            }
        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            Common.Entities.Statistics.InParams inparams = new Common.Entities.Statistics.InParams
            {
                ParkingID = ParkSetting.Common.ShareData.Parkinfo.PKID,
                OnLineOffLine = OnLineOffLine,
                Owner = Owner,
                StartTime = dateStart,
                EndTime = dateEnd,
                PlateNumber = platenumber,
                ReportType = Common.Entities.Enum.ReportType.MonthCardRenewal,
                AdminID = operatorid
            };
            // Page size equals the last reported total, fetching every matching row in one page;
            // the amounts are scaled as in the grid.
            var pageList = Common.Services.Statistics.StatisticsServices.Search_CardExtension(inparams, myDataPager.RecordCount, 1);
            // Only Amount is rescaled because it is the only fee column in this export.
            foreach (var order in pageList.OrderList)
            {
                order.Amount = order.Amount * ParkSetting.Common.ShareData.LoginUser.DisPlayFeeScale;
            }
            // Maps ParkOrder property names, including OldUserulDate as spelled, to the Excel
            // column headers.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("PKName", "车场名称");
            dict.Add("PlateNumber", "车牌号码");
            dict.Add("PayWayName", "支付方式");
            dict.Add("EmployeeName", "车主名称");
            dict.Add("Amount", "续期金额");
            dict.Add("OldUserulDate", "原有效期");
            dict.Add("NewUsefulDate", "新有效期");
            dict.Add("OrderTime", "续期时间");
            dict.Add("Remark", "备注");
            dict.Add("Operator", "操作人");
            Common.Utilities.ExcelHelperEx.ExportToExcel<Common.Entities.Parking.ParkOrder>(pageList.OrderList, dict.ToList(), "月卡充值");
        }
    }
}
