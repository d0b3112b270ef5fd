/*
 * Charges one slice of at most a day in three nested levels: CarTypeCalcFee walks the slice's area
 * pieces, AreaCalcFee walks the time-of-day segments within a piece, and DuringCalc prices one
 * segment span from its tiers and per-unit charge. The lower levels are called through the passed
 * calc, so a subclass can override them. Each level applies its rule's free time and highest fee,
 * and once a fee has accrued it turns free time off for what follows and may switch the calc mode.
 * RemainDuration, the paid but unused seconds, passes up from the last span.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.PKFeeUtility
{
    #region 停车场费用计算,时段方式
    public class ParkingFeeDayCalc : IParkingFeeDayCalc
    {
        #region 时段计费（参数中排除每日时段重复扣费的可能性） freeTimeDisabled:是否关闭当前段的起步费
        public virtual Model.ParkingFeeResultDuring DuringCalc(Model.ParkingFeeRuleDuring rule, Model.DateTimeRange calcDatetimeRange, bool freeTimeDisabled, Model.EnumParkingFeeDuringCalcMode calcMode)
        {
            if (rule == null)
                return new Model.ParkingFeeResultDuring("", calcDatetimeRange);

            // Casting drops fractional seconds; the span may not exceed the segment's Duration.
            int calcDuring = (int)calcDatetimeRange.Duration.TotalSeconds;
            if (calcDuring > rule.Duration)
                throw new ArgumentException("计费时长超出本时段总时长", "calcDatetimeRange");

            Model.ParkingFeeResultDuring result = new Model.ParkingFeeResultDuring(rule.Name, calcDatetimeRange);
            if (calcDuring <= 0)
                return result;


            if (rule.Freetime != null)
            {
                // A span within free time costs nothing unless the caller turned free time off.
                if (calcDuring <= rule.Freetime && freeTimeDisabled == false)
                    return result;
                else
                    freeTimeDisabled = true;
            }
            if (calcDuring > 0)
            {
                int remainDuring = calcDuring;
                // Tiers are sorted by length so the first tier long enough is the shortest fitting
                // one.
                List<Model.ParkingFeeRuleSubDuring> areaRules = rule.AreaRules.OrderBy(items => items.DurationSeconds).ToList();

                int i;
                Model.ParkingFeeRuleSubDuring areaRuleItem = null;
                // Only ReCalc mode uses the tier table; any other mode charges the whole span per
                // unit below.
                if (calcMode == Model.EnumParkingFeeDuringCalcMode.ReCalc && rule.AreaRules.Count > 0)
                {
                    //获取停留时间内的阶梯计费
                    i = 0;
                    areaRuleItem = null;
                    // Example: tiers of 1800s for 5 and 3600s for 8 with 2400s to charge pick the
                    // 3600s tier, fee 8, RemainDuration 1200.
                    for (i = 0; i <= areaRules.Count - 1; i++)
                    {
                        areaRuleItem = areaRules[i];
                        if (remainDuring <= areaRuleItem.DurationSeconds)
                        {
                            result.CalcFee = areaRuleItem.Fee;
                            result.RemainDuration = areaRuleItem.DurationSeconds - remainDuring;
                            break;
                        }
                    }
                    // Example: 5000s with the same tiers charges the last tier's 8 and leaves
                    // 1400s for per-unit charging.
                    if (!(i < areaRules.Count))//超出了所有项，余数提取最后一项的计费
                    {
                        areaRuleItem = areaRules.Last();
                        result.CalcFee = areaRuleItem.Fee;
                        remainDuring = remainDuring - areaRuleItem.DurationSeconds;
                    }
                    else
                        remainDuring = 0;
                }
                if (rule.PerTime > 0 && rule.PerCost > 0 && remainDuring > 0)
                {
                    // Units round up: 1400s with PerTime 900 and PerCost 2 gives 2 units, adding
                    // 4, and RemainDuration 1800 - 1400 = 400.
                    int perTimes = remainDuring / rule.PerTime;
                    if (remainDuring % rule.PerTime > 0)
                        perTimes++;

                    result.CalcFee += perTimes * rule.PerCost;
                    result.RemainDuration = perTimes * rule.PerTime - remainDuring;
                }
            }

            if (rule.HighestFee != null && result.CalcFee > rule.HighestFee)
                result.CalcFee = (float)rule.HighestFee;

            // No fee means no prepaid time to carry forward.
            if (result.CalcFee <= 0)
                result.RemainDuration = 0;

            return result;
        }
        #endregion 时段计费（参数中排除每日时段重复扣费的可能性）

        #region 区域计费 firstDuringFreeTimeDisabled:首时段是否关闭起步费
        public virtual Model.ParkingFeeResultArea AreaCalcFee(IParkingFeeDayCalc calc, Model.ParkingFeeRuleArea rule, Model.DateTimeRange calcDatetimeRange, bool firstDuringFreeTimeDisabled, Model.EnumParkingFeeDuringCalcMode firstDuringCalcMode)
        {

            if (rule == null)
                return new Model.ParkingFeeResultArea("", calcDatetimeRange);

            Model.ParkingFeeResultArea result = new Model.ParkingFeeResultArea(rule.Name, calcDatetimeRange);
            // An area with no segments charges nothing.
            if (rule.AreaRules == null || rule.AreaRules.Count == 0)
                return result;

            double calcDuring = calcDatetimeRange.Duration.TotalSeconds;
            if (calcDuring > Model.ParkingConst.DAYSECENDS)
                throw new ArgumentException("计费时长超出24小时", "calcDatetimeRange");

            if (calcDuring <= 0)
                return result;

            if (rule.Freetime != null)
            {
                // Area-level free time; passing it turns free time off for every segment in this
                // piece.
                if (calcDuring <= rule.Freetime && firstDuringFreeTimeDisabled == false)
                    return result;
                else
                    firstDuringFreeTimeDisabled = true;
            }

            //***循环处理同区域下的多个时段***//
            bool freeTimeDisabled = firstDuringFreeTimeDisabled;
            Model.EnumParkingFeeDuringCalcMode calcMode = firstDuringCalcMode;
            DateTime dtFlag = calcDatetimeRange.BeginTime;
            DateTime nextDtFlag = dtFlag;
            while (dtFlag < calcDatetimeRange.EndTime)
            {
                // Each pass takes the segment rule for the current instant and finds where that
                // segment ends.
                Model.ParkingFeeRuleDuring durRule = rule.GetDuringRule(dtFlag, true);
                // A whole-day segment ends 24 hours later; a same-day one ends at its end time on
                // the current date.
                if (durRule.Direct == 0)
                    nextDtFlag = dtFlag.AddSeconds(durRule.Duration);
                else if (durRule.Direct > 0)
                    nextDtFlag = dtFlag.Date.AddSeconds(durRule.DuringEnd.TotalSeconds);
                else
                {
                    // Example for a 22:00 to 06:00 segment: from 23:00 it ends at 06:00 the next
                    // day, from 02:00 at 06:00 the same day.
                    nextDtFlag = dtFlag.Date.AddSeconds(durRule.DuringEnd.TotalSeconds);
                    if (dtFlag.TimeOfDay.TotalSeconds >= durRule.DuringBegin.TotalSeconds)
                        nextDtFlag = nextDtFlag.AddDays(1);
                }

                //修正计费时段的日类型要求
                if (durRule.DayType != Model.EnumParkingFeeDayType.None && durRule.DayType != ParkingFeeHelper.GetDayType(nextDtFlag))
                {
                    // When the segment is restricted to a day type that its end instant does not
                    // match, the span stops at the next midnight.
                    nextDtFlag = dtFlag.Date.AddDays(1);
                }

                Model.DateTimeRange nextDatetimeRange = new Model.DateTimeRange(dtFlag, nextDtFlag);
                // The span never runs past the piece being charged.
                if (nextDtFlag >= calcDatetimeRange.EndTime)
                    nextDatetimeRange.EndTime = calcDatetimeRange.EndTime;

                bool remainBorrow = false;//区域范围跨越,借检索范围时长
                Model.ParkingFeeResultDuring tmpResult = calc.DuringCalc(durRule, nextDatetimeRange, freeTimeDisabled, calcMode);
                // While nothing has been charged and more of the piece remains, the span is
                // recharged with free time off and its remainder is borrowed.
                if (result.CalcFee <= 0 && tmpResult.CalcFee <= 0 && nextDtFlag < calcDatetimeRange.EndTime)
                {
                    tmpResult = calc.DuringCalc(durRule, nextDatetimeRange, true, calcMode);
                    remainBorrow = true;
                }

                result.DuringResults.Add(tmpResult);
                result.CalcFee += tmpResult.CalcFee;
                result.RemainDuration = tmpResult.RemainDuration;

                if (result.CalcFee > 0)
                {
                    freeTimeDisabled = true;
                }

                // Later segments switch to per-unit mode only when this area asks for it and the
                // current segment's first listed tier has a fee; AreaRules[0] is the unsorted
                // first entry.
                if (result.CalcFee > 0 && durRule.AreaRules != null && durRule.AreaRules.Count > 0 && durRule.AreaRules[0].Fee > 0f//因当前时段计费，后续时段的阶梯计费中首项费用必须大于0才有意义
                    && rule.CrossPhaseRegionalCalcMode == Model.EnumParkingFeeDuringCalcMode.PerCostMode)
                {
                    calcMode = Model.EnumParkingFeeDuringCalcMode.PerCostMode;
                }

                dtFlag = nextDtFlag;
                // The next span starts after any unused paid seconds when borrowing is on or was
                // forced above.
                if (rule.CrossDuringBorrow | remainBorrow)//后续时段的计费跨越情况是否将余下时长的计时纳入计费
                    dtFlag = dtFlag.AddSeconds(tmpResult.RemainDuration);
            }//end while循环处理同区域下的多个时段

            //区域单次计费的最高限价
            if (rule.HighestFee != null && result.CalcFee > rule.HighestFee)
                result.CalcFee = (float)rule.HighestFee;

            return result;
        }
        #endregion 区域计算

        #region 车种计费结果
        public virtual Model.ParkingFeeResultDay CarTypeCalcFee(IParkingFeeDayCalc calc, Model.ParkingFeeRuleCarType rule, Model.ParkingDuringInfos dayInfo, bool firstAreaFreeTimeDisabled, Model.EnumParkingFeeDuringCalcMode firstAreaCalcMode)
        {
            if (dayInfo == null)
                return new Model.ParkingFeeResultDay("none");

            // Without a rule the result is named "none" but still carries the slice range.
            if (rule == null || rule.AreaRules == null)
                return new Model.ParkingFeeResultDay("none", dayInfo.Range);

            Model.ParkingFeeResultDay result = new Model.ParkingFeeResultDay(dayInfo.Range);
            double calcDuring = dayInfo.Range.Duration.TotalSeconds;
            // Slices longer than one day are rejected, so callers must cut the stay into days
            // first.
            if (calcDuring > Model.ParkingConst.DAYSECENDS)
                throw new ArgumentException("计费时长超出24小时", "dayInfo");

            if (calcDuring <= 0)
                return result;

            if (rule.Freetime != null)
            {
                if (calcDuring <= rule.Freetime && firstAreaFreeTimeDisabled == false)
                    return result;
                else
                    firstAreaFreeTimeDisabled = true;
            }

            bool freeTimeDisabled = firstAreaFreeTimeDisabled;
            Model.EnumParkingFeeDuringCalcMode calcMode = firstAreaCalcMode;

            // Each area piece is priced with the area rule matched by name and type; after the
            // first fee, later areas lose free time and use the cross-area mode.
            foreach (Model.ParkingDuringInfo info in dayInfo.SubInfos)
            {
                Model.ParkingFeeRuleArea areaRule = rule.GetAreaRule(info.AreaName, info.AreaType);
                Model.ParkingFeeResultArea tmpResult = calc.AreaCalcFee(calc, areaRule, info.Range, freeTimeDisabled, calcMode);
                result.AreaResults.Add(tmpResult);
                result.CalcFee += tmpResult.CalcFee;
                result.RemainDuration = tmpResult.RemainDuration;

                if (result.CalcFee > 0)
                {
                    freeTimeDisabled = true;
                    calcMode = rule.CrossAreaCalcMode;
                }
            }

            //最高计费限价
            if (rule.HighestFee != null && result.CalcFee > rule.HighestFee)
                result.CalcFee = (float)rule.HighestFee;

            return result;
        }
        #endregion
    }
    #endregion 停车场费用计算

    
}
