/*
 * Records one pass of a car through a nested area, tied to its stay by IORecordID, with its own
 * entry and exit lanes, times and images. IORecord and the lane names are filled on query and are
 * not stored.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// Pass of a car through a nested area; key TimeseriesID. Table ParkTimeseries.
    /// </summary>
    public class ParkTimeseries
    {
        public int ID { get; set; }
        public string TimeseriesID { get; set; }
        public string RecordID { get; set; }
        public string IORecordID { get; set; }
        public string EnterImage { get; set; }
        public string ExitImage { get; set; }
        public string ParkingID { get; set; }
        /// <summary>
        /// EnterTime and ExitTime are non-nullable, so an exit that has not been set cannot be
        /// shown as null.
        /// </summary>
        public DateTime EnterTime { get; set; }
        public DateTime ExitTime { get; set; }
        public string ExitGateID { get; set; }
        public string EnterGateID { get; set; }
        public bool IsExit { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public int ReleaseType { get; set; }

        /// <summary>
        /// 以下为显示用（不存库）：所属的进出记录（查询时带出车牌、车类、车型）与通道名称
        /// </summary>
        public ParkIORecord IORecord { get; set; }
        public string InGateName { get; set; }
        public string OutGateName { get; set; }
    }
}
