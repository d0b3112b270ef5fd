/*
 * Reads the occupancy periods recorded for one entry/exit record, leaving out rows whose
 * DataStatus is 2 or higher and ordering them by start time. A query failure is logged and
 * returned as null, with the exception message placed in errorMsg.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Common.Entities.Parking;

namespace Common.Services.Park
{
    /// <summary>
    /// 车位占用时段服务
    /// </summary>
    public static class ParkInterimServices
    {
        private static Logger logger = LogManager.GetLogger("车位占用服务");

        /// <summary>
        /// 进出场记录的车位占用时段（按开始时间）；出错时返回 null，原因在 errorMsg 中
        /// </summary>
        public static List<ParkInterim> GetInterimByIOrecord(string ioRecordId, ref string errorMsg)
        {
            try
            {
                return ServiceSql.List<ParkInterim>("select * from ParkInterim where IORecordID=@IORecordID and DataStatus<2 order by StartInterimTime", "IORecordID", ioRecordId);
            }
            catch (Exception ex)
            {
                logger.Error("查询车位占用时段异常", ex);
                // errorMsg is passed by ref and is written only here, so after a successful call
                // it still holds whatever value the caller passed in.
                errorMsg = ex.Message;
                return null;
            }
        }
    }
}
