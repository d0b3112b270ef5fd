/*
 * Holds one door-access device row as plain properties, with fields for both serial and network
 * connections.
 */
using System;

namespace Common.Entities.Door
{
    /// <summary>
    /// Door-access device; key DeviceID. Table DoorDevice.
    /// </summary>
    public class DoorDevice
    {
        public int ID { get; set; }
        public string DeviceID { get; set; }
        /// <summary>
        /// Baudrate and SerialPort sit beside IpAddr and IpPort; PortType is an int whose codes are
        /// not defined here.
        /// </summary>
        public int Baudrate { get; set; }
        public string ChildID { get; set; }
        public string ClientIP { get; set; }
        public int DevClass { get; set; }
        public string DeviceNo { get; set; }
        public string DevName { get; set; }
        /// <summary>
        /// DevUser and DevPwd are plain strings, with no encoding here.
        /// </summary>
        public string DevPwd { get; set; }
        public string DevUser { get; set; }
        public string Gateid { get; set; }
        public int IoState { get; set; }
        public string IpAddr { get; set; }
        public int IpPort { get; set; }
        public int IsAm { get; set; }
        public string NetID { get; set; }
        public int PortType { get; set; }
        public string Remark { get; set; }
        public int SerialPort { get; set; }
        /// <summary>
        /// Timeouts is a bare int, and its unit is not defined here.
        /// </summary>
        public int Timeouts { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
    }
}
