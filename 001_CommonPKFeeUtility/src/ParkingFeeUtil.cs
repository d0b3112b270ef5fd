/*
 * Prepares and dispatches a fee calculation: it trims every entry time of the record to whole
 * seconds, looks up the car type rule in the shared FeeRules, and hands the rule and record to the
 * chosen calculator. An empty record or a missing rule gives an empty result.
 */
using System;

namespace Common.PKFeeUtility
{
    public class ParkingFeeUtil
    {
        public static Model.ParkingFeeRules FeeRules = new Model.ParkingFeeRules();

        #region CalcFee 根据计费的时间范围内是否有空值，分配计算方式
        public static Model.ParkingFeeResult CalcFee(IParkingFeeCalc calc, Model.ParkingRecord record, string calcRuleID, bool firstDayFreeTimeDisabled = false, Model.EnumParkingFeeDuringCalcMode firstDayCalcMode = Model.EnumParkingFeeDuringCalcMode.ReCalc)
        {
            if (record != null)
            foreach (Model.ParkingDuringInfo x in record.SubInfos)
            {
                // Round-tripping through text drops fractional seconds in place on the caller's
                // record; if parsing fails the original value is kept.
                DateTime dtEnd = x.Range.EndTime;
                if (!DateTime.TryParse(x.Range.EndTime.ToString("yyyy-MM-dd HH:mm:ss"), out dtEnd))
                {
                    dtEnd = x.Range.EndTime;
                }
                x.Range.EndTime = dtEnd;

                dtEnd = x.Range.BeginTime;
                if (!DateTime.TryParse(x.Range.BeginTime.ToString("yyyy-MM-dd HH:mm:ss"), out dtEnd))
                {
                    dtEnd = x.Range.BeginTime;
                }
                x.Range.BeginTime = dtEnd;
            }

            if (record == null || record.SubInfos.Count == 0)
                return new Model.ParkingFeeResult("", "");

            Model.ParkingFeeRuleCarType rule = FeeRules.GetCarTypeRule(record.CarTypeName, calcRuleID);
            if (rule == null)
                return new Model.ParkingFeeResult("", "");

            return calc.CalcFee(rule, record, firstDayFreeTimeDisabled, firstDayCalcMode);
        }
        #endregion
    }
}
