using System;

namespace Common.Entities.Statistics
{
    /// <summary>
    /// Parking-duration counts of a car park per period; key ParkingID and GatherTime. Table Statistics_GatherLongTime.
    /// </summary>
    public class Statistics_GatherLongTime
    {
        public int ID { get; set; }
        public string ParkingID { get; set; }
        public DateTime GatherTime { get; set; }
        public string RecordID { get; set; }
        public int LTime { get; set; }
        public int Times { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
    }
}
