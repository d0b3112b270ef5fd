/*
 * Two blacklist kinds with stored values 1 and 2.
 */
using System.ComponentModel;

namespace Common.Entities.Enum
{
    /// <summary>
    /// 黑名单类型（ParkBlacklist.Status）；黑名单窗口以下拉序号加 1 存取
    /// </summary>
    public enum BlackListStatus
    {
        /// <summary>
        /// By the index-plus-one rule above, combo index 0 maps here.
        /// </summary>
        [Description("禁止通行")]
        禁止通行 = 1,
        [Description("提醒")]
        提醒 = 2
    }
}
