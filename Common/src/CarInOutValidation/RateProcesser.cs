using System;
using System.Collections.Generic;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.ExpressExtend;
using Common.Entities.Parking;
using Common.Entities.Validation;
using Common.Services;
using Common.Services.Park;

namespace Common.CarInOutValidation
{
    /// <summary>
    /// 在场车辆的计费：车辆的在场记录（ParkIORecord）按其车类、车型与区域的收费规则计算，
    /// 先取收费规则扩展（车型车类规则与区域规则），没有时取收费规则，并扣除适用的车辆优免与此前已结算的部分。
    /// </summary>
    public static class RateProcesser
    {
        /// <summary>
        /// 车牌在区域 areaID 的在场记录自入场至 calcTime 的费用。carDerates 为要抵扣的车辆优免，
        /// null 时取该记录或该车牌入场后领取的、未使用且未过期的优免。没有在场记录时 Rate 为 null。
        /// </summary>
        public static ResultAgs VerificationAndGetRateResult(string plateNumber, string areaID, DateTime calcTime, List<ParkCarDerate> carDerates)
        {
            ResultAgs result = new ResultAgs();
            // When several open records match, the one with the latest EntranceTime is priced.
            ParkIORecord record = ServiceSql.First<ParkIORecord>(@"select * from ParkIORecord where PlateNumber=@PlateNumber and AreaID=@AreaID and IsExit=0 and DataStatus<2
                order by EntranceTime desc", "PlateNumber", plateNumber, "AreaID", areaID);
            if (record == null)
            {
                return result;
            }
            if (carDerates == null)
            {
                // This takes derates tied to this record, or untied ones for the plate created
                // since entry. Status must be 1 and the derate must not have expired by calcTime.
                carDerates = ServiceSql.List<ParkCarDerate>(@"select * from ParkCarDerate where Status=1 and DataStatus<2
                    and (IORecordID=@RecordID or ((IORecordID is null or IORecordID='') and PlateNumber=@PlateNumber and CreateTime>=@EntranceTime))
                    and (ExpiryTime is null or ExpiryTime>=@CalcTime)",
                    "RecordID", record.RecordID, "PlateNumber", record.PlateNumber, "EntranceTime", record.EntranceTime, "CalcTime", calcTime);
            }

            decimal total = Fee(record, areaID, record.EntranceTime, calcTime);
            decimal settled = 0m;
            using (DbOperator db = ConnectionManager.CreateReadConnection())
            {
                db.AddParameter("TagID", record.RecordID);
                // This takes the largest CashMoney among the record's orders with Status 1, not
                // their sum. It is 0 when there are none.
                settled = Convert.ToDecimal(db.ExecuteScalar("select ifnull(max(CashMoney),0) from ParkOrder where TagID=@TagID and Status=1 and DataStatus<2"));
            }
            // Amount never goes below zero. For example, total 30 and settled 20 give 10, and
            // settled 35 gives 0.
            RateInfo rate = new RateInfo { CashTime = calcTime, CashMoney = total, Amount = Math.Max(0m, total - settled) };

            // Free minutes shorten the stay that is priced; free money is taken off as it is.
            int freeMinutes = 0;
            decimal freeMoney = 0m;
            foreach (ParkCarDerate derate in carDerates)
            {
                freeMinutes += derate.FreeTime;
                freeMoney += derate.FreeMoney;
            }
            decimal timeDiscount = 0m;
            if (freeMinutes > 0)
            {
                DateTime shortened = calcTime.AddMinutes(-freeMinutes);
                // The discount is the full fee minus the fee for the stay cut short by the free
                // minutes. For example, fee(3h)=15 and 60 free minutes with fee(2h)=10 give 5.
                // When the free minutes cover the whole stay, the entire total is discounted.
                timeDiscount = total - (shortened > record.EntranceTime ? Fee(record, areaID, record.EntranceTime, shortened) : 0m);
            }
            // The discount is capped at what is still owed, so it never exceeds Amount.
            rate.DiscountAmount = Math.Min(rate.Amount, timeDiscount + freeMoney);
            rate.UnPayAmount = rate.Amount - rate.DiscountAmount - rate.CardTransactionsAmount;
            result.Rate = rate;
            // Derates are returned only when they produced a discount. Otherwise the list is
            // empty.
            result.Carderates = rate.DiscountAmount > 0 ? carDerates : new List<ParkCarDerate>();
            return result;
        }

        /// <summary>
        /// The fee by the record's car class and car model in the area: the extended rule when there is
        /// one, else the classic rule, else nothing
        /// </summary>
        private static decimal Fee(ParkIORecord record, string areaID, DateTime enterTime, DateTime exitTime)
        {
            // The extended rule must match the parking lot, car type and car model. Its area rules
            // are then looked up for this area, and the first is used.
            ParkCarTypeFeeRuleEX carTypeRule = ServiceSql.First<ParkCarTypeFeeRuleEX>(@"select * from ParkCarTypeFeeRuleEX
                where ParkingID=@ParkingID and CarTypeId=@CarTypeId and CarModelId=@CarModelId and DataStatus<2",
                "ParkingID", record.ParkingID, "CarTypeId", record.CarTypeID, "CarModelId", record.CarModelID);
            if (carTypeRule != null)
            {
                List<ParkAreaFeeRuleEX> areaRules = ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByPKAreaID(carTypeRule.RecordID, areaID);
                if (areaRules.Count > 0)
                {
                    areaRules[0].CarTypeFeeRuleEX = carTypeRule;
                    return new FeeRulePlugin(record.ParkingID).GetAmount(areaRules[0], false, enterTime, exitTime, true, true);
                }
            }
            // The classic rule is matched by car type, car model and area, and the first is used.
            // With no rule of either kind the fee is 0.
            List<ParkFeeRule> rules = ParkFeeRuleServices.WithDetails(ServiceSql.List<ParkFeeRule>(@"select * from ParkFeeRule
                where CarTypeID=@CarTypeID and CarModelID=@CarModelID and AreaID=@AreaID and DataStatus<2",
                "CarTypeID", record.CarTypeID, "CarModelID", record.CarModelID, "AreaID", areaID));
            return rules.Count > 0 ? ParkFeeRuleServices.CalculateFee(rules[0], enterTime, exitTime) : 0m;
        }
    }
}
