/*
 * Builds a month-by-month traffic and income report for the current park over a user-chosen date
 * range and shows it in a grid. The query button snaps both picker dates to the first of their
 * months, shows a wait indicator and starts a background thread. For each month, that thread
 * queries entrance and exit counts, card-type groups, release-type groups and orders, and folds
 * them into one Statistics_Gather row. It sends each row back to the UI thread through the
 * Dispatcher. Rows are coloured by unpaid amount, selecting a row fills the detail view below the
 * grid, and the export button saves the grid through ExcelHelper. dateStart and dateEnd are
 * written on the UI thread before the worker starts and are only read by it afterwards.
 */
using Common.Entities;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Services.Park;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParkSettingManage.Controls.StatisticsSetting
{
    /// <summary>
    /// MonthDetailsRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class MonthDetailsRecordControl : UserControl
    {
        /// <summary>
        /// Attached once as the grid's ItemsSource and never replaced. It is touched only on the UI
        /// thread: it is cleared in BindData and filled through Dispatcher.BeginInvoke in
        /// DoBindData.
        /// </summary>
        private ObservableCollection<Statistics_Gather> _Statistics_Gathers = new ObservableCollection<Statistics_Gather>();
        /// <summary>
        /// First-of-month bounds that BindData hands to the worker thread; DoBindData reads them as
        /// the inclusive first and last month of the report.
        /// </summary>
        private DateTime dateStart;
        private DateTime dateEnd;


        public MonthDetailsRecordControl()
        {
            InitializeComponent();
            // The default range runs from midnight seven days ago to midnight tomorrow. After
            // BindData snaps both ends to month starts, this covers the current month and possibly
            // the previous one.
            datestart.Value = DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);
            // Later queries clear and refill this same collection, so the binding set here stays
            // valid.
            dgincar.ItemsSource = this._Statistics_Gathers;

        }

        private void BindData()
        {
            // Clearing first makes a new query replace the grid's rows instead of appending to
            // them.
            _Statistics_Gathers.Clear();
            // Only the year and month of each picker are kept, so a start on the 17th of a month
            // becomes the 1st of that month. If either picker is empty, reading .Value.Value
            // throws InvalidOperationException here on the UI thread.
            this.dateStart = new DateTime(datestart.Value.Value.Year, datestart.Value.Value.Month, 1);
            this.dateEnd = new DateTime(dateend.Value.Value.Year, dateend.Value.Value.Month, 1);
            // DoBindData hides this indicator through the Dispatcher on every path, including the
            // cross-year rejection and a caught exception.
            logingwait.Visibility = System.Windows.Visibility.Visible;
            // The per-month service calls run on this thread so the window stays responsive.
            // IsBackground lets the process exit without waiting for the thread.
            var thd = new Thread(DoBindData);
            thd.IsBackground = true;
            thd.Start();
        }

        private void DoBindData()
        {
            try
            {
                // The range is read from the fields written by BindData; it is packed here only
                // for the year check and the call below.
                InParams inParams = new InParams()
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                     StartTime= this.dateStart,  EndTime= this.dateEnd
                };
                // Rejects any range whose start and end fall in different calendar years. With the
                // constructor defaults, a week that crosses the new year is therefore rejected.
                if (inParams.EndTime.Year != inParams.StartTime.Year)
                {
                    // Controls may only be touched on the dispatcher thread, so the message is
                    // queued. The indicator is collapsed here because the return skips the final
                    // hiding call.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        logingwait.Visibility = System.Windows.Visibility.Collapsed;
                        Framework.Utils.Helpers.MessageHelper.Show("查询时间跨度不能超过一年",  MessageType.Info, 5);
                    }));
                    return;
                }

               // All queries for every month run here on the worker thread. The list is returned
               // only as a whole, so an exception in any month shows no rows at all, and the catch
               // below logs it.
               var list= Statistics_Daily(ShareData.Parkinfo, inParams.StartTime, inParams.EndTime);
                foreach (var item in list)
                {
                    // Each row is queued on its own. Each foreach iteration has a fresh item, so
                    // every lambda adds its own row, and the rows arrive in month order.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this._Statistics_Gathers.Add(item);
                    }));
                }


            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error(ex);
            }
            // This runs after success and after a logged exception. It is queued after the row
            // adds, so the indicator disappears once they have been applied.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = System.Windows.Visibility.Collapsed;

            }));
        }

        /// <summary>
        /// 按月生成对应时间段的统计数据
        /// </summary>
        public List<Statistics_Gather> Statistics_Daily(Common.Entities.BaseParkinfo park, DateTime stratTime, DateTime endTime)
        {

            // Each loop pass covers one window from a month's first day to the next month's first
            // day and produces exactly one row, even when every total is zero.
            List<Statistics_Gather> lists = new List<Statistics_Gather>();
            // Both dates are firsts of months and compared whole. The end month is inclusive: March
            // to May gives three rows (3, 4, 5). A start later than the end gives an empty list.
            for (DateTime start = stratTime; start <= endTime; start = start.AddMonths(1))
            {
                Statistics_Gather gather = new Statistics_Gather();
                DateTime reportSectionStartTime = start;
                // For a March start, the window is 1 March to 1 April. The same bounds are passed
                // to every query below.
                DateTime reportSectionEndTime = start.AddMonths(1);
                // A new identifier is generated for every row on every query, so rows from
                // separate runs never share one.
                gather.StatisticsGatherID = Guid.NewGuid().ToString();
                gather.ParkingID = park.PKID;
                gather.ParkingName = park.PKName;
                gather.GatherTime = start;

                gather.Entrance_Count = ParkIORecordServices.EntranceCountByParkingID(park.PKID, reportSectionStartTime, reportSectionEndTime);
                gather.Exit_Count = ParkIORecordServices.ExitCountByParkingID(park.PKID, reportSectionStartTime, reportSectionEndTime);

                // Each returned item carries a KeyName and a Key_Value. Keys "0" to "4" each fill
                // one card field, any other key is ignored, and a null or empty result leaves all
                // five fields at their defaults.
                var InCardTypeGroup = ParkIORecordServices.GetInCardTypeByParkingID(park.PKID, reportSectionStartTime, reportSectionEndTime);
                if (InCardTypeGroup != null && InCardTypeGroup.Count > 0)
                {
                    foreach (var item in InCardTypeGroup)
                    {
                        switch (item.KeyName)
                        {
                            case "0":
                                gather.VIPCard = item.Key_Value;
                                break;
                            case "1":
                                gather.StordCard = item.Key_Value;
                                break;
                            case "2":
                                gather.MonthCard = item.Key_Value;
                                break;
                            case "3":
                                gather.TempCard = item.Key_Value;
                                break;
                            case "4":
                                gather.JobCard = item.Key_Value;
                                break;
                            default:
                                break;
                        }
                    }
                }

                // This follows the same key mapping as the card groups: keys "0" to "3" fill the
                // four release fields, and other keys are ignored.
                var ReleaseTypeGroup = ParkIORecordServices.GetReleaseTypeByParkingID(park.PKID, reportSectionStartTime, reportSectionEndTime);
                if (ReleaseTypeGroup != null && ReleaseTypeGroup.Count > 0)
                {
                    foreach (var item in ReleaseTypeGroup)
                    {

                        switch (item.KeyName)
                        {
                            case "0":
                                gather.ReleaseType_Normal = item.Key_Value;
                                break;
                            case "1":
                                gather.ReleaseType_Charge = item.Key_Value;
                                break;
                            case "2":
                                gather.ReleaseType_Free = item.Key_Value;
                                break;
                            case "3":
                                gather.ReleaseType_Catch = item.Key_Value;
                                break;
                            default:
                                break;
                        }
                    }
                }

                var parkOrders = ParkOrderServices.GetOrdersByParkingID(park.PKID, reportSectionStartTime, reportSectionEndTime);
                if (parkOrders != null && parkOrders.Count > 0)
                {
   

                    foreach (var item in parkOrders)
                    {
                        // Every order adds to the receivable, real and difference totals, whatever
                        // its pay way or order type.
                        gather.Receivable_Amount += item.Amount;
                        gather.Real_Amount += item.PayAmount;
                        gather.Diff_Amount += item.UnPayAmount;

                        // Cash orders go to the cash totals and Stored orders are skipped here.
                        // Every other pay way counts as online. A discount is counted only when it
                        // is above zero, and it also adds to the overall discount totals.
                        switch (item.PayWay)
                        {
                            case OrderPayWay.Cash:
                                gather.Cash_Amount += item.PayAmount;
                                gather.Cash_Count += 1;
                                if (item.DiscountAmount > 0)
                                {
                                    gather.CashDiscount_Amount += item.DiscountAmount;
                                    gather.CashDiscount_Count += 1;
                                    gather.Discount_Amount += item.DiscountAmount;
                                    gather.Discount_Count += 1;
                                }
                                break;
                            case OrderPayWay.Stored:
                                break;
                            default:
                                gather.OnLine_Amount += item.PayAmount;
                                gather.OnLine_Count += 1;
                                if (item.DiscountAmount > 0)
                                {
                                    gather.OnLineDiscount_Amount += item.DiscountAmount;
                                    gather.OnLineDiscount_Count += 1;
                                    gather.Discount_Amount += item.DiscountAmount;
                                    gather.Discount_Count += 1;
                                }
                                break;
                        }

                        // Orders paid by stored value are counted only here, in the StordCard
                        // totals.
                        switch (item.PayWay)
                        {
                            case OrderPayWay.Stored:
                                gather.StordCard_Amount += item.PayAmount;
                                gather.StordCard_Count += 1;
                                break;
                            default:
                                break;
                        }
                        // Temporary, month-card and stored-recharge orders are split into cash and
                        // non-cash totals, and the non-cash branch also takes Stored pay-way
                        // orders. VIPExtend orders add only a count. Recharge, Adjust and any
                        // other type add nothing in this switch.
                        switch (item.OrderType)
                        {
                            case OrderType.HourRules:
                            case OrderType.DayRules:
                            case OrderType.TemporaryCar:

                                switch (item.PayWay)
                                {
                                    case OrderPayWay.Cash:
                                        gather.Temp_Amount += item.PayAmount;
                                        gather.Temp_Count += 1;
                                        break;
                                    default:
                                        gather.OnLineTemp_Amount += item.PayAmount;
                                        gather.OnLineTemp_Count++;
                                        break;
                                }
                                break;
                            case OrderType.MonthCardExtend:
                                switch (item.PayWay)
                                {
                                    case OrderPayWay.Cash:
                                        gather.MonthCardExtend_Amount += item.PayAmount;
                                        gather.MonthCardExtend_Count += 1;
                                        break;
                                    default:
                                        gather.OnLineMonthCardExtend_Amount += item.PayAmount;
                                        gather.OnLineMonthCardExtend_Count += 1;
                                        break;
                                }
                                break;
                            case OrderType.VIPExtend:
                                gather.VIPExtend_Count += 1;
                                break;
                            case OrderType.StoredRecharge:
                                switch (item.PayWay)
                                {
                                    case OrderPayWay.Cash:
                                        gather.StordCardRecharge_Amount += item.PayAmount;
                                        gather.StordCardRecharge_Count += 1;
                                        break;
                                    default:
                                        gather.OnLineStordCard_Amount += item.PayAmount;
                                        gather.OnLineStordCard_Count += 1;
                                        break;
                                }
                                break;
                            case OrderType.Recharge:
                                break;
                            case OrderType.Adjust:
                                break;
                        }
                    }
                }


                // Scaling happens after all sums are complete and applies to amounts only; counts
                // are never scaled. For example, with a scale of 0.01, a summed Cash_Amount of
                // 12345 becomes 123.45.
                gather.CashDiscount_Amount = gather.CashDiscount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.Cash_Amount = gather.Cash_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.Diff_Amount = gather.Diff_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.Discount_Amount = gather.Discount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.MonthCardExtend_Amount = gather.MonthCardExtend_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.OnLineDiscount_Amount = gather.OnLineDiscount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.OnLineMonthCardExtend_Amount = gather.OnLineMonthCardExtend_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.OnLineStordCard_Amount = gather.OnLineStordCard_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.OnLineTemp_Amount = gather.OnLineTemp_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.OnLine_Amount = gather.OnLine_Amount * ShareData.LoginUser.DisPlayFeeScale; ;
                gather.Real_Amount = gather.Real_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.Receivable_Amount = gather.Receivable_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.StordCardRecharge_Amount = gather.StordCardRecharge_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.StordCard_Amount = gather.StordCard_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.StordCard_CashAmount = gather.StordCard_CashAmount * ShareData.LoginUser.DisPlayFeeScale;
                gather.Temp_Amount = gather.Temp_Amount * ShareData.LoginUser.DisPlayFeeScale;
                lists.Add(gather);
            }

            return lists;
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Every click starts a fresh query thread over the current picker values.
            BindData();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The success or failure message follows only the boolean returned by the helper.
            if (ExcelHelper.ExportDataGridSaveAs(true, this.dgincar))
            {
                MessageHelper.Show("导出成功", MessageType.Info, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Info, 5);
            }
        }

        #region DataGrid事件

        /// <summary>
        /// Rows with a positive Diff_Amount are painted yellow, where Diff_Amount is the fee-scaled
        /// sum of UnPayAmount. All other rows are painted white. Setting both colours keeps a
        /// reused row container from keeping an earlier colour.
        /// </summary>
        private void Dgincar_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var tempModel = e.Row.DataContext as Statistics_Gather;

            // A row whose data is not a Statistics_Gather keeps its current foreground.
            if (tempModel == null) return;

            if (tempModel.Diff_Amount > 0)
            { e.Row.Foreground = Brushes.Yellow; }
            else
            { e.Row.Foreground = Brushes.White; }
        }

        private void Dgincar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected month's income report shows below the grid; with no row selected it is hidden.
            var gather = dgincar.SelectedItem as Statistics_Gather;
            monthDetailsView.Visibility = gather == null ? Visibility.Collapsed : Visibility.Visible;
            if (gather != null)
            {
                // The view receives the row's amounts as already multiplied by DisPlayFeeScale in
                // Statistics_Daily.
                monthDetailsView.InitData(gather);
            }
        }

        #endregion
    }
}
