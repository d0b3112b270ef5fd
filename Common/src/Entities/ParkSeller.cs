/*
 * Describes a seller that hands out derates, with a credit line and balance. Orders of type
 * OrderType.Recharge carry this SellerID in their TagID.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Seller (merchant) that hands out derates; key SellerID. Table ParkSeller.
    /// </summary>
    public class ParkSeller
    {
        public int ID { get; set; }
        public string SellerID { get; set; }
        public string SellerNo { get; set; }
        public string SellerName { get; set; }
        public string PWD { get; set; }
        public string VID { get; set; }
        public string Addr { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        /// <summary>
        /// Creditline and Balance are decimal, so amounts keep exact cents without floating-point
        /// rounding.
        /// </summary>
        public decimal Creditline { get; set; }
        public decimal Balance { get; set; }
        public string PKID { get; set; }
        public string PPSellerID { get; set; }
        public bool IsSystemSeller { get; set; }
    }
}
