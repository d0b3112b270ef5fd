using System;

/// <summary>
/// 对象（如 DataRow 单元格）的扩展方法。放在全局命名空间。
/// </summary>
public static class ObjectExtension
{
    /// <summary>
    /// 值是时间时返回该时间，否则（文本、数字、DBNull、null）为 null
    /// </summary>
    public static DateTime? GetDateTimeDefaultNull(this object value)
    {
        if (value is DateTime)
        {
            return (DateTime)value;
        }
        return null;
    }
}
