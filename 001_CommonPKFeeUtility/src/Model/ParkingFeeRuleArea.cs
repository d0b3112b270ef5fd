/*
 * Describes one parking area's fee rule, holding its time-slot rules in AreaRules, and finds which
 * slot rule applies at a given moment. GetDuringRule first narrows the slots by day type, then
 * takes a slot with Direct 0 if one exists, and otherwise matches the time of day against each
 * slot's bounds, throwing ArgumentException when nothing fits.
 */
using System;
using System.Collections.Generic;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 停车计费区域规则
    /// </summary>
    public class ParkingFeeRuleArea : ParkingFeeRuleBase<ParkingFeeRuleDuring>
    {
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        public ParkingFeeRuleArea()
            : this(string.Empty)
        { }
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        /// <param name="areaName">车场区域</param>
        public ParkingFeeRuleArea(string areaName)
            : this(areaName, EnumParkingFeeAreaType.FirstLayer)
        { }
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        /// <param name="areaName">车场区域</param>
        /// <param name="areaType">区域类型</param>
        public ParkingFeeRuleArea(string areaName, EnumParkingFeeAreaType areaType)
            : base(areaName)
        {
            AreaType = areaType;
        }

        /// <summary>
        /// 车场区域类型
        /// </summary>
        public EnumParkingFeeAreaType AreaType { get; set; }
        /// <summary>
        /// 区域之间跨时段是否借用时段
        /// </summary>
        public bool CrossDuringBorrow { get; set; }
        /// <summary>
        /// 跨时段区域之间跨时段计费模式
        /// </summary>
        public EnumParkingFeeDuringCalcMode CrossPhaseRegionalCalcMode { get; set; }

        /// <summary>
        /// 获取时段配置规则
        /// </summary>
        /// <param name="dt">时间</param>
        /// <param name="isBegin">开始段</param>
        /// <returns></returns>
        public virtual ParkingFeeRuleDuring GetDuringRule(DateTime dt, bool isBegin = true)
        {
            // A null list cannot be searched, so it is reported the same way as a moment with no
            // matching slot.
            if (AreaRules == null)
                throw new ArgumentException("时段设置不完整![" + dt.ToString() + "]未找到归属时段", "duringFeeCalcs");
            EnumParkingFeeDayType dayType = EnumParkingFeeDayType.None;
            // Slots marked None apply to every day, so they take precedence; only when none exist
            // is the day type of dt used.
            List<ParkingFeeRuleDuring> duringRules = AreaRules.FindAll(r => r.DayType == dayType);
            if (duringRules == null || duringRules.Count == 0)
            {
                dayType = ParkingFeeHelper.GetDayType(dt);
                duringRules = AreaRules.FindAll(r => r.DayType == dayType);
            }
            if (duringRules == null || duringRules.Count == 0)
                throw new ArgumentException("时段设置不完整![" + dt.ToString() + "]未找到归属时段", "duringFeeCalcs");
            // A slot with Direct 0 is returned at once, whatever the time of day.
            ParkingFeeRuleDuring duringRule = duringRules.Find(
              r => r.Direct == 0);
            if (duringRule != null)
                return duringRule;
            TimeSpan time = dt.TimeOfDay;
            duringRule = duringRules.Find(r =>
            {
                bool result = false;
                // Direct > 0 is a same-day slot and Direct < 0 wraps past midnight; for slot 20:00
                // to 08:00, 23:00 matches because it is at or after 20:00. As a begin time, 08:00
                // exactly falls outside that slot; as an end time (isBegin false) it falls inside,
                // because the bounds flip to exclude the start and include the end.
                if (isBegin)
                    result = (r.Direct > 0 && time >= r.DuringBegin && time < r.DuringEnd)
                          || (r.Direct < 0 && (time < r.DuringEnd || time >= r.DuringBegin));
                else
                    result = (r.Direct > 0 && time > r.DuringBegin && time <= r.DuringEnd)
                       || (r.Direct < 0 && (time <= r.DuringEnd || time > r.DuringBegin));
                return result;
            });
            if (duringRule == null)
                throw new ArgumentException("时段设置不完整![" + dt.ToString() + "]未找到归属时段", "duringFeeCalcs");
            return duringRule;
        }
    }
}
