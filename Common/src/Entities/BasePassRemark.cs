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
        public PassRemarkType PassType { get; set; }
        public string Remark { get; set; }
        public string PKID { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }

        /// <summary>
        /// 类型说明（列表显示用，不存库）
        /// </summary>
        public string StrPassType { get; set; }
    }
}
