/*
 * Holds one gate row as plain properties.
 */
using System;

namespace Common.Entities.Door
{
    /// <summary>
    /// Door-access gate; key RecordId. Table DoorGate.
    /// </summary>
    public class DoorGate
    {
        public int ID { get; set; }
        /// <summary>
        /// Spelled RecordId, not RecordID.
        /// </summary>
        public string RecordId { get; set; }
        public int AllowVisitor { get; set; }
        /// <summary>
        /// Same key name as DoorArea.AreaID, the area the gate is in.
        /// </summary>
        public string AreaID { get; set; }
        public string GateName { get; set; }
        public int IOState { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
