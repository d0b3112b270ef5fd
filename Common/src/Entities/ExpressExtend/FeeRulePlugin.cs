using System;
using System.Collections.Generic;
using Common.PKFeeUtility;
using Common.PKFeeUtility.Model;
using Common.Services;

namespace Common.Entities.ExpressExtend
{
    /// <summary>
    /// 收费规则扩展的算费：车型车类规则（ParkCarTypeFeeRuleEX）、区域规则（ParkAreaFeeRuleEX）、
    /// 其时段与子时段，连同车场的节假日设置，转成计费引擎（Common.PKFeeUtility）的规则后由引擎计算。
    /// 时间以分钟存放（免费时间、计费单位时长），引擎以秒计；为 0 的免费时间与最高收费即没有。
    /// </summary>
    public class FeeRulePlugin
    {
        /// <summary>
        /// The engine keeps its rules and its day-type delegate in static fields: one calculation at a time.
        /// </summary>
        private static readonly object CalcLock = new object();

        private readonly string _ParkingID;

        /// <summary>
        /// 车场（其节假日设置用于区分工作日与非工作日）
        /// </summary>
        public FeeRulePlugin(string parkingID)
        {
            _ParkingID = parkingID;
        }

        /// <summary>
        /// 按区域规则（及其所属的车型车类规则 CarTypeFeeRuleEX、时段 TimeReriods）计算 enterTime 至
        /// exitTime 在该区域停车的费用。freeTimeDisabled：不给免费时间；useHoliday：按车场节假日设置
        /// 区分工作日（否则周六、周日为非工作日）；dayFirst：按日优先（自入场起每 24 小时）计算，否则按区域优先。
        /// 车型车类规则的跨天模式（CrossUnitDayPattern）不参与，按日或按区域由 dayFirst 决定；
        /// 自定义脚本规则（FeeType 1）不在此计算，为 0。
        /// </summary>
        public decimal GetAmount(ParkAreaFeeRuleEX areaFeeRule, bool freeTimeDisabled, DateTime enterTime, DateTime exitTime, bool useHoliday, bool dayFirst)
        {
            if (areaFeeRule.FeeType == 1)
            {
                return 0m;
            }
            ParkCarTypeFeeRuleEX carTypeRule = areaFeeRule.CarTypeFeeRuleEX;
            ParkingFeeRuleCarType rule = new ParkingFeeRuleCarType(carTypeRule.CarTypeId ?? "", carTypeRule.RecordID)
            {
                Freetime = Seconds(carTypeRule.FreeTime),
                HighestFee = Fee(carTypeRule.MaxFee),
                CrossDayBorrow = carTypeRule.CrossUnitDayFillTime == YesOrNo.Yes,
                CrossDayCalcMode = (EnumParkingFeeDuringCalcMode)(int)carTypeRule.CrossUnitDayRule,
                CrossAreaCalcMode = (EnumParkingFeeDuringCalcMode)(int)carTypeRule.CrossRegionalRule
            };
            ParkingFeeRuleArea area = new ParkingFeeRuleArea(areaFeeRule.PKAreaID ?? "")
            {
                Freetime = Seconds(areaFeeRule.FreeTime),
                HighestFee = Fee(areaFeeRule.MaxFee),
                CrossDuringBorrow = areaFeeRule.CrossTimePeriodFillTime == YesOrNo.Yes,
                CrossPhaseRegionalCalcMode = (EnumParkingFeeDuringCalcMode)(int)areaFeeRule.CrossPhaseRegionalRule
            };
            foreach (ParkFeeRuleEXTimePeriod period in areaFeeRule.TimeReriods)
            {
                ParkingFeeRuleDuring band = new ParkingFeeRuleDuring(period.TimePeriodName, (EnumParkingFeeDayType)(int)period.AvailableRange,
                    TimeSpan.Parse(period.StartTime), TimeSpan.Parse(period.EndTime))
                {
                    Freetime = Seconds(period.FreeTime),
                    HighestFee = Fee(period.MaxFee),
                    PerTime = (int)Math.Round(period.UnitTimePeriod * 60),
                    PerCost = (float)period.UnitFee
                };
                if (period.SubTimeReriods != null)
                {
                    foreach (ParkFeeRuleEXSubTimePeriod sub in period.SubTimeReriods)
                    {
                        band.AreaRules.Add(new ParkingFeeRuleSubDuring(TimeSpan.Parse(sub.TimePeriod), (float)sub.Fee));
                    }
                }
                area.AreaRules.Add(band);
            }
            rule.AreaRules.Add(area);

            ParkHolidayDate holiday = useHoliday ? ParkHolidayDateServices.QueryFirstParkHolidayDateByParkingID(_ParkingID) : null;
            Func<DateTime, EnumParkingFeeDayType> dayType = null;
            if (holiday != null)
            {
                dayType = dt => DayType(holiday, dt);
            }
            IParkingFeeCalc calc = dayFirst ? (IParkingFeeCalc)ParkingFeeCalcDayFirst.Current : ParkingFeeCalcAreaFirst.Current;
            return Calc(calc, rule, enterTime, exitTime, freeTimeDisabled, dayType);
        }

        /// <summary>
        /// Prices a stay of enterTime to exitTime in the rule's one area through ParkingFeeUtil, with the
        /// rule registered for the call only, and the engine's day types taken from dayType when given.
        /// </summary>
        internal static decimal Calc(IParkingFeeCalc calc, ParkingFeeRuleCarType rule, DateTime enterTime, DateTime exitTime, bool freeTimeDisabled,
            Func<DateTime, EnumParkingFeeDayType> dayType)
        {
            ParkingRecord record = new ParkingRecord(rule.Name);
            record.SubInfos.Add(new ParkingDuringInfo(rule.AreaRules[0].Name, rule.AreaRules[0].AreaType, enterTime, exitTime));
            lock (CalcLock)
            {
                ParkingFeeHelper.delegateGetUserDayType oldDayType = ParkingFeeHelper.GetUserDayType;
                ParkingFeeUtil.FeeRules.Rules.Insert(0, rule);
                try
                {
                    if (dayType != null)
                    {
                        ParkingFeeHelper.GetUserDayType = dt => dayType(dt);
                    }
                    ParkingFeeResult result = ParkingFeeUtil.CalcFee(calc, record, rule.RuleID, freeTimeDisabled);
                    return Math.Round((decimal)result.CalcFee, 2);
                }
                finally
                {
                    ParkingFeeUtil.FeeRules.Rules.Remove(rule);
                    ParkingFeeHelper.GetUserDayType = oldDayType;
                }
            }
        }

        /// <summary>
        /// Minutes as the engine's seconds; 0 means none (null), so it does not switch off a free time
        /// further down.
        /// </summary>
        internal static int? Seconds(int minutes)
        {
            return minutes > 0 ? minutes * 60 : (int?)null;
        }

        /// <summary>
        /// A maximum fee for the engine; 0 means none (null)
        /// </summary>
        internal static float? Fee(decimal fee)
        {
            return fee > 0 ? (float)fee : (float?)null;
        }

        /// <summary>
        /// Day type by the park's holiday settings: an excluded date (调休) is a workday, a holiday date
        /// is not, nor is Saturday or Sunday when the settings contain it.
        /// </summary>
        private static EnumParkingFeeDayType DayType(ParkHolidayDate holiday, DateTime dt)
        {
            string day = dt.ToString("yyyy-MM-dd");
            if (Dates(holiday.ExcludeDate).Contains(day))
            {
                return EnumParkingFeeDayType.Workday;
            }
            if (Dates(holiday.HolidayDate).Contains(day)
                || (dt.DayOfWeek == DayOfWeek.Saturday && holiday.ContainSaturday == true)
                || (dt.DayOfWeek == DayOfWeek.Sunday && holiday.ContainSunday == true))
            {
                return EnumParkingFeeDayType.NotWorkday;
            }
            return EnumParkingFeeDayType.Workday;
        }

        private static List<string> Dates(string dates)
        {
            List<string> list = new List<string>();
            foreach (string d in (dates ?? "").Split(','))
            {
                list.Add(d.Trim());
            }
            return list;
        }
    }
}
