using System;

namespace Common.Entities
{
    /// <summary>
    /// Operator account; key RecordID. Table SysUser.
    /// </summary>
    public class SysUser
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string UserAccount { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string CPID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
