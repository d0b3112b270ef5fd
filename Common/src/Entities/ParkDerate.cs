/*
 * Plain entity for a seller's derate offer with its limits and validity window; it has no logic of
 * its own.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Derate (discount) offered by a seller; key DerateID. Table ParkDerate.
    /// </summary>
    public class ParkDerate
    {
        public int ID { get; set; }
        public string DerateID { get; set; }
        public string SellerID { get; set; }
        public string Name { get; set; }
        public int DerateSwparate { get; set; }
        public DerateType DerateType { get; set; }
        public decimal DerateMoney { get; set; }
        public int FreeTime { get; set; }
        /// <summary>
        /// StartTime and EndTime are not nullable, unlike the times of ParkDerateQRcode, so an
        /// unset one reads as DateTime.MinValue.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string FeeRuleID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
        /// <summary>
        /// MaxTimesCycle, MaxTimes, ValidityTime and DerateNum are plain ints with no range checks
        /// in this class.
        /// </summary>
        public int MaxTimesCycle { get; set; }
        public int MaxTimes { get; set; }
        public int ValidityTime { get; set; }
        public int DerateNum { get; set; }

        /// <summary>
        /// 减免类型的文字（显示用，不存库）
        /// </summary>
        public string StrDerateType { get; set; }
    }
}
