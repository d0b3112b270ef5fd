/*
 * Lists a booth's shift-change records whose start of work falls in the half-open range
 * [startTime, endTime), in start order. A shift starting exactly at endTime belongs to the next
 * range, not this one.
 */
using System;
using System.Collections.Generic;
using Common.Entities.Parking;

namespace Common.Services.Park
{
    /// <summary>
    /// 交接班记录服务
    /// </summary>
    public static class ParkChangeshiftrecordServices
    {
        /// <summary>
        /// 岗亭在时间段内开始的班次（按上班时间）；未交班的班次没有下班时间
        /// </summary>
        public static List<ParkChangeshiftrecord> GetChangeShiftRecordByBoxid(string boxId, DateTime startTime, DateTime endTime)
        {
            return ServiceSql.List<ParkChangeshiftrecord>("select * from ParkChangeshiftrecord where BoxID=@BoxID and DataStatus<2 and StartWorkTime>=@StartTime and StartWorkTime<@EndTime order by StartWorkTime",
                "BoxID", boxId, "StartTime", startTime, "EndTime", endTime);
        }
    }
}
