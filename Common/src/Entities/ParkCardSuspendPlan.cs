using System;

namespace Common.Entities
{
    /// <summary>
    /// Suspension plan of a grant; the local key property is Id; key RecordId. Table ParkCardSuspendPlan.
    /// </summary>
    public class ParkCardSuspendPlan
    {
        public int Id { get; set; }
        public string RecordId { get; set; }
        public string GrantID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
