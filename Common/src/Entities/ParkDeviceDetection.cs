/*
 * Plain entity, one detection row tied by string keys to a device (DeviceID) and to PKID.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Connection state of a device; key RecordID. Table ParkDeviceDetection.
    /// </summary>
    public class ParkDeviceDetection
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string DeviceID { get; set; }
        public int ConnectionState { get; set; }
        /// <summary>
        /// Not nullable, unlike ParkBoxDetection.DisconnectTime, so an unset time reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DisconnectTime { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public string PKID { get; set; }
    }
}
