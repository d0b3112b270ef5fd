using System;
using System.Collections.Generic;
using Framework.Common.Enums;

namespace Framework.Common.Model
{
    /// <summary>
    /// LED文字模板参数
    /// </summary>
    public class LedParas
    {
        /// <summary>
        /// 卡类型
        /// </summary>
        public string CardTypeName { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string Plate_No { get; set; }
        /// <summary>
        /// 到期时间
        /// </summary>
        public DateTime? ExpireDate { get; set; }
        /// <summary>
        /// 剩余天数
        /// </summary>
        public int RemainingDay
        {
            // Days truncates toward zero: 1.9 days left gives 1, and 20 hours past expiry gives 0
            // instead of -1; with no date it is 0.
            get { return ExpireDate.HasValue && ExpireDate.HasValue ? (ExpireDate.Value - DateTime.Now).Days : 0; }
        }
        /// <summary>
        /// 固定消息
        /// </summary>
        public string FixMsg { get; set; }
        /// <summary>
        /// 缴费金额
        /// </summary>
        public decimal? PayAmount { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public decimal? BalanceAmount { get; set; }
        /// <summary>
        /// 车位
        /// </summary>
        public string ParkingSpace { get; set; }
        /// <summary>
        /// 停车时长
        /// </summary>
        public string SLong { get { return SLongTimeSpan.Days > 0 ? SLongTimeSpan.ToString(@"dd\天hh\时mm\分") : SLongTimeSpan.ToString(@"hh\时mm\分"); } }
        /// <summary>
        /// 停车时长
        /// </summary>
        public TimeSpan SLongTimeSpan { get; set; }
        /// <summary>
        /// 剩余车位
        /// </summary>
        public int InParkingCarNum { get; set; }
        /// <summary>
        /// 临时车位信息 预留接口
        /// </summary>
        public string NearestCar { get; set; }
    }

    /// <summary>
    /// LED显示规则
    /// </summary>
    public class LedRule
    {
        /// <summary>
        /// LED规则类型
        /// </summary>
        public LedRuleType RuleType { get; set; }
        /// <summary>
        /// 显示的名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 语言内容
        /// </summary>
        public string VoiceContent { get { return _voiceContent; } set { _voiceContent = value; } }
        /// <summary>
        /// Starts as an empty string, so voice content is never null unless set so.
        /// </summary>
        private string _voiceContent = "";
        /// <summary>
        /// 规则详细
        /// </summary>
        public Dictionary<int, LedRuleItem> Items = new Dictionary<int, LedRuleItem>();

        /// <summary>
        /// 重复次数
        /// </summary>
        public int Times { get; set; }
    }

    /// <summary>
    /// LED显示规则Item
    /// </summary>
    public class LedRuleItem
    {
        /// <summary>
        /// 显示编号
        /// </summary>
        public int ViewPlace { get; set; }
        /// <summary>
        /// 显示内容
        /// </summary>
        public string Display { get; set; }
        /// <summary>
        /// 显示颜色
        /// </summary>
        public int DisplayColor { get; set; }
        /// <summary>
        /// 进场效果
        /// </summary>
        public int EnterMode { get; set; }
        /// <summary>
        /// 退场效果
        /// </summary>
        public int ExitMode { get; set; }
        /// <summary>
        /// 显示字号
        /// </summary>
        public int FontSize { get { return _fontSize; } set { _fontSize = value; } }

        /// <summary>
        /// Default font size is 3 when no size is set.
        /// </summary>
        private int _fontSize = 3;
    }

    /// <summary>
    /// Led固定行的特有属性
    /// </summary>
    public class LedFixLineItem
    {
        /// <summary>
        /// 显示内容
        /// </summary>
        public string DisPlayInfo { get; set; }

        /// <summary>
        /// 颜色
        /// </summary>
        public int Color { get; set; }

        /// <summary>
        /// 进场特效
        /// </summary>
        public int EnterMode { get; set; }

        /// <summary>
        /// 退场特效
        /// </summary>
        public int ExitMode { get; set; }

        /// <summary>
        /// 字号
        /// </summary>
        public int FontSize { get { return _fontSize; } set { _fontSize = value; } }
        /// <summary>
        /// Same default of 3 as LedRuleItem.FontSize.
        /// </summary>
        private int _fontSize = 3;
    }
}
