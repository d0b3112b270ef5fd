using System;

namespace Common.Entities
{
    /// <summary>
    /// Area of a car park; key AreaID. Table ParkArea.
    /// </summary>
    public class ParkArea
    {
        public int ID { get; set; }
        public string AreaID { get; set; }
        public string AreaName { get; set; }
        public string MasterID { get; set; }
        public string PKID { get; set; }
        public double CarbitNum { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public int NeedToll { get; set; }
        public int CameraWaitTime { get; set; }
        public int TwoCameraWait { get; set; }
        public string Remark { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
