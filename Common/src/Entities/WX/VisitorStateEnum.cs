namespace Common.Entities.WX
{
    /// <summary>
    /// 访客状态（VisitorInfo.VisitorState）。删除访客只把状态置为 Deleted。
    /// </summary>
    public enum VisitorStateEnum
    {
        /// <summary>
        /// 已登记
        /// </summary>
        Signed = 1,

        /// <summary>
        /// 已删除
        /// </summary>
        Deleted = 2
    }
}
