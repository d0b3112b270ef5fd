using System;

namespace Common.Entities
{
    /// <summary>
    /// Data scope; key ASID. Table SysScope.
    /// </summary>
    public class SysScope
    {
        public int ID { get; set; }
        public string ASID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
