/*
 * Records a reserved parking bay booking: the bay and plate, the booked window from StartTime to
 * EndTime, and the actual entry and exit times. It links to the stay by IORecordId.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Reserved parking bay; key RecordID. Table ParkReserveBit.
    /// </summary>
    public class ParkReserveBit
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string CarModelID { get; set; }
        public string OrderNumber { get; set; }
        /// <summary>
        /// These are nullable, unlike LastUpdateTime, so a booking can leave its entry and exit
        /// times empty until they are set.
        /// </summary>
        public DateTime? EnterTime { get; set; }
        public DateTime? ExitTime { get; set; }
        public string IORecordId { get; set; }
        public string AccountID { get; set; }
        public string PKID { get; set; }
        public string BitNo { get; set; }
        public string PlateNumber { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public DateTime? CreateTime { get; set; }
        public string Remark { get; set; }
        public int Status { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
