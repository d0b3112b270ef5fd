/*
 * Flattens a fee rule and its time-period details into one editable row and back again.
 * ToParkFeeRuleView copies the rule fields, then copies detail 0 into the First* properties and
 * detail 1 into the Last* properties where they exist. ToParkFeeRule rebuilds a rule with exactly
 * two details in that order, each linked to the rule by FeeRuleID. FeeType and LoopType are enums
 * here but ints on the stored entities.
 */
using System.Collections.Generic;
using Common.Entities;
using Common.Entities.Parking;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// 收费规则的编辑视图：规则（ParkFeeRule）与其两个时段明细（ParkFeeRuleDetail）摊平为一行，
    /// First 为白天（或唯一）时段，Last 为夜间时段；名称列由列表另行填入。
    /// </summary>
    public class ParkFeeRuleView
    {
        public string FeeRuleID { get; set; }
        public string RuleName { get; set; }
        public FeeType FeeType { get; set; }
        /// <summary>
        /// ParkingID, AreaName, CarTypeName and CarModelName are filled by neither conversion and
        /// are not copied into ParkFeeRule.
        /// </summary>
        public string ParkingID { get; set; }
        public string AreaID { get; set; }
        public string AreaName { get; set; }
        public string CarTypeID { get; set; }
        public string CarTypeName { get; set; }
        public string CarModelID { get; set; }
        public string CarModelName { get; set; }

        /// <summary>
        /// 自定义算费脚本
        /// </summary>
        public string RuleText { get; set; }

        /// <summary>
        /// 白天（或唯一）时段明细的编号；新规则为空
        /// </summary>
        public string FirstRuleDetailID { get; set; }
        /// <summary>
        /// Each First* and Last* property maps one-to-one to the ParkFeeRuleDetail field of the
        /// same name without the prefix; only LoopType changes type.
        /// </summary>
        public string FirstStartTime { get; set; }
        public string FirstEndTime { get; set; }
        public int FirstSupplement { get; set; }
        public LoopType FirstLoopType { get; set; }
        public decimal FirstLimit { get; set; }
        public int FirstFeeRuleTypes { get; set; }
        public int FirstFreeTime { get; set; }
        public int FirstFirstTime { get; set; }
        public decimal FirstFirstFee { get; set; }
        public int FirstLoop1PerTime { get; set; }
        public decimal FirstLoop1PerFee { get; set; }
        public int FirstLoop2Start { get; set; }
        public int FirstLoop2PerTime { get; set; }
        public decimal FirstLoop2PerFee { get; set; }

        /// <summary>
        /// 夜间时段明细的编号；新规则为空
        /// </summary>
        public string LastRuleDetailID { get; set; }
        public string LastStartTime { get; set; }
        public string LastEndTime { get; set; }
        public int LastSupplement { get; set; }
        public LoopType LastLoopType { get; set; }
        public decimal LastLimit { get; set; }
        public int LastFeeRuleTypes { get; set; }
        public int LastFreeTime { get; set; }
        public int LastFirstTime { get; set; }
        public decimal LastFirstFee { get; set; }
        public int LastLoop1PerTime { get; set; }
        public decimal LastLoop1PerFee { get; set; }
        public int LastLoop2Start { get; set; }
        public int LastLoop2PerTime { get; set; }
        public decimal LastLoop2PerFee { get; set; }

        /// <summary>
        /// 转为规则与其两个时段明细（白天在前），如 ParkFeeRuleServices 所存
        /// </summary>
        public ParkFeeRule ToParkFeeRule()
        {
            // The enum is cast to int with no range check, and ToParkFeeRuleView casts it back the
            // same way.
            ParkFeeRule rule = new ParkFeeRule
            {
                FeeRuleID = FeeRuleID,
                RuleName = RuleName,
                FeeType = (int)FeeType,
                AreaID = AreaID,
                CarTypeID = CarTypeID,
                CarModelID = CarModelID,
                RuleText = RuleText
            };
            // Always two details, day first. A view whose Last* values were never set still yields
            // a second detail with null times, zero amounts and LoopType 0.
            rule.FeeRuleDetails = new List<ParkFeeRuleDetail>
            {
                new ParkFeeRuleDetail
                {
                    // Both details take RuleID from FeeRuleID, so they carry the same rule id as
                    // the rule, whatever its value.
                    RuleDetailID = FirstRuleDetailID, RuleID = FeeRuleID, StartTime = FirstStartTime, EndTime = FirstEndTime,
                    Supplement = FirstSupplement, LoopType = (int)FirstLoopType, Limit = FirstLimit, FeeRuleTypes = FirstFeeRuleTypes,
                    FreeTime = FirstFreeTime, FirstTime = FirstFirstTime, FirstFee = FirstFirstFee, Loop1PerTime = FirstLoop1PerTime,
                    Loop1PerFee = FirstLoop1PerFee, Loop2Start = FirstLoop2Start, Loop2PerTime = FirstLoop2PerTime, Loop2PerFee = FirstLoop2PerFee
                },
                new ParkFeeRuleDetail
                {
                    RuleDetailID = LastRuleDetailID, RuleID = FeeRuleID, StartTime = LastStartTime, EndTime = LastEndTime,
                    Supplement = LastSupplement, LoopType = (int)LastLoopType, Limit = LastLimit, FeeRuleTypes = LastFeeRuleTypes,
                    FreeTime = LastFreeTime, FirstTime = LastFirstTime, FirstFee = LastFirstFee, Loop1PerTime = LastLoop1PerTime,
                    Loop1PerFee = LastLoop1PerFee, Loop2Start = LastLoop2Start, Loop2PerTime = LastLoop2PerTime, Loop2PerFee = LastLoop2PerFee
                }
            };
            return rule;
        }
    }

    /// <summary>
    /// 收费规则到编辑视图的转换
    /// </summary>
    public static class ParkFeeRuleExtensions
    {
        /// <summary>
        /// 规则及其时段明细（第一条为白天或唯一时段，第二条为夜间时段）转为编辑视图
        /// </summary>
        public static ParkFeeRuleView ToParkFeeRuleView(this ParkFeeRule rule)
        {
            ParkFeeRuleView view = new ParkFeeRuleView
            {
                FeeRuleID = rule.FeeRuleID,
                RuleName = rule.RuleName,
                FeeType = (FeeType)rule.FeeType,
                AreaID = rule.AreaID,
                CarTypeID = rule.CarTypeID,
                CarModelID = rule.CarModelID,
                RuleText = rule.RuleText
            };
            // With no details, every First* and Last* property keeps its default: null strings, 0
            // numbers and LoopType value 0.
            if (rule.FeeRuleDetails.Count > 0)
            {
                // Index 0 is taken as the day (or only) period, in the order the list arrived.
                ParkFeeRuleDetail d = rule.FeeRuleDetails[0];
                view.FirstRuleDetailID = d.RuleDetailID;
                view.FirstStartTime = d.StartTime;
                view.FirstEndTime = d.EndTime;
                view.FirstSupplement = d.Supplement;
                view.FirstLoopType = (LoopType)d.LoopType;
                view.FirstLimit = d.Limit;
                view.FirstFeeRuleTypes = d.FeeRuleTypes;
                view.FirstFreeTime = d.FreeTime;
                view.FirstFirstTime = d.FirstTime;
                view.FirstFirstFee = d.FirstFee;
                view.FirstLoop1PerTime = d.Loop1PerTime;
                view.FirstLoop1PerFee = d.Loop1PerFee;
                view.FirstLoop2Start = d.Loop2Start;
                view.FirstLoop2PerTime = d.Loop2PerTime;
                view.FirstLoop2PerFee = d.Loop2PerFee;
            }
            // A one-period rule leaves the Last* properties at their defaults. Converted back with
            // ToParkFeeRule, it then gets a second detail built from those defaults.
            if (rule.FeeRuleDetails.Count > 1)
            {
                ParkFeeRuleDetail d = rule.FeeRuleDetails[1];
                view.LastRuleDetailID = d.RuleDetailID;
                view.LastStartTime = d.StartTime;
                view.LastEndTime = d.EndTime;
                view.LastSupplement = d.Supplement;
                view.LastLoopType = (LoopType)d.LoopType;
                view.LastLimit = d.Limit;
                view.LastFeeRuleTypes = d.FeeRuleTypes;
                view.LastFreeTime = d.FreeTime;
                view.LastFirstTime = d.FirstTime;
                view.LastFirstFee = d.FirstFee;
                view.LastLoop1PerTime = d.Loop1PerTime;
                view.LastLoop1PerFee = d.Loop1PerFee;
                view.LastLoop2Start = d.Loop2Start;
                view.LastLoop2PerTime = d.Loop2PerTime;
                view.LastLoop2PerFee = d.Loop2PerFee;
            }
            return view;
        }
    }
}
