using System;

namespace Common.Entities
{
    /// <summary>
    /// Sub period of an extended fee rule time period; key RecordID. Table ParkFeeRuleEXSubTimePeriod.
    /// </summary>
    public class ParkFeeRuleEXSubTimePeriod
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string AreaTimePeriodID { get; set; }
        public string TimePeriod { get; set; }
        public decimal Fee { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
