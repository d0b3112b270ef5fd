using System;

namespace Common.Entities.Statistics
{
    /// <summary>
    /// 报表查询条件。文本条件为空时不过滤；OnLineOffLine、ReleaseType、Status 为 -1 时不过滤
    /// （OnLineOffLine 0 线下、1 线上）。
    /// </summary>
    public class InParams
    {
        public string ParkingID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string PlateNumber { get; set; }
        public string BoxID { get; set; }
        public string SellerID { get; set; }

        /// <summary>
        /// 续期、充值记录的操作员（订单 UserID）
        /// </summary>
        public string AdminID { get; set; }

        /// <summary>
        /// 临停缴费记录的收费员（订单 UserID）
        /// </summary>
        public string OutOperator { get; set; }

        /// <summary>
        /// 车主姓名
        /// </summary>
        public string Owner { get; set; }
        public int OnLineOffLine { get; set; } = -1;
        public int ReleaseType { get; set; } = -1;
        public int Status { get; set; } = -1;

        /// <summary>
        /// 只查有未付金额的订单
        /// </summary>
        public bool DiffAmount { get; set; }

        /// <summary>
        /// 只查未确认收费（Status 2）的订单
        /// </summary>
        public bool IsNoConfirm { get; set; }

        /// <summary>
        /// 只查金额为零的订单
        /// </summary>
        public bool Zero { get; set; }
        public Common.Entities.Enum.ReportType ReportType { get; set; }
    }
}
