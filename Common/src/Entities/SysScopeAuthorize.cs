using System;

namespace Common.Entities
{
    /// <summary>
    /// Right within a data scope; key ASDID. Table SysScopeAuthorize.
    /// </summary>
    public class SysScopeAuthorize
    {
        public int ID { get; set; }
        public string ASDID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
