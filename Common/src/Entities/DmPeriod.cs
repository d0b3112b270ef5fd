/*
 * Holds up to six start and end time pairs for one period as plain strings.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Door-access time periods of a device; key RecordID. Table DmPeriod.
    /// </summary>
    public class DmPeriod
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string DeviceID { get; set; }
        /// <summary>
        /// Times are strings, so neither their format nor a start-before-end order is checked here.
        /// </summary>
        public string EndTime1 { get; set; }
        public string EndTime2 { get; set; }
        public string EndTime3 { get; set; }
        public string EndTime4 { get; set; }
        public string EndTime5 { get; set; }
        public string EndTime6 { get; set; }
        /// <summary>
        /// PeriodID is a separate string from the RecordID key.
        /// </summary>
        public string PeriodID { get; set; }
        public string PeriodName { get; set; }
        public string StartTime1 { get; set; }
        public string StartTime2 { get; set; }
        public string StartTime3 { get; set; }
        public string StartTime4 { get; set; }
        public string StartTime5 { get; set; }
        public string StartTime6 { get; set; }
        /// <summary>
        /// A new instance has HaveUpdate 0 and DataStatus Normal.
        /// </summary>
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
    }
}
