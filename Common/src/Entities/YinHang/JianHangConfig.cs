/*
 * Holds one bank payment configuration row for a site, keyed by RecordID, with the bank's own
 * field names kept as they are.
 */
using System;

namespace Common.Entities.YinHang
{
    /// <summary>
    /// Bank (CCB) payment configuration of a site; key RecordID. Table JianHangConfig.
    /// </summary>
    public class JianHangConfig
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string VID { get; set; }
        public string PublicKey { get; set; }
        public string MERCHANTID { get; set; }
        public string POSID { get; set; }
        public string BRANCHID { get; set; }
        public string TXCODE { get; set; }
        public string RETURNTYPE { get; set; }
        /// <summary>
        /// TIMEOUT and the other bank settings are strings, while Status is an int. CreateTime is
        /// nullable but LastUpdateTime is not.
        /// </summary>
        public string TIMEOUT { get; set; }
        public int Status { get; set; }
        public DateTime? CreateTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
    }
}
