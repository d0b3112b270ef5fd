using System.ComponentModel;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 计费模式类型
    /// </summary>
    public enum EnumParkingFeeDuringCalcMode
    {
        /// <summary>
        /// 先算子时段后算PerCost/PerTime模式
        /// </summary>
        [Description("先算子时段后算PerCost/PerTime模式")]
        ReCalc = 0,
        /// <summary>
        /// PerCost/PerTime模式
        /// </summary>
        [Description("PerCost/PerTime模式")]
        PerCostMode = 1
    }
}
