/*
 * Plain entity, one detection row tied by string keys to a booth (BoxID) and to PKID.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Connection state of a booth; key RecordID. Table ParkBoxDetection.
    /// </summary>
    public class ParkBoxDetection
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string BoxID { get; set; }
        public string PKID { get; set; }
        public int ConnectionState { get; set; }
        /// <summary>
        /// Nullable, unlike ParkDeviceDetection.DisconnectTime, so null can stand for no disconnect
        /// time.
        /// </summary>
        public DateTime? DisconnectTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
