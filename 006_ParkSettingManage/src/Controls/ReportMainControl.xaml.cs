/*
 * Shows today's parking statistics (takings, charge-type and entry-type splits, release types,
 * headline counts and hourly traffic) on several LiveCharts charts and labels. The constructor
 * builds fixed-size series collections with zeroed slices and attaches them to the charts, so
 * later refreshes only replace values. LoadData sets a midnight-to-midnight window and starts a
 * background thread that loads entry records, exit records and orders into shared fields. The
 * individual Load methods then work from those fields or query the statistics service, and push
 * results to the UI thread through the Dispatcher. The fields must be filled before any Load
 * method runs, which DoLoadData ensures by loading them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParkSetting.Common;
using System.Threading;
using Common.Services.Statistics;
using System.Data;
using Common.Entities.Parking;
using Common.Services.Park;
using LiveCharts;
using LiveCharts.Defaults;
using Common.DataAccess;
using System.Windows;
using Common.Entities;
using Common.Services;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// ReportMainControl.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMainControl : UserControl
    {
        /// <summary>
        /// Query window start; replaced by today's midnight in LoadData before every load.
        /// </summary>
        private DateTime StartTime = DateTime.Now;
        /// <summary>
        /// Query window end, exclusive of the next day; set to midnight of the following day in
        /// LoadData.
        /// </summary>
        private DateTime EndTime = DateTime.Now;

        /// <summary>
        /// Entry records for the window. It starts as an empty list, so counts read before the
        /// first load are zero. It is replaced wholesale on the background thread and later read on
        /// the UI thread.
        /// </summary>
        private List<ParkIORecord> _EnterParkIORecords = new List<ParkIORecord>();
        /// <summary>
        /// Exit records for the window, filled by the same query as the entry list but with the
        /// final flag set to true.
        /// </summary>
        private List<ParkIORecord> _ExitParkIORecords = new List<ParkIORecord>();
        /// <summary>
        /// Orders for the window. Each Load method filters these by OrderType, PayWay and Status
        /// itself.
        /// </summary>
        private List<ParkOrder> _ListParkOrder = new List<ParkOrder>();

        /// <summary>
        /// Three pie slices, each holding one value. LoadChargeFeeAnalysis fills them in order with
        /// paid, unpaid and discount totals.
        /// </summary>
        public SeriesCollection LiveChartSeries { get; set; }
        /// <summary>
        /// Four slices whose order matches the BaseCarType checks in LoadEnterTypeCount: Temp,
        /// MonthlyCar, Venue, ValuePark.
        /// </summary>
        public SeriesCollection EnterTypeChartSeries { get; set; }
        /// <summary>
        /// Four slices indexed directly by the release-type keys 0 to 3 returned by the statistics
        /// service.
        /// </summary>
        public SeriesCollection ReleaseTypeChartSeries { get; set; }

        /// <summary>
        /// Five slices, filled by LoadPayAmountRank in order: temporary-car cash, temporary-car
        /// non-cash, stored-value charge orders, month orders and member-charge orders.
        /// </summary>
        public SeriesCollection ChargeTypeChartSeries { get; set; }

        /// <summary>
        /// Two line series, entries then exits. They are created without Values, so LoadOneDayFlow
        /// creates the lists the first time it runs.
        /// </summary>
        public SeriesCollection FlowSeries { get; set; }
        public ReportMainControl()
        {
            InitializeComponent();
            // Each pie slice starts with a single ObservableValue of 0. The refresh code clears
            // and re-adds exactly one value per slice, so every slice keeps one value.
            LiveChartSeries = new SeriesCollection
            {
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "实收金额",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "未收金额",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "折扣金额",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
            };

            EnterTypeChartSeries = new SeriesCollection()
            {
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "临停车",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "月卡车",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "贵宾车",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "储值车",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
            };

            ReleaseTypeChartSeries = new SeriesCollection()
            {
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "正常放行",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "收费放行",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "免费放行",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
                 new LiveCharts.Wpf.PieSeries()
                {
                    Title = "异常放行",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
            };
            
            ChargeTypeChartSeries = new SeriesCollection()
            {
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "现金缴费",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "手机支付",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "储值卡缴费",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "月卡续期",
                    Values = new ChartValues<ObservableValue>
                    {
                         new ObservableValue(0)
                    },
                    DataLabels = true
                },
                new LiveCharts.Wpf.PieSeries()
                {
                    Title = "储值卡充值",
                    Values = new ChartValues<ObservableValue>
                    {
                        new ObservableValue(0)
                    },
                    DataLabels = true
                },
            };

            // Unlike the pie series, no Values are set here. LoadOneDayFlow checks for null and
            // creates them before use.
            FlowSeries = new SeriesCollection()
            {
                new LiveCharts.Wpf.LineSeries()
                {
                    Title = "入场流量"
                },
                new LiveCharts.Wpf.LineSeries()
                {
                    Title = "出场流量"
                }
            };
            
            // The chart controls are given the series objects directly. Later changes to these
            // collections show up on the charts without reassigning Series.
            Chart.Series = LiveChartSeries;
            ChargeTypeChart.Series = ChargeTypeChartSeries;
            OnedayFlowChart.Series = FlowSeries;
            EnterTypeChart.Series = EnterTypeChartSeries;
            ReleaseTypeChart.Series = ReleaseTypeChartSeries;

        }

        /// <summary>
        /// Call this to refresh the view. It covers today only: for a call at 15:40, StartTime is
        /// 00:00 today and EndTime is 00:00 tomorrow. Each call starts a new background thread, so
        /// the database queries do not block the UI.
        /// </summary>
        public void LoadData()
        {
            StartTime = DateTime.Now.Date;
            EndTime = DateTime.Now.Date.AddDays(1);

            Thread loadThread = new Thread(new ThreadStart(DoLoadData));
            // As a background thread, it does not keep the process alive after the windows close.
            loadThread.IsBackground = true;
            loadThread.Start();    
        }

        /// <summary>
        /// Runs on the worker thread. It loads the three shared lists first, then calls each Load
        /// method, and those methods read the lists. LoadChargeFeeAnalysis, LoadEnterTypeCount,
        /// LoadReleaseTypeCount and LoadPayAmountRank use Dispatcher.Invoke and wait for their UI
        /// update. LoadParkingAnalysis and LoadOneDayFlow only queue work with BeginInvoke.
        /// </summary>
        private void DoLoadData()
        {
            string error = "";
            // The final argument picks the list: false here for entries, true on the next line for
            // exits. Both use the same park ID and time window.
            _EnterParkIORecords = ParkIORecordServices.QueryIORecordIds(StartTime, EndTime, ShareData.Parkinfo.PKID, false);
            _ExitParkIORecords = ParkIORecordServices.QueryIORecordIds(StartTime, EndTime, ShareData.Parkinfo.PKID, true);
            _ListParkOrder = ParkOrderServices.GetOrderByStatus(StartTime, EndTime, out error);

            LoadChargeFeeAnalysis();
            LoadEnterTypeCount();
            LoadReleaseTypeCount();
            LoadParkingAnalysis();
            LoadOneDayFlow();
            LoadPayAmountRank();
        }

        /// <summary>
        /// Builds the 24-point hourly traffic lines. The whole body runs on the UI thread through
        /// BeginInvoke, so the counting also happens there, reading the shared record lists at that
        /// time.
        /// </summary>
        private void LoadOneDayFlow()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The initial 24 zeros only ensure that Values exists. They are cleared right
                // below, and the series is rebuilt with exactly 24 points.
                if (FlowSeries[0].Values == null)
                {
                    FlowSeries[0].Values = new ChartValues<double>
                    {
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d
                    };
                }

                if (FlowSeries[1].Values == null)
                {
                    FlowSeries[1].Values = new ChartValues<double>
                    {
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d,
                        0d

                    };
                }

                FlowSeries[0].Values.Clear();
                FlowSeries[1].Values.Clear();
                // i runs from 1 to 24, and records whose hour equals i - 1 are counted, so point
                // index n holds hour n. For example, an entry at 08:30 has Hour 8, is counted when
                // i is 9 and adds to the ninth point (index 8). Count runs immediately, so
                // capturing the loop variable in the lambda is not an issue.
                for (int i = 1; i <= 24; i++)
                {
                    var count = _EnterParkIORecords.Count(a => a.EntranceTime.Hour == i - 1);
                    FlowSeries[0].Values.Add(count.ToDouble());
                }

                for (int i = 1; i <= 24; i++)
                {
                    // Exits are bucketed by ExitTime, not EntranceTime, so a car that entered at
                    // 23:00 and left at 01:00 is counted at hour 1 on the exit line.
                    var count = _ExitParkIORecords.Count(a => a.ExitTime.Hour == i - 1);
                    FlowSeries[1].Values.Add(count.ToDouble());
                }

                OnedayFlowChart.Update(true, true);
            }));
        }

        /// <summary>
        /// Splits takings by channel for ChargeTypeChart. Sums are computed on the worker thread,
        /// and only the chart update is marshalled. A Sum over no matching orders gives 0, so empty
        /// data shows zero-sized slices.
        /// </summary>
        private void LoadPayAmountRank()
        {
            try
            {
                // Temporary-car orders with Status 1 are split by PayWay: Cash goes here, and
                // every other PayWay goes into onlineAmount. Each such order lands in exactly one
                // of the two.
                decimal tempAmount =
                     _ListParkOrder.Where(a => a.OrderType == OrderType.TempCar && a.Status == 1
                                     && a.PayWay == OrderPayWay.Cash
                                    ).Sum(a => a.PayAmount);
                decimal onlineAmount =
                    _ListParkOrder.Where(a => a.OrderType == OrderType.TempCar && a.Status == 1
                                    && a.PayWay != OrderPayWay.Cash
                                    ).Sum(a => a.PayAmount);

                decimal valueAmount =
                    _ListParkOrder.Where(a => a.OrderType == OrderType.StoredValueCharge && a.Status == 1).Sum(a => a.PayAmount);

                // Unlike the sums above, the Month and MemberCharge sums do not filter on Status,
                // so orders of any status are included.
                decimal monthAmount = _ListParkOrder.Where(a => a.OrderType == OrderType.Month).Sum(a => a.PayAmount);
                decimal valueChargeAmount = _ListParkOrder.Where(a => a.OrderType == OrderType.MemberCharge).Sum(a => a.PayAmount);

                // All amounts are multiplied by the logged-in user's DisPlayFeeScale before
                // display. With a scale of 2, a stored total of 50 is shown as 100.
                tempAmount = ShareData.LoginUser.DisPlayFeeScale * tempAmount;
                onlineAmount = ShareData.LoginUser.DisPlayFeeScale * onlineAmount;
                valueAmount = ShareData.LoginUser.DisPlayFeeScale * valueAmount;
                monthAmount = ShareData.LoginUser.DisPlayFeeScale * monthAmount;
                valueChargeAmount = ShareData.LoginUser.DisPlayFeeScale * valueChargeAmount;

                // Invoke waits for the UI update to finish, and an exception thrown inside the
                // delegate is rethrown here and caught by the handler below.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ChargeTypeChartSeries[0].Values.Clear();
                    ChargeTypeChartSeries[0].Values.Add(new ObservableValue(tempAmount.ToDouble()));
                    ChargeTypeChartSeries[1].Values.Clear();
                    ChargeTypeChartSeries[1].Values.Add(new ObservableValue(onlineAmount.ToDouble()));
                    ChargeTypeChartSeries[2].Values.Clear();
                    ChargeTypeChartSeries[2].Values.Add(new ObservableValue(valueAmount.ToDouble()));
                    ChargeTypeChartSeries[3].Values.Clear();
                    ChargeTypeChartSeries[3].Values.Add(new ObservableValue(monthAmount.ToDouble()));
                    ChargeTypeChartSeries[4].Values.Clear();
                    ChargeTypeChartSeries[4].Values.Add(new ObservableValue(valueChargeAmount.ToDouble()));

                    ChargeTypeChart.Update(true, true);
                }));
            }
            catch (Exception ex)
            {
                // On any failure the chart keeps its previous values, and the error is only
                // logged.
                ShareData.Loger.Error(ex);
            }
        }

        /// <summary>
        /// Splits Status 1 orders into paid, unpaid and discount totals. Each is scaled by
        /// DisPlayFeeScale and written into the matching slice of the main pie chart.
        /// </summary>
        private void LoadChargeFeeAnalysis()
        {
            try
            {
                decimal wsAmount = _ListParkOrder.Where(a => a.Status == 1).Sum(a => a.UnPayAmount);
                decimal ssAmount = _ListParkOrder.Where(a => a.Status == 1).Sum(a => a.PayAmount);
                decimal zkAmount = _ListParkOrder.Where(a => a.Status == 1).Sum(a => a.DiscountAmount);

                wsAmount = ShareData.LoginUser.DisPlayFeeScale * wsAmount;
                ssAmount = ShareData.LoginUser.DisPlayFeeScale * ssAmount;
                zkAmount = ShareData.LoginUser.DisPlayFeeScale * zkAmount;

                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The slice order differs from the computation order: index 0 gets the paid
                    // total (ssAmount) and index 1 the unpaid total (wsAmount).
                    LiveChartSeries[0].Values.Clear();
                    LiveChartSeries[0].Values.Add(new ObservableValue(ssAmount.ToDouble()));
                    LiveChartSeries[1].Values.Clear();
                    LiveChartSeries[1].Values.Add(new ObservableValue(wsAmount.ToDouble()));
                    LiveChartSeries[2].Values.Clear();
                    LiveChartSeries[2].Values.Add(new ObservableValue(zkAmount.ToDouble()));
                    Chart.Update(true, true);
                }));
            }
            catch (Exception ex)
            {

                ShareData.Loger.Error(ex);
            }
        }

        /// <summary>
        /// Gets entry counts per vehicle type from the statistics service, not from the loaded
        /// entry records. The dictionary is keyed by the BaseCarType value cast to int.
        /// </summary>
        private void LoadEnterTypeCount()
        {
            try
            {
                Dictionary<int, int> dic = StatisticsServices.Search_EnterTypeCount(ShareData.Parkinfo.PKID
                                , "", StartTime, EndTime);

                this.Dispatcher.Invoke(new Action(() =>
                {
                    EnterTypeChartSeries[0].Values.Clear();
                    // A type missing from the dictionary is shown as 0 rather than left stale, so
                    // each of the four slices always holds exactly one fresh value.
                    if (dic.ContainsKey((int)BaseCarType.Temp))
                    {
                        EnterTypeChartSeries[0].Values.Add(new ObservableValue(dic[(int)BaseCarType.Temp]));
                    }
                    else
                    {
                        EnterTypeChartSeries[0].Values.Add(new ObservableValue(0));
                    }
                    EnterTypeChartSeries[1].Values.Clear();
                    if (dic.ContainsKey((int)BaseCarType.MonthlyCar))
                    {
                        EnterTypeChartSeries[1].Values.Add(new ObservableValue(dic[(int)BaseCarType.MonthlyCar]));
                    }
                    else
                    {
                        EnterTypeChartSeries[1].Values.Add(new ObservableValue(0));
                    }

                    EnterTypeChartSeries[2].Values.Clear();
                    if (dic.ContainsKey((int)BaseCarType.Venue))
                    {
                        EnterTypeChartSeries[2].Values.Add(new ObservableValue(dic[(int)BaseCarType.Venue]));
                    }
                    else
                    {
                        EnterTypeChartSeries[2].Values.Add(new ObservableValue(0));
                    }

                    EnterTypeChartSeries[3].Values.Clear();
                    if (dic.ContainsKey((int)BaseCarType.ValuePark))
                    {
                        EnterTypeChartSeries[3].Values.Add(new ObservableValue(dic[(int)BaseCarType.ValuePark]));
                    }
                    else
                    {
                        EnterTypeChartSeries[3].Values.Add(new ObservableValue(0));
                    }

                    EnterTypeChart.Update(true, true);

                }));
            }
            catch (Exception ex)
            {
                ShareData.Loger.Error(ex);
            }
        }

        /// <summary>
        /// Gets release counts from the statistics service for the same park and window. Keys 0 to
        /// 3 map straight onto slice indexes 0 to 3, and any other key is not shown.
        /// </summary>
        private void LoadReleaseTypeCount()
        {
            try
            {
                Dictionary<int, int> dic = StatisticsServices.Search_ReleaseTypeCount(ShareData.Parkinfo.PKID
                                            , "", StartTime, EndTime);

                this.Dispatcher.Invoke(new Action(() =>
                {
                    ReleaseTypeChartSeries[0].Values.Clear();
                    // With no key 0 in the dictionary, the slice is set to 0. If the service
                    // returns {1: 5, 3: 2}, for example, the slices become 0, 5, 0, 2.
                    if (dic.ContainsKey(0))
                    {
                        ReleaseTypeChartSeries[0].Values.Add(new ObservableValue(dic[0]));
                    }
                    else
                    {
                        ReleaseTypeChartSeries[0].Values.Add(new ObservableValue(0));
                    }

                    ReleaseTypeChartSeries[1].Values.Clear();
                    if (dic.ContainsKey(1))
                    {
                        ReleaseTypeChartSeries[1].Values.Add(new ObservableValue(dic[1]));
                    }
                    else
                    {
                        ReleaseTypeChartSeries[1].Values.Add(new ObservableValue(0));
                    }

                    ReleaseTypeChartSeries[2].Values.Clear();
                    if (dic.ContainsKey(2))
                    {
                        ReleaseTypeChartSeries[2].Values.Add(new ObservableValue(dic[2]));
                    }
                    else
                    {
                        ReleaseTypeChartSeries[2].Values.Add(new ObservableValue(0));
                    }

                    ReleaseTypeChartSeries[3].Values.Clear();
                    if (dic.ContainsKey(3))
                    {
                        ReleaseTypeChartSeries[3].Values.Add(new ObservableValue(dic[3]));
                    }
                    else
                    {
                        ReleaseTypeChartSeries[3].Values.Add(new ObservableValue(0));
                    }

                    ReleaseTypeChart.Update(true, true);

                }));


            }
            catch (Exception ex)
            {
                ShareData.Loger.Error(ex);
            }
        }


        /// <summary>
        /// Fills the summary labels. Each label is set by its own BeginInvoke, because label values
        /// may only be changed on the UI thread. Most values are computed on the worker thread
        /// first and captured by the lambdas.
        /// </summary>
        private void LoadParkingAnalysis()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The entry and exit counts are read inside the queued lambdas, so they reflect
                // the lists at the time the UI thread runs them.
                ldTodayEnterCount.Value = _EnterParkIORecords.Count.ToString();
            }));

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ldTodayExitCount.Value = _ExitParkIORecords.Count.ToString();
            }));

            // Counts every order in the list, whatever its Status, while the amount below only
            // includes Status 1 orders.
            int orderCount = _ListParkOrder.Count();

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ldTodayChargeCount.Value = orderCount.ToString();
            }));

            decimal paidAmount = _ListParkOrder.Where(a => a.Status == 1).Sum(a => a.PayAmount);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Scaled by DisPlayFeeScale and formatted with two decimals: a paid total of 12.5
                // with a scale of 1 shows as 12.50.
                ldTodayChargeAmount.Value = (paidAmount * ShareData.LoginUser.DisPlayFeeScale).ToString("f2");
            }));

            // Counted from the loaded entry records by BaseTypeID. These may differ from the
            // service-based counts in EnterTypeChart if the two sources disagree.
            string tempenter =
                _EnterParkIORecords.Count(a => a.BaseTypeID == (int)BaseCarType.Temp).ToString();

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ldTempCarEnter.Value = tempenter;
            }));

            string monthenter = _EnterParkIORecords.Count(a => a.BaseTypeID == (int)BaseCarType.MonthlyCar).ToString();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ldMonthCarEnter.Value = monthenter;
            }));

            string vipenter = _EnterParkIORecords.Count(a => a.BaseTypeID == (int)BaseCarType.Venue).ToString();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ldVipCarEnter.Value = vipenter;
            }));


            // The last label and the same pattern: the value is counted on the worker thread and
            // passed as a string to the UI-thread lambda.
            string valueenter = _EnterParkIORecords.Count(a => a.BaseTypeID == (int)BaseCarType.ValuePark).ToString();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ldValueEnter.Value = valueenter;
            }));
        }



    }
}
