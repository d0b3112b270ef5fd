/*
 * Car-type half of an extended fee rule, which FeeRulePlugin turns into the engine's car-type rule
 * with RecordID as its ID and a null CarTypeId passed as an empty string.
 */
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
        public CalculateParkingFeeRule CrossRegionalRule { get; set; }
        public CalculateParkingFeeRule CrossUnitDayRule { get; set; }
        public YesOrNo CrossUnitDayFillTime { get; set; }
        /// <summary>
        /// Minutes; FeeRulePlugin sends 30 as 1800 engine seconds, and 0 or less here, or in
        /// MaxFee, becomes null, meaning none rather than zero.
        /// </summary>
        public int FreeTime { get; set; }
        public decimal MaxFee { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public string CarModelId { get; set; }
        public string CarTypeId { get; set; }
        public string ParkingID { get; set; }
        /// <summary>
        /// FeeRulePlugin does not read CrossUnitDayPattern; its dayFirst argument chooses day-first
        /// or area-first instead.
        /// </summary>
        public FeeType CrossUnitDayPattern { get; set; }

        /// <summary>
        /// 跨区域规则说明（列表显示用，不存库）
        /// </summary>
        public string StrCrossRegionalRule { get; set; }

        /// <summary>
        /// 跨天模式说明（列表显示用，不存库）
        /// </summary>
        public string StrCrossUnitDayPattern { get; set; }

        /// <summary>
        /// 跨天规则说明（列表显示用，不存库）
        /// </summary>
        public string StrCrossUnitDayRule { get; set; }
    }
}
