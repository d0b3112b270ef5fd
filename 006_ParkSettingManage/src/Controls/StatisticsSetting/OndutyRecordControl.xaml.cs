/*
 * A WPF control that lists shift handover records for one chosen box and an optional operator
 * within a date range, totalling vehicle counts and payments for each shift into grid rows that
 * can be exported. On load, the box and operator combo boxes are filled from ShareData. The query
 * button runs BindData on the UI thread, which copies the filter values into fields and starts a
 * worker thread running DoBindData. DoBindData checks the date span, calls Getchangeshift to query
 * the service classes, and passes each resulting row back to the UI thread through
 * Dispatcher.BeginInvoke. LoadingRow then colours each grid row by its difference amount.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Common.Entities;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Services.Park;
using System.Collections.Generic;
using Common.Utilities;
using Common.Utilities.Helpers;
using ParkSetting.Common;
using Framework.Controls;
using System.Threading;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;
using System.Windows.Media;
using ChangeShift = Common.Entities.Statistics.Statistics_ChangeShift;
namespace ParkSettingManage.Controls.StatisticsSetting
{
    /// <summary>
    /// OndutyRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class OndutyRecordControl : UserControl
    {
        /// <summary>
        /// Source for the grid, bound once in the constructor; rows are added only inside
        /// Dispatcher callbacks, so this collection changes on the UI thread.
        /// </summary>
        private ObservableCollection<Statistics_ChangeShift> _Statistics_ChangeShifts = new ObservableCollection<Statistics_ChangeShift>();
        /// <summary>
        /// Box list for cbbox, filled from ShareData on load with no "all" entry, so index 0 is the
        /// first real box.
        /// </summary>
        private ObservableCollection<ParkBox> _ParkBoxs = new ObservableCollection<ParkBox>();
        /// <summary>
        /// Operator list for cbuser; its first item is a placeholder with an empty RecordID, which
        /// Getchangeshift treats as "no operator filter".
        /// </summary>
        private ObservableCollection<SysUser> _SysUser = new ObservableCollection<SysUser>();
        /// <summary>
        /// These four fields hold the filter values that BindData reads from the controls on the UI
        /// thread, so the worker thread never touches the controls; a second query started before
        /// the first ends overwrites them.
        /// </summary>
        private DateTime dateStart;
        private DateTime dateEnd;
        private string boxid;
        private string userid;
        public OndutyRecordControl()
        {
            InitializeComponent();
            Loaded += OndutyRecordControl_Loaded;
            // Default range starts seven days ago at midnight and ends at tomorrow's midnight, so
            // today is included: eight whole days in all.
            this.datestart.Value = DateTime.Now.Date.AddDays(-7);
            this.dateend.Value = DateTime.Now.Date.AddDays(1);
            // ItemsSource is set once here; later updates change the collections in place rather
            // than replacing them.
            dgincar.ItemsSource = _Statistics_ChangeShifts;
            cbbox.ItemsSource = _ParkBoxs;
            cbuser.ItemsSource = _SysUser;
        }

        /// <summary>
        /// Both lists are cleared first because Loaded can fire again when the control is
        /// reattached, which would otherwise add duplicates.
        /// </summary>
        private void OndutyRecordControl_Loaded(object sender, RoutedEventArgs e)
        {
            _ParkBoxs.Clear();
            _SysUser.Clear();
            // Added before the real users so that SelectedIndex 0 below selects it and the default
            // query covers every operator.
            _SysUser.Add(new SysUser {UserName = "全部",RecordID = "" });
            foreach (var box in ShareData.Boxs.Values)
            {
                _ParkBoxs.Add(box);
            }

            foreach (var user in ShareData.SysUsers.Values)
            {
                _SysUser.Add(user);
            }

            this.cbbox.SelectedIndex = 0;
            this.cbuser.SelectedIndex = 0;
        }
        #region 方法
        /// <summary>
        /// 绑定视图数据集
        /// </summary>
        private void BindData()
        {

            // Old rows are removed before the worker starts, so a failed or rejected query leaves
            // an empty grid rather than stale data.
            _Statistics_ChangeShifts.Clear();
            //查询通道
            dateStart = (DateTime) this.datestart.Value;
            dateEnd = (DateTime) this.dateend.Value;
            // The wait indicator is hidden again by DoBindData on each path that finishes the
            // query.
            this.logingwait.Visibility = Visibility.Visible;
            boxid = (this.cbbox.SelectedItem as ParkBox).BoxID;
            userid = (this.cbuser.SelectedItem as SysUser).RecordID;
            // Service calls run off the UI thread to keep the window responsive; IsBackground lets
            // the process exit without waiting for a running query.
            var thd = new Thread(DoBindData);
            thd.IsBackground = true;
            thd.Start();
        }
        private void DoBindData()
        {
            try
            {
                // The parameters object is used here only to carry the times for the span check
                // and the query call.
                var parm = new InParams { ParkingID = ShareData.Parkinfo.PKID, StartTime = dateStart, EndTime = dateEnd };
                // Spans over 365 days are rejected, e.g. 1 March to 2 March of the next year is
                // 366 days; the indicator is hidden in the same callback because this early return
                // skips the final one.
                if ((parm.EndTime - parm.StartTime).TotalDays > 365)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.logingwait.Visibility = Visibility.Collapsed;
                        MessageHelper.Show("查询时间跨度不能超过一年");
                    }));
                    return;
                }
                // Null means the box had no shift records in the window; an empty list means every
                // record was filtered out by operator.
                var res = Getchangeshift(boxid, userid, parm.StartTime, parm.EndTime);
                if (res != null)
                {
                    foreach (var statistics in res)
                    {
                        
                        // Each row gets its own queued callback; callbacks at the same priority
                        // run in order, so rows appear in the order the list returned them.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this._Statistics_ChangeShifts.Add(statistics);
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so any rows already queued still appear and the user
                // sees no message.
                LogerHelper.Loger.Error(ex);
            }
            // Runs after success and after a caught exception, so the indicator never stays
            // visible in those cases.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// For each shift record of the box that falls in the query window, builds one ChangeShift
        /// row whose counts and amounts cover that shift's own working period rather than the whole
        /// query window. Amounts are summed raw and multiplied by the display scale only at the
        /// end.
        /// </summary>
        private List<ChangeShift> Getchangeshift(string boxid, string userid, DateTime starttime, DateTime endtime)
        {
            List<ChangeShift> changeShifts = new List<ChangeShift>();
            List<ParkChangeshiftrecord> changeshiftrecords =
                ParkChangeshiftrecordServices.GetChangeShiftRecordByBoxid(boxid, starttime, endtime);
            // Returning null here, not an empty list, is what DoBindData checks before adding
            // rows.
            if (changeshiftrecords == null || changeshiftrecords.Count == 0)
            {
                return null;
            }
            //查询每个交接班时间段的统计数据
            foreach (var onduty in changeshiftrecords)
            {
                var statisticse = new ChangeShift
                {
                    BoxID = onduty.BoxID,
                    ParkingName = ShareData.Parkinfo.PKName,
                    StartWorkTime = onduty.StartWorkTime,
                    EndWorkTime = onduty.EndWorkTime,
                    ParkingID = ShareData.Parkinfo.PKID,
                    AdminID = onduty.UserID,
                    ChangeShiftID =  onduty.RecordID
                };
                // If the operator is not in ShareData, AdminName is left unset while AdminID still
                // holds the raw UserID.
                var user = ShareData.SysUsers.Values.Find(s => s.RecordID == onduty.UserID);
                if (user != null)
                {
                    statisticse.AdminName = user.UserName;
                }
                //userid不为全部的话，changeshiftrecords集中不属于指定收费员的交接班数据
                if (!userid.IsEmpty() && userid != "-1" && userid != statisticse.AdminID)
                {
                    // The operator filter is applied after the box query, so a skipped shift
                    // triggers none of the per-shift count and order queries below; for example, a
                    // filter of "5" skips a shift whose UserID is "7".
                    continue;
                }
                 //如果没有交班时间就用现在
                var starttime1 = onduty.StartWorkTime;
                var endtime1 = onduty.EndWorkTime;
                // An unset EndWorkTime equals DateTime.MinValue; without this substitution the
                // range would end before it starts and the counts would come back empty.
                if (onduty.EndWorkTime == DateTime.MinValue)
                {
                    endtime1 = DateTime.Now;
                }
                // Counts use the boxid argument, the selected box, together with the shift's own
                // start and end.
                statisticse.Entrance_Count = ParkIORecordServices.EntranceCountByBox(boxid, starttime1, endtime1);
                statisticse.Exit_Count = ParkIORecordServices.ExitCountByBox(boxid, starttime1, endtime1);
                // Each KeyName from "0" to "4" fills one card-type field; other keys are ignored,
                // and fields without a matching row keep their default value.
                var incardtypecounts = ParkIORecordServices.GetInCardTypeByBoxID(boxid, starttime1, endtime1);
                if (incardtypecounts != null && incardtypecounts.Count > 0)
                {
                    foreach (KeyValue strings in incardtypecounts)
                    {
                        switch (strings.KeyName)
                        {
                            case "0":
                                statisticse.VIPCard = strings.Key_Value;
                                break;
                            case "1":
                                statisticse.StordCard = strings.Key_Value;
                                break;
                            case "2":
                                statisticse.MonthCard = strings.Key_Value;
                                break;
                            case "3":
                                statisticse.TempCard = strings.Key_Value;
                                break;
                            case "4":
                                statisticse.JobCard = strings.Key_Value;
                                break;
                        }
                    }
                }

                // Same pattern for release types: keys "0" to "3" fill one field each, and the
                // default case ignores the rest.
                var releasetypescount = ParkIORecordServices.GetReleaseTypeByBox(boxid, starttime1, endtime1);
                if (releasetypescount != null && releasetypescount.Count > 0)
                {
                    foreach (var strings in releasetypescount)
                    {
                        switch (strings.KeyName)
                        {
                            case "0":
                                statisticse.ReleaseType_Normal = strings.Key_Value;
                                break;
                            case "1":
                                statisticse.ReleaseType_Charge = strings.Key_Value;
                                break;
                            case "2":
                                statisticse.ReleaseType_Free = strings.Key_Value;
                                break;
                            case "3":
                                statisticse.ReleaseType_Catch = strings.Key_Value;
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Orders are looked up by parking ID and the shift's box ID over the shift period,
                // then each order adds into several running totals.
                var tempCars = ParkOrderServices.GetOrdersByBoxID(ShareData.Parkinfo.PKID, onduty.BoxID, starttime1,
                    endtime1);
                if (tempCars != null && tempCars.Count > 0)
                {
                    foreach (var carinfo in tempCars)
                    {
                        //计算应收金额
                        statisticse.Receivable_Amount = statisticse.Receivable_Amount + carinfo.Amount;
                        //计算差异金额
                        statisticse.Diff_Amount = statisticse.Diff_Amount + carinfo.UnPayAmount;
                        //计算实收金额
                        statisticse.Real_Amount = statisticse.Receivable_Amount - statisticse.Diff_Amount;
                        // Sorts each order's PayAmount by payment channel. For cash and the four
                        // online channels, discounts are counted only when DiscountAmount is above
                        // zero, but Free orders always add to Discount_Count, even with a zero
                        // discount. Payment ways not listed here add only to the receivable and
                        // difference totals.
                        switch (carinfo.PayWay)
                        {
                            case OrderPayWay.Cash:
                                statisticse.Cash_Amount = statisticse.Cash_Amount + carinfo.PayAmount;
                                statisticse.Cash_Count++;
                                if (carinfo.DiscountAmount > 0)
                                {
                                    statisticse.CashDiscount_Amount += carinfo.DiscountAmount;
                                    statisticse.CashDiscount_Count++;
                                    statisticse.Discount_Amount += carinfo.DiscountAmount;
                                    statisticse.Discount_Count++;
                                }
                                break;
                            case OrderPayWay.OnlineCashe:
                            case OrderPayWay.OnlineWxzf:
                            case OrderPayWay.OnlineAlizf:
                            case OrderPayWay.Alioutcharge:
                                statisticse.OnLine_Amount += carinfo.PayAmount;
                                statisticse.OnLine_Count++;
                                if (carinfo.DiscountAmount > 0)
                                {
                                    statisticse.OnLineDiscount_Amount += carinfo.DiscountAmount;
                                    statisticse.OnLineDiscount_Count++;
                                    statisticse.Discount_Amount += carinfo.DiscountAmount;
                                    statisticse.Discount_Count++;
                                }
                                break;
                            case OrderPayWay.Free:
                                statisticse.Discount_Amount += carinfo.DiscountAmount;
                                statisticse.Discount_Count++;
                                break;
                            case OrderPayWay.StordCard:
                                statisticse.StordCard_Amount += carinfo.PayAmount;
                                statisticse.StordCard_Count++;
                                break;
                        }
                        // A second, independent split by order type, so one order's PayAmount is
                        // counted both in a channel total above and in a type total here. For
                        // example, a cash Temp order paying 10 adds 10 to Cash_Amount and 10 to
                        // Temp_Amount. Vip orders add only a count, never an amount.
                        switch (carinfo.OrderType)
                        {
                            case OrderType.Temp:
                            case OrderType.ForceTemp:
                                switch (carinfo.PayWay)
                                {
                                    case OrderPayWay.Cash:
                                        statisticse.Temp_Amount =
                                            statisticse.Temp_Amount + carinfo.PayAmount;
                                        statisticse.Temp_Count++;
                                        break;
                                    case OrderPayWay.OnlineCashe:
                                    case OrderPayWay.OnlineWxzf:
                                    case OrderPayWay.OnlineAlizf:
                                    case OrderPayWay.Alioutcharge:
                                        statisticse.OnLineTemp_Amount =
                                            statisticse.OnLineTemp_Amount + carinfo.PayAmount;
                                        statisticse.OnLineTemp_Count = statisticse.OnLineTemp_Count + 1;
                                        break;
                                }
                                break;
                            case OrderType.Month:
                                switch (carinfo.PayWay)
                                {
                                    case OrderPayWay.Cash:
                                        statisticse.MonthCardExtend_Amount = statisticse.MonthCardExtend_Amount +
                                                                             carinfo.PayAmount;
                                        statisticse.MonthCardExtend_Count++;
                                        break;
                                    case OrderPayWay.OnlineCashe:
                                    case OrderPayWay.OnlineWxzf:
                                    case OrderPayWay.OnlineAlizf:
                                    case OrderPayWay.Alioutcharge:
                                        statisticse.OnLineMonthCardExtend_Amount =
                                            statisticse.OnLineMonthCardExtend_Amount +
                                            carinfo.PayAmount;
                                        statisticse.OnLineMonthCardExtend_Count++;
                                        break;
                                }
                                break;
                            case OrderType.Vip:
                                statisticse.VIPExtend_Count++;
                                break;
                            case OrderType.Stord:
                                switch (carinfo.PayWay)
                                {
                                    case OrderPayWay.Cash:
                                        statisticse.StordCardRecharge_Amount =
                                            statisticse.StordCardRecharge_Amount + carinfo.PayAmount;
                                        statisticse.StordCardRecharge_Count++;
                                        break;
                                    case OrderPayWay.OnlineCashe:
                                    case OrderPayWay.OnlineWxzf:
                                    case OrderPayWay.OnlineAlizf:
                                    case OrderPayWay.Alioutcharge:
                                        statisticse.OnLineStordCard_Amount =
                                            statisticse.OnLineStordCard_Amount +
                                            carinfo.PayAmount;
                                        statisticse.OnLineStordCard_Count++;
                                        break;
                                }
                                break;
                        }
                    }
                }
                // The box name is looked up in the combo box's list by the selected box ID and is
                // the same for every row of one query.
                statisticse.BoxName = this._ParkBoxs.Find(b => b.BoxID == boxid).BoxName;
                //计算储值卡现金收款=现金-临时车现金-月卡延期现金
                statisticse.StordCard_CashAmount = statisticse.Cash_Amount - statisticse.Temp_Amount -
                                                   statisticse.MonthCardExtend_Amount;
                //小数点后几位统一转换
                statisticse.CashDiscount_Amount = statisticse.CashDiscount_Amount *
                                                  ShareData.LoginUser.DisPlayFeeScale;
                // Every amount field is multiplied by the same DisPlayFeeScale while counts are
                // left unchanged. For example, with Cash 100, Temp 60 and MonthCardExtend 30 in
                // raw units, StordCard_CashAmount is 10 before scaling, and each of the four
                // values is then scaled alike.
                statisticse.Cash_Amount = statisticse.Cash_Amount * ShareData.LoginUser.DisPlayFeeScale;
                statisticse.Diff_Amount = statisticse.Diff_Amount * ShareData.LoginUser.DisPlayFeeScale;
                statisticse.Discount_Amount = statisticse.Discount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                statisticse.MonthCardExtend_Amount = statisticse.MonthCardExtend_Amount *
                                                     ShareData.LoginUser.DisPlayFeeScale;
                statisticse.OnLineDiscount_Amount = statisticse.OnLineDiscount_Amount *
                                                    ShareData.LoginUser.DisPlayFeeScale;
                statisticse.OnLineMonthCardExtend_Amount = statisticse.OnLineMonthCardExtend_Amount *
                                                           ShareData.LoginUser.DisPlayFeeScale;
                statisticse.OnLineStordCard_Amount = statisticse.OnLineStordCard_Amount *
                                                     ShareData.LoginUser.DisPlayFeeScale;
                statisticse.OnLineTemp_Amount = statisticse.OnLineTemp_Amount * ShareData.LoginUser.DisPlayFeeScale;
                statisticse.OnLine_Amount = statisticse.OnLine_Amount * ShareData.LoginUser.DisPlayFeeScale;
                statisticse.Real_Amount = statisticse.Real_Amount * ShareData.LoginUser.DisPlayFeeScale;
                statisticse.Receivable_Amount = statisticse.Receivable_Amount * ShareData.LoginUser.DisPlayFeeScale;
                statisticse.StordCardRecharge_Amount = statisticse.StordCardRecharge_Amount *
                                                       ShareData.LoginUser.DisPlayFeeScale;
                statisticse.StordCard_Amount = statisticse.StordCard_Amount * ShareData.LoginUser.DisPlayFeeScale;
                statisticse.StordCard_CashAmount = statisticse.StordCard_CashAmount *
                                                   ShareData.LoginUser.DisPlayFeeScale;
                statisticse.Temp_Amount = statisticse.Temp_Amount * ShareData.LoginUser.DisPlayFeeScale;
                // Only shifts that passed the operator filter reach the list.
                changeShifts.Add(statisticse);
            }
            return changeShifts;
        }
        #endregion

        #region 界面事件
        /// <summary>
        /// Starts a new query with the current filter values; the grid is cleared at once and
        /// refilled asynchronously.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever rows the grid currently shows; the returned flag only chooses which
            // message box appears.
            var res = ExcelHelper.ExportDataGridSaveAs(true, dgincar);
            if (res)
            {
                MessageHelper.Show("导出成功");
            }
            else
            {
                MessageHelper.Show("导出失败");
            }
        }
        #endregion

        /// <summary>
        /// Rows whose difference amount is above zero, i.e. with unpaid money in the shift, are
        /// drawn in yellow and all others in white.
        /// </summary>
        private void Dgincar_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var row = e.Row.DataContext as ChangeShift;
            // Skips rows whose data item is not a ChangeShift, leaving their colour untouched.
            if (row == null)
                return;

            if (row.Diff_Amount > 0)
            {
                e.Row.Foreground = Brushes.Yellow;
            }
            else
            {
                // The white branch is needed because DataGrid reuses row containers, so a row that
                // was yellow could otherwise keep that colour for a different item.
                e.Row.Foreground = Brushes.White;
            }
        }
    }
}
