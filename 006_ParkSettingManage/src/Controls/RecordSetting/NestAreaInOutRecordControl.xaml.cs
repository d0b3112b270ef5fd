/*
 * Lists vehicle entry and exit time-series records in a paged grid, only for gates whose area has
 * a non-empty MasterID. The records can be filtered by card type, car model, gate, plate text,
 * date range and a day count. The constructor fills the three filter lists from ShareData, and
 * Window_Loaded fills the dates and the day-count list. The query button and a pager page change
 * both call BindNestAreaData, which reads every filter, fetches one page, resolves names and
 * refills the grid's collection. The image and copy handlers act on the grid's selected row.
 */
using Framework.Common;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services.Park;
using Framework.Controls;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// Holds a gate label, a record time and a count of in/out records.
    /// </summary>
    public class GateFlow
    {
        /// <summary>
        /// 闸道  入口-出口
        /// </summary>
        public string GateName { get; set; }
        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime RecTime { get; set; }
        /// <summary>
        /// 进出记录总数
        /// </summary>
        public int IOCount { get; set; }
        public GateFlow()
        {

        }
    }
    /// <summary>
    /// NestAreaInOutRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class NestAreaInOutRecordControl : UserControl
    {
        /// <summary>
        /// 车辆类别
        /// </summary>
        ObservableCollection<ParkCarType> _CardTypes = new ObservableCollection<ParkCarType>();
        /// <summary>
        /// 车辆车型
        /// </summary>
        ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();
        /// <summary>
        /// 入口闸道
        /// </summary>
        ObservableCollection<ParkGate> _Gates = new ObservableCollection<ParkGate>();
        /// <summary>
        /// 进出车数据集合
        /// </summary>
        ObservableCollection<ParkTimeseries> _Timeserieses = new ObservableCollection<ParkTimeseries>();
        public NestAreaInOutRecordControl()
        {
            InitializeComponent();
            this.cmbingate.ItemsSource = _Gates;
            this.cmbcardtype.ItemsSource = _CardTypes;
            this.cmbcartype.ItemsSource = _CarModels;
            // Index 0 of each filter list is a "全部" placeholder whose ID is empty, so selecting it
            // sends empty IDs to the query.
            _Gates.Add(new ParkGate() { GateName = "全部" ,GateID = ""});
            _CarModels.Add(new ParkCarModel() { CarModelName = "全部", CarModelID = "" });
            _CardTypes.Add(new ParkCarType() { CarTypeName = "全部", CarTypeID = "" });
            // A gate is kept only if its box, and that box's area, are both found and the area's
            // MasterID is non-empty; a gate failing any of these checks is dropped without notice.
            foreach (ParkGate item in ShareData.Gates.Values)
            {
                ParkBox box = ShareData.Boxs.Values.Find(f => f.BoxID == item.BoxID);
                if (null == box)
                {
                    continue;
                }
                ParkArea area = ShareData.Areas.Values.Find((a) => a.AreaID == box.AreaID);
                if (null == area)
                {
                    continue;
                }
                if (area.MasterID.IsEmpty())
                {
                    continue;
                }
                _Gates.Add(item);
            }
            foreach (var item in ShareData.CarModels.Values)
            {
                _CarModels.Add(item);
            }
            foreach (var item in ShareData.CarTypes.Values)
            {
                _CardTypes.Add(item);
            }
            this.dgincarTimes.ItemsSource = _Timeserieses;
            // Selection is set after the lists are filled, so each combo box starts on the
            // placeholder at index 0.
            cmbcardtype.SelectedIndex = 0;
            cmbcartype.SelectedIndex = 0;
            cmbingate.SelectedIndex = 0;
            // A page change reruns the query with whatever filters are currently selected, not the
            // ones used for the last search.
            this.myDataPager.OnPageChanged += new EventHandler(myDataPager_OnPageChanged);
        }
        #region 页改变事件
        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            this.BindNestAreaData();
        }
        #endregion
        #region Window_Loaded
        /// <summary>
        /// Window_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The default range runs from today's midnight to the next midnight, covering exactly
            // one day.
            this.datestart.Value = DateTime.Now.Date;
            this.dateend.Value = DateTime.Now.Date.AddDays(1);
            this.cmbtimecout.Items.Clear();
            this.cmbtimecout.Items.Add("全部");
            // The list becomes "全部" followed by "0天" to "31天", 33 entries in all, so an entry's
            // index is one more than its day count.
            for (int i = 0; i <= 31; i++)
            {
                this.cmbtimecout.Items.Add(i + "天");
            }
            this.cmbtimecout.SelectedIndex = 0;
        }
        #endregion

        /// <summary>
        /// 绑定嵌套区域数据
        /// </summary>
        private void BindNestAreaData()
        {
            // Cleared first so the grid holds only the page being fetched, not earlier pages or
            // searches.
            _Timeserieses.Clear();
            ParkCarModel carmodel = this.cmbcartype.SelectedItem as ParkCarModel;
            ParkCarType cartype = this.cmbcardtype.SelectedItem as ParkCarType;
            ParkGate gate = this.cmbingate.SelectedItem as ParkGate;
            ParkGate enterGate = null;
            ParkGate outGate = null;
            // Any gate state other than In is treated as an exit gate. The placeholder's GateID is
            // empty, so either way both gate arguments become empty strings.
            if (gate.IoState == IoState.In)
            {
                enterGate = gate;
            }
            else
            {
                outGate = gate;
            }
            // Undoes the one-item shift of the day-count list: "全部" at index 0 gives -1, and "5天"
            // at index 6 gives 5.
            int timecount = this.cmbtimecout.SelectedIndex - 1;

            int ccount = 0;
            string sql = "";
            // Both date pickers must hold a value; Window_Loaded sets them before the first query.
            DateTime starttime = this.datestart.Value.Value;
            DateTime endtime = this.dateend.Value.Value;

            int filter = 0;//全部
            // When the in-record box is checked, filter 0 is sent and the exit time and exit gate
            // columns are hidden. Otherwise filter 1 is sent and both columns are shown.
            if (this.chkInRecord.IsChecked.Value)
            {
                filter = 0;
                this.dataColumOutTime.Visibility = Visibility.Collapsed;
                this.dataColumOutGateName.Visibility = Visibility.Collapsed;
            }
            else
            {
                filter = 1;
                this.dataColumOutTime.Visibility = Visibility.Visible;
                this.dataColumOutGateName.Visibility = Visibility.Visible;
            }
            // The card type is wrapped in a one-item list. ccount comes back by ref holding the
            // total number of matches, not just this page's count.
            List<ParkTimeseries> timeList = ParkTimeseriesServices.GetTimeseriesIORecordWhitPageTab(ShareData.Parkinfo.PKID, myDataPager.PageSize, myDataPager.CurrentPage,  new List<string>(){cartype.CarTypeID}, carmodel.CarModelID,this.txtlp.Text, enterGate == null ? "" : enterGate.GateID, outGate == null ? "" : outGate.GateID,  starttime, endtime, ref ccount, ref sql, filter, timecount);
            // Gives the pager the total so it can work out the page count.
            this.myDataPager.RecordCount = ccount;
            foreach (var item in timeList)
            {
                // The gate names are set first. If a card type or car model ID has no match, Find
                // returns null and reading the name throws; the catch swallows this, so the row is
                // still added with any names set before the failure.
                try
                {
                    ParkGate gg = ShareData.Gates.Values.Find(o => o.GateID == item.EnterGateID);
                    if (gg != null)
                    {
                        item.InGateName = gg.GateName;
                    }
                    gg = ShareData.Gates.Values.Find(o => o.GateID == item.ExitGateID);
                    if (gg != null)
                    {
                        item.OutGateName = gg.GateName;
                    }
                    item.IORecord.CarTypeName =  ShareData.CarTypes.Values.Find(o => o.CarTypeID == item.IORecord.CarTypeID).CarTypeName;
                    item.IORecord.CarModelName = ShareData.CarModels.Values.Find(o => o.CarModelID == item.IORecord.CarModelID).CarModelName;
                }
                catch
                {
                }
                _Timeserieses.Add(item);
            }
        }




        #region 查询按钮
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            this.BindNestAreaData();
        }
        #endregion

        #region 查看车辆通行图片
        /// <summary>
        /// 查看入口记录车辆通行图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgInGate_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Uses the grid's selected row rather than the row under the clicked image; with no
            // selection nothing opens.
            ParkTimeseries timeseries = this.dgincarTimes.SelectedItem as ParkTimeseries;
            if (timeseries == null)
            {
                return;
            }
            string imgPath = timeseries.EnterImage;
            // Caption uses HH (24-hour) for the hour, so e.g. 14:05:30 on March 7 gives
            // "2024_03_07_14_05_30", as the in/out record screen names its images.
            Windows.ImageViewWin win = new Windows.ImageViewWin(imgPath, timeseries.EnterTime.ToString("yyyy_MM_dd_HH_mm_ss"));
            // Owned by the main window and shown modally, so this handler waits until the viewer
            // is closed.
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }
        /// <summary>
        /// 复制车牌
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miCopyPlateNumber_Click(object sender, RoutedEventArgs e)
        {
            ParkTimeseries timeseries = this.dgincarTimes.SelectedItem as ParkTimeseries;
            if (timeseries == null)
            {
                return;
            }
            // Puts the plate number of the selected row on the clipboard.
            Clipboard.SetDataObject(timeseries.IORecord.PlateNumber);
        }
        /// <summary>
        /// 查看出口记录车辆通行图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgOutGate_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ParkTimeseries timeseries = this.dgincarTimes.SelectedItem as ParkTimeseries;
            if (timeseries == null)
            {
                return;
            }
            // Unlike the entry image, an empty exit image path opens no viewer.
            if (timeseries.ExitImage.IsEmpty())
            {
                return;
            }
            var imgPath = timeseries.ExitImage;
            Windows.ImageViewWin win = new Windows.ImageViewWin(imgPath, timeseries.ExitTime.ToString("yyyy_MM_dd_HH_mm_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }
        #endregion


        private void dgincar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ParkTimeseries time = this.dgincarTimes.SelectedItem as ParkTimeseries;
            if (time == null)
                return;
            // Both image elements bind to the selected row; a cleared selection leaves the
            // previous row's images in place.
            imgInGate.DataContext = time;
            imgOutGate.DataContext = time;
        }
    }
}
