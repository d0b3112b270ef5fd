using System;

namespace Common.Entities
{
    /// <summary>
    /// Module right of a role; key RecordID. Table SysRoleAuthorize.
    /// </summary>
    public class SysRoleAuthorize
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string RoleID { get; set; }
        public string ModuleID { get; set; }
        public string ModuleName { get; set; }
        public string ParentID { get; set; }
        public bool IsSystemDefault { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
