/*
 * Plain entity for a derate QR code and its use counts, with no logic of its own.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// QR code that carries a derate; key RecordID. Table ParkDerateQRcode.
    /// </summary>
    public class ParkDerateQRcode
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        /// <summary>
        /// AlreadyUseTimes and CanUseTimes are independent ints; nothing here keeps the first at or
        /// below the second.
        /// </summary>
        public int AlreadyUseTimes { get; set; }
        public int CanUseTimes { get; set; }
        /// <summary>
        /// These dates are nullable, so each can be absent; LastUpdateTime is the only time here
        /// that always holds a value.
        /// </summary>
        public DateTime? CreateTime { get; set; }
        public int DataSource { get; set; }
        public DateTime? DayUpToTime { get; set; }
        public string DerateID { get; set; }
        public int DerateQRcodeType { get; set; }
        public decimal DerateValue { get; set; }
        public DateTime? EndTime { get; set; }
        public string OperatorId { get; set; }
        public string PKID { get; set; }
        public string Remark { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
