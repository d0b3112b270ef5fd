using System;
using System.Collections.Generic;
using Common.Core;
using Common.Entities;
using Common.Entities.ExpressExtend;
using Common.Entities.Parking;
using Common.PKFeeUtility;
using Common.PKFeeUtility.Model;
using Common.Utilities;

namespace Common.Services.Park
{
    /// <summary>
    /// 收费规则服务：规则（ParkFeeRule）与其时段明细（ParkFeeRuleDetail，第一条为白天或唯一时段，
    /// 第二条为夜间时段）一并存取，试算按计费引擎（Common.PKFeeUtility）计算。
    /// </summary>
    public static class ParkFeeRuleServices
    {
        private static Logger logger = LogManager.GetLogger("收费规则服务");

        private const string RuleColumns = "FeeRuleID,RuleName,FeeType,CarTypeID,CarModelID,AreaID,RuleText";

        private const string DetailColumns = "RuleDetailID,RuleID,StartTime,EndTime,Supplement,LoopType,Limit,FreeTime,FirstTime,FirstFee,Loop1PerTime,Loop1PerFee,Loop2Start,Loop2PerTime,Loop2PerFee,FeeRuleTypes";

        /// <summary>
        /// 添加规则及其时段明细；没有编号（FeeRuleID、RuleDetailID）时生成
        /// </summary>
        public static bool Add(ParkFeeRule model)
        {
            if (model.FeeRuleID.IsEmpty())
            {
                model.FeeRuleID = GuidGenerator.GetGuidString();
            }
            return Save(model, "添加收费规则失败");
        }

        /// <summary>
        /// 修改规则及其时段明细
        /// </summary>
        public static bool Update(ParkFeeRule model)
        {
            return Save(model, "修改收费规则失败");
        }

        /// <summary>
        /// 删除规则及其时段明细
        /// </summary>
        public static bool Delete(string feeRuleID)
        {
            return ServiceSql.Write(logger, "删除收费规则失败", db =>
            {
                db.BeginTransaction();
                ServiceSql.Delete(db, "ParkFeeRuleDetail", "RuleID", feeRuleID);
                ServiceSql.Delete(db, "ParkFeeRule", "FeeRuleID", feeRuleID);
                db.CommitTransaction();
                return true;
            });
        }

        /// <summary>
        /// 车场中某车类、车型的规则（各区域），带时段明细
        /// </summary>
        public static List<ParkFeeRule> QueryFeeRules(string parkingID, string carTypeID, string carModelID)
        {
            return WithDetails(ServiceSql.List<ParkFeeRule>(@"select r.* from ParkFeeRule r join ParkArea a on a.AreaID=r.AreaID
                where a.PKID=@PKID and r.CarTypeID=@CarTypeID and r.CarModelID=@CarModelID and r.DataStatus<2",
                "PKID", parkingID, "CarTypeID", carTypeID, "CarModelID", carModelID));
        }

        /// <summary>
        /// 车场（经规则所属区域）的规则，带时段明细
        /// </summary>
        public static List<ParkFeeRule> QueryParkFeeRuleByParkingId(string parkingId)
        {
            return WithDetails(ServiceSql.List<ParkFeeRule>("select r.* from ParkFeeRule r join ParkArea a on a.AreaID=r.AreaID where a.PKID=@PKID and r.DataStatus<2 order by r.RuleName",
                "PKID", parkingId));
        }

        /// <summary>
        /// 试算：按规则计算 startTime 至 endTime 停车的费用；没有该规则时为 0
        /// </summary>
        public static decimal TestCalculateFee(DateTime startTime, DateTime endTime, string feeRuleID)
        {
            List<ParkFeeRule> rules = WithDetails(ServiceSql.List<ParkFeeRule>("select * from ParkFeeRule where FeeRuleID=@FeeRuleID and DataStatus<2", "FeeRuleID", feeRuleID));
            return rules.Count > 0 ? CalculateFee(rules[0], startTime, endTime) : 0m;
        }

        /// <summary>
        /// The fee of a stay under a classic rule, through the engine. A period (detail) becomes a band:
        /// its free time, the first period (FirstTime minutes for FirstFee) as the first tier, the first
        /// loop (every Loop1PerTime minutes Loop1PerFee) as further tiers up to Loop2Start minutes and
        /// the second loop as the band's unit rate after them (without a second loop the first loop is
        /// the unit rate), Limit as the band's maximum. By FeeType: day and night are two bands
        /// (Supplement: the paid time left over is carried into the next band); 12 hours are two bands
        /// of 12 hours from the entry's time of day; natural days are priced day by day, cut at midnight;
        /// any other type is one band of 24 hours from entry. Each day of the stay (24 hours from entry)
        /// starts the bands over. A custom script rule (RuleText) is not run here: 0. The details'
        /// LoopType and FeeRuleTypes (combos the edit window leaves without items) take no part.
        /// </summary>
        internal static decimal CalculateFee(ParkFeeRule rule, DateTime startTime, DateTime endTime)
        {
            FeeType feeType = (FeeType)rule.FeeType;
            if (rule.FeeRuleDetails.Count == 0 || feeType == FeeType.Custom)
            {
                return 0m;
            }
            ParkFeeRuleDetail first = rule.FeeRuleDetails[0];
            ParkFeeRuleDetail last = rule.FeeRuleDetails.Count > 1 ? rule.FeeRuleDetails[1] : first;
            ParkingFeeRuleArea area = new ParkingFeeRuleArea(rule.AreaID ?? "");
            if (feeType == FeeType.DayNight)
            {
                area.AreaRules.Add(Band("白天", first, TimeSpan.Parse(first.StartTime), TimeSpan.Parse(first.EndTime)));
                area.AreaRules.Add(Band("夜间", last, TimeSpan.Parse(last.StartTime), TimeSpan.Parse(last.EndTime)));
                area.CrossDuringBorrow = first.Supplement == 1 || last.Supplement == 1;
            }
            else if (feeType == FeeType.Hour12)
            {
                TimeSpan begin = new TimeSpan(startTime.Hour, startTime.Minute, startTime.Second);
                TimeSpan half = TimeSpan.FromSeconds((begin.TotalSeconds + 12 * 3600) % (24 * 3600));
                area.AreaRules.Add(Band("12小时", first, begin, half));
                area.AreaRules.Add(Band("12小时", first, half, begin));
            }
            else
            {
                area.AreaRules.Add(Band("24小时", first, TimeSpan.Zero, TimeSpan.Zero));
            }
            ParkingFeeRuleCarType carType = new ParkingFeeRuleCarType(rule.CarTypeID ?? "", rule.FeeRuleID);
            carType.AreaRules.Add(area);
            if (feeType != FeeType.NaturalDay)
            {
                return FeeRulePlugin.Calc(ParkingFeeCalcDayFirst.Current, carType, startTime, endTime, false, null);
            }
            decimal total = 0m;
            DateTime next;
            for (DateTime begin = startTime; begin < endTime; begin = next)
            {
                next = begin.Date.AddDays(1);
                if (next > endTime)
                {
                    next = endTime;
                }
                // The free time is given on the first day only.
                total += FeeRulePlugin.Calc(ParkingFeeCalcDayFirst.Current, carType, begin, next, begin > startTime, null);
            }
            return total;
        }

        private static ParkingFeeRuleDuring Band(string name, ParkFeeRuleDetail detail, TimeSpan begin, TimeSpan end)
        {
            ParkingFeeRuleDuring band = new ParkingFeeRuleDuring(name, EnumParkingFeeDayType.None, begin, end)
            {
                Freetime = FeeRulePlugin.Seconds(detail.FreeTime),
                HighestFee = FeeRulePlugin.Fee(detail.Limit)
            };
            int minutes = 0;
            decimal fee = 0m;
            if (detail.FirstTime > 0)
            {
                minutes = detail.FirstTime;
                fee = detail.FirstFee;
                band.AreaRules.Add(new ParkingFeeRuleSubDuring(minutes * 60, (float)fee));
            }
            bool secondLoop = detail.Loop2PerTime > 0 && detail.Loop2Start > minutes;
            if (secondLoop && detail.Loop1PerTime > 0)
            {
                while (minutes < detail.Loop2Start)
                {
                    minutes += detail.Loop1PerTime;
                    fee += detail.Loop1PerFee;
                    band.AreaRules.Add(new ParkingFeeRuleSubDuring(minutes * 60, (float)fee));
                }
            }
            band.PerTime = (secondLoop ? detail.Loop2PerTime : detail.Loop1PerTime) * 60;
            band.PerCost = (float)(secondLoop ? detail.Loop2PerFee : detail.Loop1PerFee);
            return band;
        }

        /// <summary>
        /// Writes the rule and its details in one transaction, the details keyed to the rule
        /// </summary>
        private static bool Save(ParkFeeRule model, string failMessage)
        {
            return ServiceSql.Write(logger, failMessage, db =>
            {
                db.BeginTransaction();
                ServiceSql.Save(db, "ParkFeeRule", model, RuleColumns, "FeeRuleID");
                foreach (ParkFeeRuleDetail detail in model.FeeRuleDetails)
                {
                    if (detail.RuleDetailID.IsEmpty())
                    {
                        detail.RuleDetailID = GuidGenerator.GetGuidString();
                    }
                    detail.RuleID = model.FeeRuleID;
                    ServiceSql.Save(db, "ParkFeeRuleDetail", detail, DetailColumns, "RuleDetailID");
                }
                db.CommitTransaction();
                return true;
            });
        }

        /// <summary>
        /// Fills each rule's details, in the order they were stored
        /// </summary>
        internal static List<ParkFeeRule> WithDetails(List<ParkFeeRule> rules)
        {
            foreach (ParkFeeRule rule in rules)
            {
                rule.FeeRuleDetails = ServiceSql.List<ParkFeeRuleDetail>("select * from ParkFeeRuleDetail where RuleID=@RuleID and DataStatus<2 order by ID", "RuleID", rule.FeeRuleID);
            }
            return rules;
        }
    }
}
