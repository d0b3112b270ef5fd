/*
 * Describes one device at a lane, linked by GateID, with its serial or network connection settings
 * and behaviour switches. DeviceTypeName is display text for lists and is not stored.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// Device at a lane (camera, controller, display); key DeviceID. Table ParkDevice.
    /// </summary>
    public class ParkDevice
    {
        public int ID { get; set; }
        public string DeviceID { get; set; }
        public string GateID { get; set; }
        public DeviceType DeviceType { get; set; }
        public PortType PortType { get; set; }
        public int Baudrate { get; set; }
        public int SerialPort { get; set; }
        public string IpAddr { get; set; }
        /// <summary>
        /// IpPort is a double, so code that uses it as a socket port must convert it to an integer.
        /// </summary>
        public double IpPort { get; set; }
        public string UserName { get; set; }
        public string UserPwd { get; set; }
        public string NetID { get; set; }
        public int LedNum { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public string DeviceNo { get; set; }
        public int OfflinePort { get; set; }
        /// <summary>
        /// These nullable flags let a row leave an option unset, as distinct from false.
        /// </summary>
        public bool? IsCapture { get; set; }
        public bool? IsSVoice { get; set; }
        public bool? IsCarBit { get; set; }
        /// <summary>
        /// ControllerType uses DeviceTypeBK, a different enum from the DeviceType field above.
        /// </summary>
        public DeviceTypeBK ControllerType { get; set; }
        public bool? IsContestDev { get; set; }
        public int DisplayMode { get; set; }
        public bool? IsMonitor { get; set; }

        /// <summary>
        /// 开闸不生效（不发送开闸指令）
        /// </summary>
        public bool NoeffectOpenGate { get; set; }

        /// <summary>
        /// 设备类型名称（列表显示用，不存库）
        /// </summary>
        public string DeviceTypeName { get; set; }
    }
}
