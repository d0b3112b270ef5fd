/*
 * Plain entity holding a car type's entry, exit and money settings, with no logic of its own;
 * yes/no settings use the shared YesOrNo enum, while others are bool or bool?.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Car type (card class) with its entry/exit rules; key CarTypeID. Table ParkCarType.
    /// </summary>
    public class ParkCarType
    {
        public int ID { get; set; }
        public string CarTypeID { get; set; }
        public string CarTypeName { get; set; }
        public string PKID { get; set; }
        public BaseCarType BaseTypeID { get; set; }
        public YesOrNo RepeatIn { get; set; }
        public YesOrNo RepeatOut { get; set; }
        public YesOrNo AffirmIn { get; set; }
        public YesOrNo AffirmOut { get; set; }
        /// <summary>
        /// InBeginTime and InEdnTime are DateTime values, whereas AffirmBegin and AffirmEnd below
        /// are strings, so the two pairs need different parsing and comparison.
        /// </summary>
        public DateTime InBeginTime { get; set; }
        public DateTime InEdnTime { get; set; }
        public decimal MaxUseMoney { get; set; }
        public YesOrNo AllowLose { get; set; }
        public int LpDistinguish { get; set; }
        public YesOrNo InOutEditCar { get; set; }
        /// <summary>
        /// InOutTime is a double, so it can hold fractions; MonthCardExpiredEnterDay is a double
        /// too.
        /// </summary>
        public double InOutTime { get; set; }
        public YesOrNo CarNoLike { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public bool IsAllowOnlIne { get; set; }
        public decimal Amount { get; set; }
        public int MaxMonth { get; set; }
        public decimal MaxValue { get; set; }
        public DataStatus DataStatus { get; set; }
        /// <summary>
        /// OverdueToTemp and LotOccupy are distinct enums with the same numbers (0 禁止入场, 1 转临时车);
        /// one cannot be assigned to the other without a cast.
        /// </summary>
        public OverdueToTemp OverdueToTemp { get; set; }
        public LotOccupy LotOccupy { get; set; }
        public decimal Deposit { get; set; }
        public double MonthCardExpiredEnterDay { get; set; }
        public string AffirmBegin { get; set; }
        public string AffirmEnd { get; set; }
        public bool IsNeedCapturePaper { get; set; }
        /// <summary>
        /// IsDispatch, IsIgnoreHZ and IsReserveBit are bool?, so each can also be null, which is
        /// neither true nor false.
        /// </summary>
        public bool? IsDispatch { get; set; }
        public int OnlineUnit { get; set; }
        public bool? IsIgnoreHZ { get; set; }
        public bool IsShare { get; set; }
        public bool? IsReserveBit { get; set; }
        public bool ChangeAmount { get; set; }

        /// <summary>
        /// 连续停车转临时车次数
        /// </summary>
        public int TurnTempTimes { get; set; }

        /// <summary>
        /// 储值车余额不足转临时车
        /// </summary>
        public bool ValueCardNobalanceTurnTemp { get; set; }

        /// <summary>
        /// 普通车位模式
        /// </summary>
        public bool NormalCarbitMode { get; set; }

        /// <summary>
        /// 进出场打印信息
        /// </summary>
        public bool InoutPrintInfo { get; set; }
    }
}
