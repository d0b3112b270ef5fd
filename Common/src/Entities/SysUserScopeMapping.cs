using System;

namespace Common.Entities
{
    /// <summary>
    /// Data scope of an operator; key RecordID. Table SysUserScopeMapping.
    /// </summary>
    public class SysUserScopeMapping
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
