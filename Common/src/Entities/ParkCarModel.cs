/*
 * Plain entity for a car model with its money limits and day and night windows; it has no logic of
 * its own.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Car model (vehicle class) with its fee limits; key CarModelID. Table ParkCarModel.
    /// </summary>
    public class ParkCarModel
    {
        public int ID { get; set; }
        public string CarModelID { get; set; }
        public string CarModelName { get; set; }
        public string PKID { get; set; }
        public YesOrNo IsDefault { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public decimal MaxUseMoney { get; set; }
        /// <summary>
        /// Nullable bool, so it has three states: true, false and unset.
        /// </summary>
        public bool? IsNaturalDay { get; set; }
        /// <summary>
        /// A string here, not the PlateColor enum declared in ParkEnums.
        /// </summary>
        public string PlateColor { get; set; }
        public int NoWeightCantOut { get; set; }
        public decimal DayMaxMoney { get; set; }
        public decimal NightMaxMoney { get; set; }
        /// <summary>
        /// The four window bounds are full DateTime values and none is nullable, so an unset one
        /// reads as DateTime.MinValue.
        /// </summary>
        public DateTime DayStartTime { get; set; }
        public DateTime DayEndTime { get; set; }
        public DateTime NightStartTime { get; set; }
        public DateTime NightEndTime { get; set; }
        public int NaturalTime { get; set; }

        /// <summary>
        /// 限定车牌开头（按车牌前缀识别车型时）
        /// </summary>
        public string CarLimitEnter { get; set; }
    }
}
