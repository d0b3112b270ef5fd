using System;

namespace Common.Entities
{
    /// <summary>
    /// Interval step of a derate; key DerateIntervarID. Table ParkDerateIntervar.
    /// </summary>
    public class ParkDerateIntervar
    {
        public int ID { get; set; }
        public string DerateIntervarID { get; set; }
        public string DerateID { get; set; }
        public int FreeTime { get; set; }
        public decimal Monetry { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
