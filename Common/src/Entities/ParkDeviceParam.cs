/*
 * Plain entity holding one device's controller parameters, almost all as ints, with no logic of
 * its own.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Controller parameters of a device; key RecordID. Table ParkDeviceParam.
    /// </summary>
    public class ParkDeviceParam
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        /// <summary>
        /// DeviceID and DevID are two separate string properties; nothing here keeps them equal.
        /// </summary>
        public string DeviceID { get; set; }
        /// <summary>
        /// The mode and flag values from VipMode onward are plain ints with no range checks in this
        /// class.
        /// </summary>
        public int VipMode { get; set; }
        public int TempMode { get; set; }
        public int NetOffMode { get; set; }
        public int VipDevMultIn { get; set; }
        public int PloicFree { get; set; }
        public int VipDutyDay { get; set; }
        public int OverDutyYorN { get; set; }
        public int OverDutyDay { get; set; }
        public string SysID { get; set; }
        public string DevID { get; set; }
        public int SysInDev { get; set; }
        public int SysOutDev { get; set; }
        public string SysParkNumber { get; set; }
        /// <summary>
        /// DevInorOut is an int, not the IoState enum.
        /// </summary>
        public int DevInorOut { get; set; }
        public int SwipeInterval { get; set; }
        public int UnKonwCardType { get; set; }
        public string LEDNumber { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
    }
}
