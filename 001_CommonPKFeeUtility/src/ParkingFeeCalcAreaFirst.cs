/*
 * Computes a whole stay's fee by first splitting the record into contiguous area pieces, then
 * cutting each piece into slices of at most one day and charging each slice through
 * CarTypeCalcFee. A stay within the rule's free time is free unless the caller turned free time
 * off. Once any fee has accrued, later slices get no free time and use the rule's cross-area mode.
 * Day results, fees and the last remainder are collected into one result.
 */
using System;
using System.Linq;

namespace Common.PKFeeUtility
{
    #region 区域优先方式计算
    public class ParkingFeeCalcAreaFirst : ParkingFeeDayCalc, IParkingFeeCalc
    {
        public static ParkingFeeCalcAreaFirst Current = new ParkingFeeCalcAreaFirst();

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
            if (range == null || range.Duration.TotalSeconds <= 0)
                return result;

            if (rule.Freetime != null)
            {
                // Passing the stay-level check turns free time off for every slice, so a day slice
                // cannot grant it again.
                if (range.Duration.TotalSeconds <= rule.Freetime && firstDayFreeTimeDisabled == false)
                    return result;
                else
                    firstDayFreeTimeDisabled = true;
            }

            //***循环往后遍历***//
            bool freeTimeDisabled = firstDayFreeTimeDisabled;
            Model.EnumParkingFeeDuringCalcMode calcMode = firstDayCalcMode;
            Model.ParkingDuringInfos areaInfos = ParkingFeeHelper.GetDuringInfos(record, range.BeginTime, range.EndTime);
            foreach (Model.ParkingDuringInfo info in areaInfos.SubInfos)
            {
                DateTime nextDT;
                for (DateTime dtFlag = info.Range.BeginTime; dtFlag < info.Range.EndTime; dtFlag = nextDT)
                {
                    // Example: a piece from day 1 08:00 to day 3 10:00 gives slices ending day 2
                    // 08:00, day 3 08:00 and day 3 10:00.
                    nextDT = dtFlag.AddDays(1);
                    if (nextDT > info.Range.EndTime)
                        nextDT = info.Range.EndTime;

                    Model.ParkingDuringInfos dayInfo = ParkingFeeHelper.GetDuringInfos(record, dtFlag, nextDT);
                    Model.ParkingFeeResultDay tmpResult = CarTypeCalcFee(this, rule, dayInfo, freeTimeDisabled, calcMode);

                    result.DayResults.Add(tmpResult);
                    result.CalcFee += tmpResult.CalcFee;
                    // Only the last slice's remainder is kept.
                    result.RemainDuration = tmpResult.RemainDuration;

                    if (result.CalcFee > 0)
                    {
                        freeTimeDisabled = true;
                        calcMode = rule.CrossAreaCalcMode;
                    }
                }//end 循环往后遍历


            }


            return result;
        }

        #endregion

    }
    #endregion

}
