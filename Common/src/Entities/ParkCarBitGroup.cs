using System;

namespace Common.Entities
{
    /// <summary>
    /// Group of parking bays; key RecordID. Table ParkCarBitGroup.
    /// </summary>
    public class ParkCarBitGroup
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string CarBitName { get; set; }
        public int CarBitNum { get; set; }
        public string PKID { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
