/*
 * Keeps one holiday calendar row for a car park. The holiday and excluded dates are held as
 * strings, and two nullable flags say whether Saturdays and Sundays count.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Holiday calendar of a car park; key RecordID. Table ParkHolidayDate.
    /// </summary>
    public class ParkHolidayDate
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string ParkingID { get; set; }
        public string HolidayDate { get; set; }
        /// <summary>
        /// This is nullable, so a row may leave the weekend choice unset, which is distinct from
        /// false.
        /// </summary>
        public bool? ContainSaturday { get; set; }
        public bool? ContainSunday { get; set; }
        public string ExcludeDate { get; set; }
        public DataStatus DataStatus { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public bool IsSystemDefault { get; set; }
        public bool IsDefaultConfig { get; set; }
    }
}
