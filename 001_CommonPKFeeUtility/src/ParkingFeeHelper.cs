/*
 * Shared helpers for the calculators. They classify a date's day type, through a user-supplied
 * delegate when one is set and otherwise by weekday. They find the span from a record's earliest
 * entry to its latest exit, and cut a time window of a record into contiguous single-area pieces.
 * That piece cutter gives CarTypeCalcFee and the stay calculators their per-area breakdown.
 */
using System;
using System.Linq;

namespace Common.PKFeeUtility
{
    #region 扩展类
    public class ParkingFeeHelper
    {
        /// <summary>
        /// 获取指定日期所属的周期类型，用用户自定义的委托接收
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public delegate Model.EnumParkingFeeDayType delegateGetUserDayType(DateTime dt);

        /// <summary>
        /// Static hook: once set, it replaces the weekday rule for every caller of GetDayType.
        /// </summary>
        public static delegateGetUserDayType GetUserDayType = null;

        private static Model.EnumParkingFeeDayType _GetDayType(DateTime dt)
        {
            // Saturday and Sunday are non-workdays; every other day is a workday.
            Model.EnumParkingFeeDayType dayType = Model.EnumParkingFeeDayType.Workday;
            switch (dt.DayOfWeek)
            {
                case DayOfWeek.Saturday:
                case DayOfWeek.Sunday:
                    dayType = Model.EnumParkingFeeDayType.NotWorkday;
                    break;
            }
            return dayType;
        }

        public static Model.EnumParkingFeeDayType GetDayType(DateTime dt)
        {
            if (GetUserDayType != null)
                return GetUserDayType(dt);
            else
                return _GetDayType(dt);
        }

        /// <summary>
        /// 获取检索区间
        /// </summary>
        /// <returns></returns>
        public static  Model.DateTimeRange GetDuringDateTimeRange(Model.ParkingRecord record)
        {
            Model.DateTimeRange result = null;
            if (record == null)
                return result;
            if (record.SubInfos.Count <= 0)
                return result;

            // Earliest begin and latest end; gaps between entries stay inside the range.
            Model.ParkingDuringInfo infoBegin = record.SubInfos.OrderBy(si => si.Range.BeginTime).FirstOrDefault();
            Model.ParkingDuringInfo infoEnd = record.SubInfos.OrderBy(si => si.Range.EndTime).LastOrDefault();
            if (infoBegin == null || infoEnd == null)
                return result;

            result = new Model.DateTimeRange(infoBegin.Range.BeginTime, infoEnd.Range.EndTime);

            return result;
        }

        /// <summary>
        /// 返回区间结果
        /// </summary>
        /// <param name="record"></param>
        /// <param name="duringBegin"></param>
        /// <param name="duringEnd"></param>
        /// <returns></returns>
        public static Model.ParkingDuringInfos GetDuringInfos(Model.ParkingRecord record, DateTime duringBegin, DateTime duringEnd)
        {
            // The result carries the requested window even when no pieces are found.
            Model.ParkingDuringInfos result = new Model.ParkingDuringInfos(duringBegin, duringEnd);
            if (record == null)
                return result;
            if (record.SubInfos.Count <= 0)
                return result;

            Model.DateTimeRange range = GetDuringDateTimeRange(record);
            if (range == null || range.Duration.TotalSeconds <= 0)
                return result;
            // The window start is moved up to the first entry; a window that ends before its start
            // yields no pieces.
            if (range.BeginTime > duringBegin)
                duringBegin = range.BeginTime;
            if (duringBegin > duringEnd)
                return result;

            DateTime nextDT;
            for (DateTime dtFlag = duringBegin; dtFlag < duringEnd; dtFlag = nextDT)
            {
                // Where entries overlap, the one that began latest covers the instant.
                Model.ParkingDuringInfo info = record.SubInfos.Where(si => si.Range.BeginTime <= dtFlag && si.Range.EndTime > dtFlag).OrderByDescending(si => si.Range.BeginTime).FirstOrDefault();
                Model.ParkingDuringInfo infoNext = record.SubInfos.Where(si => si.Range.BeginTime > dtFlag).OrderBy(si => si.Range.BeginTime).FirstOrDefault();

                // In a gap between records, info is null: jump to the next record's start.
                if (info == null)
                {
                    // With no later entry, the rest of the window is uncovered.
                    if (infoNext == null)
                        break;
                    nextDT = infoNext.Range.BeginTime;
                    continue;
                }
                nextDT = info.Range.EndTime;
                // Example: A 08:00 to 12:00 and B 10:00 to 11:00 give pieces A 08:00 to 10:00, B
                // 10:00 to 11:00 and A 11:00 to 12:00.
                if (infoNext != null && infoNext.Range.BeginTime < info.Range.EndTime)
                    nextDT = infoNext.Range.BeginTime;

                if (nextDT > duringEnd)
                    nextDT = duringEnd;


                result.SubInfos.Add(new Model.ParkingDuringInfo(info.AreaName, info.AreaType, dtFlag, nextDT));
            }

            return result;
        }
    }
    #endregion

}
