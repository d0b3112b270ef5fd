/*
 * Enums for car park settings; most members carry a Description attribute with their display text,
 * and every number is set explicitly, so stored values do not shift if members are reordered.
 * Several are saved as a dropdown index plus one: for FeeType, index 0 stores Hour24 (1) and index
 * 4 stores Custom (5). AvailableRange and CalculateParkingFeeRule are cast through int into the
 * fee engine's enums by FeeRulePlugin, so their numbers must match the engine's.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 车牌颜色（EmployeePlate.Color）；顺序同车型编辑窗口的颜色下拉项
    /// </summary>
    public enum PlateColor
    {
        /// <summary>
        /// None is 0, so a new or unset PlateColor value reads as None.
        /// </summary>
        [Description("未指定")]
        None = 0,
        [Description("蓝色")]
        Blue = 1,
        [Description("黄色")]
        Yellow = 2,
        [Description("白色")]
        White = 3,
        [Description("黑色")]
        Black = 4,
        [Description("绿色")]
        Green = 5
    }

    /// <summary>
    /// 相机（设备）类型（ParkDevice.DeviceType）；数值同设备编辑窗口按类型给出默认端口的分支
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// The numbers skip (2, 3, 7), so a cast from any other int gives a value with no named
        /// member.
        /// </summary>
        [Description("原伊适配")]
        原伊适配 = 2,
        [Description("新伊适配")]
        新伊适配 = 3,
        [Description("兔起鹘落")]
        兔起鹘落 = 7
    }

    /// <summary>
    /// 板卡（控制器）类型（ParkDevice.ControllerType）
    /// </summary>
    public enum DeviceTypeBK
    {
        /// <summary>
        /// 无板 is 0, the default for an unset DeviceTypeBK.
        /// </summary>
        [Description("无板")]
        无板 = 0,
        [Description("一体机协议")]
        一体机协议 = 1
    }

    /// <summary>
    /// 设备连接方式（ParkDevice.PortType）
    /// </summary>
    public enum PortType
    {
        [Description("网口")]
        网口 = 0
    }

    /// <summary>
    /// 人员类型（BaseEmployee.EmployeeType）
    /// </summary>
    public enum EmployeeType
    {
        /// <summary>
        /// 停车场车主
        /// </summary>
        ParkCar = 0
    }

    /// <summary>
    /// 车位占满时（ParkCarType.LotOccupy）；顺序同车类编辑窗口的下拉项
    /// </summary>
    public enum LotOccupy
    {
        /// <summary>
        /// Same numbers as OverdueToTemp, but a separate type.
        /// </summary>
        [Description("禁止入场")]
        禁止入场 = 0,
        [Description("转临时车")]
        转临时车 = 1
    }

    /// <summary>
    /// 过期后（ParkCarType.OverdueToTemp）；顺序同车类编辑窗口的下拉项
    /// </summary>
    public enum OverdueToTemp
    {
        [Description("禁止入场")]
        禁止入场 = 0,
        [Description("转临时车")]
        转临时车 = 1
    }

    /// <summary>
    /// 时段适用日（ParkFeeRuleEXTimePeriod.AvailableRange）；顺序同时段编辑窗口的下拉项，
    /// 数值与计费引擎的日类型（EnumParkingFeeDayType）相同
    /// </summary>
    public enum AvailableRange
    {
        /// <summary>
        /// FeeRulePlugin casts AvailableRange straight to EnumParkingFeeDayType, so these three
        /// numbers must stay equal to the engine's; its own DayType only returns Workday or
        /// NotWorkday.
        /// </summary>
        [Description("不限")]
        不限 = 0,
        [Description("非工作日收费")]
        非工作日收费 = 1,
        [Description("工作日收费")]
        工作日收费 = 2
    }

    /// <summary>
    /// 收费类型（ParkFeeRule.FeeType，收费规则编辑窗口以下拉序号加 1 存取）；收费规则扩展的跨天模式也取自它
    /// </summary>
    public enum FeeType
    {
        /// <summary>
        /// 24 小时一个周期（自入场起）
        /// </summary>
        [Description("24小时")]
        Hour24 = 1,
        /// <summary>
        /// 12 小时一个周期（自入场起）
        /// </summary>
        [Description("12小时")]
        Hour12 = 2,
        /// <summary>
        /// 白天与夜间两个时段
        /// </summary>
        [Description("白天夜间")]
        DayNight = 3,
        /// <summary>
        /// 自然天（零点分日）
        /// </summary>
        [Description("自然天")]
        NaturalDay = 4,
        /// <summary>
        /// 自定义算费脚本（RuleText）
        /// </summary>
        [Description("自定义脚本")]
        Custom = 5
    }

    /// <summary>
    /// 收费规则时段的“费用包含”方式（ParkFeeRuleDetail.LoopType，收费规则编辑窗口以下拉序号加 1 存取；
    /// 该下拉在界面上没有选项）
    /// </summary>
    public enum LoopType
    {
    }

    /// <summary>
    /// 跨区域、跨天、跨时段时的计费方式；数值与计费引擎的 EnumParkingFeeDuringCalcMode 相同
    /// </summary>
    public enum CalculateParkingFeeRule
    {
        /// <summary>
        /// FeeRulePlugin casts the cross-area, cross-day and cross-period rules to
        /// EnumParkingFeeDuringCalcMode through int, so renumbering these members would change the
        /// engine's mode.
        /// </summary>
        [Description("先算子时段后算单价")]
        ReCalc = 0,
        [Description("按单价计费")]
        PerCostMode = 1
    }

    /// <summary>
    /// 放行备注类型（BasePassRemark.PassType，放行备注窗口以下拉序号加 1 存取；该下拉在界面上没有选项）
    /// </summary>
    public enum PassRemarkType
    {
    }
}
