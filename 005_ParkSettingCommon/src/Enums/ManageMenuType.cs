/*
 * Lists the sections of the management menu, each tagged with a Description attribute that holds
 * its display text.
 */
using System.ComponentModel;

namespace ParkSetting.Common.Enums
{
    public enum ManageMenuType
    {
        [Description("基础信息管理")]
        BaseSetting = 0,
        [Description("车辆信息管理")]
        CarManageSetting = 1,
        [Description("访客信息管理")]
        VisitorSetting = 2,
        /// <summary>
        /// Values are set explicitly and 3 is unused, so code that converts integers to this enum
        /// cannot assume a contiguous range.
        /// </summary>
        [Description("商家优免信息")]
        DerateSetting = 4,
        [Description("报表信息查询")]
        ReportSetting = 5,
        [Description("统计信息查询")]
        AnalisysSetting = 6,
        [Description("用户权限管理")]
        UserPurviewSetting = 7,
        [Description("日志信息查询")]
        LogSetting = 8,
        [Description("主页")]
        MainPage = 9
    }
}
