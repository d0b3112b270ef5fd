using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// Stretch of a stay during which the car occupied its shared parking bay; key RecordID,
    /// linked to its entry/exit record by IORecordID. Table ParkInterim.
    /// </summary>
    public class ParkInterim
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string IORecordID { get; set; }
        public DateTime StartInterimTime { get; set; }
        public DateTime EndInterimTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
