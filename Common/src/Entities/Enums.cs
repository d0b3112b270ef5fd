using System.ComponentModel;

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
    /// their voice prompts. Values are the keys the dashboard and the shift and monthly statistics read
    /// (0 贵宾车, 1 储值车, 2 月租车, 3 临时车) and follow the item order of CarTypeEditWin's base-type combo
    /// (免费车, 储值车, 月租车, 临时车); the other names are the spellings the screens use for the same classes.
    /// </summary>
    public enum BaseCarType
    {
        /// <summary>
        /// 临时车
        /// </summary>
        [Description("临时车")]
        Temp = 3,
        [Description("临时车")]
        TEMP = 3,
        [Description("临时车")]
        TempPark = 3,
        /// <summary>
        /// 临时车（车辆授权的通道权限可按车类批量修改的车类之一）
        /// </summary>
        [Description("临时车")]
        StandardCar = 3,

        /// <summary>
        /// 储值车
        /// </summary>
        [Description("储值车")]
        ValuePark = 1,
        [Description("储值车")]
        Credit = 1,
        /// <summary>
        /// 储值车（收费规则扩展所支持的车类之一）
        /// </summary>
        [Description("储值车")]
        LongCar = 1,

        /// <summary>
        /// 月租车（固定车）
        /// </summary>
        [Description("月租车")]
        MonthlyCar = 2,
        [Description("月租车")]
        FIX = 2,
        [Description("月租车")]
        Fixed = 2,
        [Description("月租车")]
        FixedPark = 2,
        /// <summary>
        /// 月租车（车辆授权的通道权限可按车类批量修改的车类之一）
        /// </summary>
        [Description("月租车")]
        BigCar = 2,

        /// <summary>
        /// 免费车（贵宾车）
        /// </summary>
        [Description("免费车")]
        Venue = 0
    }
}
