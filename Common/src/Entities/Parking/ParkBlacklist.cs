/*
 * Records one blacklisted plate with its status and cut-off date. The Common.Entities.Enum import
 * supplies the BlackListStatus type used by Status.
 */
using System;
using Common.Entities.Enum;

namespace Common.Entities.Parking
{
    /// <summary>
    /// Blacklisted plate; key RecordID. Table ParkBlacklist.
    /// </summary>
    public class ParkBlacklist
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string PKID { get; set; }
        /// <summary>
        /// The plate is stored as plain text, and this record does not normalise it.
        /// </summary>
        public string PlateNumber { get; set; }
        public string Remark { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public BlackListStatus Status { get; set; }

        /// <summary>
        /// 截止日期
        /// </summary>
        public DateTime EndTime { get; set; }
    }
}
