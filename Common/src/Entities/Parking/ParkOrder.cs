/*
 * Records one payment order: what it pays for (OrderType), how it is paid (PayWay), and the amount
 * split into paid, unpaid and discounted parts. It also holds old and new dates and money values.
 * The fields from PayWayName down are display values drawn from the linked entry/exit record and
 * lookups, and are not stored.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// Payment order; key RecordID. Table ParkOrder.
    /// </summary>
    public class ParkOrder
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string OrderNo { get; set; }
        /// <summary>
        /// For an OrderType.Recharge order, TagID holds the seller's SellerID.
        /// </summary>
        public string TagID { get; set; }
        /// <summary>
        /// OrderType and PayWay have alias members that share one value; for example, Temp,
        /// TempCar, TemporaryCar and TemporaryParking are all 1. A stored 1 therefore formats as
        /// any one of those names, so compare values, not names.
        /// </summary>
        public OrderType OrderType { get; set; }
        public OrderPayWay PayWay { get; set; }
        public decimal Amount { get; set; }
        public decimal UnPayAmount { get; set; }
        public decimal PayAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public string CarderateID { get; set; }
        /// <summary>
        /// Status is a plain int; the report filter treats 2 as not yet confirmed.
        /// </summary>
        public int Status { get; set; }
        public OrderSource OrderSource { get; set; }
        public DateTime OrderTime { get; set; }
        public DateTime PayTime { get; set; }
        public DateTime OldUserBegin { get; set; }
        public DateTime OldUserulDate { get; set; }
        public DateTime NewUsefulDate { get; set; }
        public DateTime NewUserBegin { get; set; }
        public decimal OldMoney { get; set; }
        public decimal NewMoney { get; set; }
        public string PKID { get; set; }
        public string UserID { get; set; }
        public string OnlineUserID { get; set; }
        public string OnlineOrderNo { get; set; }
        public string Remark { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime CashTime { get; set; }
        public decimal CashMoney { get; set; }
        public string FeeRuleID { get; set; }

        /// <summary>
        /// 以下为显示用（不存库）：支付方式、来源与放行类型的文字，所属进出记录的车牌、时间、
        /// 放行类型与停车时长，车型、车主、操作员与车场名称
        /// </summary>
        public string PayWayName { get; set; }
        public string OrderSourceName { get; set; }
        public string StrReleaseType { get; set; }
        public int ReleaseType { get; set; }
        public string PlateNumber { get; set; }
        public DateTime EntranceTime { get; set; }
        public DateTime ExitTime { get; set; }
        public string LongTime { get; set; }
        public string CarModelName { get; set; }
        public string EmployeeName { get; set; }
        public string Operator { get; set; }
        public string PKName { get; set; }
    }
}
