using System;

namespace Common.Entities
{
    /// <summary>
    /// Car locked by its owner from the mobile app, synced with the platform; no column is read. Table WX_LockCar.
    /// </summary>
    public class WX_LockCar
    {
        public int ID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
