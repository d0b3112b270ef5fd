using System;

namespace Common.Entities
{
    /// <summary>
    /// Preset remark offered when a car is let through; key RecordID. Table BasePassRemark.
    /// </summary>
    public class BasePassRemark
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public int PassType { get; set; }
        public string Remark { get; set; }
        public string PKID { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
