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
    /// their voice prompts. Values follow the item order of CarTypeEditWin's base-type combo
    /// (临时车, 储值车, 月租车, 免费车); the other names are the spellings the screens use for the same classes.
    /// </summary>
    public enum BaseCarType
    {
        /// <summary>
        /// 临时车
        /// </summary>
        Temp = 0,
        TEMP = 0,
        TempPark = 0,
        /// <summary>
        /// 临时车（车辆授权的通道权限可按车类批量修改的车类之一）
        /// </summary>
        StandardCar = 0,

        /// <summary>
        /// 储值车
        /// </summary>
        ValuePark = 1,
        Credit = 1,
        /// <summary>
        /// 储值车（收费规则扩展所支持的车类之一）
        /// </summary>
        LongCar = 1,

        /// <summary>
        /// 月租车（固定车）
        /// </summary>
        MonthlyCar = 2,
        FIX = 2,
        Fixed = 2,
        FixedPark = 2,
        /// <summary>
        /// 月租车（车辆授权的通道权限可按车类批量修改的车类之一）
        /// </summary>
        BigCar = 2,

        /// <summary>
        /// 免费车（贵宾车）
        /// </summary>
        Venue = 3
    }
}
