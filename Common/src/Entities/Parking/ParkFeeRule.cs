using System;
using System.Collections.Generic;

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

        /// <summary>
        /// 时段明细（ParkFeeRuleDetail，RuleID 为本规则）；查询时按存入顺序填入，第一条为白天（或唯一）时段，第二条为夜间时段
        /// </summary>
        public List<ParkFeeRuleDetail> FeeRuleDetails { get; set; } = new List<ParkFeeRuleDetail>();
    }
}
