using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 商家优免方案的减免方式（ParkDerate.DerateType），各对应方案中的一组设置：
    /// 减免时长 FreeTime、减免金额 DerateMoney、时段 StartTime—EndTime、收费规则 FeeRuleID、
    /// 分段减免 ParkDerateIntervar。
    /// </summary>
    public enum DerateType
    {
        /// <summary>
        /// 减免时长
        /// </summary>
        [Description("减免时长")]
        FreeTime = 0,

        /// <summary>
        /// 减免金额
        /// </summary>
        [Description("减免金额")]
        FreeMoney = 1,

        /// <summary>
        /// 全免
        /// </summary>
        [Description("全免")]
        FreeAll = 2,

        /// <summary>
        /// 时段内免费
        /// </summary>
        [Description("时段免费")]
        FreePeriod = 3,

        /// <summary>
        /// 按指定收费规则收费
        /// </summary>
        [Description("按收费规则")]
        FeeRule = 4,

        /// <summary>
        /// 分段减免
        /// </summary>
        [Description("分段减免")]
        Intervar = 5
    }
}
