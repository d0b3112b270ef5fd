/*
 * Computes a whole stay's fee by walking from the first entry to the last exit in slices of at
 * most one day, splitting each slice by area and charging it through CarTypeCalcFee. There is no
 * stay-level free-time check; free time is judged per slice. Once a fee accrues, later slices lose
 * free time and use the rule's cross-day mode.
 */
using System;
using System.Linq;

namespace Common.PKFeeUtility
{
    #region 首日优先方式计算
    public class ParkingFeeCalcDayFirst : ParkingFeeDayCalc, IParkingFeeCalc
    {
        public static ParkingFeeCalcDayFirst Current = new ParkingFeeCalcDayFirst();

        #region IParkingFeeCalc 成员

        public Model.ParkingFeeResult CalcFee(Model.ParkingFeeRuleCarType rule, Model.ParkingRecord record, bool firstDayFreeTimeDisabled, Model.EnumParkingFeeDuringCalcMode firstDayCalcMode)
        {
            if (rule == null)
                return new Model.ParkingFeeResult("", "");
            Model.ParkingFeeResult result = new Model.ParkingFeeResult(rule.Name, rule.RuleID);

            if (record == null)
                return result;
            if (record.SubInfos.Count <= 0)
                return result;

            Model.DateTimeRange range = ParkingFeeHelper.GetDuringDateTimeRange(record);
            // Set before the check, so even an empty result carries the searched range, possibly
            // null.
            result.CalcDateTimeRange = range;
            if (range == null || range.Duration.TotalSeconds <= 0)
                return result;

            //***循环往后遍历***//
            bool freeTimeDisabled = firstDayFreeTimeDisabled;
            Model.EnumParkingFeeDuringCalcMode calcMode = firstDayCalcMode;
            for (DateTime dtFlag = range.BeginTime, nextDT = range.BeginTime; dtFlag < range.EndTime; )
            {
                nextDT = dtFlag.AddDays(1);
                if (nextDT > range.EndTime)
                    nextDT = range.EndTime;

                bool remainBorrow = false;//区域范围跨越,借检索范围时长
                Model.ParkingDuringInfos dayInfo = ParkingFeeHelper.GetDuringInfos(record, dtFlag, nextDT);
                Model.ParkingFeeResultDay tmpResult = CarTypeCalcFee(this, rule, dayInfo, freeTimeDisabled, calcMode);
                // While nothing has been charged and this is not the last slice, the slice is
                // recharged with free time off and its unused paid time is carried forward.
                if (result.CalcFee <= 0 && tmpResult.CalcFee <= 0 && nextDT < range.EndTime)
                {
                    tmpResult = CarTypeCalcFee(this, rule, dayInfo, true, calcMode);
                    remainBorrow = true;
                }

                result.DayResults.Add(tmpResult);
                result.CalcFee += tmpResult.CalcFee;
                result.RemainDuration = tmpResult.RemainDuration;

                if (result.CalcFee > 0)
                {
                    freeTimeDisabled = true;
                    calcMode = rule.CrossDayCalcMode;
                }

                dtFlag = nextDT;
                // The next slice starts after the prepaid remainder: a slice ending 09:00 with
                // 1200 seconds left makes the next one start at 09:20.
                if (rule.CrossDayBorrow | remainBorrow)//后续时段的计费跨越情况是否将余下时长的计时纳入计费
                    dtFlag = dtFlag.AddSeconds(tmpResult.RemainDuration);

            }

            return result;
        }

        #endregion

    }
    #endregion
}
