/*
 * Queries, pages, totals and exports stored-value car payment orders for the current parking lot.
 * BindData copies the filter controls into fields on the UI thread and starts a background thread
 * running DoBindData. DoBindData calls StatisticsServices for one page of orders and for the
 * totals, then sends every UI update back through Dispatcher.BeginInvoke. Export-all reuses the
 * filter fields saved by the last query, not the current control values. Every amount shown or
 * exported is first multiplied by the login user's DisPlayFeeScale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ParkSetting.Common;
using Framework.Controls;
using Common.Services.Statistics;
using Common.Entities;
using Common.Entities.Parking;
using Common.Entities.Other;
using Common.Entities.Statistics;
using Common.Entities.Enum;
using Framework.Utils.Helpers;
using System.Threading;
using Framework.Utils.Enums;
using System.Collections.ObjectModel;
using Common.Utilities;
using Common.Utilities.Helpers;
using System.Windows.Threading;



namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// ValueCarPayRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class ValueCarPayRecordControl : UserControl
    {
        /// <summary>
        /// These filter fields are written by BindData on the UI thread and then read by the
        /// background thread and by btnExportAll_Click, so both see the filters as they were at the
        /// last query.
        /// </summary>
        private DateTime dateStart;
        private DateTime dateEnd;
        private int pageSize;
        private int currentPage;
        private string platenumber;
        private string boxid;

        private ObservableCollection<ParkOrder> _ParkOrders = new ObservableCollection<ParkOrder>();
        private ObservableCollection<SysUser> _SysUsers = new ObservableCollection<SysUser>();
        private ObservableCollection<ParkBox> _ParkBoxs = new ObservableCollection<ParkBox>();
        /// <summary>
        /// Both are a combo index minus one, so the first combo entry gives -1.
        /// </summary>
        private int OnLineOffLine = -1, releaseType = 0;
        private bool IsDifforder = false;
        private bool IsUnConfirmorder = false;
        private string operatorid = "";

        /// <summary>
        /// The default range runs from today's midnight to tomorrow's midnight, pages hold 50 rows,
        /// and each page change runs the query again.
        /// </summary>
        public ValueCarPayRecordControl()
        {
            InitializeComponent();
            this.datestart.Value = DateTime.Now.Date;
            this.dateend.Value = DateTime.Now.Date.AddDays(1);
            this.dgincar.ItemsSource = _ParkOrders;
            this.cbuser.ItemsSource = _SysUsers;
            this.cbbox.ItemsSource = _ParkBoxs;
            this.myDataPager.PageSize = 50;

            this.myDataPager.OnPageChanged += new EventHandler(myDataPager_OnPageChanged);
        }

        /// <summary>
        /// Both lists are cleared first so that a repeated Loaded event does not add duplicates.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //绑定操作员
            this._SysUsers.Clear();
            this._ParkBoxs.Clear();
            // The "全部" entries carry an empty id and are selected below, so an untouched combo
            // passes an empty RecordID or BoxID to the query.
            this._SysUsers.Add(new SysUser() { UserName = "全部", RecordID = "" });
            this._ParkBoxs.Add(new ParkBox { BoxName = "全部", BoxID = "" });
            foreach (SysUser user in ShareData.SysUsers.Values)
            {
                _SysUsers.Add(user);
            }
            //绑定收费站
            foreach (ParkBox box in ShareData.Boxs.Values)
            {
                _ParkBoxs.Add(box);
            }
            this.cbbox.SelectedIndex = 0;
            this.cbuser.SelectedIndex = 0;
        }

        private void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// 绑定车辆数据
        /// </summary>
        private void BindData()
        {
            _ParkOrders.Clear();

            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            // For example, SelectedIndex 0 gives -1 and SelectedIndex 2 gives 1.
            OnLineOffLine = cbOrderPayWay.SelectedIndex - 1;
            // Both date pickers must hold a value, because .Value.Value is read without a check.
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            platenumber = txtlp.Text;
            // A box must be selected for this cast and the BoxID read to succeed; Window_Loaded
            // selects index 0.
            boxid = (cbbox.SelectedItem as ParkBox).BoxID;
            releaseType = cbReleaseType.SelectedIndex - 1;
            IsDifforder = chkDiffOrder.IsChecked.Value;
            IsUnConfirmorder = chkUncomfrimOrder.IsChecked.Value;
            operatorid = (cbuser.SelectedItem as SysUser).RecordID;
            // The loading overlay stays visible until DoBindData hides it at its end.
            logingwait.Visibility = Visibility.Visible;
            // The query runs on a background thread so the window stays responsive; IsBackground
            // lets the application exit while a query is still running.
            Thread thread = new Thread(new ThreadStart(DoBindData));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs off the UI thread, so it never touches controls directly and routes every update
        /// through the Dispatcher.
        /// </summary>
        private void DoBindData()
        {
            try
            {
                InParams inparams = new InParams()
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
                    ReportType = ReportType.储值车缴费
                };
                // Fetches only page currentPage of size pageSize; pagination.Total is the full
                // match count used by the pager.
                Pagination pagination = StatisticsServices.Search_RechargePays(inparams, this.pageSize, this.currentPage);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.myDataPager.RecordCount = pagination.Total;
                }));
                foreach (ParkOrder item in pagination.OrderList)
                {
                    // Release codes 0 to 3 get a display label; any other code leaves
                    // StrReleaseType as the service returned it.
                    if (item.ReleaseType == 0)
                    {
                        item.StrReleaseType = "正常放行";
                    }
                    else if (item.ReleaseType == 1)
                    {
                        item.StrReleaseType = "收费放行";
                    }
                    else if (item.ReleaseType == 2)
                    {
                        item.StrReleaseType = "免费放行";
                    }
                    else if (item.ReleaseType == 3)
                    {
                        item.StrReleaseType = "异常放行";
                    }
                    // Each order is scaled and added on the UI thread because the grid is bound to
                    // _ParkOrders. The foreach variable is fresh for each iteration, so every
                    // closure adds its own order.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        //应缴金额/已缴金额按显示比例换算
                        ScaleAmounts(item);
                        this._ParkOrders.Add(item);
                    }));
                }
                // Totals come from a separate query with the same parameters, so they cover every
                // matching order and not just the current page.
                AmoutModel amoutModel = StatisticsServices.Search_RechargePayCount(inparams);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //应缴金额/已缴金额按显示比例换算
                    this.txtAmount.Text = (amoutModel.YS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    this.txtSSAmount.Text = (amoutModel.SS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    this.txtUnpayAmount.Text = (amoutModel.WS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    this.txtDiscount.Text = (amoutModel.ZK * ShareData.LoginUser.DisPlayFeeScale).ToString();
                }));
            }
            catch (Exception ex)
            {
                // A failed query is only logged; rows and totals already queued still appear.
                LogerHelper.Loger.Error(ex);
            }
            // Placed after the try/catch so the overlay is hidden on failure as well.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = Visibility.Collapsed;
            }));
        }

        //查询
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }
        //导出当前信息
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports only the rows currently in the grid, which means the current page, already
            // scaled.
            if (ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                MessageHelper.Show("导出成功", MessageType.Information, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Information, 5);
            }
        }
        //导出全部
        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            // Uses the filter fields from the last BindData, so changes made to the controls since
            // then are ignored.
            InParams inparams = new InParams()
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
                ReportType = ReportType.储值车缴费
            };
            // Requests one page as large as the last counted total, which fetches every matching
            // order in one synchronous call on the UI thread.
            Pagination pagination = StatisticsServices.Search_RechargePays(inparams, this.myDataPager.RecordCount, 1);
            foreach (ParkOrder item in pagination.OrderList)
            {
                if (item.ReleaseType == 0)
                {
                    item.StrReleaseType = "正常放行";
                }
                else if (item.ReleaseType == 1)
                {
                    item.StrReleaseType = "收费放行";
                }
                else if (item.ReleaseType == 2)
                {
                    item.StrReleaseType = "免费放行";
                }
                else if (item.ReleaseType == 3)
                {
                    item.StrReleaseType = "异常放行";
                }
                // These are fresh objects that the grid never showed, so they are scaled here once
                // to match the grid.
                ScaleAmounts(item);
            }
            // Keys are ParkOrder property names and values are the column headers used in the
            // export.
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("OrderNo","订单编号");
            headers.Add("PlateNumber", "车牌号码");
            headers.Add("Amount", "金额");
            headers.Add("PayAmount", "已付金额");
            headers.Add("UnPayAmount", "未付金额");
            headers.Add("DiscountAmount", "折扣金额");
            headers.Add("LongTime", "停车时长");
            headers.Add("EntranceTime", "入场时间");
            headers.Add("ExitTime", "出场时间");
            headers.Add("StrReleaseType", "放行类型");
            headers.Add("PayWayName", "支付方式");
            headers.Add("PayTime", "缴费时间");
            headers.Add("CarModelName", "车型");
            headers.Add("Operator", "操作人");
            headers.Add("Remark", "备注");
            // The title string names the export; the last argument is passed as null.
            ExcelHelperEx.ExportToExcel<ParkOrder>(pagination.OrderList, headers.ToList(), "储值车缴费", null);
        }

        /// <summary>
        /// 金额按显示比例换算，与表格显示一致
        /// </summary>
        private static void ScaleAmounts(ParkOrder order)
        {
            // Multiplies in place, so each order must go through this only once; for example, with
            // a scale of 100, an Amount of 5 becomes 500, and a second call would make it 50000.
            order.Amount = order.Amount * ShareData.LoginUser.DisPlayFeeScale;
            order.DiscountAmount = order.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
            order.UnPayAmount = order.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
            order.PayAmount = order.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
        }
    }
}
