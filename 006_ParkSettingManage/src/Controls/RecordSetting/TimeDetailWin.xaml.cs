/*
 * Shows how long a vehicle stayed, in three parts: the main entry/exit record, the nested-area
 * stretches inside it and the parking-lot occupancy periods recorded against it. One constructor
 * builds the window from exit-time validation input; the other builds it from a stored record and
 * looks up the grant and exit gate itself. Both fill the three fields and then call Init, which
 * queries the services and binds the three lists. A period's detail link lists other plates
 * granted the same lot with their records in that period, and image links open the entry or exit
 * snapshot.
 */
using Common.Services;
using Common.Services.Park;
using Framework.Utils.Enums;
using Framework.Utils.Extensions;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    ///TimeDetailWin.xaml 的交互逻辑
    /// </summary>
    public partial class TimeDetailWin : Framework.Controls.BaseWindow
    {
        /// <summary>
        /// Grant of the vehicle, used for the lot number and count in the occupancy header and for
        /// the lot lookup in txtDetails_Click; it stays null when none is found.
        /// </summary>
        private Common.Entities.ParkGrant _ParkGrantGrant = null;
        /// <summary>
        /// Record whose stay is shown; its ExitTime is also the fallback end for any nested-area
        /// stretch or occupancy period that has no usable end.
        /// </summary>
        private Common.Entities.Parking.ParkIORecord _CurrIorecord = null;
        private Common.Entities.ParkGate _OutGate = null;

        public TimeDetailWin(Common.Entities.Validation.InputAgs inputArgs)
        {
            this.InitializeComponent();

            // The main record is preferred; the nested-area record is used only when the main one
            // is null.
            this._CurrIorecord = inputArgs.IORecord;

            if (null == this._CurrIorecord)
            {
                this._CurrIorecord = inputArgs.NestAreaIORecord;
            }

            //直接匹配出场时会出现记录的出场时间还没更新，但是该参数是有值的。所以这里用触发时间进行赋值
            this._CurrIorecord.ExitTime = inputArgs.Plateinfo.TriggerTime;

            // CardInfo wins over LastCardInfo; when both are null the grant stays null and the
            // occupancy header keeps its text from the markup.
            if (null != inputArgs.CardInfo)
            {
                this._ParkGrantGrant = inputArgs.CardInfo;
            }
            else if (null != inputArgs.LastCardInfo)
            {
                this._ParkGrantGrant = inputArgs.LastCardInfo;
            }

            this._OutGate = inputArgs.GateInfo;
            this.Init();
        }

        public TimeDetailWin(Common.Entities.Parking.ParkIORecord record)
        {
            this.InitializeComponent();
            this._CurrIorecord = record;

            // The grant is matched by this record's parking ID and plate number.
            Common.Entities.ParkGrant grant = ParkGrantServices.QueryByParkingAndPlateNumber(
              this._CurrIorecord.ParkingID, this._CurrIorecord.PlateNumber);
            if (null != grant)
            {
                this._ParkGrantGrant = grant;
            }

            this._OutGate = ParkGateServices.QueryByRecordId(this._CurrIorecord.ExitGateID);

            // Without an exit gate Init is skipped, so after the warning the window shows only its
            // markup defaults.
            if (null == this._OutGate)
            {
                MessageHelper.Show("参数错误", MessageType.Warm, 5);
                return;
            }
            this.Init();
        }

        private void Init()
        {
            // Gate names are resolved against the gates of the currently selected park, not
            // against the record's own ParkingID.
            List<Common.Entities.ParkGate> parkGates = ParkGateServices
                .QueryByParkingId(ParkSetting.Common.ShareData.Parkinfo.PKID);

            // An entrance gate missing from that list gives an empty name instead of an error.
            Common.Entities.ParkGate tempGate = parkGates.Find(o => o.GateID
                == this._CurrIorecord.EntranceGateID);
            List<Record> ioList = new List<Record>();

            Record ioItem = new Record();
            ioItem.InGateName = null == tempGate ? "" : tempGate.GateName;
            this.txtPlateNumber.Text = this._CurrIorecord.PlateNumber;

            tempGate = parkGates.Find(o => o.GateID == this._OutGate.GateID);
            ioItem.OutGateName = null == tempGate ? "" : tempGate.GateName;
            ioItem.EnterTime = this._CurrIorecord.EntranceTime;
            ioItem.ExitTime = this._CurrIorecord.ExitTime;
            ioItem.EntranceImage = this._CurrIorecord.EntranceImage;
            ioItem.ExitImage = this._CurrIorecord.ExitImage;

            // A span with Days > 0 shows days, hours and minutes, e.g. 1 day 2 h 5 min gives
            // "01天02小时05分钟". Shorter spans show hours, minutes and seconds, e.g. 2 h 5 min 9 s
            // gives "02小时05分钟09秒".
            TimeSpan stayTimeSpan = ioItem.ExitTime - ioItem.EnterTime;
            ioItem.StayTime = stayTimeSpan.Days > 0
              ? stayTimeSpan.ToString(@"dd\天hh\小\时mm\分\钟")
              : stayTimeSpan.ToString(@"hh\小\时mm\分\钟ss\秒");

            ioList.Add(ioItem);
            this.iorecord.ItemsSource = ioList;

            string errMsg;
            // errMsg is never inspected; a null or empty result simply collapses the nested-area
            // header and list.
            List<Common.Entities.Parking.ParkTimeseries> nestAreaList = ParkTimeseriesServices
                .GetAllExitsTimeseriesesByIORecordID(this._CurrIorecord.ParkingID, this._CurrIorecord.RecordID, out errMsg);

            if ((null != nestAreaList) && (nestAreaList.Count > 0))
            {
                List<Record> nestAreaIORecords = new List<Record>();
                this.spNestAreaHead.Visibility = Visibility.Visible;
                this.list.Visibility = Visibility.Visible;
                foreach (Common.Entities.Parking.ParkTimeseries item in nestAreaList)
                {
                    ioItem = new Record();
                    ioItem.EntranceImage = item.EnterImage;
                    ioItem.ExitImage = item.ExitImage;
                    ioItem.InGateName = this.GetGateName(item.EnterGateID);
                    ioItem.OutGateName = this.GetGateName(item.ExitGateID);
                    ioItem.EnterTime = item.EnterTime;
                    // An exit time of MinValue or MaxValue is treated as no exit time, so the
                    // stretch is ended at the main record's exit time to give a finite stay.
                    if (item.ExitTime == DateTime.MinValue || item.ExitTime == DateTime.MaxValue)
                    {
                        ioItem.ExitTime = this._CurrIorecord.ExitTime;
                    }
                    else
                    {
                        ioItem.ExitTime = item.ExitTime;
                    }

                    stayTimeSpan = ioItem.ExitTime - ioItem.EnterTime;
                    ioItem.StayTime = stayTimeSpan.Days > 0
              ? stayTimeSpan.ToString(@"dd\天hh\小\时mm\分\钟")
              : stayTimeSpan.ToString(@"hh\小\时mm\分\钟ss\秒");
                    nestAreaIORecords.Add(ioItem);
                }
                list.ItemsSource = nestAreaIORecords;
            }
            else
            {
                this.spNestAreaHead.Visibility = Visibility.Collapsed;
                this.list.Visibility = Visibility.Collapsed;
            }

            // errMsg is reused here by ref after the out call above; as before, its content is not
            // shown.
            List<Common.Entities.Parking.ParkInterim> interims = ParkInterimServices
                .GetInterimByIOrecord(this._CurrIorecord.RecordID, ref errMsg);
            if ((null != interims) && (interims.Count > 0))
            {
                // The header text is replaced only when a grant is known, and shows its PKLot and
                // PKLotNum.
                if (null != this._ParkGrantGrant)
                {
                    this.tbZhanYongHead.Text = "车位占用详情:车位号" + this._ParkGrantGrant
                        .PKLot + " 车位数量:" + this._ParkGrantGrant.PKLotNum;
                }

                this.spZhanYongHead.Visibility = Visibility.Visible;
                this.data.Visibility = Visibility.Visible;

                List<Record> items = new List<Record>();
                foreach (Common.Entities.Parking.ParkInterim interim in interims)
                {
                    ioItem = new Record();
                    // Each period row carries the main record's RecordID; its EnterTime and
                    // ExitTime later bound the search in txtDetails_Click.
                    ioItem.RecordID = this._CurrIorecord.RecordID;
                    ioItem.EnterTime = interim.StartInterimTime;
                    // MinValue or MaxValue as the end is handled as in the nested-area loop.
                    if (interim.EndInterimTime == DateTime.MinValue ||
                        interim.EndInterimTime == DateTime.MaxValue)
                    {
                        ioItem.ExitTime = this._CurrIorecord.ExitTime;
                    }
                    else
                    {
                        ioItem.ExitTime = interim.EndInterimTime;
                    }

                    stayTimeSpan = ioItem.ExitTime - ioItem.EnterTime;
                    ioItem.StayTime = stayTimeSpan.Days > 0
               ? stayTimeSpan.ToString(@"dd\天hh\小\时mm\分\钟")
               : stayTimeSpan.ToString(@"hh\小\时mm\分\钟ss\秒");
                    items.Add(ioItem);
                }
                this.data.ItemsSource = items;
            }
            else
            {
                this.spZhanYongHead.Visibility = Visibility.Collapsed;
                this.data.Visibility = Visibility.Collapsed;
            }
        }

        private void btnclose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Lets the window be dragged by its grid while the left button is held.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Looks a gate up by ID through the service rather than the park gate list used in Init;
        /// empty or unknown IDs give an empty name.
        /// </summary>
        private string GetGateName(string gateID)
        {
            if (gateID.IsEmpty())
            {
                return "";
            }

            Common.Entities.ParkGate parkGate = ParkGateServices
                  .QueryByRecordId(gateID);
            if (null != parkGate)
            {
                return parkGate.GateName;
            }

            return "";
        }

        /// <summary>
        /// Lists which other plates shared the vehicle's lot during the clicked occupancy period.
        /// The current park's car models and types are loaded to label rows, and the click is
        /// ignored when the sender is not a Hyperlink or no lot number is known.
        /// </summary>
        private void txtDetails_Click(object sender, RoutedEventArgs e)
        {
            List<Common.Entities.ParkCarModel> parkCarModels = ParkCarModelServices.QueryByParkingId(ShareData.Parkinfo.PKID);
            List<Common.Entities.ParkCarType> parkCarTypes = ParkCarTypeServices.QueryParkCarTypeByParkingId(ShareData.Parkinfo.PKID);

            Hyperlink link = sender as Hyperlink;
            if (null == link)
            {
                return;
            }

            string pklot = "";

            if (null != this._ParkGrantGrant)
            {
                pklot = this._ParkGrantGrant.PKLot;
            }

            if (pklot.IsEmpty())
            {
                return;
            }

            this.spZhanYongDetail.Visibility = Visibility.Visible;

            //车位对应的卡片
            Record record = link.DataContext as Record;

            string errMsg;
            List<Common.Entities.ParkGrant> parkgrants = new List<Common.Entities.ParkGrant>();
            // Only grants whose PKLot equals the lot exactly are kept from the service result.
            List<Common.Entities.ParkGrant> tempParkgrants = ParkGrantServices.GetCardgrantsByLot(ShareData.Parkinfo.PKID, pklot, out errMsg);
            foreach (Common.Entities.ParkGrant parkgrant in tempParkgrants)
            {
                if (parkgrant.PKLot == pklot)
                {
                    parkgrants.Add(parkgrant);
                }
            }
            List<Common.Entities.Parking.ParkIORecord> ioRecords = new List<Common.Entities.Parking.ParkIORecord>();
            // Grants with no employee plate, and the vehicle's own plate, are skipped, so only
            // other vehicles appear.
            foreach (Common.Entities.ParkGrant parkgrant in parkgrants)
            {
                Common.Entities.EmployeePlate employeePlate = EmployeePlateServices.Query(parkgrant.PlateID);
                if (null == employeePlate)
                {
                    continue;
                }
                if (employeePlate.PlateNo == this._CurrIorecord.PlateNumber)
                {
                    continue;
                }

                //该车牌在场的记录
                List<Common.Entities.Parking.ParkIORecord> tempIORecords = ParkIORecordServices.QueryPlatenumberIORecordByTime(record.EnterTime,
                    record.ExitTime, employeePlate.PlateNo, ShareData.Parkinfo.PKID, false);

                // Both queries use the clicked period as the time window and differ only in the
                // last flag. Rows from the false query are labelled "车辆在场", and rows from the true
                // query show their ExitTime as yyyy-MM-dd HH:mm:ss.
                List<Common.Entities.Parking.ParkIORecord> inParkingIORecords = ParkIORecordServices.QueryPlatenumberIORecordByTime(record.EnterTime,
                    record.ExitTime, employeePlate.PlateNo, ShareData.Parkinfo.PKID, true);
                foreach (Common.Entities.Parking.ParkIORecord initem in tempIORecords)
                {
                    // Names are filled only when the ID is found in this park's lists; otherwise
                    // those fields keep the values the record already had.
                    Common.Entities.ParkCarModel tempCarModel = parkCarModels.Find(c => c.CarModelID == initem.CarModelID);
                    if (null != tempCarModel)
                    {
                        initem.CarModelName = tempCarModel.CarModelName;
                    }
                    Common.Entities.ParkCarType tempCarType = parkCarTypes.Find(c => c.CarTypeID == initem.CarTypeID);
                    if (null != tempCarType)
                    {
                        initem.CarTypeName = tempCarType.CarTypeName;
                    }
                    initem.ExittimeName = "车辆在场";
                }
                foreach (Common.Entities.Parking.ParkIORecord outitem in inParkingIORecords)
                {
                    Common.Entities.ParkCarModel tempCarModel = parkCarModels.Find(c => c.CarModelID == outitem.CarModelID);
                    if (null != tempCarModel)
                    {
                        outitem.CarModelName = tempCarModel.CarModelName;
                    }
                    Common.Entities.ParkCarType tempCarType = parkCarTypes.Find(c => c.CarTypeID == outitem.CarTypeID);
                    if (null != tempCarType)
                    {
                        outitem.CarTypeName = tempCarType.CarTypeName;
                    }
                    outitem.ExittimeName = outitem.ExitTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
                ioRecords.AddRange(tempIORecords);
                ioRecords.AddRange(inParkingIORecords);
            }

            // Rows for all matching plates are combined, with each plate's false-query rows placed
            // before its true-query rows.
            dgIORecords.ItemsSource = ioRecords;
        }

        private void btnCopyPlate_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetDataObject(this._CurrIorecord.PlateNumber);
        }

        /// <summary>
        /// Opens the entry image of the row's Record modally, owned by the main window; a row whose
        /// DataContext is not a Record does nothing.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            var obj = link.DataContext as Record;
            if (null != obj)
            {
                var imageviewWin = new Windows.ImageViewWin(obj.EntranceImage, "");
                imageviewWin.Owner = ShareData.MainWindow;
                imageviewWin.ShowDialog();
            }
        }

        /// <summary>
        /// Does the same for the row's exit image.
        /// </summary>
        private void HyperOutlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            var obj = link.DataContext as Record;
            if (null != obj)
            {
                var imageviewWin = new Windows.ImageViewWin(obj.ExitImage, "");
                imageviewWin.Owner = ShareData.MainWindow;
                imageviewWin.ShowDialog();
            }
        }
    }
}
