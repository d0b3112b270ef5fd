/*
 * Describes one time period of an extended area fee rule, with its free time, fee cap and per-unit
 * charge. Its sub periods are not stored with it; they are attached in SubTimeReriods when
 * queried.
 */
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    /// <summary>
    /// Time period of an extended area fee rule; key RecordID. Table ParkFeeRuleEXTimePeriod.
    /// </summary>
    public class ParkFeeRuleEXTimePeriod
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string ParkAreaFeeRuleID { get; set; }
        public string TimePeriodName { get; set; }
        public AvailableRange AvailableRange { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public int FreeTime { get; set; }
        public decimal MaxFee { get; set; }
        /// <summary>
        /// This is a double, unlike the decimal fees beside it, so a unit length may be fractional.
        /// </summary>
        public double UnitTimePeriod { get; set; }
        public decimal UnitFee { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }

        /// <summary>
        /// 子时段（不存库，查询时填入）
        /// </summary>
        public List<ParkFeeRuleEXSubTimePeriod> SubTimeReriods { get; set; }
    }
}
