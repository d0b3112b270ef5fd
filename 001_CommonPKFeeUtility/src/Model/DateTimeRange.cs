using System;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 日期与时间范围，进场时间与出场时间或每个区域类型段的开始和结束时间等
    /// </summary>
    public class DateTimeRange
    {
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        public DateTimeRange()
            : this(ParkingConst.DATETIMEDEFAULT, ParkingConst.DATETIMEDEFAULT)
        {
        }
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public DateTimeRange(DateTime beginTime, DateTime endTime)
        {
            // No order is enforced, so the end may come before the begin and Duration can be
            // negative.
            BeginTime = beginTime;
            EndTime = endTime;
        }

        /// <summary>
        /// 开始日期与时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 结束日期与时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 计费时段
        /// </summary>
        public TimeSpan Duration
        {
            // The value is computed on each read, so changing either end updates it.
            get { return EndTime - BeginTime; }
        }
        /// <summary>
        /// 计费时段字符：格式 00:00:00
        /// </summary>
        public string DurationString { get { return Duration.ToString(); } set { } }
    }
}
