using System;

namespace Common.Entities.Door
{
    /// <summary>
    /// Photo of a door-access person; PhotoFilePath is the platform URL, PhotoData the fetched content; key RecordID. Table DoorEmployeePhoto.
    /// </summary>
    public class DoorEmployeePhoto
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string EmpID { get; set; }
        public string PhotoFilePath { get; set; }
        public string PhotoData { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
    }
}
