using System;

namespace Common.Entities
{
    /// <summary>
    /// Extended fee rule of a car type and model; key RecordID. Table ParkCarTypeFeeRuleEX.
    /// </summary>
    public class ParkCarTypeFeeRuleEX
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string FeeRuleDes { get; set; }
        public int CrossRegionalRule { get; set; }
        public int CrossUnitDayRule { get; set; }
        public int CrossUnitDayFillTime { get; set; }
        public int FreeTime { get; set; }
        public decimal MaxFee { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public string CarModelId { get; set; }
        public string CarTypeId { get; set; }
        public string ParkingID { get; set; }
        public int CrossUnitDayPattern { get; set; }
    }
}
