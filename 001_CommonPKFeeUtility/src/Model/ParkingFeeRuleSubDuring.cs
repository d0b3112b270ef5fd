/*
 * One price tier: a length in seconds and the fee DuringCalc charges when the remaining time fits
 * within it; the TimeSpan constructor rounds fractional total seconds to a whole number.
 */
using System;

namespace Common.PKFeeUtility.Model
{
    public class ParkingFeeRuleSubDuring
    {
        public ParkingFeeRuleSubDuring() { }
        public ParkingFeeRuleSubDuring(int durationSeconds, float fee)
        {
            DurationSeconds = durationSeconds;
            Fee = fee;
        }
        public ParkingFeeRuleSubDuring(TimeSpan duration, float fee)
        {
            DurationSeconds = Convert.ToInt32(duration.TotalSeconds);
            Fee = fee;
        }



        public int DurationSeconds { get; set; }
        public TimeSpan Duration { get { return new TimeSpan(0, 0, DurationSeconds); } }

        public float Fee { get; set; }
    }
}
