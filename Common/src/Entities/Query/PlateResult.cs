using System;

namespace Common.Entities.Query
{
    /// <summary>
    /// Plate recognition result that a camera driver reports when a car triggers it.
    /// </summary>
    public class PlateResult
    {
        /// <summary>
        /// 触发识别的时间
        /// </summary>
        public DateTime TriggerTime { get; set; }
    }
}
