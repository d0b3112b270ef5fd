using System;

namespace Common.Entities
{
    /// <summary>
    /// Booth (toll box) of a car park; key BoxID. Table ParkBox.
    /// </summary>
    public class ParkBox
    {
        public int ID { get; set; }
        public string BoxID { get; set; }
        public string BoxNo { get; set; }
        public string BoxName { get; set; }
        public string ComputerIP { get; set; }
        public string AreaID { get; set; }
        public string Remark { get; set; }
        public DataStatus DataStatus { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public bool IsOnLine { get; set; }
        public string ProxyNo { get; set; }
        public YesOrNo IsProxyClient { get; set; }

        /// <summary>
        /// 对讲地址
        /// </summary>
        public string TalkbackIP { get; set; }

        /// <summary>
        /// 对讲用户
        /// </summary>
        public string TalkbackUser { get; set; }

        /// <summary>
        /// 对讲密码
        /// </summary>
        public string Talkbackpwd { get; set; }

        /// <summary>
        /// 是否有对讲
        /// </summary>
        public bool IsTalkback { get; set; }

        /// <summary>
        /// 是否中央收费
        /// </summary>
        public YesOrNo IsCenterPayment { get; set; }
    }
}
