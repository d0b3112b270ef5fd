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
    }
}
