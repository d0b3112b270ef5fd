/*
 * Plain entity mapped to its table, apart from three members that exist only for building the area
 * tree; Areas starts as an empty list, so items can be added to it at once, while Parent starts
 * null.
 */
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    /// <summary>
    /// Area of a car park; key AreaID. Table ParkArea.
    /// </summary>
    public class ParkArea
    {
        public int ID { get; set; }
        public string AreaID { get; set; }
        public string AreaName { get; set; }
        public string MasterID { get; set; }
        public string PKID { get; set; }
        public double CarbitNum { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        /// <summary>
        /// NeedToll uses the shared YesOrNo enum rather than a bool.
        /// </summary>
        public YesOrNo NeedToll { get; set; }
        public int CameraWaitTime { get; set; }
        public int TwoCameraWait { get; set; }
        public string Remark { get; set; }
        public DataStatus DataStatus { get; set; }

        /// <summary>
        /// 区域编号
        /// </summary>
        public string AreaNo { get; set; }

        /// <summary>
        /// 下级区域（区域树显示用，不存库）
        /// </summary>
        public List<ParkArea> Areas { get; set; } = new List<ParkArea>();

        /// <summary>
        /// 上级区域（区域树显示用，不存库）
        /// </summary>
        public ParkArea Parent { get; set; }

        /// <summary>
        /// 上级区域：Parent 的另一个名称
        /// </summary>
        public ParkArea ParentArea
        {
            // ParentArea has no storage of its own: it reads and writes Parent, so setting either
            // one changes what both return.
            get { return Parent; }
            set { Parent = value; }
        }
    }
}
