/*
 * Plain entity for one car's derate, with no logic of its own; it holds DerateID, the key name of
 * ParkDerate, and DerateQRCodeID.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Derate (discount) given to one car; key CarDerateID. Table ParkCarDerate.
    /// </summary>
    public class ParkCarDerate
    {
        public int ID { get; set; }
        public string CarDerateID { get; set; }
        public string CarDerateNo { get; set; }
        public string DerateID { get; set; }
        /// <summary>
        /// FreeTime is an int and FreeMoney a decimal; nothing in this class checks that either is
        /// non-negative.
        /// </summary>
        public int FreeTime { get; set; }
        public decimal FreeMoney { get; set; }
        public string PlateNumber { get; set; }
        public string Remark { get; set; }
        public string CardNo { get; set; }
        public string IORecordID { get; set; }
        public int Status { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime ExpiryTime { get; set; }
        public string PKID { get; set; }
        public string AreaID { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public string DerateQRCodeID { get; set; }
        public string CancelOperatorId { get; set; }
        /// <summary>
        /// Only the cancel time is nullable: ExpiryTime and CreateTime always hold a value,
        /// DateTime.MinValue if never set.
        /// </summary>
        public DateTime? CancelTime { get; set; }
        public string CancelRemark { get; set; }
    }
}
