/*
 * Reads and maintains parking in/out records in ParkIORecord. Every read binds its values as named
 * parameters on a DbOperator and skips rows whose DataStatus is 2 or more, the value
 * DelParkIORecord writes. Each public count or grouping method supplies only an extra condition
 * string plus the one named parameter it uses, and the private Count, GroupByCarType and
 * GroupByReleaseType add the time range and run it. AddIORecord and DelParkIORecord both set
 * HaveUpdate to 1 and stamp LastUpdateTime when they write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.Parking;
using Common.Utilities;

namespace Common.Services.Park
{
    /// <summary>
    /// 进出场记录服务：记录查询（分页）、按岗亭或车场的进出场计数与分组计数、在场记录的导入与删除。
    /// 时间段都是前闭后开 [开始, 结束)；入场按 EntranceTime、出场按 ExitTime 计。
    /// </summary>
    public static class ParkIORecordServices
    {
        private static Logger logger = LogManager.GetLogger("进出场记录服务");

        /// <summary>
        /// 岗亭下各通道的条件（参数 BoxID）
        /// </summary>
        private const string BoxGates = "(select GateID from ParkGate where BoxID=@BoxID and DataStatus<2)";

        /// <summary>
        /// 增加一条在场记录（导入在场车辆）。成功返回写入的记录，失败返回 null 并在 errorMsg 中给出原因。
        /// </summary>
        public static ParkIORecord AddIORecord(ParkIORecord model, ref string errorMsg)
        {
            try
            {
                // A caller-given RecordID is kept; otherwise a new one is written onto the model,
                // which is the object returned.
                if (model.RecordID.IsEmpty())
                {
                    model.RecordID = GuidGenerator.GetGuidString();
                }
                // These values match the literals 0 and 1 that the insert below writes for IsExit
                // and HaveUpdate, so the returned object agrees with the stored row.
                model.IsExit = false;
                model.HaveUpdate = 1;
                // The same timestamp goes to the model and to the LastUpdateTime parameter, so the
                // two agree.
                model.LastUpdateTime = DateTime.Now;
                model.DataStatus = DataStatus.Normal;
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    dbOperator.AddParameter("RecordID", model.RecordID);
                    dbOperator.AddParameter("PlateNumber", model.PlateNumber);
                    dbOperator.AddParameter("EntranceTime", model.EntranceTime);
                    dbOperator.AddParameter("EntranceGateID", model.EntranceGateID);
                    dbOperator.AddParameter("CarTypeID", model.CarTypeID);
                    dbOperator.AddParameter("CarModelID", model.CarModelID);
                    dbOperator.AddParameter("AreaID", model.AreaID);
                    dbOperator.AddParameter("ParkingID", model.ParkingID);
                    dbOperator.AddParameter("Remark", model.Remark);
                    dbOperator.AddParameter("LastUpdateTime", model.LastUpdateTime);
                    // Only entry-side columns are listed; unlisted columns such as the exit fields
                    // take the table's defaults, since the record is inserted as still in the lot.
                    dbOperator.ExecuteNonQuery(@"insert into ParkIORecord(RecordID,PlateNumber,EntranceTime,EntranceGateID,CarTypeID,CarModelID,IsExit,AreaID,ParkingID,Remark,LastUpdateTime,HaveUpdate,DataStatus)
                                                 values(@RecordID,@PlateNumber,@EntranceTime,@EntranceGateID,@CarTypeID,@CarModelID,0,@AreaID,@ParkingID,@Remark,@LastUpdateTime,1,0)");
                }
                return model;
            }
            catch (Exception ex)
            {
                logger.Error("增加进出场记录异常", ex);
                // errorMsg is set only on failure; on success it keeps the caller's value.
                errorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 删除一条进出场记录（置删除状态，待上传）
        /// </summary>
        public static bool DelParkIORecord(string recordId)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter("RecordID", recordId);
                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                // The row stays in the table with DataStatus 2, which every read here filters out;
                // the result is false when no row has that RecordID.
                return dbOperator.ExecuteNonQuery("update ParkIORecord set DataStatus=2,HaveUpdate=1,LastUpdateTime=@LastUpdateTime where RecordID=@RecordID") > 0;
            }
        }

        /// <summary>
        /// 岗亭各通道在时间段内的入场车次
        /// </summary>
        public static int EntranceCountByBox(string boxId, DateTime startTime, DateTime endTime)
        {
            // Counts entries through any gate of the booth by way of the ParkGate subquery;
            // records without an exit still count.
            return Count("BoxID", boxId, "EntranceGateID in " + BoxGates + " and EntranceTime>=@StartTime and EntranceTime<@EndTime", startTime, endTime);
        }

        /// <summary>
        /// 岗亭各通道在时间段内的出场车次
        /// </summary>
        public static int ExitCountByBox(string boxId, DateTime startTime, DateTime endTime)
        {
            // IsExit=1 keeps only exited records, so a record still in the lot is not counted even
            // if ExitGateID holds a value.
            return Count("BoxID", boxId, "IsExit=1 and ExitGateID in " + BoxGates + " and ExitTime>=@StartTime and ExitTime<@EndTime", startTime, endTime);
        }

        /// <summary>
        /// 车场在时间段内的入场车次
        /// </summary>
        public static int EntranceCountByParkingID(string parkingId, DateTime startTime, DateTime endTime)
        {
            // Unlike the booth counts, this one selects by the record's own ParkingID rather than
            // by its gates.
            return Count("ParkingID", parkingId, "ParkingID=@ParkingID and EntranceTime>=@StartTime and EntranceTime<@EndTime", startTime, endTime);
        }

        /// <summary>
        /// 车场在时间段内的出场车次
        /// </summary>
        public static int ExitCountByParkingID(string parkingId, DateTime startTime, DateTime endTime)
        {
            return Count("ParkingID", parkingId, "ParkingID=@ParkingID and IsExit=1 and ExitTime>=@StartTime and ExitTime<@EndTime", startTime, endTime);
        }

        /// <summary>
        /// 岗亭各通道在时间段内的入场车次，按车类的基础类型分组（KeyName 为基础类型的数值）
        /// </summary>
        public static List<KeyValue> GetInCardTypeByBoxID(string boxId, DateTime startTime, DateTime endTime)
        {
            // The condition uses the alias r, which GroupByCarType gives ParkIORecord, and tests
            // the entrance gate.
            return GroupByCarType("BoxID", boxId, "r.EntranceGateID in " + BoxGates, startTime, endTime);
        }

        /// <summary>
        /// 车场在时间段内的入场车次，按车类的基础类型分组（KeyName 为基础类型的数值）
        /// </summary>
        public static List<KeyValue> GetInCardTypeByParkingID(string parkingId, DateTime startTime, DateTime endTime)
        {
            return GroupByCarType("ParkingID", parkingId, "r.ParkingID=@ParkingID", startTime, endTime);
        }

        /// <summary>
        /// 岗亭各通道在时间段内的出场车次，按放行类型分组（KeyName 为放行类型的数值）
        /// </summary>
        public static List<KeyValue> GetReleaseTypeByBox(string boxId, DateTime startTime, DateTime endTime)
        {
            // No alias here, because GroupByReleaseType queries ParkIORecord without one.
            return GroupByReleaseType("BoxID", boxId, "ExitGateID in " + BoxGates, startTime, endTime);
        }

        /// <summary>
        /// 车场在时间段内的出场车次，按放行类型分组（KeyName 为放行类型的数值）
        /// </summary>
        public static List<KeyValue> GetReleaseTypeByParkingID(string parkingId, DateTime startTime, DateTime endTime)
        {
            return GroupByReleaseType("ParkingID", parkingId, "ParkingID=@ParkingID", startTime, endTime);
        }

        /// <summary>
        /// 分页查询进出场记录。recordType 0 为在场记录（按入场时间），1 为出场记录（按出场时间）；
        /// 车类、车型、车牌、出入口为空时不过滤；stayDays 为停车整天数（-1 不过滤，在场车辆计到现在）；
        /// releaseType 为放行类型（-1 不过滤）；isExactPlate 为 false 时车牌按包含匹配。
        /// total 返回满足条件的总条数。
        /// </summary>
        public static List<ParkIORecord> GetIORecordBySelectTypeWhitPageTab(string parkingId, int pageSize, int pageIndex, List<string> carTypeIds, string carModelId, string plateNumber,
            string entranceGateId, string exitGateId, DateTime startTime, DateTime endTime, ref int total, ref string errorMsg, int recordType, int stayDays, int releaseType, bool isExactPlate)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                StringBuilder where = new StringBuilder(" where r.ParkingID=@ParkingID and r.DataStatus<2");
                dbOperator.AddParameter("ParkingID", parkingId);
                // recordType 0 selects open records by entrance time; any other value, not only 1,
                // selects exited records by exit time.
                string timeColumn = recordType == 0 ? "r.EntranceTime" : "r.ExitTime";
                where.Append(recordType == 0 ? " and r.IsExit=0" : " and r.IsExit=1");
                where.Append(" and " + timeColumn + ">=@StartTime and " + timeColumn + "<@EndTime");
                dbOperator.AddParameter("StartTime", startTime);
                dbOperator.AddParameter("EndTime", endTime);
                // Example: carTypeIds ["A", "", "B"] adds r.CarTypeID in (@CarTypeID0,@CarTypeID1)
                // bound to A and B.
                AppendCarFilter(dbOperator, where, carTypeIds, carModelId);
                if (!plateNumber.IsEmpty())
                {
                    where.Append(isExactPlate ? " and r.PlateNumber=@PlateNumber" : " and r.PlateNumber like @PlateNumber");
                    // Exact mode compares the whole plate; otherwise %plate% matches any plate
                    // that contains it.
                    dbOperator.AddParameter("PlateNumber", isExactPlate ? plateNumber : "%" + plateNumber + "%");
                }
                if (!entranceGateId.IsEmpty())
                {
                    where.Append(" and r.EntranceGateID=@EntranceGateID");
                    dbOperator.AddParameter("EntranceGateID", entranceGateId);
                }
                if (!exitGateId.IsEmpty())
                {
                    where.Append(" and r.ExitGateID=@ExitGateID");
                    dbOperator.AddParameter("ExitGateID", exitGateId);
                }
                // timestampdiff counts whole days, so stayDays 0 matches stays under one day and a
                // 47-hour stay counts as 1; open records are measured to the database's current
                // time.
                if (stayDays >= 0)
                {
                    where.Append(" and timestampdiff(DAY,r.EntranceTime,if(r.IsExit=1,r.ExitTime,now()))=@StayDays");
                    dbOperator.AddParameter("StayDays", stayDays);
                }
                // releaseType 0 is a real filter; only negative values skip it.
                if (releaseType >= 0)
                {
                    where.Append(" and r.ReleaseType=@ReleaseType");
                    dbOperator.AddParameter("ReleaseType", releaseType);
                }
                // Newest first, by the same column the time range uses.
                return ServiceSql.Page<ParkIORecord>(dbOperator, "select r.*", " from ParkIORecord r" + where, timeColumn + " desc", pageSize, pageIndex, out total);
            }
        }

        /// <summary>
        /// 进出场记录 r 的车类（其中任一）与车型条件；为空时不过滤
        /// </summary>
        internal static void AppendCarFilter(DbOperator dbOperator, StringBuilder where, List<string> carTypeIds, string carModelId)
        {
            // Names are numbered by the count of accepted ids, so skipped empty ids leave no gaps
            // and each name in the SQL matches the parameter bound for it.
            List<string> typeParams = new List<string>();
            if (carTypeIds != null)
            {
                foreach (string carTypeId in carTypeIds)
                {
                    if (!carTypeId.IsEmpty())
                    {
                        typeParams.Add("@CarTypeID" + typeParams.Count);
                        // typeParams.Count has already grown by one at this point, hence the -1 to
                        // bind the name just added.
                        dbOperator.AddParameter("CarTypeID" + (typeParams.Count - 1), carTypeId);
                    }
                }
            }
            // A null list, an empty list or a list of only empty ids leaves car type unfiltered
            // instead of producing an empty in ().
            if (typeParams.Count > 0)
            {
                where.Append(" and r.CarTypeID in (" + string.Join(",", typeParams) + ")");
            }
            if (!carModelId.IsEmpty())
            {
                where.Append(" and r.CarModelID=@CarModelID");
                dbOperator.AddParameter("CarModelID", carModelId);
            }
        }

        /// <summary>
        /// 分页查询时间段内出场时车牌经修改（模糊匹配出场，MHOut=1）的记录；车牌为空时不过滤。
        /// total 返回总条数；出错时返回 null，原因在 errorMsg 中。
        /// </summary>
        public static List<ParkIORecord> GetModifyIORecordWhitPageTab(string parkingId, DateTime startTime, DateTime endTime, string plateNumber, int pageSize, int pageIndex, ref int total, ref string errorMsg)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    // The range applies to ExitTime, and results are ordered newest exit first
                    // below.
                    string where = " where ParkingID=@ParkingID and DataStatus<2 and MHOut=1 and ExitTime>=@StartTime and ExitTime<@EndTime";
                    dbOperator.AddParameter("ParkingID", parkingId);
                    dbOperator.AddParameter("StartTime", startTime);
                    dbOperator.AddParameter("EndTime", endTime);
                    if (!plateNumber.IsEmpty())
                    {
                        where += " and PlateNumber like @PlateNumber";
                        dbOperator.AddParameter("PlateNumber", "%" + plateNumber + "%");
                    }
                    return ServiceSql.Page<ParkIORecord>(dbOperator, "select *", " from ParkIORecord" + where, "ExitTime desc", pageSize, pageIndex, out total);
                }
            }
            catch (Exception ex)
            {
                logger.Error("查询修改车牌记录异常", ex);
                errorMsg = ex.Message;
                // Null marks the failure; errorMsg carries the exception message.
                return null;
            }
        }

        /// <summary>
        /// 车辆在车场最近一条未出场的记录；没有时返回 null
        /// </summary>
        public static ParkIORecord QueryCarLastNotExitIORecord(string parkingId, string plateNumber)
        {
            // When the plate has several open records, the latest entry wins through order by
            // EntranceTime desc limit 1.
            return ServiceSql.First<ParkIORecord>("select * from ParkIORecord where ParkingID=@ParkingID and PlateNumber=@PlateNumber and IsExit=0 and DataStatus<2 order by EntranceTime desc limit 1",
                "ParkingID", parkingId, "PlateNumber", plateNumber);
        }

        /// <summary>
        /// 时间段内的入场记录（isExit 为 false，按入场时间）或出场记录（true，按出场时间），
        /// 只带编号、时间、车类与车类的基础类型（首页统计用）
        /// </summary>
        public static List<ParkIORecord> QueryIORecordIds(DateTime startTime, DateTime endTime, string parkingId, bool isExit)
        {
            // Entries are taken by entry time whether or not the car has left; exits need IsExit=1
            // and are taken by exit time.
            string where = isExit ? "r.IsExit=1 and r.ExitTime>=@StartTime and r.ExitTime<@EndTime" : "r.EntranceTime>=@StartTime and r.EntranceTime<@EndTime";
            // The left join keeps records whose car type has no ParkCarType row; their BaseTypeID
            // comes back null.
            return ServiceSql.List<ParkIORecord>(@"select r.RecordID,r.EntranceTime,r.ExitTime,r.IsExit,r.CarTypeID,t.BaseTypeID from ParkIORecord r
                                                              left join ParkCarType t on t.CarTypeID=r.CarTypeID
                                                              where r.ParkingID=@ParkingID and r.DataStatus<2 and " + where,
                "ParkingID", parkingId, "StartTime", startTime, "EndTime", endTime);
        }

        /// <summary>
        /// 车牌在时间段内在场的记录：isExit 为 false 时是至今未出场、在结束时间前入场的记录，
        /// 为 true 时是与时间段有交叠的已出场记录
        /// </summary>
        public static List<ParkIORecord> QueryPlatenumberIORecordByTime(DateTime startTime, DateTime endTime, string plateNumber, string parkingId, bool isExit)
        {
            // For exited records this is an overlap test: entry before the range end and exit
            // after its start. With a 10:00 to 12:00 range, a 09:00 to 10:30 stay is included, but
            // an 08:00 to 10:00 stay is not, because ExitTime must be later than 10:00.
            string where = isExit ? "IsExit=1 and EntranceTime<@EndTime and ExitTime>@StartTime" : "IsExit=0 and EntranceTime<@EndTime";
            return ServiceSql.List<ParkIORecord>("select * from ParkIORecord where ParkingID=@ParkingID and PlateNumber=@PlateNumber and DataStatus<2 and " + where + " order by EntranceTime",
                "ParkingID", parkingId, "PlateNumber", plateNumber, "StartTime", startTime, "EndTime", endTime);
        }

        /// <summary>
        /// 计数（条件中的 @StartTime、@EndTime 与 @名称 由参数给出）
        /// </summary>
        private static int Count(string name, string value, string where, DateTime startTime, DateTime endTime)
        {
            // The caller's condition can use only @StartTime, @EndTime and @name, the three
            // parameters bound here.
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter(name, value);
                dbOperator.AddParameter("StartTime", startTime);
                dbOperator.AddParameter("EndTime", endTime);
                // The condition is joined to DataStatus<2 with and, so it must be a complete
                // boolean expression.
                return Convert.ToInt32(dbOperator.ExecuteScalar("select count(*) from ParkIORecord where DataStatus<2 and " + where));
            }
        }

        /// <summary>
        /// 入场车次按车类的基础类型分组
        /// </summary>
        private static List<KeyValue> GroupByCarType(string name, string value, string where, DateTime startTime, DateTime endTime)
        {
            // The inner join drops entries whose car type has no ParkCarType row, so the groups
            // can sum to less than the matching entrance count for the same range; the cast makes
            // KeyName a string.
            return ServiceSql.List<KeyValue>(@"select cast(t.BaseTypeID as char) KeyName,count(*) Key_Value from ParkIORecord r
                                                          inner join ParkCarType t on t.CarTypeID=r.CarTypeID
                                                          where r.DataStatus<2 and r.EntranceTime>=@StartTime and r.EntranceTime<@EndTime and " + where + " group by t.BaseTypeID",
                name, value, "StartTime", startTime, "EndTime", endTime);
        }

        /// <summary>
        /// 出场车次按放行类型分组
        /// </summary>
        private static List<KeyValue> GroupByReleaseType(string name, string value, string where, DateTime startTime, DateTime endTime)
        {
            // Only exited records are grouped, by exit time; each distinct ReleaseType gives one
            // row, with its count in Key_Value.
            return ServiceSql.List<KeyValue>(@"select cast(ReleaseType as char) KeyName,count(*) Key_Value from ParkIORecord
                                                          where DataStatus<2 and IsExit=1 and ExitTime>=@StartTime and ExitTime<@EndTime and " + where + " group by ReleaseType",
                name, value, "StartTime", startTime, "EndTime", endTime);
        }
    }
}
