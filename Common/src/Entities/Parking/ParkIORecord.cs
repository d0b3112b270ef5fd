/*
 * Records one car's stay from entrance to exit, with images, lanes, operators and certificate
 * details for each side, and IsExit as its exit flag. The fields from CarTypeName down are display
 * values and are not stored. They include lane names, stay length, order totals, owner details,
 * and the car class's base type brought from ParkCarType at query time.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// Entry/exit record of a car; key RecordID. Table ParkIORecord.
    /// </summary>
    public class ParkIORecord
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string PlateNumber { get; set; }
        public DateTime EntranceTime { get; set; }
        public string EntranceImage { get; set; }
        public string EntranceGateID { get; set; }
        public string EntranceOperatorID { get; set; }
        /// <summary>
        /// ExitTime is a non-nullable DateTime, so a missing exit cannot be shown here as null.
        /// </summary>
        public DateTime ExitTime { get; set; }
        public string ExitImage { get; set; }
        public string ExitGateID { get; set; }
        public string ExitOperatorID { get; set; }
        public string CarTypeID { get; set; }
        public string CarModelID { get; set; }
        public bool IsExit { get; set; }
        public string AreaID { get; set; }
        public string ParkingID { get; set; }
        public int ReleaseType { get; set; }
        public int EnterType { get; set; }
        public DataStatus DataStatus { get; set; }
        public int MHOut { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public string Remark { get; set; }
        public bool IsScanCodeIn { get; set; }
        public bool IsScanCodeOut { get; set; }
        public string EntranceCertificateNo { get; set; }
        public string ExitCertificateNo { get; set; }
        public string EntranceCertificateImage { get; set; }
        public string ExitcertificateImage { get; set; }
        /// <summary>
        /// PlateColor is a plain int, as it is in ParkEvent.
        /// </summary>
        public int PlateColor { get; set; }
        public string EntranceIDCardPhoto { get; set; }
        public string ExitIDCardPhoto { get; set; }
        public string ReserveBitID { get; set; }
        public string EntranceCertName { get; set; }
        public int EntranceSex { get; set; }
        public string EntranceNation { get; set; }
        /// <summary>
        /// Only the birth dates are nullable value types; an unset EntranceSex or ExitSex stays 0.
        /// </summary>
        public DateTime? EntranceBirthDate { get; set; }
        public string EntranceAddress { get; set; }
        public string ExitCertName { get; set; }
        public int ExitSex { get; set; }
        public string ExitNation { get; set; }
        public DateTime? ExitBirthDate { get; set; }
        public string ExitAddress { get; set; }

        /// <summary>
        /// 以下为显示用（不存库）：车类、车型与通道名称，停车时长及订单金额合计，车主信息，
        /// 车类的基础类型（查询时由 ParkCarType 带出）
        /// </summary>
        public string CarTypeName { get; set; }
        public string CarModelName { get; set; }
        public string InGateName { get; set; }
        public string OutGateName { get; set; }
        /// <summary>
        /// LongTime is text rather than a TimeSpan, so the stay length arrives already formatted.
        /// </summary>
        public string LongTime { get; set; }
        /// <summary>
        /// Money, PayAmount and DiscountAmount are the order totals summed for this stay at query
        /// time.
        /// </summary>
        public decimal Money { get; set; }
        public decimal PayAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public string EmployeeName { get; set; }
        public string MobilePhone { get; set; }
        public string ExittimeName { get; set; }
        /// <summary>
        /// BaseTypeID is an int copy of ParkCarType.BaseTypeID; ParkGrantView holds the same
        /// information as the BaseCarType enum.
        /// </summary>
        public int BaseTypeID { get; set; }
    }
}
