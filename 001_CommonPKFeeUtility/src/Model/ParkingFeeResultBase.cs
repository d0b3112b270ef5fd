using System;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 停车计费结果
    /// </summary>
    [System.Serializable]
    public abstract class ParkingFeeResultBase
    {
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        public ParkingFeeResultBase()
        {
        }
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        /// <param name="name">规则名称</param>
        /// <param name="calcDateTimeRange">计费日期与时间范围</param>
        public ParkingFeeResultBase(string name, DateTimeRange calcDateTimeRange)
        {
            Name = name;
            CalcDateTimeRange = calcDateTimeRange;
        }

        /// <summary>
        /// 规则名称
        /// </summary>
        public virtual string Name { get; set; }
        /// <summary>
        /// 计费费用
        /// </summary>
        public virtual float CalcFee { get; set; }
        /// <summary>
        /// 计费日期与时间范围
        /// </summary>
        public virtual DateTimeRange CalcDateTimeRange { get; set; }
        /// <summary>
        /// 停车计费总时长
        /// </summary>
        public virtual int CalcDuration
        {
            // Negative spans, where the end is before the begin, count as zero. Seconds are
            // rounded to the nearest whole second, so 90.6 s gives 91.
            get { return CalcDateTimeRange.Duration.TotalSeconds < 0 ? 0 : Convert.ToInt32(CalcDateTimeRange.Duration.TotalSeconds); }
        }
        /// <summary>
        /// 剩余总时长
        /// </summary>
        public virtual int RemainDuration { get; set; }
    }
}
