using System.ComponentModel;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 订单来源（ParkOrder.OrderSource）
    /// </summary>
    public enum OrderSource
    {
        /// <summary>
        /// 本管理软件手工录入
        /// </summary>
        [Description("管理软件录入")]
        CSManualv2 = 1
    }
}
