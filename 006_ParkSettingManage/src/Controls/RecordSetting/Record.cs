using System;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// One row of the stay detail (TimeDetailWin): the main stay, a stay in a nested area or a
    /// stretch of bay occupancy, with its lanes, times, photos and the stay as text.
    /// </summary>
    public class Record
    {
        /// <summary>
        /// 进出记录编号（车位占用行）
        /// </summary>
        public string RecordID { get; set; }

        /// <summary>
        /// 入口名称
        /// </summary>
        public string InGateName { get; set; }

        /// <summary>
        /// 出口名称
        /// </summary>
        public string OutGateName { get; set; }

        /// <summary>
        /// 进入时间
        /// </summary>
        public DateTime EnterTime { get; set; }

        /// <summary>
        /// 离开时间
        /// </summary>
        public DateTime ExitTime { get; set; }

        /// <summary>
        /// 入场图片
        /// </summary>
        public string EntranceImage { get; set; }

        /// <summary>
        /// 出场图片
        /// </summary>
        public string ExitImage { get; set; }

        /// <summary>
        /// 停留时长
        /// </summary>
        public string StayTime { get; set; }
    }
}
