/*
 * Holds one weekly limit row as plain properties with no logic: forty numbered int slots, a
 * WeekType code and sync state.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Door-access weekly limit table; key RecordID. Table DmWeekLmt3.
    /// </summary>
    public class DmWeekLmt3
    {
        public int ID { get; set; }
        /// <summary>
        /// RecordID is the string key; ChildID and DeviceID are plain strings.
        /// </summary>
        public string RecordID { get; set; }
        public string ChildID { get; set; }
        public string DeviceID { get; set; }
        /// <summary>
        /// These are forty separate slot properties rather than an array, so code copying a row has
        /// to name all forty.
        /// </summary>
        public int LmtIndex1 { get; set; }
        public int LmtIndex2 { get; set; }
        public int LmtIndex3 { get; set; }
        public int LmtIndex4 { get; set; }
        public int LmtIndex5 { get; set; }
        public int LmtIndex6 { get; set; }
        public int LmtIndex7 { get; set; }
        public int LmtIndex8 { get; set; }
        public int LmtIndex9 { get; set; }
        public int LmtIndex10 { get; set; }
        public int LmtIndex11 { get; set; }
        public int LmtIndex12 { get; set; }
        public int LmtIndex13 { get; set; }
        public int LmtIndex14 { get; set; }
        public int LmtIndex15 { get; set; }
        public int LmtIndex16 { get; set; }
        public int LmtIndex17 { get; set; }
        public int LmtIndex18 { get; set; }
        public int LmtIndex19 { get; set; }
        /// <summary>
        /// Every slot reads 0 on a new instance.
        /// </summary>
        public int LmtIndex20 { get; set; }
        public int LmtIndex21 { get; set; }
        public int LmtIndex22 { get; set; }
        public int LmtIndex23 { get; set; }
        public int LmtIndex24 { get; set; }
        public int LmtIndex25 { get; set; }
        public int LmtIndex26 { get; set; }
        public int LmtIndex27 { get; set; }
        public int LmtIndex28 { get; set; }
        public int LmtIndex29 { get; set; }
        public int LmtIndex30 { get; set; }
        public int LmtIndex31 { get; set; }
        public int LmtIndex32 { get; set; }
        public int LmtIndex33 { get; set; }
        public int LmtIndex34 { get; set; }
        public int LmtIndex35 { get; set; }
        public int LmtIndex36 { get; set; }
        public int LmtIndex37 { get; set; }
        public int LmtIndex38 { get; set; }
        public int LmtIndex39 { get; set; }
        public int LmtIndex40 { get; set; }
        /// <summary>
        /// WeekType is a bare int that takes the place of DmTempLmt3's date fields; its codes are
        /// not defined here.
        /// </summary>
        public int WeekType { get; set; }
        public int HaveUpdate { get; set; }
        /// <summary>
        /// Starts as DataStatus.Normal (0).
        /// </summary>
        public DataStatus DataStatus { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime LastUpdateTime { get; set; }
    }
}
