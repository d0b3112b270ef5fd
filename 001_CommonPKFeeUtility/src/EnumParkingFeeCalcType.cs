using System.ComponentModel;
namespace Common.PKFeeUtility
{
    /// <summary>
    /// 停车计费模式
    /// </summary>
    public enum EnumParkingFeeCalcType
    {
        /// <summary>
        /// 日优先模式
        /// </summary>
        [Description("日优先模式")]
        DayFirst = 0,
        /// <summary>
        /// 区域优先模式
        /// </summary>
        [Description("区域优先模式")]
        AreaFirst = 1
    }   
}
