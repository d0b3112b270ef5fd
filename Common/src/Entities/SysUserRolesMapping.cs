using System;

namespace Common.Entities
{
    /// <summary>
    /// Role of an operator; key RecordID. Table SysUserRolesMapping.
    /// </summary>
    public class SysUserRolesMapping
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string UserRecordID { get; set; }
        public string RoleID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
