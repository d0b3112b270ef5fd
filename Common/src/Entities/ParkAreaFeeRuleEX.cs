using System;
using System.Collections.Generic;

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
        public YesOrNo CrossTimePeriodFillTime { get; set; }
        public int FreeTime { get; set; }
        public decimal MaxFee { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public CalculateParkingFeeRule CrossPhaseRegionalRule { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public string AreaTimeReriodDes { get; set; }
        public string AreaTimeReriodToString { get; set; }

        /// <summary>
        /// 规则类型：0 时段收费，1 自定义脚本
        /// </summary>
        public int FeeType { get; set; }

        /// <summary>
        /// 自定义算费脚本
        /// </summary>
        public string FeeRuleText { get; set; }

        /// <summary>
        /// 区域名称（列表显示用，不存库）
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 跨段规则说明（列表显示用，不存库）
        /// </summary>
        public string StrCrossPhaseRegionalRule { get; set; }

        /// <summary>
        /// 所属车型规则（不存库）
        /// </summary>
        public ParkCarTypeFeeRuleEX CarTypeFeeRuleEX { get; set; }

        /// <summary>
        /// 时段（不存库，查询时填入）
        /// </summary>
        public List<ParkFeeRuleEXTimePeriod> TimeReriods { get; set; }
    }
}
