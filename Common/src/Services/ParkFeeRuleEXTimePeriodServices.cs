/*
 * Stores the time periods of an area fee rule in ParkFeeRuleEXTimePeriod, linked by
 * ParkAreaFeeRuleID, with start and end times, free time, cap and unit fee. Add, Delete and the
 * query each use a fresh connection without catching exceptions. Delete is soft (DataStatus=2),
 * and reads are sorted by StartTime.
 */
using System.Collections.Generic;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 收费规则扩展：区域规则的时段服务
    /// </summary>
    public static class ParkFeeRuleEXTimePeriodServices
    {
        /// <summary>
        /// 添加时段，并给它一个新编号（RecordID）：编辑规则时旧时段先被删除再按原对象重新添加，
        /// 添加后其子时段以新编号关联
        /// </summary>
        public static void Add(ParkFeeRuleEXTimePeriod model)
        {
            // The key is always overwritten and assigned to the passed object. Sub-periods
            // therefore have to take model.RecordID after this call as their AreaTimePeriodID.
            model.RecordID = GuidGenerator.GetGuidString();
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                ServiceSql.Insert(dbOperator, "ParkFeeRuleEXTimePeriod", model, "RecordID,ParkAreaFeeRuleID,TimePeriodName,AvailableRange,StartTime,EndTime,FreeTime,MaxFee,UnitTimePeriod,UnitFee");
            }
        }

        /// <summary>
        /// 删除时段
        /// </summary>
        public static void Delete(string recordID)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // Sub-periods that point at this RecordID are not touched by this call.
                ServiceSql.Delete(dbOperator, "ParkFeeRuleEXTimePeriod", "RecordID", recordID);
            }
        }

        /// <summary>
        /// 区域规则的时段（按开始时间）
        /// </summary>
        public static List<ParkFeeRuleEXTimePeriod> QueryParkFeeRuleEXTimePeriodByParkAreaFeeRuleID(string parkAreaFeeRuleID)
        {
            // StartTime order lets periods be read in time-of-day sequence.
            return ServiceSql.List<ParkFeeRuleEXTimePeriod>("select * from ParkFeeRuleEXTimePeriod where ParkAreaFeeRuleID=@ParkAreaFeeRuleID and DataStatus<2 order by StartTime",
                "ParkAreaFeeRuleID", parkAreaFeeRuleID);
        }
    }
}
