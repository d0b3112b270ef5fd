using System.ComponentModel;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 停车场计费规则车型类型
    /// </summary>
    public enum EnumParkingCarType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        [Description("未知车型")]
        NONE = -1,
        /// <summary>
        /// 摩托车
        /// </summary>
        [Description("摩托车")]
        MOTO = 0,
        /// <summary>
        /// 小型车
        /// </summary>
        [Description("小型车")]
        SMALL = 1,
        /// <summary>
        /// 大型车
        /// </summary>
        [Description("大型车")]
        LARGE = 2,
        /// <summary>
        /// 超大型车
        /// </summary>
        [Description("超大型车")]
        HUGE = 3
    }
}
