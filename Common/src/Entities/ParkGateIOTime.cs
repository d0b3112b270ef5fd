using System;

namespace Common.Entities
{
    /// <summary>
    /// Lane in/out time rule. Table ParkGateIOTime. RuleType 0: the weekly rule, one row per weekday
    /// (WeekIndex 0 Sunday … 6 Saturday); RuleType 1: a rule for one date (RuleDate).
    /// </summary>
    public class ParkGateIOTime
    {
        public int ID { get; set; }

        /// <summary>
        /// 通道
        /// </summary>
        public string GateID { get; set; }

        /// <summary>
        /// 规则类型：0 按星期，1 按日期
        /// </summary>
        public int RuleType { get; set; }

        /// <summary>
        /// 星期（0 为星期日）
        /// </summary>
        public int WeekIndex { get; set; }

        /// <summary>
        /// 日期（按日期的规则）
        /// </summary>
        public DateTime RuleDate { get; set; }

        /// <summary>
        /// 开始时间（HH:mm:ss）
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// 结束时间（HH:mm:ss）
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// 时段内：0 允许通行，1 禁止通行
        /// </summary>
        public int InOutState { get; set; }
    }
}
