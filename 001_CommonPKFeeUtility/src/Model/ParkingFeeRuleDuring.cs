/*
 * A time-of-day segment of a fee rule: clock begin and end, an optional day-type filter and
 * per-unit values, with tier entries from the base class; AreaCalcFee uses Direct and Duration to
 * place the segment's end.
 */
using System;

namespace Common.PKFeeUtility.Model
{
    public class ParkingFeeRuleDuring : ParkingFeeRuleBase<ParkingFeeRuleSubDuring>
    {
        public ParkingFeeRuleDuring() : this(string.Empty) { }
        public ParkingFeeRuleDuring(string duringName) : this(duringName, EnumParkingFeeDayType.None) { }
        public ParkingFeeRuleDuring(string duringName, EnumParkingFeeDayType dayType) : this(duringName, dayType, TimeSpan.Parse("00:00:00"), TimeSpan.Parse("00:00:00")) { }

        public ParkingFeeRuleDuring(string duringName, EnumParkingFeeDayType dayType, TimeSpan duringBegin, TimeSpan duringEnd)
            : base(duringName)
        {
            m_DayType = dayType;
            // Times are kept as strings and re-parsed by the getters on every read, so the string
            // setters must receive values TimeSpan.Parse accepts.
            sDuringBegin = duringBegin.ToString();
            sDuringEnd = duringEnd.ToString();
        }

        private EnumParkingFeeDayType m_DayType;
        public EnumParkingFeeDayType DayType
        {
            get { return m_DayType; }
            set { m_DayType = value; }
        }
        public TimeSpan DuringBegin { get { return TimeSpan.Parse(sDuringBegin); } }
        public string sDuringBegin { get; set; }
        public TimeSpan DuringEnd { get { return TimeSpan.Parse(sDuringEnd); } }
        public string sDuringEnd { get; set; }

        /// <summary>
        /// Positive when the segment ends later the same day, negative when it runs past midnight,
        /// zero when begin equals end.
        /// </summary>
        public int Direct { get { return DuringEnd.CompareTo(DuringBegin); } }
        /// <summary>
        /// 时段持续时间（有方向，大于0，结果就是正数，小于0，才有效）
        /// </summary>
        public int Duration
        {
            get
            {
                // Equal begin and end, including the default 00:00 to 00:00, means the segment
                // covers a whole day.
                int duration = ParkingConst.DAYSECENDS;
                if (Direct > 0)
                    duration = Convert.ToInt32((DuringEnd - DuringBegin).TotalSeconds);
                else if (Direct < 0)
                {
                    // Example: 22:00 to 06:00 gives 57600 seconds from end to begin, so the
                    // segment lasts 86400 - 57600 = 28800 seconds.
                    duration = Convert.ToInt32((DuringBegin - DuringEnd).TotalSeconds) % ParkingConst.DAYSECENDS;
                    duration = ParkingConst.DAYSECENDS - duration;
                }
                return duration;
            }
        }

        /// <summary>
        /// 计时工时，0为无
        /// </summary>
        public int PerTime { get; set; }
        /// <summary>
        /// 计时费用，0为无
        /// </summary>
        public float PerCost { get; set; }
    }
}
