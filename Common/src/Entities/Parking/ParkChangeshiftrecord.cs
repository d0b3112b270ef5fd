/*
 * Records one booth operator's shift, from StartWorkTime to EndWorkTime, at the booth given by
 * BoxID. Statistics_ChangeShift holds the takings for a shift.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// Shift change of a booth operator; key RecordID. Table ParkChangeshiftrecord.
    /// </summary>
    public class ParkChangeshiftrecord
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string UserID { get; set; }
        /// <summary>
        /// Both work times are non-nullable, so a record cannot hold a null end time.
        /// </summary>
        public DateTime StartWorkTime { get; set; }
        public DateTime EndWorkTime { get; set; }
        public string BoxID { get; set; }
        public string PKID { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
