/*
 * Reads nested-area entry/exit rows from ParkTimeseries. One method returns every row for a single
 * entry/exit record and catches errors. The paging method builds its WHERE clause and the matching
 * parameters together on one DbOperator, runs a count and then the page query with the same
 * filters, and attaches a partial ParkIORecord to each row from the joined columns.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using Common.Core;
using Common.DataAccess;
using Common.Entities.Parking;

namespace Common.Services.Park
{
    /// <summary>
    /// 嵌套区域进出记录服务。一条进出场记录（IORecordID）在内场区域的每一次进出为一条记录。
    /// </summary>
    public static class ParkTimeseriesServices
    {
        private static Logger logger = LogManager.GetLogger("嵌套区域记录服务");

        /// <summary>
        /// 进出场记录在内场区域的全部进出（按进入时间）；出错时返回 null，原因在 errorMsg 中
        /// </summary>
        public static List<ParkTimeseries> GetAllExitsTimeseriesesByIORecordID(string parkingId, string ioRecordId, out string errorMsg)
        {
            errorMsg = "";
            try
            {
                // Ordering by EnterTime ascending lists the area visits in the order they
                // happened.
                return ServiceSql.List<ParkTimeseries>("select * from ParkTimeseries where ParkingID=@ParkingID and IORecordID=@IORecordID and DataStatus<2 order by EnterTime",
                    "ParkingID", parkingId, "IORecordID", ioRecordId);
            }
            catch (Exception ex)
            {
                logger.Error("查询嵌套区域记录异常", ex);
                errorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 分页查询内场区域的进出记录（按进入时间在时间段内），每条带出所属进出场记录的车牌、车类与车型。
        /// filter 0 只查仍在内场的，1 查全部；车类、车型、车牌（包含匹配）、进出口为空时不过滤；
        /// stayDays 为停留整天数（-1 不过滤，仍在内场的计到现在）。total 返回总条数，sql 返回所用的查询语句。
        /// </summary>
        public static List<ParkTimeseries> GetTimeseriesIORecordWhitPageTab(string parkingId, int pageSize, int pageIndex, List<string> carTypeIds, string carModelId, string plateNumber,
            string enterGateId, string exitGateId, DateTime startTime, DateTime endTime, ref int total, ref string sql, int filter, int stayDays)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // This base filter always applies, and its times form the window [StartTime,
                // EndTime). Each later condition appends its own clause and its parameter to the
                // same operator, so the count and the page query see identical filters.
                StringBuilder where = new StringBuilder(" where t.ParkingID=@ParkingID and t.DataStatus<2 and t.EnterTime>=@StartTime and t.EnterTime<@EndTime");
                dbOperator.AddParameter("ParkingID", parkingId);
                dbOperator.AddParameter("StartTime", startTime);
                dbOperator.AddParameter("EndTime", endTime);
                // Only the value 0 narrows the result to rows still inside (IsExit=0). Any other
                // value, not just 1, returns every row.
                if (filter == 0)
                {
                    where.Append(" and t.IsExit=0");
                }
                // The helper receives the same builder and operator, so its car type and car model
                // conditions apply to both the count and the page query.
                ParkIORecordServices.AppendCarFilter(dbOperator, where, carTypeIds, carModelId);
                if (!plateNumber.IsEmpty())
                {
                    where.Append(" and r.PlateNumber like @PlateNumber");
                    // Wrapping the text in % gives a contains match, so "A12" finds any plate with
                    // A12 anywhere in it. A % or _ inside the text also acts as a LIKE wildcard.
                    dbOperator.AddParameter("PlateNumber", "%" + plateNumber + "%");
                }
                if (!enterGateId.IsEmpty())
                {
                    where.Append(" and t.EnterGateID=@EnterGateID");
                    dbOperator.AddParameter("EnterGateID", enterGateId);
                }
                if (!exitGateId.IsEmpty())
                {
                    where.Append(" and t.ExitGateID=@ExitGateID");
                    dbOperator.AddParameter("ExitGateID", exitGateId);
                }
                if (stayDays >= 0)
                {
                    where.Append(" and timestampdiff(DAY,t.EnterTime,if(t.IsExit=1,t.ExitTime,now()))=@StayDays");
                    dbOperator.AddParameter("StayDays", stayDays);
                }
                string from = " from ParkTimeseries t inner join ParkIORecord r on r.RecordID=t.IORecordID";
                // The count runs before Offset and PageSize are added, so total covers every
                // matching row, not only this page.
                total = Convert.ToInt32(dbOperator.ExecuteScalar("select count(*)" + from + where));
                // pageIndex starts at 1. Page 3 with a size of 20 gives offset 40, which returns
                // rows 41–60 in newest-first order.
                dbOperator.AddParameter("Offset", (pageIndex - 1) * pageSize);
                dbOperator.AddParameter("PageSize", pageSize);
                // The sql handed back to the caller still holds the @ placeholders, not the bound
                // values.
                sql = "select t.*,r.PlateNumber,r.CarTypeID,r.CarModelID" + from + where + " order by t.EnterTime desc limit @Offset,@PageSize";
                List<ParkTimeseries> list = new List<ParkTimeseries>();
                using (DbDataReader reader = dbOperator.ExecuteReader(sql))
                {
                    while (reader.Read())
                    {
                        ParkTimeseries item = DataReaderToModel<ParkTimeseries>.ToModel(reader);
                        // Only these four fields of the record are filled. Using "as string" turns
                        // a database NULL into null.
                        item.IORecord = new ParkIORecord
                        {
                            RecordID = item.IORecordID,
                            PlateNumber = reader["PlateNumber"] as string,
                            CarTypeID = reader["CarTypeID"] as string,
                            CarModelID = reader["CarModelID"] as string
                        };
                        list.Add(item);
                    }
                }
                return list;
            }
        }
    }
}
