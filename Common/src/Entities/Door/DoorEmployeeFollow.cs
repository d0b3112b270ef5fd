using System;

namespace Common.Entities.Door
{
    /// <summary>
    /// Follow (accompanied pass) rule of a door-access person; key RecordId. Table DoorEmployeeFollow.
    /// </summary>
    public class DoorEmployeeFollow
    {
        public int ID { get; set; }
        public string RecordId { get; set; }
        public int Days { get; set; }
        public string EmpID { get; set; }
        public string Endtime1 { get; set; }
        public string Endtime2 { get; set; }
        public int FollowType { get; set; }
        public string Starttime1 { get; set; }
        public string Starttime2 { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
    }
}
