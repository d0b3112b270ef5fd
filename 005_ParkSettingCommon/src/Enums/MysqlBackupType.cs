namespace ParkSetting.Common.Enums
{
    /// <summary>
    /// 数据库自动备份方式，存于 ShareData.MySqlBackupType：“1”表天数(每日备份)，“2”表日期(每月备份)。
    /// MainWindow 按每日备份处理 EveryDay，其余按每月备份处理。
    /// </summary>
    public enum MysqlBackupType
    {
        /// <summary>
        /// 每日备份
        /// </summary>
        EveryDay = 1,
        /// <summary>
        /// 每月备份
        /// </summary>
        EveryMonth = 2
    }
}
