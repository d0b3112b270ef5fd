using System;

namespace Common.Entities
{
    /// <summary>
    /// User role; key RecordID. Table SysRoles.
    /// </summary>
    public class SysRoles
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string RoleName { get; set; }
        public string CPID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }

        /// <summary>
        /// 界面上是否选中（仅用于显示）
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
