namespace Common.Entities
{
    /// <summary>
    /// 通道的进出方向（ParkGate.IoState）。GateEditWin 以下拉框序号加一存取：进 1，出 2；
    /// In、IN、Enter 是“进”的别名。
    /// </summary>
    public enum IoState
    {
        /// <summary>
        /// 入口
        /// </summary>
        进 = 1,
        In = 1,
        IN = 1,
        Enter = 1,

        /// <summary>
        /// 出口
        /// </summary>
        出 = 2
    }
}
