/*
 * Counts and pages gate event records kept in ParkEvent. Both queries take a half-open range on
 * RecTime and skip rows whose DataStatus is 2 or more. The paged query builds its WHERE text and
 * the matching parameters on one DbOperator side by side, with AddFilter adding an equality test
 * only for non-empty values, then hands both to ServiceSql.Page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Core;
using Common.DataAccess;
using Common.Entities.Parking;

namespace Common.Services.Park
{
    /// <summary>
    /// 通道事件记录服务。事件类型存于 EventID（ResultCode 的数值）；时间段前闭后开。
    /// </summary>
    public static class ParkEventServices
    {
        private static Logger logger = LogManager.GetLogger("事件记录服务");

        /// <summary>
        /// 通道在时间段内某一类型的事件数
        /// </summary>
        public static int GetEventRecCount(string gateId, DateTime startTime, DateTime endTime, int eventId)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter("GateID", gateId);
                dbOperator.AddParameter("StartTime", startTime);
                dbOperator.AddParameter("EndTime", endTime);
                // EventID is bound as text, the same form the paged query passes through
                // AddFilter.
                dbOperator.AddParameter("EventID", eventId.ToString());
                // ExecuteScalar returns an object, so Convert.ToInt32 turns the count into an int
                // whatever numeric type the driver gives.
                return Convert.ToInt32(dbOperator.ExecuteScalar("select count(*) from ParkEvent where GateID=@GateID and EventID=@EventID and DataStatus<2 and RecTime>=@StartTime and RecTime<@EndTime"));
            }
        }

        /// <summary>
        /// 分页查询事件记录（按事件时间倒序）。车类、车型、卡号、通道、车牌（包含匹配）为空时不过滤，
        /// 事件类型 eventId 与进出方向 ioState 为 -1 时不过滤。total 返回总条数；出错时返回 null。
        /// </summary>
        public static List<ParkEvent> GetEventRecWhitPageTab(string parkingId, int pageSize, int pageIndex, string carTypeId, string carModelId, string cardNo, string gateId,
            int eventId, DateTime startTime, DateTime endTime, int ioState, string plateNumber, ref int total)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    StringBuilder where = new StringBuilder(" where ParkingID=@ParkingID and DataStatus<2 and RecTime>=@StartTime and RecTime<@EndTime");
                    dbOperator.AddParameter("ParkingID", parkingId);
                    dbOperator.AddParameter("StartTime", startTime);
                    dbOperator.AddParameter("EndTime", endTime);
                    AddFilter(dbOperator, where, "CarTypeID", carTypeId);
                    AddFilter(dbOperator, where, "CarModelID", carModelId);
                    AddFilter(dbOperator, where, "CardNo", cardNo);
                    AddFilter(dbOperator, where, "GateID", gateId);
                    // A negative eventId becomes null, which AddFilter treats as empty, so -1
                    // drops the event filter; eventId 3 adds EventID=@EventID bound to "3".
                    AddFilter(dbOperator, where, "EventID", eventId < 0 ? null : eventId.ToString());
                    // ioState 0 is a real filter; only negative values skip it.
                    if (ioState >= 0)
                    {
                        where.Append(" and IOState=@IOState");
                        dbOperator.AddParameter("IOState", ioState);
                    }
                    if (!plateNumber.IsEmpty())
                    {
                        where.Append(" and PlateNumber like @PlateNumber");
                        // Wildcards on both sides give a contains match: "AB1" becomes %AB1% and
                        // also matches "XAB12".
                        dbOperator.AddParameter("PlateNumber", "%" + plateNumber + "%");
                    }
                    // Newest events come first; total is filled through the out parameter of
                    // ServiceSql.Page.
                    return ServiceSql.Page<ParkEvent>(dbOperator, "select *", " from ParkEvent" + where, "RecTime desc", pageSize, pageIndex, out total);
                }
            }
            catch (Exception ex)
            {
                logger.Error("查询事件记录异常", ex);
                // Null, not an empty list, signals the failure, so callers must check for it
                // before use.
                return null;
            }
        }

        /// <summary>
        /// 值不为空时加一个相等条件
        /// </summary>
        private static void AddFilter(DbOperator dbOperator, StringBuilder where, string column, string value)
        {
            // The column name goes into the SQL text and is reused as the parameter name, so it
            // must be a plain column name and each column can be filtered only once per query.
            if (!value.IsEmpty())
            {
                where.Append(" and " + column + "=@" + column);
                dbOperator.AddParameter(column, value);
            }
        }
    }
}
