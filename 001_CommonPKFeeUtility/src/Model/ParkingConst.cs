/*
 * Shared constants: one day in seconds and a default DateTime.
 */
using System;

namespace Common.PKFeeUtility.Model
{
    public class ParkingConst
    {
        public const int DAYSECENDS = 86400;

        public static DateTime DATETIMEDEFAULT = new DateTime(1970, 1, 1, 0, 0, 0, 0);
    }
}
