/*
 * Provides the query screens for parking records: general event records, records with changed
 * plates (the "修改图片" region), per-gate daily flow counts and manual gate-open events. Event,
 * changed-record and manual-open searches follow the same path. On the UI thread, filter values
 * are copied from the controls into fields. A background thread then clears the bound
 * ObservableCollection through the dispatcher, calls a paged service query, fills in display names
 * from the gate, car type and car model lookup collections, and queues each row back to the UI
 * thread. Pager page changes re-run the same bind methods. The export-all handlers re-query from
 * the fields saved by the last search, so a search has to run before they do anything. The lookup
 * collections are filled from ShareData on Loaded, each after a leading "全部" entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using Framework.Utils;
using System.Threading;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;
using MySql.Data.MySqlClient;
using System.IO;
using Framework.Controls;
using Common.Entities.Parking;
using Common.Entities;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using ParkSetting.Common;
using ParkSettingManage.Windows;
using Common.Utilities.Helpers;
using Framework.Common;
using System.Windows.Threading;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// EventRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class EventRecordControl : UserControl
    {

        #region 查询
        /// <summary>
        /// 当前查询的开始时间
        /// </summary>
        private DateTime dateStart;
        /// <summary>
        /// 当前查询的结束时间
        /// </summary>
        private DateTime dateEnd;
        /// <summary>
        /// 当前的每页显示数量
        /// </summary>
        private int pageSize;

        /// <summary>
        /// 当前的页数
        /// </summary>
        private int currentPage;

        /// <summary>
        /// 当前事件记录类型
        /// </summary>
        private int eventID;

        /// <summary>
        /// 当前车牌号
        /// </summary>
        private string platenumber;


        /// <summary>
        /// Bound to dgincar in the constructor. DoBindData clears it and refills it row by row
        /// through the dispatcher.
        /// </summary>
        ObservableCollection<ParkEvent> EventReces = new ObservableCollection<ParkEvent>();


        /// <summary>
        /// 车型类型
        /// </summary>
        ObservableCollection<ParkCarType> _CardTypes = new ObservableCollection<ParkCarType>();

        /// <summary>
        /// 车辆类型
        /// </summary>
        ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();

        /// <summary>
        /// 出入口，通道
        /// </summary>
        ObservableCollection<ParkGate> _Gates = new ObservableCollection<ParkGate>();

        /// <summary>
        /// 事件类型
        /// </summary>
        ObservableCollection<EnumContext> EnumContexts = new ObservableCollection<EnumContext>();



        /// <summary>
        /// 当前的车型类型
        /// </summary>
        private ParkCarType carType = null;

        /// <summary>
        /// 当前的车辆类型
        /// </summary>
        private ParkCarModel carModel = null;

        /// <summary>
        ///  当前入口通道
        /// </summary>
        private ParkGate currinGate = null;


        #endregion

        #region 修改图片
        /// <summary>
        /// 修改记录查询开始时间
        /// </summary>
        private DateTime dateMofiyStart;
        /// <summary>
        /// 修改记录查询结束时间
        /// </summary>
        private DateTime dateMofiEnd;
        /// <summary>
        /// 每页录数
        /// </summary>
        private int pageModifySize;
        /// <summary>
        /// 当前页
        /// </summary>
        private int currentModifyPage;

        /// <summary>
        /// Bound to dgModifyPlatenumber and filled by DoBindModifyData.
        /// </summary>
        ObservableCollection<ParkIORecord> _CurrIORecords = new ObservableCollection<ParkIORecord>();

        #endregion

        #region 通道流量

        /// <summary>
        /// Bound to dgGateFlows. It is rebuilt synchronously on each gate-flow search.
        /// </summary>
        ObservableCollection<GateFlow> _GateFlows = new ObservableCollection<GateFlow>();

        #endregion

        #region 手动开闸记录

        #region 查询参数
        /// <summary>
        /// 手动开闸查询开始时间
        /// </summary>
        private DateTime dateStartHand;
        /// <summary>
        /// 手动开闸查询结束时间
        /// </summary>
        private DateTime dateEndHand;
        /// <summary>
        /// 手动开闸查询每页录数
        /// </summary>
        private int pageSizeHand;

        /// <summary>
        /// 手动开闸查询当前页
        /// </summary>
        private int currentPageHand;

        /// <summary>
        /// 手动开闸是否包含余卡取卡
        /// </summary>
        private bool isHandOpen = true;

        /// <summary>
        /// 手动开闸查询当前车牌号
        /// </summary>
        private string platenumberHand;


        /// <summary>
        /// Bound to dghandincar and filled by DoBindHandData.
        /// </summary>
        ObservableCollection<ParkEvent> HandEventReces = new ObservableCollection<ParkEvent>();


        /// <summary>
        /// 入口通道
        /// </summary>
        private ParkGate currinGateHand = null;


        #endregion
        #endregion

        /// <summary>
        /// The ItemsSource bindings are set once here. Afterwards the collections are only cleared
        /// and refilled, never replaced, so the grids and combos follow their contents. The same
        /// _Gates collection feeds both gate combos.
        /// </summary>
        public EventRecordControl()
        {
            InitializeComponent();
            logingwaitModifyPlate.LoadingText = "分析中...";
            cmbEventType.ItemsSource = EnumContexts;
            cmbingate.ItemsSource = _Gates;
            cmbcardtype.ItemsSource = _CardTypes;
            cmbcartype.ItemsSource = _CarModels;
            dgGateFlows.ItemsSource = _GateFlows;
            cmbhandingate.ItemsSource = _Gates;
            dgincar.ItemsSource = EventReces;
            dghandincar.ItemsSource = HandEventReces;
            dgModifyPlatenumber.ItemsSource = _CurrIORecords;
            // Loaded can fire more than once if the control is re-added to the visual tree. For
            // that reason the handler clears the collections before refilling them.
            this.Loaded += EventRecordControl_Loaded;
            myDataPager.OnPageChanged += MyDataPager_OnPageChanged;
            myhandDataPager.OnPageChanged += myhandDataPager_OnPageChanged;
            myModifyPlateDataPager.OnPageChanged += MyModifyPlateDataPager_OnPageChanged;
        }

        private void EventRecordControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps a repeated Loaded from duplicating the placeholders and lookup
            // entries.
            _Gates.Clear();
            _CardTypes.Clear();
            EnumContexts.Clear();
            _CarModels.Clear();
            EventReces.Clear();
            // The event-type placeholder carries EnumValue -1. BindData passes that -1 to the
            // service as eventID when "全部" is selected.
            EnumContexts.Add(new EnumContext()
            {
                Description = "全部",
                EnumString = "All",
                EnumValue = -1
            });

            _CarModels.Add(new ParkCarModel()
            {
                CarModelName = "全部",
                CarModelID = ""
            });

            _CardTypes.Add(new ParkCarType()
            {
                CarTypeName = "全部",
                CarTypeID = ""
            });

            _Gates.Add(new ParkGate()
            {
                GateName = "全部",
                GateID = ""
            });


            // Every date range defaults to today's midnight through tomorrow's midnight, for
            // example 00:00 of one day up to 00:00 of the next.
            datestart.Value = DateTime.Now.Date;
            dateend.Value = DateTime.Now.Date.AddDays(1);

            dateModifystart.Value = DateTime.Now.Date;
            dateModifyend.Value = DateTime.Now.Date.AddDays(1);

            datehandstart.Value = DateTime.Now.Date;
            datehandend.Value = DateTime.Now.Date.AddDays(1);


            //加载出入口，通道等信息
            foreach (var gateitem in ShareData.Gates.Values)
            {
                _Gates.Add(gateitem);
            }

            //加载车辆类型
            foreach (var item in ShareData.CarModels.Values)
            {
                _CarModels.Add(item);
            }

            //加载车型
            foreach (var item in ShareData.CarTypes.Values)
            {
                _CardTypes.Add(item);
            }



            // Index 0 selects the "全部" placeholder in each combo. For cmbEventType the placeholder
            // is already present, even though the enum entries are added further down.
            cmbcardtype.SelectedIndex = 0;
            cmbcartype.SelectedIndex = 0;
            cmbingate.SelectedIndex = 0;
            cmbEventType.SelectedIndex = 0;
            cmbhandingate.SelectedIndex = 0;
            // Only the event and changed-record pagers get 50 rows per page here. The manual-open
            // pager keeps whatever page size it already has.
            myDataPager.PageSize = 50;
            myModifyPlateDataPager.PageSize = 50;
            // The ResultCode entries are appended after the placeholder, so index 0 stays "全部".
            List<EnumContext> results=EnumHelper.GetEnumContextList(typeof(ResultCode));
            foreach (var contextItem in results)
            {
                EnumContexts.Add(contextItem);
            }

        }

        #region 查询
        /// <summary>
        /// The search uses the pager's current page as it is; it does not reset to page 1.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }
        
        void myhandDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindHandData();
        }

        /// <summary>
        /// A page change re-reads every filter control, so filters edited since the last search
        /// take effect on the new page.
        /// </summary>
        void MyDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// 查找数据
        /// </summary>
        private void BindData()
        {
            //获取车型类型
            carType = cmbcardtype.SelectedItem as ParkCarType;
            //获取车辆类型
            carModel = cmbcartype.SelectedItem as ParkCarModel;
            //获取出入口，通道
            currinGate = cmbingate.SelectedItem as ParkGate;
            //获取开始日期
            dateStart = datestart.Value.Value;
            //获取结束日期
            dateEnd = dateend.Value.Value;
            //获取操作类型
            eventID = (cmbEventType.SelectedItem as EnumContext).EnumValue;
            //每页数量
            pageSize = myDataPager.PageSize;
            //当前页
            currentPage = myDataPager.CurrentPage;
            // Every filter is copied into a field here on the UI thread, because the worker thread
            // cannot read WPF controls. Both date pickers must hold a value, since .Value.Value on
            // an empty nullable throws InvalidOperationException.
            platenumber = txtlp.Text;
            // The spinner is shown before the thread starts. Both exit paths of DoBindData queue
            // the call that hides it.
            logingwait.Visibility = System.Windows.Visibility.Visible;
            // A background thread does not keep the process alive when the application exits.
            Thread thread = new Thread(DoBindData);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 进出场记录
        /// </summary>
        private void DoBindData()
        {
            // The Clear is queued before any Add. Dispatcher operations at the same priority run
            // in queue order, so the grid is emptied before new rows arrive.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventReces.Clear();

            }));
            int pageCount = 0;
            // The query runs on the worker thread with the saved fields. The value returned
            // through the ref argument is what the pager receives as its RecordCount.
            var list=ParkEventServices.GetEventRecWhitPageTab(ShareData.Parkinfo.PKID,pageSize, currentPage,carType.CarTypeID,carModel.CarModelID ,"",currinGate.GateID,eventID,dateStart,dateEnd,-1,platenumber, ref pageCount);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                myDataPager.RecordCount = pageCount;
            }));
            // A null result leaves the grid empty, because the Clear is already queued, and only
            // hides the spinner.
            if (list == null)
            {
                //结束等待
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    logingwait.Visibility = System.Windows.Visibility.Hidden;
                }));
                return;
            }
            // Each row is decorated with display names on the worker thread, reading lookup
            // collections that are only modified in Loaded on the UI thread. A row whose ID is not
            // found keeps its existing name.
            foreach (var item in list)
            {
                var type = _CardTypes.Find(o => o.CarTypeID == item.CarTypeID);
                if (type != null)
                    item.CarTypeName = type.CarTypeName;
                var model = _CarModels.Find(o => o.CarModelID == item.CarModelID);
                if (model != null)
                    item.CarModelName = model.CarModelName;
                var gateForName = _Gates.Find(o => o.GateID == item.GateID);
                if (gateForName != null)
                {
                    item.GateName = gateForName.GateName;
                }
                // EventName is the description of the ResultCode value matching the row's EventID.
                item.EventName = EnumHelper.GetDescription(typeof(ResultCode), item.EventID);
                // This makes one user lookup per row, so a 50-row page costs 50 service calls.
                var user = SysUserServices.QuerySysUserByRecordId(item.OperatorID);
                if (user != null)
                {
                    item.Operator = user.UserName;
                }
                // Rows are queued one at a time, so the grid fills progressively while the loop is
                // still running.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    EventReces.Add(item);
                }));
            }
            //结束等待
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = System.Windows.Visibility.Hidden;
            }));

        }

        /// <summary>
        /// Does nothing when nothing is selected, when the row has no picture name or when the
        /// park's image root is empty.
        /// </summary>
        private void dgincar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgincar.SelectedItem == null)
                return;

            var item = dgincar.SelectedItem as ParkEvent;
            if (item == null)
                return;

            if (item.PictureName == null)
                return;
            if (ShareData.Parkinfo.ImagePath.IsEmpty())
                return;
            // Joins the image root and the picture name. For example, root "D:\img" with "a.jpg"
            // gives "D:\img\a.jpg". If PictureName is already rooted, Path.Combine returns
            // PictureName as it is.
            var fileName = System.IO.Path.Combine(ShareData.Parkinfo.ImagePath, item.PictureName);
            ImageViewWin wind = new ImageViewWin(fileName, "");
            wind.Owner = ShareData.MainWindow;
            wind.ShowDialog();
        }

        #endregion

        #region 修改图片记录·

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindModifyData()
        {
            //每页数量
            pageModifySize = myModifyPlateDataPager.PageSize;
            //当前页
            currentModifyPage = myModifyPlateDataPager.CurrentPage;
            // This query filters only by date range and page. Neither date picker may be empty.
            dateMofiyStart = dateModifystart.Value.Value;
            dateMofiEnd = dateModifyend.Value.Value;
            logingwaitModifyPlate.Visibility = System.Windows.Visibility.Visible;
            Thread thread = new Thread(DoBindModifyData);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 进出场记录
        /// </summary>
        private void DoBindModifyData()
        {
            // Clearing is queued first for the same ordering reason as in DoBindData.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                _CurrIORecords.Clear();

            }));
            int pageCount = 0;
            string msg = "";
            // The message returned through the ref msg argument is not read afterwards.
            var list = ParkIORecordServices.GetModifyIORecordWhitPageTab(ShareData.Parkinfo.PKID, dateMofiyStart, dateMofiEnd, "", pageModifySize, currentModifyPage, ref pageCount, ref msg);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                myModifyPlateDataPager.RecordCount = pageCount;
            }));
            if (list == null)
            {
                //结束等待
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    logingwaitModifyPlate.Visibility = System.Windows.Visibility.Hidden;
                }));
                return;
            }
            foreach (var item in list)
            {
                var type = _CardTypes.Find(o => o.CarTypeID == item.CarTypeID);
                if (type != null)
                    item.CarTypeName = type.CarTypeName;
                var model = _CarModels.Find(o => o.CarModelID == item.CarModelID);
                if (model != null)
                    item.CarModelName = model.CarModelName;
                // When no matching gate is found, InGateName keeps its existing value.
                var InGateForName = _Gates.Find(o => o.GateID == item.EntranceGateID);
                if (InGateForName != null)
                {
                    item.InGateName = InGateForName.GateName;
                }
                // When no exit gate matches, including records that have no exit gate ID, the exit
                // column shows "未出场".
                var OutGateForName = _Gates.Find(o => o.GateID == item.ExitGateID);
                if (OutGateForName != null)
                {
                    item.OutGateName = OutGateForName.GateName;
                }
                else
                {
                    item.OutGateName = "未出场";
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _CurrIORecords.Add(item);
                }));
            }
            //结束等待
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwaitModifyPlate.Visibility = System.Windows.Visibility.Hidden;
            }));

        }

        void MyModifyPlateDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindModifyData();
        }

        private void dgModifyPlatenumber_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgModifyPlatenumber.SelectedItem == null)
                return;

            var item = dgModifyPlatenumber.SelectedItem as ParkIORecord;
            if (item == null)
                return;
            // The entrance and exit image values are passed straight to the viewer window without
            // checking them here.
            InOutRecordImageWin win = new InOutRecordImageWin(item.EntranceImage, item.ExitImage);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void btnModifySearch_Click(object sender, RoutedEventArgs e)
        {
            BindModifyData();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports what the grid currently holds, which is only the loaded page.
            // ExportDataGridSaveAs returning true shows the success tip for 5.
            if (ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                MessageHelper.Show("导出成功", MessageType.Tips, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Tips, 5);
            }
        }

        private void btnExportModifyPlate_Click(object sender, RoutedEventArgs e)
        {
            if (ExcelHelper.ExportDataGridSaveAs(true, dgModifyPlatenumber))
            {
                MessageHelper.Show("导出成功", MessageType.Tips, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Tips, 5);
            }
        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {

            int pageCount = 0;
            // These fields are set only by BindData. Before the first search the handler returns
            // silently.
            if (carType == null || carModel == null || currinGate == null)
                return;
            // Page size is the pager's RecordCount and the page is 1, so one page holds
            // everything: for example, a RecordCount of 230 requests a single page of 230 rows.
            // The filters come from the last search, not from the current controls.
            var list = ParkEventServices.GetEventRecWhitPageTab(ShareData.Parkinfo.PKID, myDataPager.RecordCount, 1, carType.CarTypeID, carModel.CarModelID, "", currinGate.GateID, eventID, dateStart, dateEnd, -1, platenumber, ref pageCount);
            if (list == null)
                return;

            // Runs the same name decoration as DoBindData, but synchronously on the UI thread and
            // without the spinner.
            foreach (var item in list)
            {
                var type = _CardTypes.Find(o => o.CarTypeID == item.CarTypeID);
                if (type != null)
                    item.CarTypeName = type.CarTypeName;
                var model = _CarModels.Find(o => o.CarModelID == item.CarModelID);
                if (model != null)
                    item.CarModelName = model.CarModelName;
                var gateForName = _Gates.Find(o => o.GateID == item.GateID);
                if (gateForName != null)
                {
                    item.GateName = gateForName.GateName;
                }
                item.EventName = EnumHelper.GetDescription(typeof(ResultCode), item.EventID);
                var user = SysUserServices.QuerySysUserByRecordId(item.OperatorID);
                if (user != null)
                {
                    item.Operator = user.UserName;
                }

            }
            // Keys are ParkEvent property names and values are the column headers written to the
            // sheet. Properties not listed are not exported.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("GateName", "通道");
            dic.Add("PlateNumber", "事件来源");
            dic.Add("CarTypeName", "车型类型");
            dic.Add("CarModelName", "车辆类型");
            dic.Add("EventName", "事件类型");
            dic.Add("RecTime", "事件时间");
            dic.Add("Operator", "操作员");
            // The sheet is titled "事件记录", the same title the manual-open export uses.
            ExcelHelperEx.ExportToExcel<ParkEvent>(list, dic.ToList(), "事件记录", null);
        }
        #endregion
        #region 通道流量
        private void btnExportGateFlow_Click(object sender, RoutedEventArgs e)
        {
            if (ExcelHelper.ExportDataGridSaveAs(true, dgGateFlows))
            {
                MessageHelper.Show("导出成功", MessageType.Tips, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Tips, 5);
            }
        }

        private void btnSearchGateFlow_Click(object sender, RoutedEventArgs e)
        {
            // Runs synchronously on the UI thread, with one count query per gate in ShareData.
            _GateFlows.Clear();
            // The date picker must hold a value.
            var time = datetime.Value.Value;
            foreach (var gateitem in ShareData.Gates.Values)
            {
                int count = 0;
                // Gates whose IoState is IN count event code 8. Every other gate counts code 10.
                if (gateitem.IoState == IoState.IN)
                {
                    // The range is the whole calendar day of the picked time. For example, a pick
                    // of 14:30 counts from that day's 00:00 to the next day's 00:00.
                    count = ParkEventServices.GetEventRecCount(gateitem.GateID, time.Date, time.Date.AddDays(1), 8);
                }
                else
                {
                    count = ParkEventServices.GetEventRecCount(gateitem.GateID, time.Date, time.Date.AddDays(1), 10);
                }
                GateFlow flow = new GateFlow();
                flow.GateName = gateitem.GateName;
                // RecTime stores the picked value including its time of day, not the day's start.
                flow.RecTime = time;
                flow.IOCount = count;
                _GateFlows.Add(flow);
            }
        }
        #endregion


        #region 手动开闸
        /// <summary>
        /// 手分记录查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dghandincar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            // Double-clicking the manual-open grid re-runs the manual-open query with the current
            // filter controls.
            BindHandData();
        }

        private void btnHandExport_Click(object sender, RoutedEventArgs e)
        {
            if (ExcelHelper.ExportDataGridSaveAs(true, dghandincar))
            {
                MessageHelper.Show("导出成功", MessageType.Tips, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Tips, 5);
            }
        }

        /// <summary>
        /// Event code 19 is used by default and 26 when the last manual-open search set isHandOpen
        /// to false. The same mapping appears in DoBindHandData, and the two must stay in sync.
        /// </summary>
        private void btnHandExportAll_Click(object sender, RoutedEventArgs e)
        {
            int pageCount = 0;
            int eventType = 19;
            if (!isHandOpen)
            {
                eventType = 26;
            }
            // currinGateHand is set only by BindHandData. Before the first manual-open search this
            // handler returns.
            if (currinGateHand == null)
                return;
            // Car type and car model are passed as empty strings. Page size is the pager's
            // RecordCount on page 1, so a single page holds every record.
            var list = ParkEventServices.GetEventRecWhitPageTab(ShareData.Parkinfo.PKID, myhandDataPager.RecordCount, 1, "", "", "", currinGateHand.GateID, eventType, dateStartHand, dateEndHand, -1, platenumberHand, ref pageCount);

            foreach (var item in list)
            {
                var type = _CardTypes.Find(o => o.CarTypeID == item.CarTypeID);
                if (type != null)
                    item.CarTypeName = type.CarTypeName;
                var model = _CarModels.Find(o => o.CarModelID == item.CarModelID);
                if (model != null)
                    item.CarModelName = model.CarModelName;
                var gateForName = _Gates.Find(o => o.GateID == item.GateID);
                if (gateForName != null)
                {
                    item.GateName = gateForName.GateName;
                }
                item.EventName = EnumHelper.GetDescription(typeof(ResultCode), item.EventID);
                var user = SysUserServices.QuerySysUserByRecordId(item.OperatorID);
                if (user != null)
                {
                    item.Operator = user.UserName;
                }

            }
            // Uses the same property-to-header map as the general export.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("GateName", "通道");
            dic.Add("PlateNumber", "事件来源");
            dic.Add("CarTypeName", "车型类型");
            dic.Add("CarModelName", "车辆类型");
            dic.Add("EventName", "事件类型");
            dic.Add("RecTime", "事件时间");
            dic.Add("Operator", "操作员");
            ExcelHelperEx.ExportToExcel<ParkEvent>(list, dic.ToList(), "事件记录", null);
        }


        private void btnHandSearch_Click(object sender, RoutedEventArgs e)
        {
            BindHandData();
        }

        /// <summary>
        /// 查找数据
        /// </summary>
        private void BindHandData()
        {
            //获取出入口，通道
            currinGateHand = cmbhandingate.SelectedItem as ParkGate;
            //获取开始日期
            dateStartHand = datehandstart.Value.Value;
            //获取结束日期
            dateEndHand = datehandend.Value.Value;
            // The page size comes from the pager's own setting, which Loaded does not change.
            pageSizeHand = myhandDataPager.PageSize;
            currentPageHand = myhandDataPager.CurrentPage;
            platenumberHand = txthandlp.Text;
            // Checking rbYKQOpen sets isHandOpen to false, which selects event code 26. Any other
            // state keeps code 19.
            if (rbYKQOpen.IsChecked.Value)
            {
                isHandOpen = false;
            }
            else
            {
                isHandOpen = true;
            }
            // Both exit paths of DoBindHandData hide this spinner again.
            loginghandwait.Visibility = System.Windows.Visibility.Visible;
            Thread thread = new Thread(DoBindHandData);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 进出场记录
        /// </summary>
        private void DoBindHandData()
        {
            // The Clear is queued ahead of the rows, as in DoBindData.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                HandEventReces.Clear();

            }));
            int eventType = 19;
            if (!isHandOpen)
            {
                eventType = 26;
            }
            int pageCount = 0;
            // Gate, dates and plate come from the fields BindHandData saved. Car type and model
            // are passed as empty strings.
            var list = ParkEventServices.GetEventRecWhitPageTab(ShareData.Parkinfo.PKID, pageSizeHand, currentPageHand, "", "", "", currinGateHand.GateID, eventType, dateStartHand, dateEndHand, -1, platenumberHand, ref pageCount);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                myhandDataPager.RecordCount = pageCount;
            }));
            if (list == null)
            {
                //结束等待
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    loginghandwait.Visibility = System.Windows.Visibility.Hidden;
                }));
                return;
            }
            // Uses the same worker-thread name decoration as DoBindData, including one user lookup
            // per row.
            foreach (var item in list)
            {
                var type = _CardTypes.Find(o => o.CarTypeID == item.CarTypeID);
                if (type != null)
                    item.CarTypeName = type.CarTypeName;
                var model = _CarModels.Find(o => o.CarModelID == item.CarModelID);
                if (model != null)
                    item.CarModelName = model.CarModelName;
                var gateForName = _Gates.Find(o => o.GateID == item.GateID);
                if (gateForName != null)
                {
                    item.GateName = gateForName.GateName;
                }
                item.EventName = EnumHelper.GetDescription(typeof(ResultCode), item.EventID);
                var user = SysUserServices.QuerySysUserByRecordId(item.OperatorID);
                if (user != null)
                {
                    item.Operator = user.UserName;
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    HandEventReces.Add(item);
                }));
            }
            //结束等待
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                loginghandwait.Visibility = System.Windows.Visibility.Hidden;
            }));

        }

        /// <summary>
        /// Resets the detail fields on every selection change. It then looks up the selected
        /// event's order synchronously on the UI thread.
        /// </summary>
        private void Dghandincar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            txtHandPlateNumber.Text = "";
            txtHandderateFee.Text = "";
            txtHandFee.Text = "";
            txtHandIsPay.Text = "";
            // The pay-state colour is reset to green, so an empty selection shows no stale colour.
            txtHandIsPay.Foreground = System.Windows.Media.Brushes.Green;
            var row = dghandincar.SelectedItem as ParkEvent;
            if (row == null)
            {
                return;
            }
            // An event without an IORecordID has no order to show, so the fields stay blank.
            if(row.IORecordID.IsEmpty())
            {
                return;
            }
            string msg = "";
            // First asks for orders with status 2. If none come back, it falls back to every order
            // for the record.
            var orders = ParkOrderServices.GetOrderByIORecordIDByStatus(row.IORecordID, 2, ref msg);
            if (orders == null || orders.Count <= 0)
            {
                orders = ParkOrderServices.GetOrderByIORecordID(row.IORecordID, ref msg);
            }
            if (orders == null || orders.Count <= 0)
            {
                return;
            }
            // Prefers a status-2 order from the list. Otherwise it takes the first order returned.
            var order = orders.Find(i => i.Status == 2);
            if (order == null)
            {
                order = orders[0];
            }
            txtHandPlateNumber.Text = row.PlateNumber;
            // Amounts are multiplied by the login user's DisPlayFeeScale and shown with two
            // decimals. For example, an Amount of 10 with a scale of 1 shows "10.00".
            txtHandderateFee.Text = (order.DiscountAmount*ShareData.LoginUser.DisPlayFeeScale).ToString("f2");
            txtHandFee.Text = (order.Amount*ShareData.LoginUser.DisPlayFeeScale).ToString("f2");
            // Only status 1 shows "已经支付" in green. Every other status, including 2, shows "未支付" in
            // gold.
            if (order.Status == 1)
            {
                txtHandIsPay.Text = "已经支付";
                txtHandIsPay.Foreground = System.Windows.Media.Brushes.Green;
            }
            else
            {
                txtHandIsPay.Text = "未支付";
                txtHandIsPay.Foreground = System.Windows.Media.Brushes.Gold;
            }
        }
        #endregion
    }
}
