using System;

namespace Common.Entities.Door
{
    /// <summary>
    /// Door-access device parameters, downloaded only; no column is read. Table DoorDeviceParam.
    /// </summary>
    public class DoorDeviceParam
    {
        public int ID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
