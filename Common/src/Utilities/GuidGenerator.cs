using System;

namespace Common.Utilities
{
    /// <summary>
    /// 新记录的主键（RecordID、EmployeeID、PlateID …）生成器
    /// </summary>
    public static class GuidGenerator
    {
        /// <summary>
        /// 新的 Guid 字符串（32 位十六进制，不带连字符）
        /// </summary>
        public static string GetGuidString()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
