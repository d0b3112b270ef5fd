/*
 * Describes one lane of a booth, linked to it by BoxID, with its direction, entry and
 * plate-matching switches and bans by plate colour. IsChecked is display state for the lane
 * permission list and is not stored.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Lane (gate) of a booth; key GateID. Table ParkGate.
    /// </summary>
    public class ParkGate
    {
        public int ID { get; set; }
        public string GateID { get; set; }
        public string GateNo { get; set; }
        public string GateName { get; set; }
        public string BoxID { get; set; }
        public IoState IoState { get; set; }
        /// <summary>
        /// These lane switches use the YesOrNo enum rather than bool, so their stored values follow
        /// that enum.
        /// </summary>
        public YesOrNo IsTempInOut { get; set; }
        public YesOrNo IsEnterConfirm { get; set; }
        public YesOrNo OpenPlateBlurryMatch { get; set; }
        public string Remark { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        /// <summary>
        /// This is nullable, unlike the YesOrNo switches above, so a row can leave the option unset
        /// as distinct from false.
        /// </summary>
        public bool? IsNeedCapturePaper { get; set; }
        public int PlateNumberAndCard { get; set; }

        /// <summary>
        /// 对讲名称
        /// </summary>
        public string TalkbackName { get; set; }

        /// <summary>
        /// 禁止蓝牌车通行
        /// </summary>
        public bool BlueIsInOut { get; set; }

        /// <summary>
        /// 禁止黄牌车通行
        /// </summary>
        public bool YelowIsInOut { get; set; }

        /// <summary>
        /// 是否选中（通道权限列表用，不存库）
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
