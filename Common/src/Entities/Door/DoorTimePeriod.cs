/*
 * Holds one named period with up to three start and end time pairs as plain strings.
 */
using System;

namespace Common.Entities.Door
{
    /// <summary>
    /// Door-access time period; key RecordID. Table DoorTimePeriod.
    /// </summary>
    public class DoorTimePeriod
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        /// <summary>
        /// Times are text, so neither their format nor their order is checked here.
        /// </summary>
        public string EndTime1 { get; set; }
        public string EndTime2 { get; set; }
        public string EndTime3 { get; set; }
        public string PeriodName { get; set; }
        public string StartTime1 { get; set; }
        public string StartTime2 { get; set; }
        public string StartTime3 { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
        /// <summary>
        /// Same key name as BaseVillage.VID.
        /// </summary>
        public string VID { get; set; }
    }
}
