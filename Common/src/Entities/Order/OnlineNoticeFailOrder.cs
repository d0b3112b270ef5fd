using System;

namespace Common.Entities.Order
{
    /// <summary>
    /// Online payment whose notice failed, kept for a retry; key RecordID. Table OnlineNoticeFailOrder.
    /// </summary>
    public class OnlineNoticeFailOrder
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string OrderID { get; set; }
        public string PKID { get; set; }
        public decimal Amount { get; set; }
        public int PayWay { get; set; }
        public string PayDetailID { get; set; }
        public int Status { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
