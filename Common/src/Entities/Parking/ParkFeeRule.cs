using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// Fee rule of a car type, model and area; key FeeRuleID. Table ParkFeeRule.
    /// </summary>
    public class ParkFeeRule
    {
        public int ID { get; set; }
        public string FeeRuleID { get; set; }
        public string RuleName { get; set; }
        public int FeeType { get; set; }
        public string CarTypeID { get; set; }
        public string CarModelID { get; set; }
        public string AreaID { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public string RuleText { get; set; }
        public bool IsOffline { get; set; }
    }
}
