using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 通道事件类型（ParkEvent.EventID 存其数值）。事件记录页列出全部类型供筛选；
    /// 通道流量按入口 8、出口 10 计数，手动开闸页查 19 与 26。
    /// </summary>
    public enum ResultCode
    {
        /// <summary>
        /// 车辆入场
        /// </summary>
        [Description("车辆入场")]
        Enter = 8,

        /// <summary>
        /// 车辆出场
        /// </summary>
        [Description("车辆出场")]
        Exit = 10,

        /// <summary>
        /// 手动开闸
        /// </summary>
        [Description("手动开闸")]
        ManualOpenGate = 19,

        /// <summary>
        /// 遥控器开闸
        /// </summary>
        [Description("遥控器开闸")]
        RemoteOpenGate = 26
    }
}
