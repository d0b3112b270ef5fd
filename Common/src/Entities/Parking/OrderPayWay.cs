using System.ComponentModel;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 支付方式（ParkOrder.PayWay）。线上支付为 OnlineCashe、OnlineWxzf、OnlineAlizf、Alioutcharge，
    /// 其余为线下；Stored 与 StordCard 是同一方式的两种写法。
    /// </summary>
    public enum OrderPayWay
    {
        /// <summary>
        /// 现金
        /// </summary>
        [Description("现金")]
        Cash = 1,

        /// <summary>
        /// 储值卡扣费
        /// </summary>
        [Description("储值卡")]
        Stored = 2,
        [Description("储值卡")]
        StordCard = 2,

        /// <summary>
        /// 线上支付
        /// </summary>
        [Description("线上支付")]
        OnlineCashe = 3,

        /// <summary>
        /// 微信支付
        /// </summary>
        [Description("微信支付")]
        OnlineWxzf = 4,

        /// <summary>
        /// 支付宝支付
        /// </summary>
        [Description("支付宝支付")]
        OnlineAlizf = 5,

        /// <summary>
        /// 支付宝代扣
        /// </summary>
        [Description("支付宝代扣")]
        Alioutcharge = 6,

        /// <summary>
        /// 免费
        /// </summary>
        [Description("免费")]
        Free = 7,

        /// <summary>
        /// 收费软件结算（续期时补交临停费用）
        /// </summary>
        [Description("结算")]
        Temporary = 8
    }
}
