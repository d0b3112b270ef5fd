using System;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    ///  时段划分信息集
    /// </summary>
    public class ParkingDuringInfo
    {
        /// <summary>
        /// ParkingDuringInfo构造方法
        /// </summary>
        /// <param name="areaName">区域类型名称</param>
        /// <param name="areaType">区域类型</param>
        /// <param name="calcBegin">开始时间</param>
        /// <param name="calcEnd">结束时间</param>
        public ParkingDuringInfo(string areaName, EnumParkingFeeAreaType areaType, DateTime calcBegin, DateTime calcEnd)
        {
            AreaName = areaName;
            AreaType = areaType;
            // A new range object is made here, so each segment owns its own begin and end.
            Range = new DateTimeRange(calcBegin, calcEnd);
        }

        /// <summary>
        /// 区域类型名称
        /// </summary>
        public string AreaName { get; set; }
        /// <summary>
        /// 区域类型
        /// </summary>
        public EnumParkingFeeAreaType AreaType { get; set; }
        /// <summary>
        /// 计费时间范围
        /// </summary>
        public DateTimeRange Range { get; set; }
    }
}
