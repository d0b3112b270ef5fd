/*
 * Carries the filters of a visitor query and applies none of them itself.
 */
using System;

namespace Common.Entities.Condition
{
    /// <summary>
    /// 访客查询条件。文本条件为空时不过滤；VisitorState 小于 0 时不按状态过滤。
    /// </summary>
    public class VisitorInfoCondition
    {
        public string VisitorMobilePhone { get; set; }
        public string PlateNumber { get; set; }
        public string VisitorName { get; set; }
        /// <summary>
        /// Not nullable, so an unset bound reads as DateTime.MinValue.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int VisitorState { get; set; }
    }
}
