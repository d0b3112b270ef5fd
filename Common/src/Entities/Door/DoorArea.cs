/*
 * Holds one door-access area row as plain properties.
 */
using System;

namespace Common.Entities.Door
{
    /// <summary>
    /// Door-access area; key AreaID. Table DoorArea.
    /// </summary>
    public class DoorArea
    {
        public int ID { get; set; }
        public string AreaID { get; set; }
        public string AreaName { get; set; }
        public string AreaNo { get; set; }
        /// <summary>
        /// AreaType is a bare int; its codes are not defined here.
        /// </summary>
        public int AreaType { get; set; }
        public string MasterID { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Same key name as BaseVillage.VID.
        /// </summary>
        public string VID { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
    }
}
