/*
 * Saves and reads area fee rules in ParkAreaFeeRuleEX. Insert and update bind the same Columns
 * list through ServiceSql, keyed on RecordID. The reads fetch the matching rules, then fill each
 * rule with its time periods and each period with its sub-periods through two other services.
 */
using System.Collections.Generic;
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 收费规则扩展：区域规则服务。查出的规则带其时段（TimeReriods）与各时段的子时段。
    /// </summary>
    public static class ParkAreaFeeRuleEXServices
    {
        private static Logger logger = LogManager.GetLogger("区域收费规则服务");

        /// <summary>
        /// Add and Update both use this list. RecordID is one of the written columns and is also
        /// the key that Update matches on.
        /// </summary>
        private const string Columns = "RecordID,CarTypeFeeRuleID,PKAreaID,CrossTimePeriodFillTime,FreeTime,MaxFee,CrossPhaseRegionalRule,FeeType,FeeRuleText";

        /// <summary>
        /// 添加规则；没有编号（RecordID）时生成一个
        /// </summary>
        public static bool Add(ParkAreaFeeRuleEX model)
        {
            // A RecordID supplied by the caller is kept. An empty one is replaced with a new GUID
            // string, which stays on the model for the caller to read.
            if (model.RecordID.IsEmpty())
            {
                model.RecordID = GuidGenerator.GetGuidString();
            }
            return ServiceSql.Write(logger, "添加区域收费规则失败", db => ServiceSql.Insert(db, "ParkAreaFeeRuleEX", model, Columns) > 0);
        }

        /// <summary>
        /// 修改规则（时段另行保存）
        /// </summary>
        public static bool Update(ParkAreaFeeRuleEX model)
        {
            return ServiceSql.Write(logger, "修改区域收费规则失败", db => ServiceSql.Update(db, "ParkAreaFeeRuleEX", model, Columns, "RecordID") > 0);
        }

        /// <summary>
        /// 删除规则
        /// </summary>
        public static void Delete(string recordID)
        {
            // Unlike Add and Update, this does not go through ServiceSql.Write, and the
            // affected-row count is discarded, so the caller gets no result.
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                ServiceSql.Delete(dbOperator, "ParkAreaFeeRuleEX", "RecordID", recordID);
            }
        }

        /// <summary>
        /// 车型规则下的区域规则，带时段
        /// </summary>
        public static List<ParkAreaFeeRuleEX> QueryParkAreaFeeRuleEXByCarTypeFeeRuleID(string carTypeFeeRuleID)
        {
            return WithTimePeriods(ServiceSql.List<ParkAreaFeeRuleEX>("select * from ParkAreaFeeRuleEX where CarTypeFeeRuleID=@CarTypeFeeRuleID and DataStatus<2",
                "CarTypeFeeRuleID", carTypeFeeRuleID));
        }

        /// <summary>
        /// 车型规则下某区域的规则，带时段
        /// </summary>
        public static List<ParkAreaFeeRuleEX> QueryParkAreaFeeRuleEXByPKAreaID(string carTypeFeeRuleID, string areaID)
        {
            return WithTimePeriods(ServiceSql.List<ParkAreaFeeRuleEX>("select * from ParkAreaFeeRuleEX where CarTypeFeeRuleID=@CarTypeFeeRuleID and PKAreaID=@PKAreaID and DataStatus<2",
                "CarTypeFeeRuleID", carTypeFeeRuleID, "PKAreaID", areaID));
        }

        /// <summary>
        /// Fills the rules in place and returns the same list. It runs one period query per rule
        /// and one sub-period query per period, so 3 rules with 4 periods each cost 3 + 12 further
        /// queries.
        /// </summary>
        private static List<ParkAreaFeeRuleEX> WithTimePeriods(List<ParkAreaFeeRuleEX> rules)
        {
            foreach (ParkAreaFeeRuleEX rule in rules)
            {
                rule.TimeReriods = ParkFeeRuleEXTimePeriodServices.QueryParkFeeRuleEXTimePeriodByParkAreaFeeRuleID(rule.RecordID);
                foreach (ParkFeeRuleEXTimePeriod period in rule.TimeReriods)
                {
                    period.SubTimeReriods = ParkFeeRuleEXSubTimePeriodServices.QueryParkFeeRuleEXSubTimePeriodByAreaTimePeriodID(period.RecordID);
                }
            }
            return rules;
        }
    }
}
