/*
 * Stores car-type fee rules in table ParkCarTypeFeeRuleEX and reads them back by car model or by
 * car park. Add and Update go through ServiceSql.Write, so a database error is logged and comes
 * back as false, and each written row is marked HaveUpdate=1 with a fresh LastUpdateTime. Delete
 * only sets DataStatus=2, and both queries skip such rows with DataStatus<2. Delete has no error
 * handling, so its exceptions reach the caller.
 */
using System.Collections.Generic;
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 收费规则扩展：车型车类规则服务
    /// </summary>
    public static class ParkCarTypeFeeRuleEXServices
    {
        private static Logger logger = LogManager.GetLogger("车型收费规则服务");

        /// <summary>
        /// Serves as both the insert column list and the update set list. ServiceSql reads each
        /// value by reflection, so every name must be a property of ParkCarTypeFeeRuleEX. RecordID
        /// is in the list, so an update writes the key back with its own value.
        /// </summary>
        private const string Columns = "RecordID,FeeRuleDes,CrossRegionalRule,CrossUnitDayRule,CrossUnitDayFillTime,FreeTime,MaxFee,CarModelId,CarTypeId,ParkingID,CrossUnitDayPattern";

        /// <summary>
        /// 添加规则；没有编号（RecordID）时生成一个
        /// </summary>
        public static bool Add(ParkCarTypeFeeRuleEX model)
        {
            // A RecordID supplied by the caller is kept as the row key; only an empty one is
            // replaced.
            if (model.RecordID.IsEmpty())
            {
                model.RecordID = GuidGenerator.GetGuidString();
            }
            // True only when a row was inserted; an exception is logged and gives false.
            return ServiceSql.Write(logger, "添加车型收费规则失败", db => ServiceSql.Insert(db, "ParkCarTypeFeeRuleEX", model, Columns) > 0);
        }

        /// <summary>
        /// 修改规则
        /// </summary>
        public static bool Update(ParkCarTypeFeeRuleEX model)
        {
            // Matches RecordID among rows with DataStatus<2, so updating a deleted rule changes no
            // row and returns false.
            return ServiceSql.Write(logger, "修改车型收费规则失败", db => ServiceSql.Update(db, "ParkCarTypeFeeRuleEX", model, Columns, "RecordID") > 0);
        }

        /// <summary>
        /// 删除规则
        /// </summary>
        public static void Delete(string recordID)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // The affected-row count is discarded, so an unknown or already deleted RecordID
                // passes silently.
                ServiceSql.Delete(dbOperator, "ParkCarTypeFeeRuleEX", "RecordID", recordID);
            }
        }

        /// <summary>
        /// 车型的规则
        /// </summary>
        public static List<ParkCarTypeFeeRuleEX> QueryParkCarTypeFeeRuleEXByCarModelid(string carModelId)
        {
            return ServiceSql.List<ParkCarTypeFeeRuleEX>("select * from ParkCarTypeFeeRuleEX where CarModelId=@CarModelId and DataStatus<2", "CarModelId", carModelId);
        }

        /// <summary>
        /// 车场的规则
        /// </summary>
        public static List<ParkCarTypeFeeRuleEX> QueryParkCarTypeFeeRuleEXByParkingID(string parkingID)
        {
            return ServiceSql.List<ParkCarTypeFeeRuleEX>("select * from ParkCarTypeFeeRuleEX where ParkingID=@ParkingID and DataStatus<2", "ParkingID", parkingID);
        }
    }
}
