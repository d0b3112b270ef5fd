/*
 * Renews one parking grant for a chosen number of months, and lets the operator first settle
 * temporary parking fees the car still owes from an open entry. The constructor fills the form
 * from the grant, works out the default new period and price, then calls LoadPlatenumberFee.
 * LoadPlatenumberFee stores the open entry record and rate result in fields and shows the fee
 * panel only when money is due. That panel's visibility is then the flag that btnSave_Click checks
 * before renewing. btnChargeFee_Click reads the same fields to write an order, then calls
 * LoadPlatenumberFee again to refresh them.
 */
using Common.DataAccess;
using Common.Entities;
using Common.Entities.Parking;
using Common.Entities.Validation;
using Common.Services;
using Common.Services.Park;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Extensions;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// 月租收费窗口
    /// </summary>
    public partial class MonthChargeWin : BaseWindow
    {
        /// <summary>
        /// Grant being renewed; its BeginDate and EndDate also decide whether open-entry fees are
        /// charged.
        /// </summary>
        private ParkGrantView _Model = null;
        private decimal _Amount = 0m;
        /// <summary>
        /// Multiplier for the price, one per parking lot; stays 1 unless the grant names a lot.
        /// </summary>
        private int _pknum = 1;
        /// <summary>
        /// Rate result and open entry record from the last LoadPlatenumberFee call; both are null
        /// when nothing was looked up or no entry exists.
        /// </summary>
        private ResultAgs _currResultAgs = null;
        private ParkIORecord _parkIORecord = null;

        public MonthChargeWin(ParkGrantView model, decimal Amount)
        {
            InitializeComponent();
            _Model = model;
            this._Amount = Amount;
            if(!_Model.PKLot.IsEmpty())
            {
                _pknum = _Model.PKLotNum;
            }
            // When the car type disallows changing the amount, the amount box is read-only and the
            // new end date is locked to the value computed from the month count.
            var cartype = ParkCarTypeServices.QueryParkCarTypeByRecordId(_Model.CarTypeID);
            if (!cartype.ChangeAmount)
            {
                txtModifyTip.Visibility = Visibility.Visible;
                txtAmount.IsReadOnly = true;
                dtNewdateEnd.IsEnabled = false;
                dtNewdateEnd.ToolTip = "禁止修改有效期";
                txtAmount.ToolTip = "禁止修改有效期和续期金额";
                txtModifyAmoutmsg.Visibility = Visibility.Visible;
            }
            txtPlatenumber.Text = _Model.PlateNo;
            txtUserName.Text = _Model.EmployeeName;
            txtPklot.Text = _Model.PKLot;
            // A grant that has never had an end date (MinValue) counts as new, so today stands in
            // as the old end date.
            dtOlddateEnd.Value = _Model.EndDate == DateTime.MinValue ? DateTime.Now.Date : _Model.EndDate;
            //如果是新记录有效期起始日期则自动设置在原过期日期前一年
            if (_Model.EndDate == DateTime.MinValue)
            {
                dtNewdateStart.Value = DateTime.Now.Date.AddYears(-1);
            }
            else
            {
                dtNewdateStart.Value = _Model.BeginDate;
            }
            // The month count is SelectedIndex + 1, so the first item means one month; the new end
            // is the old end moved forward by that many months.
            dtNewdateEnd.Value = dtOlddateEnd.Value.Value.AddMonths(cbMonths.SelectedIndex + 1);
            // Price is unit amount × lots × months, e.g. 200 × 2 lots × 3 months (index 2) gives
            // "1200.00".
            txtAmount.Text = (_Amount * _pknum * (cbMonths.SelectedIndex + 1)).ToString("f2");
            LoadPlatenumberFee(model.PlateNo);
        }

        /// <summary>
        /// 加载待缴费信息
        /// </summary>
        /// <param name="platenumber">车牌号</param>
        private void LoadPlatenumberFee(string platenumber)
        {
            // Reset first so a stale result from an earlier call is never reused by
            // btnChargeFee_Click.
            _currResultAgs = null;
            bdShouldpayfee.Visibility = Visibility.Collapsed;
            _parkIORecord = ParkIORecordServices.QueryCarLastNotExitIORecord(ShareData.Parkinfo.PKID, platenumber);//查询该车未离场记录
            if (_parkIORecord == null)
            {
                return;//没有进入记录，不计算金额。
            }
            // No parking fee is charged while the grant is still valid and the car entered after
            // the grant began.
            if (_Model.EndDate > DateTime.Now && _parkIORecord.EntranceTime > _Model.BeginDate)//如果该车处于未过期月租车（按月租优先的原则），则不计算停车金额。
            {
                return;
            }
            _currResultAgs = Common.CarInOutValidation.RateProcesser.VerificationAndGetRateResult(_parkIORecord.PlateNumber, _parkIORecord.AreaID, DateTime.Now, null);
            // A missing rate or nothing left unpaid (for example, covered by discounts) leaves the
            // panel hidden, so saving asks no question.
            if (_currResultAgs.Rate == null || _currResultAgs.Rate.UnPayAmount <= 0) 
            {
                return;//产生的费用通过优惠抵消，不需要补交费用。
            }
            bdShouldpayfee.Visibility = Visibility.Visible;
            txtShouldPayTempFee.Text = _currResultAgs.Rate.UnPayAmount.ToString("f2");
            var pgate = ParkGateServices.QueryByRecordId(_parkIORecord.EntranceGateID);
            if (pgate == null)
            {
                txtChagefeeMsg.Text = _parkIORecord.EntranceTime.ToString("yyyy-MM-dd HH:mm:ss") + "入场,期间产生临时费用。";
            }
            else
            {
                txtChagefeeMsg.Text = _parkIORecord.EntranceTime.ToString("yyyy-MM-dd HH:mm:ss") + "从[" + pgate.GateName + "]入场,期间产生临时费用。";
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The visible fee panel means money is still owed for the current stay; the operator
            // must confirm before renewing anyway.
            if (bdShouldpayfee.Visibility == Visibility.Visible)
            {
                if (Framework.Utils.Helpers.MessageHelper.MessageYesNo(this, "有待结算的临停费用，确定要继续续期么？") != System.Windows.MessageBoxResult.Yes)
                {
                    return;
                }
            }           
            string GID = _Model.GID;//系统流水号ID
            int MonthNum = cbMonths.SelectedIndex + 1;//续期月份数
            DateTime NewdateStart = dtNewdateStart.Value.Value.Date;//新的有效期开始日期
            // Pushes the end to the last second of the chosen day: the day's midnight plus one day
            // minus one second gives 23:59:59.
            DateTime NewEndTime = dtNewdateEnd.Value.Value.Date.AddDays(1).AddSeconds(-1);//新的有效期结束时间
            var Amount = txtAmount.Text.ToDecimal();
            bool result = ParkGrantServices.RenewalsOrRecharge(GID, MonthNum, Amount, ShareData.LoginUser.RecordID, NewdateStart, NewEndTime);
            if (!result)
            {
                MessageHelper.Show("续期失败", MessageType.Warning, 5);
                return;
            }
            MessageHelper.Show("续期成功", MessageType.Warning, 5);
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// 月份改变触发计算金额
        /// </summary>
        private void CbMonths_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still building the window,
            // before these controls are assigned.
            if (txtAmount != null && dtNewdateEnd != null)
            {
                txtAmount.Text = (_Amount * _pknum * (cbMonths.SelectedIndex + 1)).ToString("f2");
                dtNewdateEnd.Value = dtOlddateEnd.Value.Value.AddMonths(cbMonths.SelectedIndex + 1);
            }
        }

        /// <summary>
        /// 结算停车费
        /// </summary>
        private void btnChargeFee_Click(object sender, RoutedEventArgs e)
        {
            if (_currResultAgs == null)
            {
                MessageHelper.Show("结算费用失败。", MessageType.Warning, 5);
                return;
            }
            if (_parkIORecord == null)
            {
                MessageHelper.Show("结算费用失败。", MessageType.Warning, 5);
                return;
            }
            if (Framework.Utils.Helpers.MessageHelper.MessageYesNo(this, "结算后，收费金额记录将计入此登陆用户，确定要继续么？") != System.Windows.MessageBoxResult.Yes)
            {
                return;
            }
            //修正优惠信息
            string carderateid = "";
            // Each applied discount is updated and its ID joined into a comma list with a trailing
            // comma, e.g. "a,b,".
            if (_currResultAgs.Carderates != null)
            {
                foreach (var c in _currResultAgs.Carderates)
                {
                    ParkCarDerateServices.UpadteFreeTime(c);
                    carderateid += c.CarDerateID + ",";
                }
            }
            ParkOrder order = new ParkOrder();
            order.RecordID = Common.Utilities.GuidGenerator.GetGuidString();
            order.OrderNo = Common.Utilities.GuidGenerator.GetGuidString();
            order.TagID = _parkIORecord.RecordID;
            order.PayWay = OrderPayWay.Temporary;//结算金额
            // Card payments are taken off the order amount, and discounts also come off the paid
            // amount: Amount 30, discount 5, card 10 gives Amount 20 and PayAmount 15.
            order.Amount = _currResultAgs.Rate.Amount - _currResultAgs.Rate.CardTransactionsAmount;
            order.DiscountAmount = _currResultAgs.Rate.DiscountAmount;
            order.PayAmount = _currResultAgs.Rate.Amount - _currResultAgs.Rate.DiscountAmount - _currResultAgs.Rate.CardTransactionsAmount;
            order.UnPayAmount = 0;
            order.Status = 1;
            order.OrderSource = OrderSource.CSManualv2;
            order.OrderTime = DateTime.Now;
            order.PayTime = DateTime.Now;
            order.Remark = "续期时补足待缴费用";
            order.LastUpdateTime = DateTime.Now;
            order.HaveUpdate = 1;
            order.OrderType = OrderType.TemporaryParking;//收费性质为临时停车费收费
            order.PKID = ShareData.Parkinfo.PKID;
            order.DataStatus = DataStatus.Normal;
            order.CarderateID = carderateid;
            order.UserID = ParkSetting.Common.ShareData.LoginUser.RecordID;
            order.CashTime = _currResultAgs.Rate.CashTime;
            order.CashMoney = _currResultAgs.Rate.CashMoney;
            ParkOrder pko = null;
            string msg = "";
            if (ParkOrderServices.QueryByOrderNo(order.OrderNo) == null)
            {
                pko = ParkOrderServices.AddOrder(order, out msg);
            }
            else
            {
                if (ParkOrderServices.ModifyOrder(order, out msg))
                {
                    pko = order;
                }
            }
            // A null result means neither adding nor modifying the order succeeded; msg carries
            // the service's reason.
            if (pko == null)
            {
                MessageHelper.Show("结算费用失败。" + msg, MessageType.Warning, 5);
            }
            // Reloads the fee state whether or not the order was saved, so the panel hides once
            // nothing remains unpaid.
            LoadPlatenumberFee(_Model.PlateNo);
        }
    }
}
