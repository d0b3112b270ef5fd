using System;

namespace Common.Entities
{
    /// <summary>
    /// Visitor quota of a car park; key RecordID. Table ParkVisitor.
    /// </summary>
    public class ParkVisitor
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string VisitorID { get; set; }
        public string PKID { get; set; }
        public string VID { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public int AlreadyVisitorCount { get; set; }
    }
}
