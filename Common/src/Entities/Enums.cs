namespace Common.Entities
{
    /// <summary>
    /// State of a synced row (column DataStatus).
    /// </summary>
    public enum DataStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 已删除：本地删除只置此状态（HaveUpdate 1 时上传给平台），查询只取 DataStatus&lt;2 的行
        /// </summary>
        Delete = 2
    }

    /// <summary>
    /// Base class of a car type (ParkCarType.BaseTypeID); the controller interfaces take it for
    /// their voice prompts.
    /// </summary>
    public enum BaseCarType
    {
    }
}
