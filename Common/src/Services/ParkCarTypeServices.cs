/*
 * Writes car types to table ParkCarType and reads the live ones (DataStatus<2) per car park or by
 * CarTypeID. Add and Update run through ServiceSql.Write, which logs a failure and returns false,
 * and mark the row for upload with HaveUpdate=1.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 车类服务
    /// </summary>
    public static class ParkCarTypeServices
    {
        private static Logger logger = LogManager.GetLogger("车类服务");

        /// <summary>
        /// Each name must match a ParkCarType property, because values are read by reflection.
        /// CarTypeID is included, so Update rewrites the key with its own value.
        /// </summary>
        private const string Columns = "CarTypeID,CarTypeName,PKID,BaseTypeID,RepeatIn,RepeatOut,AffirmIn,AffirmOut,AllowLose,InOutEditCar,InOutTime,CarNoLike,Amount,MaxMonth,"
            + "OverdueToTemp,LotOccupy,MonthCardExpiredEnterDay,AffirmBegin,AffirmEnd,IsDispatch,IsIgnoreHZ,IsReserveBit,ChangeAmount,TurnTempTimes,ValueCardNobalanceTurnTemp,NormalCarbitMode,InoutPrintInfo";

        /// <summary>
        /// 添加车类；没有编号（CarTypeID）时生成一个
        /// </summary>
        public static bool Add(ParkCarType model)
        {
            // Only an empty CarTypeID is replaced; a given one becomes the key.
            if (model.CarTypeID.IsEmpty())
            {
                model.CarTypeID = GuidGenerator.GetGuidString();
            }
            return ServiceSql.Write(logger, "添加车类失败", db => ServiceSql.Insert(db, "ParkCarType", model, Columns) > 0);
        }

        /// <summary>
        /// 修改车类
        /// </summary>
        public static bool Update(ParkCarType model)
        {
            // Returns false when no live row has this CarTypeID, for example one already set to
            // DataStatus=2.
            return ServiceSql.Write(logger, "修改车类失败", db => ServiceSql.Update(db, "ParkCarType", model, Columns, "CarTypeID") > 0);
        }

        /// <summary>
        /// 车场的车类
        /// </summary>
        public static List<ParkCarType> QueryParkCarTypeByParkingId(string parkingId)
        {
            // The car park id is stored in column PKID.
            return ServiceSql.List<ParkCarType>("select * from ParkCarType where PKID=@PKID and DataStatus<2", "PKID", parkingId);
        }

        /// <summary>
        /// 按编号（CarTypeID）查车类；没有时为 null
        /// </summary>
        public static ParkCarType QueryParkCarTypeByRecordId(string carTypeID)
        {
            // ServiceSql.First takes row 0 of the list, or null when the list is empty.
            return ServiceSql.First<ParkCarType>("select * from ParkCarType where CarTypeID=@CarTypeID and DataStatus<2", "CarTypeID", carTypeID);
        }
    }
}
