/*
 * Holds one grant row that links a card, a device and a person, as plain properties.
 */
using System;

namespace Common.Entities.Door
{
    /// <summary>
    /// Grant of a door-access device to an employee card; key GrantID. Table DoorDevGrant.
    /// </summary>
    public class DoorDevGrant
    {
        public int ID { get; set; }
        public string GrantID { get; set; }
        public string CardNo { get; set; }
        public string DeviceID { get; set; }
        /// <summary>
        /// EmpID shares its key name with DoorEmployee, and DeviceID shares its key name with
        /// DoorDevice.
        /// </summary>
        public string EmpID { get; set; }
        public int FirstCard { get; set; }
        public int GrantState { get; set; }
        public int InOutNum { get; set; }
        /// <summary>
        /// Both limits are nullable, so a grant can lack a start, an end or both.
        /// </summary>
        public DateTime? LimitBegin { get; set; }
        public DateTime? LimitEnd { get; set; }
        public string PeriodID { get; set; }
        public string PolicyID { get; set; }
        public int StopState { get; set; }
        /// <summary>
        /// Stored as given; nothing here encodes it.
        /// </summary>
        public string UserPwd { get; set; }
        public int UserType { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
    }
}
