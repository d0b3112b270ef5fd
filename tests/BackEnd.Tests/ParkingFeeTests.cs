using System;
using System.Collections.Generic;
using System.Linq;
using Common.PKFeeUtility;
using Common.PKFeeUtility.Model;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// 计费引擎：日优先与区域优先计费，以及其所依赖的免费时间、限价、子时段、首日选项与日类型规则。
    /// The expected amounts are worked out by hand from the rules below.
    /// </summary>
    public class ParkingFeeTests
    {
        private const string CarType = "小车";
        private const string RuleId = "R1";

        // 2026-12-14 is a Monday, 2026-12-19 a Saturday.
        private static DateTime At(int day, int hour, int minute = 0)
        {
            return new DateTime(2026, 12, day, hour, minute, 0);
        }

        private static ParkingFeeRuleDuring Band(string name, EnumParkingFeeDayType dayType, string begin, string end, int perTime, float perCost, float? highest = null)
        {
            return new ParkingFeeRuleDuring(name, dayType, TimeSpan.Parse(begin), TimeSpan.Parse(end))
            {
                PerTime = perTime,
                PerCost = perCost,
                HighestFee = highest
            };
        }

        /// <summary>
        /// Area A: day band 08:00-20:00 at 2 an hour, night band 20:00-08:00 at 1 an hour capped at 5.
        /// Area B: one full-day band at 1 per half hour.
        /// Area C: one full-day band with tiers (1h for 5, 2h for 8), then 3 an hour.
        /// Area D: full-day bands by day type: workday 2 an hour, non-workday 1 an hour.
        /// </summary>
        private static ParkingFeeRuleCarType Rule(int? freeTime = null, float? dayHighest = null, float? areaAHighest = null, bool areaABorrow = false)
        {
            ParkingFeeRuleArea a = new ParkingFeeRuleArea("A") { HighestFee = areaAHighest, CrossDuringBorrow = areaABorrow };
            a.AreaRules.Add(Band("白天", EnumParkingFeeDayType.None, "08:00", "20:00", 3600, 2));
            a.AreaRules.Add(Band("夜间", EnumParkingFeeDayType.None, "20:00", "08:00", 3600, 1, 5));

            ParkingFeeRuleArea b = new ParkingFeeRuleArea("B");
            b.AreaRules.Add(Band("全天", EnumParkingFeeDayType.None, "00:00", "00:00", 1800, 1));

            ParkingFeeRuleArea c = new ParkingFeeRuleArea("C");
            ParkingFeeRuleDuring tiers = Band("全天", EnumParkingFeeDayType.None, "00:00", "00:00", 3600, 3);
            tiers.AreaRules.Add(new ParkingFeeRuleSubDuring(7200, 8));
            tiers.AreaRules.Add(new ParkingFeeRuleSubDuring(TimeSpan.FromHours(1), 5));
            c.AreaRules.Add(tiers);

            ParkingFeeRuleArea d = new ParkingFeeRuleArea("D");
            d.AreaRules.Add(Band("工作日", EnumParkingFeeDayType.Workday, "00:00", "00:00", 3600, 2));
            d.AreaRules.Add(Band("非工作日", EnumParkingFeeDayType.NotWorkday, "00:00", "00:00", 3600, 1));

            ParkingFeeRuleCarType rule = new ParkingFeeRuleCarType(CarType, RuleId) { Freetime = freeTime, HighestFee = dayHighest };
            rule.AreaRules.AddRange(new[] { a, b, c, d });
            return rule;
        }

        private static ParkingRecord Stay(params (string area, DateTime begin, DateTime end)[] parts)
        {
            ParkingRecord record = new ParkingRecord(CarType);
            foreach (var p in parts)
                record.SubInfos.Add(new ParkingDuringInfo(p.area, EnumParkingFeeAreaType.FirstLayer, p.begin, p.end));
            return record;
        }

        private static ParkingFeeResult Calc(IParkingFeeCalc calc, ParkingFeeRuleCarType rule, ParkingRecord record, bool firstDayFreeTimeDisabled = false, EnumParkingFeeDuringCalcMode firstDayCalcMode = EnumParkingFeeDuringCalcMode.ReCalc)
        {
            ParkingFeeUtil.FeeRules.Rules = new List<ParkingFeeRuleCarType> { rule };
            return ParkingFeeUtil.CalcFee(calc, record, RuleId, firstDayFreeTimeDisabled, firstDayCalcMode);
        }

        private static ParkingRecord TwoAreasOverTwoDays()
        {
            // A from Monday 18:00 to Tuesday 20:00, then B until 22:00.
            return Stay(("A", At(14, 18), At(15, 20)), ("B", At(15, 20), At(15, 22)));
        }

        [Fact]
        public void DayFirst_PricesEach24HoursFromEntryAcrossAreas()
        {
            // Day 1 (Mon 18:00-Tue 18:00, all in A): 2h day 4 + night 12h capped 5 + 10h day 20 = 29, capped 6.
            // Day 2 (Tue 18:00-22:00): A 2h day 4 + B 4 half hours 4 = 8, capped 6.
            ParkingFeeResult result = Calc(ParkingFeeCalcDayFirst.Current, Rule(dayHighest: 6), TwoAreasOverTwoDays());

            Assert.Equal(12f, result.CalcFee);
            Assert.Equal(new[] { 6f, 6f }, result.DayResults.Select(d => d.CalcFee));
            Assert.Equal(new[] { 4f, 4f }, result.DayResults[1].AreaResults.Select(a => a.CalcFee));
            Assert.Equal(new[] { 4f, 5f, 20f }, result.DayResults[0].AreaResults[0].DuringResults.Select(r => r.CalcFee));

            // The hour between leaving A and entering B is not charged: A 10:00-11:00 is 2, B 12:00-13:00 is 2.
            Assert.Equal(4f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("A", At(14, 10), At(14, 11)), ("B", At(14, 12), At(14, 13)))).CalcFee);
        }

        [Fact]
        public void AreaFirst_PricesEachAreaInDayChunks()
        {
            // A's first 24h 29 capped 6, A's last 2h 4, then B 4.
            ParkingFeeResult result = Calc(ParkingFeeCalcAreaFirst.Current, Rule(dayHighest: 6), TwoAreasOverTwoDays());

            Assert.Equal(14f, result.CalcFee);
            Assert.Equal(new[] { 6f, 4f, 4f }, result.DayResults.Select(d => d.CalcFee));
        }

        [Fact]
        public void CalcFee_WithUnknownCarTypeOrEmptyRecord_ChargesNothing()
        {
            ParkingRecord other = new ParkingRecord("大车");
            other.SubInfos.Add(new ParkingDuringInfo("A", EnumParkingFeeAreaType.FirstLayer, At(14, 10), At(14, 12)));

            Assert.Equal(0f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), other).CalcFee);
            Assert.Equal(0f, Calc(ParkingFeeCalcAreaFirst.Current, Rule(), Stay()).CalcFee);
        }

        [Fact]
        public void FreeTime_IsFreeWithinItChargedFromFirstSecondBeyondIt_AndCanBeDisabledForTheFirstDay()
        {
            ParkingFeeRuleCarType rule = Rule(freeTime: 1800);

            Assert.Equal(0f, Calc(ParkingFeeCalcDayFirst.Current, rule, Stay(("B", At(14, 10), At(14, 10, 20)))).CalcFee);
            Assert.Equal(2f, Calc(ParkingFeeCalcDayFirst.Current, rule, Stay(("B", At(14, 10), At(14, 10, 40)))).CalcFee);
            Assert.Equal(1f, Calc(ParkingFeeCalcDayFirst.Current, rule, Stay(("B", At(14, 10), At(14, 10, 20))), firstDayFreeTimeDisabled: true).CalcFee);
            // Area-first checks the whole stay against the free time up front.
            Assert.Equal(0f, Calc(ParkingFeeCalcAreaFirst.Current, rule, Stay(("B", At(14, 10), At(14, 10, 20)))).CalcFee);
            Assert.Equal(2f, Calc(ParkingFeeCalcAreaFirst.Current, rule, Stay(("B", At(14, 10), At(14, 10, 40)))).CalcFee);
        }

        [Fact]
        public void MaximumFees_OfPeriodAreaAndDay()
        {
            // Night band 21:00-07:00: 10 hours at 1, capped at the band's 5.
            Assert.Equal(5f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("A", At(14, 21), At(15, 7)))).CalcFee);
            // Day band 10:00-18:00: 8 hours at 2 = 16, capped at the area's 7, then at the day's 6.
            Assert.Equal(16f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("A", At(14, 10), At(14, 18)))).CalcFee);
            Assert.Equal(7f, Calc(ParkingFeeCalcDayFirst.Current, Rule(areaAHighest: 7), Stay(("A", At(14, 10), At(14, 18)))).CalcFee);
            Assert.Equal(6f, Calc(ParkingFeeCalcDayFirst.Current, Rule(dayHighest: 6, areaAHighest: 7), Stay(("A", At(14, 10), At(14, 18)))).CalcFee);
        }

        [Fact]
        public void SubPeriods_ChargeTheFirstTierThatCoversTheStay_ThenPerUnit_UnlessFirstDayIsPerCostMode()
        {
            Assert.Equal(5f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("C", At(14, 10), At(14, 10, 30)))).CalcFee);
            Assert.Equal(8f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("C", At(14, 10), At(14, 11, 30)))).CalcFee);
            // Longest tier 2h for 8, then 1 hour at 3.
            Assert.Equal(11f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("C", At(14, 10), At(14, 13)))).CalcFee);
            // PerCostMode skips the tiers: 1.5h is 2 units at 3.
            Assert.Equal(6f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("C", At(14, 10), At(14, 11, 30))), firstDayCalcMode: EnumParkingFeeDuringCalcMode.PerCostMode).CalcFee);
        }

        [Fact]
        public void LeftoverPaidTime_IsSkippedInTheNextBandOnlyWhenTheAreaBorrows()
        {
            // 19:30-20:30: the day band's half hour is charged a whole hour (2, 30 min left over),
            // then the night band's half hour costs 1, unless the left-over half hour covers it.
            Assert.Equal(3f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("A", At(14, 19, 30), At(14, 20, 30)))).CalcFee);
            Assert.Equal(2f, Calc(ParkingFeeCalcDayFirst.Current, Rule(areaABorrow: true), Stay(("A", At(14, 19, 30), At(14, 20, 30)))).CalcFee);
        }

        [Fact]
        public void DayTypes_WeekendByDefault_OrAsTheUserDelegateSays()
        {
            try
            {
                Assert.Equal(4f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("D", At(14, 10), At(14, 12)))).CalcFee);
                Assert.Equal(2f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("D", At(19, 10), At(19, 12)))).CalcFee);
                // Friday 22:00 to Saturday 02:00: 2h at the workday rate, 2h at the weekend rate.
                Assert.Equal(6f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("D", At(18, 22), At(19, 2)))).CalcFee);

                ParkingFeeHelper.GetUserDayType = dt => dt.Day == 14 ? EnumParkingFeeDayType.NotWorkday : EnumParkingFeeDayType.Workday;
                Assert.Equal(2f, Calc(ParkingFeeCalcDayFirst.Current, Rule(), Stay(("D", At(14, 10), At(14, 12)))).CalcFee);
            }
            finally
            {
                ParkingFeeHelper.GetUserDayType = null;
            }
        }
    }
}
