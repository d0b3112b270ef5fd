/*
 * Maintains car models in ParkCarModel. Add fills an empty CarModelID with a new GUID string, Add
 * and Update go through ServiceSql.Write with the shared Columns list keyed on CarModelID, and the
 * read lists a lot's models whose DataStatus is below 2.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 车型服务
    /// </summary>
    public static class ParkCarModelServices
    {
        private static Logger logger = LogManager.GetLogger("车型服务");

        /// <summary>
        /// Insert and update are both given all 15 of these columns, so an update also rewrites the
        /// day and night limits and times.
        /// </summary>
        private const string Columns = "CarModelID,CarModelName,PKID,IsDefault,MaxUseMoney,IsNaturalDay,PlateColor,DayMaxMoney,NightMaxMoney,DayStartTime,DayEndTime,NightStartTime,NightEndTime,NaturalTime,CarLimitEnter";

        /// <summary>
        /// 添加车型；没有编号（CarModelID）时生成一个
        /// </summary>
        public static bool Add(ParkCarModel model)
        {
            if (model.CarModelID.IsEmpty())
            {
                model.CarModelID = GuidGenerator.GetGuidString();
            }
            return ServiceSql.Write(logger, "添加车型失败", db => ServiceSql.Insert(db, "ParkCarModel", model, Columns) > 0);
        }

        /// <summary>
        /// 修改车型
        /// </summary>
        public static bool Update(ParkCarModel model)
        {
            return ServiceSql.Write(logger, "修改车型失败", db => ServiceSql.Update(db, "ParkCarModel", model, Columns, "CarModelID") > 0);
        }

        /// <summary>
        /// 车场的车型
        /// </summary>
        public static List<ParkCarModel> QueryByParkingId(string parkingId)
        {
            // There is no ORDER BY, so the models come back in whatever order the database returns
            // them.
            return ServiceSql.List<ParkCarModel>("select * from ParkCarModel where PKID=@PKID and DataStatus<2", "PKID", parkingId);
        }
    }
}
