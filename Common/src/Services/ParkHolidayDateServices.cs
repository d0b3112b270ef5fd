/*
 * Stores a car park's holiday setting (holiday dates, whether Saturdays and Sundays count,
 * excluded dates) in ParkHolidayDate. Add and Update go through ServiceSql.Write, returning false
 * after logging on failure, and the read gives one live row per car park.
 */
using Common.Core;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 节假日设置服务（收费规则扩展的工作日与非工作日）
    /// </summary>
    public static class ParkHolidayDateServices
    {
        private static Logger logger = LogManager.GetLogger("节假日服务");

        /// <summary>
        /// Values are read by reflection from ParkHolidayDate properties with these names. RecordID
        /// is also rewritten on update.
        /// </summary>
        private const string Columns = "RecordID,ParkingID,HolidayDate,ContainSaturday,ContainSunday,ExcludeDate";

        /// <summary>
        /// 添加节假日设置；没有编号（RecordID）时生成一个
        /// </summary>
        public static bool Add(ParkHolidayDate model)
        {
            // A RecordID already set is kept as the key.
            if (model.RecordID.IsEmpty())
            {
                model.RecordID = GuidGenerator.GetGuidString();
            }
            return ServiceSql.Write(logger, "添加节假日设置失败", db => ServiceSql.Insert(db, "ParkHolidayDate", model, Columns) > 0);
        }

        /// <summary>
        /// 修改节假日设置
        /// </summary>
        public static bool Update(ParkHolidayDate model)
        {
            // Matches RecordID on live rows only; no match gives false.
            return ServiceSql.Write(logger, "修改节假日设置失败", db => ServiceSql.Update(db, "ParkHolidayDate", model, Columns, "RecordID") > 0);
        }

        /// <summary>
        /// 车场的（第一条）节假日设置；没有时为 null
        /// </summary>
        public static ParkHolidayDate QueryFirstParkHolidayDateByParkingID(string parkingID)
        {
            // If a car park has several live rows, the one with the lowest ID is returned and the
            // rest are ignored.
            return ServiceSql.First<ParkHolidayDate>("select * from ParkHolidayDate where ParkingID=@ParkingID and DataStatus<2 order by ID", "ParkingID", parkingID);
        }
    }
}
