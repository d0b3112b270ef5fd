/*
 * Holds one time section of a fee rule as a plain settable record. ParkFeeRule collects these
 * through FeeRuleDetails, where RuleID matches its FeeRuleID. The first section is the daytime or
 * only one, and the second is the night one.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Time section of a fee rule; key RuleDetailID. Table ParkFeeRuleDetail.
    /// </summary>
    public class ParkFeeRuleDetail
    {
        public int ID { get; set; }
        public string RuleDetailID { get; set; }
        public string RuleID { get; set; }
        /// <summary>
        /// StartTime and EndTime are strings, not DateTime or TimeSpan, so the record itself
        /// enforces no format or order on the section bounds.
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public int Supplement { get; set; }
        public int LoopType { get; set; }
        public decimal Limit { get; set; }
        public int FreeTime { get; set; }
        public int FirstTime { get; set; }
        public decimal FirstFee { get; set; }
        public int Loop1PerTime { get; set; }
        public decimal Loop1PerFee { get; set; }
        public int Loop2Start { get; set; }
        public int Loop2PerTime { get; set; }
        public decimal Loop2PerFee { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }

        /// <summary>
        /// 收费方式（收费规则编辑窗口的下拉序号）
        /// </summary>
        public int FeeRuleTypes { get; set; }
    }
}
