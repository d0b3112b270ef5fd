using System;

namespace Common.Entities
{
    /// <summary>
    /// Area part of an extended fee rule; key RecordID. Table ParkAreaFeeRuleEX.
    /// </summary>
    public class ParkAreaFeeRuleEX
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string CarTypeFeeRuleID { get; set; }
        public string PKAreaID { get; set; }
        public int CrossTimePeriodFillTime { get; set; }
        public int FreeTime { get; set; }
        public decimal MaxFee { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int CrossPhaseRegionalRule { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public string AreaTimeReriodDes { get; set; }
        public string AreaTimeReriodToString { get; set; }
    }
}
