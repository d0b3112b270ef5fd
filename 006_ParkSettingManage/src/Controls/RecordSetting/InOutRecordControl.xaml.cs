/*
 * Shows the car park's entry/exit records in a paged grid, and lets the user filter, inspect,
 * export and delete them. Window_Loaded fills the filter combos from ShareData. BindData copies
 * the filters into fields on the UI thread, then starts a background thread running DoBindData,
 * which queries ParkIORecordServices, fills in names and fee totals, and posts rows back through
 * the Dispatcher. Selecting a row loads its orders, images and card holder details. The full
 * export reuses the filter fields from the last BindData, so a query must run before it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services.Park;
using Common.Utilities;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using ParkSettingManage.Windows;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// InOutRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class InOutRecordControl
    {
        #region 参数

        /// <summary>
        /// Each combo list starts with a "全部" entry with an empty ID (added in Window_Loaded),
        /// followed by the entries from ShareData.
        /// </summary>
        private readonly ObservableCollection<ParkCarType> _CardTypes = new ObservableCollection<ParkCarType>();
        private readonly ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();

        private readonly ObservableCollection<ParkGate> _IOGates = new ObservableCollection<ParkGate>();
        /// <summary>
        /// Bound to the grid; only the UI thread changes it, including rows posted by the
        /// background query.
        /// </summary>
        private readonly ObservableCollection<ParkIORecord> _IORecords = new ObservableCollection<ParkIORecord>();
        private readonly ObservableCollection<ParkOrder> _PKOrders = new ObservableCollection<ParkOrder>();
        private DateTime dateStart;
        private DateTime dateEnd;
        /// <summary>
        /// Set in BindData from chkInRecord: checked gives 0, unchecked gives 1. It also decides
        /// whether the gate filter is sent as the entrance or the exit gate.
        /// </summary>
        private int recordType;//记录类型  0：在场记录  1 出场记录
        private int pageSize;//显示条数
        private int currentPage;//当前页码

        private string platenumber;//车牌号码
        /// <summary>
        /// Holds the most recently started query thread. Posted updates from an older thread see a
        /// different value here and are dropped, so only the newest query's rows reach the grid.
        /// </summary>
        private Thread _bindThread;//当前查询线程

        #endregion


        public InOutRecordControl()
        {
            InitializeComponent();
            cmbingate.ItemsSource = _IOGates;
            cmbcardtype.ItemsSource = _CardTypes;
            cmbcartype.ItemsSource = _CarModels;
            dgincar.ItemsSource = _IORecords;
            lborders.ItemsSource = _PKOrders;
            // Fifty rows per page; each page change starts a new query for that page.
            myDataPager.PageSize = 50;
            myDataPager.OnPageChanged += myDataPager_OnPageChanged;
        }

        /// <summary>
        /// 分页事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();
        }

        #region 方法
        /// <summary>
        /// Filter values captured by BindData. btnExportAllModifyPlate_Click reuses them, so the
        /// export follows the last query rather than the combos' current state.
        /// </summary>
        private ParkCarType carType = null;//车类型
        private ParkCarModel carModel = null;//车型
        private ParkGate currinGate = null;//进/出口
        /// <summary>
        /// Comes from the stay-length combo index minus one: index 0 ("全部") gives -1, and index 1
        /// ("0天") gives 0.
        /// </summary>
        private int stayday = 0;//在场时长
        private int ReleaseType = -1;//放行类型 -1 全部

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first means a repeated Loaded event rebuilds each list instead of adding
            // duplicates.
            _IOGates.Clear();
            _CarModels.Clear();
            _CardTypes.Clear();
            _CarModels.Add(new ParkCarModel
                {
                    CarModelName = "全部"
                    ,
                    CarModelID = ""
                });
            _CardTypes.Add(new ParkCarType
                {
                    CarTypeName = "全部"
                    ,
                    CarTypeID = ""
                });
            _IOGates.Add(new ParkGate
                {
                    GateName = "全部"
                    ,
                    GateID = ""
                });
            foreach (var carModel in ShareData.CarModels.Values)
            {
                _CarModels.Add(carModel);
            }
            foreach (var carType in ShareData.CarTypes.Values)
            {
                _CardTypes.Add(carType);
            }
            // A gate is offered only if its box exists, the box's area exists, and that area's
            // MasterID is empty. Gates failing any of these checks are skipped.
            foreach (var gate in ShareData.Gates)
            {
                var box = ShareData.Boxs.Values.ToList().Find(f => f.BoxID == gate.Value.BoxID);
                if (box == null)
                {
                    continue;
                }
                var area = ShareData.Areas.Values.ToList().Find(a => a.AreaID == box.AreaID);
                if (area == null)
                {
                    continue;
                }
                if (!area.MasterID.IsEmpty()) continue;
                _IOGates.Add(gate.Value);
            }

            cmbcardtype.SelectedIndex = 0;
            cmbcartype.SelectedIndex = 0;
            cmbingate.SelectedIndex = 0;
            // The default range runs from midnight today to midnight tomorrow.
            datestart.Value = DateTime.Now.Date;
            dateend.Value = DateTime.Now.Date.AddDays(1);
            cmbtimecout.Items.Clear();
            cmbtimecout.Items.Add("全部");
            // Adds "0天" through "31天", so the combo holds 33 items and the index-minus-one mapping
            // in BindData yields -1 through 31.
            for (var i = 0; i <= 31; i++)
            {
                cmbtimecout.Items.Add(i + "天");
            }
            cmbtimecout.SelectedIndex = 0;
        }


        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // Old rows are cleared at once. The new ones arrive one by one as the background
            // thread posts them.
            _IORecords.Clear();
            // Controls can only be read on the UI thread, so every filter is copied into fields
            // here before DoBindData runs elsewhere.
            carModel = cmbcartype.SelectedItem as ParkCarModel;
            carType = cmbcardtype.SelectedItem as ParkCarType;
            currinGate = cmbingate.SelectedItem as ParkGate;
            // Example: "3天" sits at index 4, so stayday becomes 3.
            stayday = cmbtimecout.SelectedIndex - 1;
            // Index 0 of the release combo gives -1, which the field comment marks as all release
            // types.
            ReleaseType = cmbRelealeType.SelectedIndex - 1;
            // Value.Value needs both date pickers to hold a date when a query starts.
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            recordType = 1;
            if (chkInRecord.IsChecked.Value)
            {
                recordType = 0;
            }
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            platenumber = txtlp.Text;
            logingwait.Visibility = Visibility.Visible;
            // Each call starts a new background thread and does not stop earlier ones. Older
            // threads run to the end, but the _bindThread check throws away their results.
            var thread = new Thread(DoBindData);
            thread.IsBackground = true;
            _bindThread = thread;
            thread.Start();
        }


        /// <summary>
        ///     处理绑定数据
        /// </summary>
        private void DoBindData()
        {
            // Captured so each posted callback can compare this thread against _bindThread and
            // tell whether a newer query has replaced it.
            var current = Thread.CurrentThread;
            var pageCount = 0;
            var error = "";
            string inGateId = "";
            string outGateId = "";
            // A single gate combo serves both modes: in-park records filter on the entrance gate,
            // and exit records filter on the exit gate.
            if (recordType == 0)
            {
                inGateId = currinGate.GateID;
            }
            else
            {
                outGateId = currinGate.GateID;
            }
            // Returns the requested page and sets pageCount through ref. That value goes to the
            // pager's RecordCount, which the full export later uses as its page size.
            var ioRecords = ParkIORecordServices.GetIORecordBySelectTypeWhitPageTab(ShareData.Parkinfo.PKID, pageSize, currentPage
                                                                                                      , new List<string> { carType.CarTypeID }, carModel.CarModelID, platenumber, inGateId, outGateId
                                                                                                      , dateStart, dateEnd, ref pageCount, ref error, recordType, stayday, ReleaseType, false);
             Dispatcher.BeginInvoke(new Action(() => { if (_bindThread == current) myDataPager.RecordCount = pageCount; }));
            // Each record is enriched on this thread, with names taken from the combo lists and
            // ShareData.Gates. Fees come from a separate order query per exited record.
            foreach (var item in ioRecords)
            {
                try
                {
                    var carmodel = _CarModels.Find(o => o.CarModelID == item.CarModelID);
                    if (carmodel != null)
                    {
                        item.CarModelName = carmodel.CarModelName;
                    }
                    var cartype = _CardTypes.Find(o => o.CarTypeID == item.CarTypeID);
                    // A car type name already supplied by the service is kept; the lookup only
                    // fills a name that is missing.
                    if (item.CarTypeName.IsEmpty() && cartype != null)
                    {
                        item.CarTypeName = cartype.CarTypeName;
                    }
                    ParkGate gate = null;
                    if (!item.EntranceGateID.IsEmpty())
                    {
                        if (ShareData.Gates.ContainsKey(item.EntranceGateID))
                        {
                            gate = ShareData.Gates[item.EntranceGateID];
                        }
                        if (gate != null)
                        {
                            item.InGateName = gate.GateName;
                        }
                    }
                    // Exit gate, duration and fees are only worked out for records that have left.
                    if (item.IsExit)
                    {
                        gate = null;
                        if (ShareData.Gates.ContainsKey(item.ExitGateID))
                        {
                            gate = ShareData.Gates[item.ExitGateID];
                        }
                        if (gate != null)
                        {
                            item.OutGateName = gate.GateName;
                        }
                        var longTime = item.ExitTime - item.EntranceTime;
                        // Custom TimeSpan format with escaped Chinese literals. A stay of 26 h 5
                        // min has Days = 1 and gives "01天02小时05分钟"; a stay of 2 h 5 min gives
                        // "02小时05分钟".
                        item.LongTime = longTime.Days > 0 ? longTime.ToString(@"dd\天hh\小\时mm\分\钟") : longTime.ToString(@"hh\小\时mm\分\钟");
                        var orders = ParkOrderServices.GetOrderByIORecordID(item.RecordID, ref error);
                        foreach (var order in orders)
                        {
                            // Each order's amounts are added to the values the record already
                            // holds. Scaling is then applied once, to the totals.
                            item.Money = order.Amount + item.Money;
                            item.DiscountAmount = order.DiscountAmount + item.DiscountAmount;
                            item.PayAmount = order.PayAmount + item.PayAmount;
                        }
                        ScaleFees(item);
                    }
                }
                catch
                {
                }
                // Each row is posted separately, so the grid fills in gradually. The check drops
                // rows from a query that a newer one has replaced.
                Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (_bindThread == current)
                        {
                            _IORecords.Add(item);
                        }
                    }));
            }
            // Posted after all the row posts, so the loading overlay is hidden only once this
            // query's rows have been queued.
            Dispatcher.BeginInvoke(new Action(() =>
                                                  {
                                                      if (_bindThread == current)
                                                      {
                                                          logingwait.Visibility = Visibility.Collapsed;
                                                      }
                                                  }));
        }

        #endregion

        #region 事件


        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        private void dgincar_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The order list is cleared before the null check, so clearing the selection also
            // empties the order panel.
            _PKOrders.Clear();
            var iorecord = dgincar.SelectedItem as ParkIORecord;
            if (iorecord == null)
            {
                return;
            }
            string error = "";
            // Orders are fetched again here rather than taken from the grid row, and each amount
            // is multiplied by DisPlayFeeScale, the same scale ScaleFees uses for the row totals.
            var orders = ParkOrderServices.GetOrderByIORecordID(iorecord.RecordID, ref error);
            if (orders != null)
            {
                foreach (var item in orders)
                {
                    item.Amount = ShareData.LoginUser.DisPlayFeeScale * item.Amount;
                    item.PayAmount = ShareData.LoginUser.DisPlayFeeScale * item.PayAmount;
                    item.DiscountAmount = ShareData.LoginUser.DisPlayFeeScale * item.DiscountAmount;
                    item.UnPayAmount = ShareData.LoginUser.DisPlayFeeScale * item.UnPayAmount;
                    item.PayWayName = item.PayWay.GetDescription();
                    _PKOrders.Add(item);
                }
            }
            // All four image elements share the selected record as their DataContext. The click
            // handlers read it back to decide which image to open.
            this.imgInGate.DataContext = iorecord;
            imgOutGate.DataContext = iorecord;
            imgInGateCap.DataContext = iorecord;
            imgOutGateCap.DataContext = iorecord;
            InitCardInfo(iorecord);
        }




        /// <summary>
        /// 初始化卡片信息
        /// </summary>
        /// <param name="iorecord"></param>
        private void InitCardInfo(ParkIORecord iorecord)
        {
            // All card fields are reset first, so a record with no grant shows only its plate
            // number.
            txtAddress.Text = "";
            txtFinance.Text = "";
            txtParkingLot.Text = "";
            txtPhone.Text = "";
            txtPhone.Text = "";
            txtPlateNumber.Text = "";
            txtUserName.Text = "";
            txtUserName.Text = "";
            var plateNumber = iorecord.PlateNumber;
            txtPlateNumber.Text = iorecord.PlateNumber;
            ParkGrant Cardgrant = null;
            var error = "";
            // The chain goes from the plate number to the employee plate record, and from its
            // PlateID to the grant. Without a plate or a grant the method returns before the
            // finance and owner fields are filled.
            var plate = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(plateNumber, ref error);
            if (plate != null)
            {
                var grant = ParkGrantServices.GetCardgrant(plate.PlateID, ref error);
                if (grant != null)
                {
                    Cardgrant = grant;
                }
            }
            if (Cardgrant == null)
            {
                return;
            }

            ParkCarType cartype = _CardTypes.Find(c => c.CarTypeID == Cardgrant.CarTypeID);
            if (cartype != null)
            {
                // Fixed-park cards show their end date, and it turns red when 7 days or fewer
                // remain, including dates already past. Value cards show the plate balance, red at
                // 50 or below. Other types hide the panel.
                if (cartype.BaseTypeID == BaseCarType.FixedPark)
                {
                    spFinance.Visibility = Visibility.Visible;
                    tbFinance.Text = "有效期:";
                    if (Cardgrant.EndDate != null)
                    {
                        txtFinance.Text = Cardgrant.EndDate.ToString("yyyy年MM月dd日");
                        if ((Cardgrant.EndDate - DateTime.Now).TotalDays <= 7)
                        {
                            txtFinance.Foreground = new SolidColorBrush(Colors.Red);
                        }
                    }
                }
                else if (cartype.BaseTypeID == BaseCarType.ValuePark)
                {
                    spFinance.Visibility = Visibility.Visible;
                    tbFinance.Text = "卡片余额:";
                    txtFinance.Text = plate.Balance.ToString("N2");
                    if (plate.Balance <= 50)
                    {
                        txtFinance.Foreground = new SolidColorBrush(Colors.Red);
                    }
                }
                else
                {
                    spFinance.Visibility = Visibility.Collapsed;
                }
            }
            // If an owner plate is found, its PlateNo replaces the plate shown from the record,
            // and the employee's name, address and phone are filled from it.
            var ownerplate = EmployeePlateServices.Query(Cardgrant.PlateID);
            if (ownerplate != null)
            {
                Cardgrant.OwnerPlateNumber = ownerplate;
                txtPlateNumber.Text = Cardgrant.OwnerPlateNumber.PlateNo;
                var employ = BaseEmployeeServices.QueryByEmployeeId(Cardgrant.OwnerPlateNumber.EmployeeID);
                if (employ != null)
                {
                    txtUserName.Text = employ.EmployeeName;
                    txtAddress.Text = employ.FamilyAddr;
                    txtPhone.Text = employ.MobilePhone;
                }
            }
            // Only reached when a grant exists.
            txtParkingLot.Text = Cardgrant.PKLot;
        }


        private void imgInGate_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var item = imgInGate.DataContext as ParkIORecord;
            if (item == null)
            {
                return;
            }
            // The entrance time, formatted as yyyy_MM_dd_HH_mm_ss, goes to ImageViewWin along with
            // the image.
            var win = new ImageViewWin(item.EntranceImage, item.EntranceTime.ToString("yyyy_MM_dd_HH_mm_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();

        }

        private void imgOutGate_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var item = imgOutGate.DataContext as ParkIORecord;
            if (item == null)
            {
                return;
            }
            var win = new ImageViewWin(item.ExitImage, item.ExitTime.ToString("yyyy_MM_dd_HH_mm_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void imgInGateCap_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Reads imgInGate's DataContext, which dgincar_SelectionChanged sets to the same
            // record as imgInGateCap.
            var item = imgInGate.DataContext as ParkIORecord;
            if (item == null)
            {
                return;
            }
            var win = new ImageViewWin(item.EntranceCertificateImage, item.EntranceTime.ToString("yyyy_MM_dd_HH_mm_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void imgOutGateCap_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var item = imgInGate.DataContext as ParkIORecord;
            if (item == null)
            {
                return;
            }
            var win = new ImageViewWin(item.ExitcertificateImage, item.EntranceTime.ToString("yyyy_MM_dd_HH_mm_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void miCopyPlateNumber_Click(object sender, RoutedEventArgs e)
        {
            var iorecord = dgincar.SelectedItem as ParkIORecord;
            if (iorecord == null)
            {
                return;
            }
            // Copies the plate of the focused row only, even when several rows are selected.
            Clipboard.SetDataObject(iorecord.PlateNumber);
        }



        /// <summary>
        /// In-park mode hides the exit time, duration, exit gate, fee columns and exit image, shows
        /// the remove button, then runs a new query through the same path as the search button.
        /// </summary>
        private void chkInRecord_Checked(object sender, RoutedEventArgs e)
        {
            this.dataColumOutTime.Visibility = Visibility.Collapsed;
            this.dataColumLongTime.Visibility = Visibility.Collapsed;
            this.dataColumOutGateName.Visibility = Visibility.Collapsed;
            this.bordOutImage.Visibility = Visibility.Collapsed;
            this.dataColumFee.Visibility = Visibility.Collapsed;
            this.dataColumPayAmount.Visibility = Visibility.Collapsed;
            this.dataColumDicount.Visibility = Visibility.Collapsed;
            this.btnRemoveInCar.Visibility = Visibility.Visible;
            this.button1_Click(null, null);
        }

        /// <summary>
        /// Exit mode reverses every visibility change from chkInRecord_Checked, then runs the query
        /// again.
        /// </summary>
        private void chkInRecord_Unchecked(object sender, RoutedEventArgs e)
        {
            this.dataColumOutTime.Visibility = Visibility.Visible;
            this.dataColumLongTime.Visibility = Visibility.Visible;
            this.dataColumOutGateName.Visibility = Visibility.Visible;
            this.bordOutImage.Visibility = Visibility.Visible;
            this.dataColumFee.Visibility = Visibility.Visible;
            this.dataColumPayAmount.Visibility = Visibility.Visible;
            this.dataColumDicount.Visibility = Visibility.Visible;
            this.btnRemoveInCar.Visibility = Visibility.Collapsed;
            this.button1_Click(null, null);
        }

        /// <summary>
        /// The context menu only opens in in-park mode with a row selected. Marking the event
        /// handled stops it from opening.
        /// </summary>
        private void dgincar_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            if (!chkInRecord.IsChecked.Value)
            {
                e.Handled = true;
            }
            if (dgincar.SelectedItem == null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selects the row under the pointer before the context menu opens, so the menu acts on the
        /// row that was right-clicked.
        /// </summary>
        private void dgincar_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var obj = GetElementFromPoint(sender as System.Windows.Controls.ItemsControl, e.GetPosition(sender as System.Windows.Controls.ItemsControl));
            if (obj != null)
            {
                dgincar.SelectedItem = obj;
            }
        }

        /// <summary>
        /// 获取选中项实际项数据
        /// </summary>
        /// <param name="itemsControl"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        private object GetElementFromPoint(System.Windows.Controls.ItemsControl itemsControl, System.Windows.Point point)
        {
            // Starts at the element under the point and walks up the visual tree. It stops at the
            // first element that is an item container, or returns null on reaching the
            // ItemsControl itself or a parent that is not a UIElement.
            System.Windows.UIElement element = itemsControl.InputHitTest(point) as System.Windows.UIElement;
            while (element != null)
            {
                if (element == itemsControl)
                {
                    return null;
                }
                // ItemFromContainer returns DependencyProperty.UnsetValue for elements that are
                // not item containers, which lets the walk move on to the parent.
                object item = itemsControl.ItemContainerGenerator.ItemFromContainer(element);
                if (!item.Equals(System.Windows.DependencyProperty.UnsetValue))
                    return item;
                if (System.Windows.Media.VisualTreeHelper.GetParent(element) is System.Windows.UIElement)
                {
                    element = (System.Windows.UIElement)System.Windows.Media.VisualTreeHelper.GetParent(element);//尝试获取父控件
                }
                else
                {
                    element = null;
                }
            }
            return null;
        }

        private void btnTimeDetails_Click(object sender, RoutedEventArgs e)
        {
            var iorecord = dgincar.SelectedItem as ParkIORecord;
            if (iorecord == null)
            {
                MessageHelper.Show("请选择要查看的记录", MessageType.Tip, 5);
                return;
            }
            // For a car still parked, ExitTime on the grid's record object is set to the current
            // time, so TimeDetailWin has an end point for the stay.
            if (!iorecord.IsExit)
            {
                iorecord.ExitTime = DateTime.Now;
            }
            var win = new TimeDetailWin(iorecord);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void btnExportModifyPlate_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as it is currently shown, which means only the current page with
            // its scaled fees.
            if (ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                MessageHelper.Show("导出成功", MessageType.Tip, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Tip, 5);
            }
        }


        private void btnExportAllModifyPlate_Click(object sender, RoutedEventArgs e)
        {
            // currinGate is only set by BindData, so a null value means no query has run yet.
            if (currinGate == null)
            {
                MessageHelper.Show("请先查询", MessageType.Tip, 5);
                return;
            }
            var pageCount = 0;
            var error = "";
            string inGateId = "";
            string outGateId = "";
            if (recordType == 0)
            {
                inGateId = currinGate.GateID;
            }
            else
            {
                outGateId = currinGate.GateID;
            }
            // Uses RecordCount as the page size with page 1, so one call returns every matching
            // record. It runs on the UI thread and uses the filter fields from the last query.
            var ioRecords = ParkIORecordServices.GetIORecordBySelectTypeWhitPageTab(ShareData.Parkinfo.PKID, myDataPager.RecordCount, 1
                                                                                                      , new List<string> { carType.CarTypeID }, carModel.CarModelID, platenumber, inGateId, outGateId
                                                                                                      , dateStart, dateEnd, ref pageCount, ref error, recordType, stayday, ReleaseType, false);
            foreach (var item in ioRecords)
            {
                try
                {
                    var carmodel = _CarModels.Find(o => o.CarModelID == item.CarModelID);
                    if (carmodel != null)
                    {
                        item.CarModelName = carmodel.CarModelName;
                    }
                    var cartype = _CardTypes.Find(o => o.CarTypeID == item.CarTypeID);
                    if (item.CarTypeName.IsEmpty() && cartype != null)
                    {
                        item.CarTypeName = cartype.CarTypeName;
                    }
                    // Unlike the grid query, the export also fills in the owner's name and phone,
                    // but only for car types whose base type is not TempPark.
                    if (cartype != null && cartype.BaseTypeID != BaseCarType.TempPark)
                    {
                        var plate = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(item.PlateNumber, ref error);
                        if (plate != null)
                        {
                            var employ = BaseEmployeeServices.QueryByEmployeeId(plate.EmployeeID);
                            if (employ != null)
                            {
                                item.EmployeeName = employ.EmployeeName;
                                item.MobilePhone = employ.MobilePhone;
                            }
                        }
                    }
                    ParkGate gate = null;
                    // The entrance gate lookup here has no IsEmpty check. Any exception from it is
                    // caught below, and the record is exported without the remaining fields.
                    if (ShareData.Gates.ContainsKey(item.EntranceGateID))
                    {
                        gate = ShareData.Gates[item.EntranceGateID];
                    }
                    if (gate != null)
                    {
                        item.InGateName = gate.GateName;
                    }
                    if (item.IsExit)
                    {
                        gate = null;
                        if (ShareData.Gates.ContainsKey(item.ExitGateID))
                        {
                            gate = ShareData.Gates[item.ExitGateID];
                        }
                        if (gate != null)
                        {
                            item.OutGateName = gate.GateName;
                        }
                        var longTime = item.ExitTime - item.EntranceTime;
                        item.LongTime = longTime.Days > 0 ? longTime.ToString(@"dd\天hh\小\时mm\分\钟") : longTime.ToString(@"hh\小\时mm\分\钟");
                        var orders = ParkOrderServices.GetOrderByIORecordID(item.RecordID, ref error);
                        foreach (var order in orders)
                        {
                            item.Money = order.Amount + item.Money;
                            item.DiscountAmount = order.DiscountAmount + item.DiscountAmount;
                            item.PayAmount = order.PayAmount + item.PayAmount;
                        }
                        ScaleFees(item);
                    }
                }
                catch
                {
                }
            }
            // Maps ParkIORecord property names to the Chinese column titles that ExcelHelperEx
            // writes; properties not listed here are not exported.
            var header = new Dictionary<string, string>();
            header.Add("EmployeeName", "姓名");
            header.Add("MobilePhone", "电话");
            header.Add("PlateNumber", "车牌号码");
            header.Add("CarModelName", "车型名称");
            header.Add("CarTypeName", "车类名称");
            header.Add("EntranceTime", "入场时间");
            header.Add("InGateName", "入场通道");
            header.Add("ExitTime", "出场时间");
            header.Add("OutGateName", "出场通道");
            header.Add("LongTime", "停车时长");
            header.Add("Money", "应收");
            header.Add("PayAmount", "实收");
            header.Add("DiscountAmount", "折扣");

            ExcelHelperEx.ExportToExcel(ioRecords, header.ToList(), "进出记录", null);
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            var win = new ImportInrecordWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void btnRemoveInCar_Click(object sender, RoutedEventArgs e)
        {
            // The check compares the upper-cased account name with "ADMIN", so any capitalisation
            // of that account passes.
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                MessageHelper.Show("只有管理员可进行此操作。", MessageType.Error, 5);
                return;
            }
            if (dgincar.SelectedItem == null)
            {
                MessageHelper.Show("请选择要操作的记录", MessageType.Tip, 5);
                return;
            }
            if (MessageHelper.MessageYesNo(this, "确定要删除选中的在场记录么？") != MessageBoxResult.Yes)
            {
                return;
            }
            var list = new List<ParkIORecord>();
            // Records that have already exited are skipped, so a mixed multi-selection deletes
            // only the in-park records.
            foreach (var item in dgincar.SelectedItems)
            {
                var record = item as ParkIORecord;
                if (record.IsExit)
                {
                    continue;
                }
                list.Add(record);
            }
            foreach (var item in list)
            {
                ParkIORecordServices.DelParkIORecord(item.RecordID);
            }

            MessageHelper.Show("删除成功", MessageType.Tip, 5);
            // Re-queries with the current filters so the deleted records leave the grid.
            BindData();
        }
        #endregion

        /// <summary>
        /// 费用按显示比例换算，与表格显示一致
        /// </summary>
        private static void ScaleFees(ParkIORecord item)
        {
            // Both the grid query and the full export call this once, after the order amounts are
            // summed. Example: with DisPlayFeeScale 0.01, a total of 1500 becomes 15.
            item.Money = ShareData.LoginUser.DisPlayFeeScale * item.Money;
            item.PayAmount = ShareData.LoginUser.DisPlayFeeScale * item.PayAmount;
            item.DiscountAmount = ShareData.LoginUser.DisPlayFeeScale * item.DiscountAmount;
        }
    }
}
