/*
 * Holds one row of controller parameters as plain properties, with no logic or range checks.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Door-access controller parameters; key RecordID. Table DmDevParam.
    /// </summary>
    public class DmDevParam
    {
        public int ID { get; set; }
        /// <summary>
        /// RecordID is the string key, separate from the integer ID.
        /// </summary>
        public string RecordID { get; set; }
        /// <summary>
        /// Admin settings come in pairs numbered 1 and 2 across AdminID and AdminType.
        /// </summary>
        public string AdminID1 { get; set; }
        public string AdminID2 { get; set; }
        public int AdminType1 { get; set; }
        public int AdminType2 { get; set; }
        /// <summary>
        /// Delays are bare ints, and their unit is not defined here.
        /// </summary>
        public int AlarmDelay { get; set; }
        public string ChildID { get; set; }
        public int CtrlParam1 { get; set; }
        public int CtrlParam2 { get; set; }
        public int CtrlParam3 { get; set; }
        public int CtrlParam4 { get; set; }
        /// <summary>
        /// DeviceID and ChildID are plain strings; no link to another row is enforced here.
        /// </summary>
        public string DeviceID { get; set; }
        public int DoorSwitch { get; set; }
        public int DoubleRelay { get; set; }
        public int FingerMode { get; set; }
        public int IrSureDelay { get; set; }
        public int LeaveDelay { get; set; }
        public int OpenDelay { get; set; }
        /// <summary>
        /// Password times are stored as text with no format check.
        /// </summary>
        public string PwdTime1 { get; set; }
        public string PwdTime2 { get; set; }
        public int ReaderIo { get; set; }
        public int RelayDelay { get; set; }
        public int RepeatDelay { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
    }
}
