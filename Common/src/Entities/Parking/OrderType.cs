using System.ComponentModel;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 订单性质（ParkOrder.OrderType）。同一性质的几种写法是别名，取同一个值；
    /// 同一 switch 里分开处理的性质（如 Temp 与 ForceTemp，HourRules、DayRules 与 TemporaryCar，
    /// StoredRecharge 与 Recharge）取不同的值。
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// 临时停车费
        /// </summary>
        [Description("临时停车费")]
        Temp = 1,
        [Description("临时停车费")]
        TempCar = 1,
        [Description("临时停车费")]
        TemporaryCar = 1,
        [Description("临时停车费")]
        TemporaryParking = 1,

        /// <summary>
        /// 月卡续期
        /// </summary>
        [Description("月卡续期")]
        Month = 2,
        [Description("月卡续期")]
        MonthCardExtend = 2,

        /// <summary>
        /// 贵宾卡续期
        /// </summary>
        [Description("贵宾卡续期")]
        Vip = 3,
        [Description("贵宾卡续期")]
        VIPExtend = 3,

        /// <summary>
        /// 储值卡充值
        /// </summary>
        [Description("储值卡充值")]
        Stord = 4,
        [Description("储值卡充值")]
        StoredRecharge = 4,
        [Description("储值卡充值")]
        MemberCharge = 4,

        /// <summary>
        /// 储值卡缴费
        /// </summary>
        [Description("储值卡缴费")]
        StoredValueCharge = 5,

        /// <summary>
        /// 商家充值（订单的 TagID 为商家 SellerID）
        /// </summary>
        [Description("商家充值")]
        Recharge = 6,

        /// <summary>
        /// 调账
        /// </summary>
        [Description("调账")]
        Adjust = 7,

        /// <summary>
        /// 强制按临时车收费
        /// </summary>
        [Description("强制临时车收费")]
        ForceTemp = 8,

        /// <summary>
        /// 按小时规则收取的临时停车费
        /// </summary>
        [Description("按时收费")]
        HourRules = 9,

        /// <summary>
        /// 按天规则收取的临时停车费
        /// </summary>
        [Description("按天收费")]
        DayRules = 10
    }
}
