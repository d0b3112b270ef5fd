using System;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 停车记录时段集
    /// </summary>
    public class ParkingDuringInfos : ParkingInfo<ParkingDuringInfo>
    {
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        /// <param name="duringBegin">区域开始时段</param>
        /// <param name="duringEnd">区域结束时段</param>
        public ParkingDuringInfos(DateTime duringBegin, DateTime duringEnd)
        {
            // The range is the whole span that the SubInfos segments divide.
            Range = new DateTimeRange(duringBegin, duringEnd);
        }
        /// <summary>
        /// 时段时间范围
        /// </summary>
        public DateTimeRange Range { get; set; }
    }
}
