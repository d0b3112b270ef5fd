/*
 * Holds one car-park row as plain properties; none of its fields are checked or related to each
 * other here.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Car park: name, bay counts, options and the platform address; key PKID. Table BaseParkinfo.
    /// </summary>
    public class BaseParkinfo
    {
        public int ID { get; set; }
        /// <summary>
        /// PKID is the row's string key, separate from the integer ID.
        /// </summary>
        public string PKID { get; set; }
        public string PKNo { get; set; }
        public string PKName { get; set; }
        /// <summary>
        /// The bay counts are independent ints, and a new instance has 0 in each.
        /// </summary>
        public int CarBitNum { get; set; }
        public int CarBitNumLeft { get; set; }
        public int CarBitNumFixed { get; set; }
        public int SpaceBitNum { get; set; }
        public int CenterTime { get; set; }
        /// <summary>
        /// Bool options like this one start as false on a new instance.
        /// </summary>
        public bool AllowLoseDisplay { get; set; }
        public string LinkMan { get; set; }
        public string Mobile { get; set; }
        public string Address { get; set; }
        public string Coordinate { get; set; }
        public int MobilePay { get; set; }
        public int MobileLock { get; set; }
        public bool IsParkingSpace { get; set; }
        public bool IsReverseSeekingVehicle { get; set; }
        public string FeeRemark { get; set; }
        public int OnLine { get; set; }
        public string Remark { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public string CityID { get; set; }
        /// <summary>
        /// Same key name as BaseVillage.VID, the site the park belongs to.
        /// </summary>
        public string VID { get; set; }
        /// <summary>
        /// A new instance starts as DataStatus.Normal (0).
        /// </summary>
        public DataStatus DataStatus { get; set; }
        public int DataSaveDays { get; set; }
        public int PictureSaveDays { get; set; }
        public bool IsOnLineGathe { get; set; }
        public bool IsLine { get; set; }
        public int ExpiredAdvanceRemindDay { get; set; }
        public int PoliceFree { get; set; }
        /// <summary>
        /// Decimal, so a discount keeps exact fractional values; IsOnlineDiscount is a separate
        /// flag beside it.
        /// </summary>
        public decimal OnlineDiscount { get; set; }
        public bool IsOnlineDiscount { get; set; }
        public bool IsNoPlateConfirm { get; set; }
        public decimal OuterringCharge { get; set; }
        public int MonthCarTurnTempEnterType { get; set; }
        public int EncryptionModel { get; set; }
        /// <summary>
        /// Stored as text; nothing here encodes or checks it.
        /// </summary>
        public string Secretkey { get; set; }
        public decimal CalculationFee { get; set; }
        public int NewFeeUnit { get; set; }
        public int ReserveBitNum { get; set; }
        /// <summary>
        /// Platform addresses are plain strings, with the ports held apart as ints, e.g. the host
        /// in PlatformIP and its number in PlatformPort.
        /// </summary>
        public string PlatformMqttIP { get; set; }
        public string PlatformIP { get; set; }
        public int PlatformPort { get; set; }
        public int PlatformMqttPort { get; set; }

        /// <summary>
        /// 图片保存路径
        /// </summary>
        public string ImagePath { get; set; }

        /// <summary>
        /// 车场所属小区（登录时加载，不存库）
        /// </summary>
        public BaseVillage Village { get; set; }
    }
}
