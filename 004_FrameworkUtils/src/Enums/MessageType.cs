namespace Framework.Utils.Enums
{
    /// <summary>
    /// 提示消息的类型，决定提示框的图标。
    /// The callers write one meaning under several names; each alias carries the value of the
    /// name the popups switch on.
    /// </summary>
    public enum MessageType
    {
        /// <summary>成功</summary>
        Ok,
        /// <summary>错误</summary>
        Error,
        /// <summary>警告</summary>
        Warn,
        /// <summary>失败</summary>
        Fail,
        /// <summary>停止</summary>
        Stop,
        /// <summary>异常</summary>
        Exception,
        /// <summary>自定义内容，不显示图标</summary>
        UserControl,
        /// <summary>提示</summary>
        Info,

        error = Error,
        Warning = Warn,
        WARNING = Warn,
        Warm = Warn,
        Attention = Warn,
        Exclamation = Warn,
        Information = Info,
        Tip = Info,
        Tips = Info,
        Hint = Info
    }
}
