/*
 * Lists temporary-car payment orders in two tabs: one with user-chosen filters, and one whose
 * query always sets IsNoConfirm and fixes the other filters. Each tab shows 50 rows per page and
 * can export either the current page or every row. A search copies the filter values from the
 * controls into fields on the UI thread, then starts a background thread that queries
 * StatisticsServices and posts the total count, each order and the summed amounts back through the
 * Dispatcher. Each tab remembers its latest worker thread, and every posted callback returns early
 * unless it belongs to that thread, so results from an older search are dropped. Amounts are
 * multiplied by the login user's DisPlayFeeScale before they reach a grid or an export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Common.Entities.Parking;
using System.Threading;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using Common.Entities.Statistics;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Common.Entities;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// TempCarChargeRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class TempCarChargeRecordControl : UserControl
    {
        /// <summary>
        /// Snapshot of the first tab's filters, written by BindData on the UI thread so that
        /// DoBindData can read plain fields instead of WPF controls. btnExportAll_Click reuses this
        /// snapshot, so a full export follows the last search, not what the controls show now.
        /// </summary>
        DateTime dateStart;
        DateTime dateEnd;
        int pageSize;
        int currentPage;
        string platenumber;
        string boxid;
        /// <summary>
        /// Bound to dgincar in the constructor; items are added only inside Dispatcher callbacks,
        /// so the collection is only changed on the UI thread.
        /// </summary>
        ObservableCollection<ParkOrder> _ParkOrders = new ObservableCollection<ParkOrder>();
        ObservableCollection<ParkOrder> _ParkOrdersex = new ObservableCollection<ParkOrder>();
        /// <summary>
        /// One list feeds both cbuser and cbuserex, so Window_Loaded fills both combo boxes at
        /// once.
        /// </summary>
        ObservableCollection<SysUser> _SysUsers = new ObservableCollection<SysUser>();
        ObservableCollection<ParkBox> _ParkBoxs = new ObservableCollection<ParkBox>();

        /// <summary>
        /// Overwritten by BindData from the combo-box index minus one before every search; -1 is
        /// also the fixed value the second tab sends.
        /// </summary>
        int OnLineOffLine = -1;
        int releaseType = 0;
        Boolean IsDifforder = false;
        Boolean IsUnConfirmorder = false;
        String operatorid = "";
        /// <summary>
        /// The worker started by the most recent BindData; a worker compares this field with its
        /// own thread before touching the UI, so a newer search silences older ones.
        /// </summary>
        Thread bindThread;

        /// <summary>
        /// Same snapshot-and-latest-thread scheme as the fields above, used by the second tab's
        /// search, paging and full export.
        /// </summary>
        DateTime dateStartex;
        DateTime dateEndex;
        int pageSizeex;
        int currentPageex;
        string platenumberex;
        string boxidex;
        String operatoridex = "";
        Thread bindThreadex;
        /// <summary>
        /// Sets both date ranges to today at midnight through tomorrow at midnight, binds the
        /// collections and hooks each pager so that changing its page runs that tab's search again.
        /// </summary>
        public TempCarChargeRecordControl()
        {
            InitializeComponent();

            this.datestart.Value = DateTime.Now.Date;
            this.dateend.Value = DateTime.Now.Date.AddDays(1);
            this.dgincar.ItemsSource = _ParkOrders;
            this.cbuser.ItemsSource = _SysUsers;
            this.cbbox.ItemsSource = _ParkBoxs;
            this.myDataPager.PageSize = 50;
            this.myDataPager.OnPageChanged += new EventHandler(myDataPager_OnPageChanged);

            this.datestartex.Value = DateTime.Now.Date;
            this.dateendex.Value = DateTime.Now.Date.AddDays(1);
            this.dgincarex.ItemsSource = _ParkOrdersex;
            this.cbuserex.ItemsSource = _SysUsers;
            this.myDataPagerex.PageSize = 50;
            this.myDataPagerex.OnPageChanged += new EventHandler(myDataPagerex_OnPageChanged);
        }

        /// <summary>
        /// Clearing first keeps the lists from filling up twice if Loaded is raised again. Each
        /// list begins with a placeholder labelled for "all" whose ID is empty; selecting index 0
        /// picks it, so the casts of SelectedItem in BindData and BindDataex have an item to read.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _SysUsers.Clear();
            _ParkBoxs.Clear();
            _SysUsers.Add(new SysUser { UserName = "全部", RecordID = "" });
            _ParkBoxs.Add(new ParkBox { BoxName = "全部", BoxID = "" });
            foreach (SysUser sysuser in ShareData.SysUsers.Values)
            {
                _SysUsers.Add(sysuser);
            }
            foreach (ParkBox Parkbox in ShareData.Boxs.Values)
            {
                _ParkBoxs.Add(Parkbox);
            }
            cbbox.SelectedIndex = 0;
            cbuser.SelectedIndex = 0;
            cbuserex.SelectedIndex = 0;
        }

        private void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();
        }

        private void myDataPagerex_OnPageChanged(object sender, EventArgs e)
        {
            BindDataex();
        }

        /// <summary>
        /// Runs on the UI thread: it checks the dates, empties the grid, captures the page and
        /// filters, shows the wait indicator and hands the query to a new background thread.
        /// Assigning bindThread before Start means any worker still running sees it is stale.
        /// </summary>
        private void BindData()
        {
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                MessageHelper.Show("请选择时间", MessageType.Hint, 5);
                return;
            }
            _ParkOrders.Clear();
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            // Index 0 of cbOrderPayWay gives -1 and index 2 gives 1; cbReleaseType below uses the
            // same minus-one mapping.
            OnLineOffLine = cbOrderPayWay.SelectedIndex - 1;
            // Value is nullable. The check at the top of the method returns early when a date
            // picker is cleared.
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            platenumber = txtlp.Text;
            boxid = (cbbox.SelectedItem as ParkBox).BoxID;
            releaseType = cbReleaseType.SelectedIndex - 1;
            IsDifforder = chkDiffOrder.IsChecked.Value;
            IsUnConfirmorder =chkUncomfrimOrder.IsChecked.Value;
            operatorid = (cbuser.SelectedItem as SysUser).RecordID;
            logingwait.Visibility = Visibility.Visible;
            Thread search = new Thread(DoBindData);
            search.IsBackground = true;
            bindThread = search;
            search.Start();
        }

        /// <summary>
        /// Runs on a worker thread and never touches controls directly; every UI change is queued
        /// with BeginInvoke and starts by checking that this thread is still the current search.
        /// </summary>
        private void DoBindData()
        {
            Thread self = Thread.CurrentThread;
            try
            {
                InParams inp = new InParams
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    OnLineOffLine = OnLineOffLine,
                    StartTime = dateStart,
                    EndTime = dateEnd,
                    Zero = false,
                    PlateNumber = platenumber,
                    BoxID = boxid,
                    IsNoConfirm = IsUnConfirmorder,
                    DiffAmount = IsDifforder,
                    OutOperator = operatorid,
                    ReleaseType = releaseType,
                    ReportType = Common.Entities.Enum.ReportType.临时车缴费统计
                };
                var orderModel = Common.Services.Statistics.StatisticsServices.Search_TempPays(inp,pageSize, currentPage);
                // The pager's record count is set first so paging reflects the new total; the
                // callbacks are queued in order, ahead of the rows.
                this.Dispatcher.BeginInvoke(new Action(() => { if (bindThread != self) return; myDataPager.RecordCount = orderModel.Total; }));
                
                foreach (ParkOrder orderControl in orderModel.OrderList)
                {
                    // An order with no exit time gets a not-yet-exited label whatever its
                    // ReleaseType. Otherwise codes 0 to 3 each get a label, and any other code
                    // keeps the StrReleaseType returned by the service.
                    if (orderControl.ExitTime == DateTime.MinValue)
                    {
                        orderControl.StrReleaseType = "车辆未出场";
                    }
                    else
                    {
                        if (orderControl.ReleaseType == 0)
                        {
                            orderControl.StrReleaseType = "正常放行";
                        }
                        else if (orderControl.ReleaseType == 1)
                        {
                            orderControl.StrReleaseType = "收费放行";
                        }
                        else if (orderControl.ReleaseType == 2)
                        {
                            orderControl.StrReleaseType = "免费放行";
                        }
                        else if (orderControl.ReleaseType == 3)
                        {
                            orderControl.StrReleaseType = "异常放行";
                        }
                    }
                    orderControl.PayWayName = EnumHelper.GetDescription(orderControl.PayWay);
                    orderControl.OrderSourceName = EnumHelper.GetDescription(orderControl.OrderSource);

                    this.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             if (bindThread != self) return;
                             // Scaling happens here, after the staleness check, so only orders
                             // actually shown are changed. For example, Amount 10 with a scale of
                             // 0.5 appears as 5.
                             ScaleAmounts(orderControl);
                             _ParkOrders.Add(orderControl);
                         }));
                }
                // The four summed totals come from a separate count query with the same
                // parameters, so they cover every matching order, not just the current page.
                var amoutmodel = Common.Services.Statistics.StatisticsServices.Search_TempPayCount(inp);
                this.Dispatcher.BeginInvoke(new Action(() => {
                    if (bindThread != self) return;
                    txtAmount.Text = (amoutmodel.YS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    txtSSAmount.Text = (amoutmodel.SS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    txtUnpayAmount.Text = (amoutmodel.WS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    txtDiscount.Text = (amoutmodel.ZK * ShareData.LoginUser.DisPlayFeeScale).ToString();
                }));
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error(ex);
            }
            // Sits outside the try so the wait indicator is hidden whether the query succeeded or
            // threw.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (bindThread != self) return;
                logingwait.Visibility = Visibility.Hidden;
            }));
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Exports only what dgincar currently holds, which is the current page.
        /// </summary>
        private void btnExport_Click(Object sender, RoutedEventArgs e)
        {

            if (ExcelHelper.ExportDataGridSaveAs(true,dgincar))
            {
                MessageHelper.Show("导出成功", MessageType.Hint,5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Hint, 5); ;
            }
        }

        /// <summary>
        /// The White branch matters as well as the two colours, because a DataGrid can reuse a row
        /// container that an earlier order coloured. Code 3 shows orange and code 2 yellow.
        /// </summary>
        private void Dgincar_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            ParkOrder curOrd = e.Row.DataContext as ParkOrder;
            if (curOrd == null)
                return;
            if (curOrd.ReleaseType == 3)
            {
                e.Row.Foreground = Brushes.Orange;
            }
            else if (curOrd.ReleaseType == 2)
            {
                e.Row.Foreground = Brushes.Yellow;
            }
            else
            {
                e.Row.Foreground = Brushes.White;
            }
        }

        /// <summary>
        /// Runs the query on the UI thread, using the last search's snapshot. It passes the pager's
        /// RecordCount as the page size with page 1, so every matching order comes back in one
        /// page.
        /// </summary>
        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            InParams inp = new InParams
            {
                ParkingID = ShareData.Parkinfo.PKID,
                OnLineOffLine = OnLineOffLine,
                StartTime = dateStart,
                EndTime = dateEnd,
                Zero = false,
                PlateNumber = platenumber,
                BoxID = boxid,
                IsNoConfirm = IsUnConfirmorder,
                DiffAmount = IsDifforder,
                OutOperator = operatorid,
                ReleaseType = releaseType,
                ReportType = Common.Entities.Enum.ReportType.临时车缴费统计
            };
            var orderModel = Common.Services.Statistics.StatisticsServices.Search_TempPays(inp,myDataPager.RecordCount, 1);

            // The amounts are multiplied by DisPlayFeeScale, as in the grid.
            foreach (ParkOrder orderControl in orderModel.OrderList)
            {
                orderControl.PayWayName = EnumHelper.GetDescription(orderControl.PayWay);
                ScaleAmounts(orderControl);
                // Unlike the grid path, there is no check for a missing exit time here; codes 0 to
                // 3 get labels and other codes keep the value from the service.
                if (orderControl.ReleaseType == 0)
                {
                    orderControl.StrReleaseType = "正常放行";
                }
                else if (orderControl.ReleaseType == 1)
                {
                    orderControl.StrReleaseType = "收费放行";
                }
                else if (orderControl.ReleaseType == 2)
                {
                    orderControl.StrReleaseType = "免费放行";
                }
                else if (orderControl.ReleaseType == 3)
                {
                    orderControl.StrReleaseType = "异常放行";
                }
            }

            // Keys are ParkOrder property names and values are the column headers used by
            // ExcelHelperEx; properties not listed are left out of the file.
            System.Collections.Generic.Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("OrderNo", "订单编号");
            dic.Add("PlateNumber", "车牌号码");
            dic.Add("Amount", "金额");
            dic.Add("PayAmount", "已付金额");
            dic.Add("UnPayAmount", "未付金额");
            dic.Add("DiscountAmount", "折扣金额");
            dic.Add("LongTime", "停车时长");
            dic.Add("EntranceTime", "入场时间");
            dic.Add("ExitTime", "出场时间");
            dic.Add("StrReleaseType", "放行类型");
            dic.Add("PayWayName", "支付方式");
            dic.Add("PayTime", "缴费时间");
            dic.Add("CarModelName", "车型");
            dic.Add("Operator", "操作人");
            dic.Add("Remark", "备注");
            ExcelHelperEx.ExportToExcel(orderModel.OrderList, dic.ToList(), "临停缴费");
        }
        #region 异常未收费统计

        private void btnSearchex_Click(object sender, RoutedEventArgs e)
        {
            BindDataex();
        }

        /// <summary>
        /// Same colouring as Dgincar_LoadingRow, applied to the second tab's grid.
        /// </summary>
        private void Dgincarex_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            ParkOrder curOrd = e.Row.DataContext as ParkOrder;
            if (curOrd == null)
                return;
            if (curOrd.ReleaseType == 3)
            {
                e.Row.Foreground = Brushes.Orange;
            }
            else if (curOrd.ReleaseType == 2)
            {
                e.Row.Foreground = Brushes.Yellow;
            }
            else
            {
                e.Row.Foreground = Brushes.White;
            }
        }

        private void btnExportex_Click(Object sender, RoutedEventArgs e)
        {

            if (ExcelHelper.ExportDataGridSaveAs(true, dgincarex))
            {
                MessageHelper.Show("导出成功", MessageType.Hint, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Hint, 5); ;
            }
        }

        /// <summary>
        /// Same full-export approach as btnExportAll_Click, but with the second tab's snapshot and
        /// the same fixed filters as DoBindDataex. It sets no release-type labels, and its column
        /// list has no paid, unpaid or release-type columns.
        /// </summary>
        private void btnExportAllex_Click(object sender, RoutedEventArgs e)
        {
            InParams inp = new InParams
            {
                ParkingID = ShareData.Parkinfo.PKID,
                StartTime = dateStartex,
                EndTime = dateEndex,
                OnLineOffLine = -1,
                ReleaseType = -1,
                Zero = false,
                PlateNumber = platenumberex,
                BoxID = boxidex,
                IsNoConfirm = true,
                DiffAmount = false,
                OutOperator = operatoridex,
                ReportType = Common.Entities.Enum.ReportType.临时车缴费统计
            };
            var orderModel = Common.Services.Statistics.StatisticsServices.Search_TempPays(inp,myDataPagerex.RecordCount, 1);
            foreach (ParkOrder orderControl in orderModel.OrderList)
            {
                orderControl.PayWayName = EnumHelper.GetDescription(orderControl.PayWay);
                ScaleAmounts(orderControl);
            }

            System.Collections.Generic.Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("OrderNo", "订单编号");
            dic.Add("PlateNumber", "车牌号码");
            dic.Add("Amount", "金额");
            dic.Add("DiscountAmount", "折扣金额");
            dic.Add("PayWayName", "支付方式");
            dic.Add("LongTime", "停车时长");
            dic.Add("EntranceTime", "入场时间");
            dic.Add("ExitTime", "出场时间");
            dic.Add("PayTime", "缴费时间");
            dic.Add("CarModelName", "车型");
            dic.Add("Operator", "操作人");
            dic.Add("Remark", "备注");
            ExcelHelperEx.ExportToExcel(orderModel.OrderList, dic.ToList(), "异常未收费");
        }

        /// <summary>
        /// Unlike BindData, it does not check the dates for null, and it always sends an empty box
        /// ID; only the date range, plate number and operator come from the controls.
        /// </summary>
        private void BindDataex()
        {
            _ParkOrdersex.Clear();
            pageSizeex = myDataPagerex.PageSize;
            currentPageex = myDataPagerex.CurrentPage;
            dateStartex = datestartex.Value.Value;
            dateEndex = dateendex.Value.Value;
            platenumberex = txtlpex.Text;
            boxidex = "";
            operatoridex = (cbuserex.SelectedItem as SysUser).RecordID;
            logingwaitex.Visibility = Visibility.Visible;
            Thread search = new Thread(DoBindDataex);
            search.IsBackground = true;
            bindThreadex = search;
            search.Start();
        }

        /// <summary>
        /// Mirrors DoBindData with fixed filters: OnLineOffLine and ReleaseType -1, IsNoConfirm
        /// true and DiffAmount false. It sets no release-type labels, and its summary shows two of
        /// the four totals.
        /// </summary>
        private void DoBindDataex()
        {
            Thread self = Thread.CurrentThread;
            try
            {
                InParams inp = new InParams
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    OnLineOffLine = -1,
                    ReleaseType = -1,
                    StartTime = dateStartex,
                    EndTime = dateEndex,
                    Zero = false,
                    PlateNumber = platenumberex,
                    BoxID = boxidex,
                    IsNoConfirm = true,
                    DiffAmount = false,
                    OutOperator = operatoridex,
                    ReportType = Common.Entities.Enum.ReportType.临时车缴费统计
                };
                var orderModel = Common.Services.Statistics.StatisticsServices.Search_TempPays(inp,pageSizeex, currentPageex);
                // The record count set here is also what btnExportAllex_Click later uses as its
                // page size.
                this.Dispatcher.BeginInvoke(new Action(() => { if (bindThreadex != self) return; myDataPagerex.RecordCount = orderModel.Total; }));

                foreach (ParkOrder orderControl in orderModel.OrderList)
                {
                    orderControl.PayWayName = EnumHelper.GetDescription(orderControl.PayWay);
                    orderControl.OrderSourceName = EnumHelper.GetDescription(orderControl.OrderSource);

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (bindThreadex != self) return;
                        ScaleAmounts(orderControl);
                        _ParkOrdersex.Add(orderControl);
                    }));
                }
                var amoutmodel = Common.Services.Statistics.StatisticsServices.Search_TempPayCount(inp);
                // Only two totals are shown on this tab; both are scaled the same way as the grid
                // amounts.
                this.Dispatcher.BeginInvoke(new Action(() => {
                    if (bindThreadex != self) return;
                    txtAmountex.Text = (amoutmodel.YS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    txtDiscountex.Text = (amoutmodel.ZK * ShareData.LoginUser.DisPlayFeeScale).ToString();
                }));
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error(ex);
            }
            // Hides the wait indicator only if no newer search has started, since that search's
            // worker owns the indicator now.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (bindThreadex != self) return;
                logingwaitex.Visibility = Visibility.Hidden;
            }));
        }
        #endregion

        /// <summary>
        /// 金额按显示比例换算，与表格显示一致
        /// </summary>
        private static void ScaleAmounts(ParkOrder order)
        {
            // Changes the order in place, so calling it twice on the same object scales the
            // amounts twice; each caller applies it once per order fetched.
            order.Amount = order.Amount * ShareData.LoginUser.DisPlayFeeScale;
            order.DiscountAmount = order.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
            order.UnPayAmount = order.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
            order.PayAmount = order.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
        }
    }
}
