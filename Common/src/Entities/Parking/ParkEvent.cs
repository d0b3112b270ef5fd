/*
 * Records one event at a lane: the card, plate or scanned certificate involved, the time, lane and
 * operator, and the linked entry/exit record. EventID stores the numeric ResultCode value. The
 * name fields from CarTypeName down are display text and are not stored.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// Event at a lane (open gate, card read, ...); key RecordID. Table ParkEvent.
    /// </summary>
    public class ParkEvent
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string CardNo { get; set; }
        public int CardNum { get; set; }
        public string EmployeeName { get; set; }
        public string PlateNumber { get; set; }
        public int PlateColor { get; set; }
        public string CarTypeID { get; set; }
        public string CarModelID { get; set; }
        public DateTime RecTime { get; set; }
        public string GateID { get; set; }
        public string OperatorID { get; set; }
        public string PictureName { get; set; }
        /// <summary>
        /// This holds the ResultCode number as a string; for example, a manual gate opening is
        /// stored as 19 and a car entry as 8.
        /// </summary>
        public string EventID { get; set; }
        /// <summary>
        /// IOState is a plain int here, whereas ParkGate uses the IoState enum for its direction.
        /// </summary>
        public int IOState { get; set; }
        public string IORecordID { get; set; }
        public string ParkingID { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public string Remark { get; set; }
        public bool IsOffline { get; set; }
        public bool IsScanCode { get; set; }
        public string CertName { get; set; }
        public string CertNo { get; set; }
        public int Sex { get; set; }
        public string Nation { get; set; }
        /// <summary>
        /// This is nullable, so an event without certificate data can leave it empty.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        public string Address { get; set; }
        public string CertificateImage { get; set; }

        /// <summary>
        /// 以下为显示用（不存库）
        /// </summary>
        public string CarTypeName { get; set; }
        public string CarModelName { get; set; }
        public string GateName { get; set; }
        public string EventName { get; set; }
        public string Operator { get; set; }
    }
}
