/*
 * Stores the sub-periods (TimePeriod and Fee) of a fee-rule time period in
 * ParkFeeRuleEXSubTimePeriod, linked by AreaTimePeriodID. Add, Delete and the query each open
 * their own connection and do not catch exceptions. Delete is soft (DataStatus=2), and the query
 * returns live rows sorted by TimePeriod.
 */
using System.Collections.Generic;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 收费规则扩展：时段的子时段（阶梯）服务
    /// </summary>
    public static class ParkFeeRuleEXSubTimePeriodServices
    {
        /// <summary>
        /// 添加子时段，并给它一个新编号（RecordID），同时段的重新添加
        /// </summary>
        public static void Add(ParkFeeRuleEXSubTimePeriod model)
        {
            // Unlike the Add methods that keep a caller's key, this one always replaces RecordID,
            // even one that is already set. The new value is visible on the model after the call.
            model.RecordID = GuidGenerator.GetGuidString();
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                ServiceSql.Insert(dbOperator, "ParkFeeRuleEXSubTimePeriod", model, "RecordID,AreaTimePeriodID,TimePeriod,Fee");
            }
        }

        /// <summary>
        /// 删除子时段
        /// </summary>
        public static void Delete(string recordID)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                ServiceSql.Delete(dbOperator, "ParkFeeRuleEXSubTimePeriod", "RecordID", recordID);
            }
        }

        /// <summary>
        /// 时段的子时段（按时长）
        /// </summary>
        public static List<ParkFeeRuleEXSubTimePeriod> QueryParkFeeRuleEXSubTimePeriodByAreaTimePeriodID(string areaTimePeriodID)
        {
            // Rows are sorted by TimePeriod ascending, so the shortest period comes first.
            return ServiceSql.List<ParkFeeRuleEXSubTimePeriod>("select * from ParkFeeRuleEXSubTimePeriod where AreaTimePeriodID=@AreaTimePeriodID and DataStatus<2 order by TimePeriod",
                "AreaTimePeriodID", areaTimePeriodID);
        }
    }
}
