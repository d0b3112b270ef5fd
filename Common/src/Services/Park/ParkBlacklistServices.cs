/*
 * Stores and lists parking blacklist entries. Add and Update write a ParkBlacklist through
 * ServiceSql, and QueryByParkingId reads one parking lot's entries back, sorted by plate number.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Entities.Parking;
using Common.Utilities;

namespace Common.Services.Park
{
    /// <summary>
    /// 黑名单服务
    /// </summary>
    public static class ParkBlacklistServices
    {
        private static Logger logger = LogManager.GetLogger("黑名单服务");

        /// <summary>
        /// Add and Update share this column list, so a column left out here is neither inserted nor
        /// updated.
        /// </summary>
        private const string Columns = "RecordID,PKID,PlateNumber,Remark,Status,EndTime";

        /// <summary>
        /// 添加黑名单；没有编号（RecordID）时生成一个
        /// </summary>
        public static bool Add(ParkBlacklist model)
        {
            if (model.RecordID.IsEmpty())
            {
                // The new identifier is written onto the passed model, so the caller can read the
                // RecordID that was inserted.
                model.RecordID = GuidGenerator.GetGuidString();
            }
            return ServiceSql.Write(logger, "添加黑名单失败", db => ServiceSql.Insert(db, "ParkBlacklist", model, Columns) > 0);
        }

        /// <summary>
        /// 修改黑名单
        /// </summary>
        public static bool Update(ParkBlacklist model)
        {
            return ServiceSql.Write(logger, "修改黑名单失败", db => ServiceSql.Update(db, "ParkBlacklist", model, Columns, "RecordID") > 0);
        }

        /// <summary>
        /// 车场的黑名单
        /// </summary>
        public static List<ParkBlacklist> QueryByParkingId(string parkingId)
        {
            // Rows whose DataStatus is 2 or more are left out.
            return ServiceSql.List<ParkBlacklist>("select * from ParkBlacklist where PKID=@PKID and DataStatus<2 order by PlateNumber", "PKID", parkingId);
        }
    }
}
