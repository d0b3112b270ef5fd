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
        public string TagID { get; set; }
        public int OrderType { get; set; }
        public int PayWay { get; set; }
        public decimal Amount { get; set; }
        public decimal UnPayAmount { get; set; }
        public decimal PayAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public string CarderateID { get; set; }
        public int Status { get; set; }
        public int OrderSource { get; set; }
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
    }
}
