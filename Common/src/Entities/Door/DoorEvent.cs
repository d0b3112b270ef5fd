using System;

namespace Common.Entities.Door
{
    /// <summary>
    /// Door-access pass event, synced with the platform; no column is read. Table DoorEvent.
    /// </summary>
    public class DoorEvent
    {
        public int ID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
