using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Utilities.Helpers;

/// <summary>
/// 值转换与集合查找的扩展方法。放在全局命名空间，所有调用处不需 using 即可使用。
/// 文本转换失败时返回该类型的默认值（0、false、DateTime.MinValue、TimeSpan.Zero）。
/// </summary>
public static class ValueExtensions
{
    /// <summary>
    /// 文本转整数
    /// </summary>
    public static int ToInt(this string str)
    {
        int value;
        return int.TryParse(str == null ? null : str.Trim(), out value) ? value : 0;
    }

    /// <summary>
    /// 小数取整（四舍五入到偶数，同 Convert.ToInt32）
    /// </summary>
    public static int ToInt(this decimal value)
    {
        return Convert.ToInt32(value);
    }

    /// <summary>
    /// 浮点数取整（四舍五入到偶数，同 Convert.ToInt32）
    /// </summary>
    public static int ToInt(this double value)
    {
        return Convert.ToInt32(value);
    }

    /// <summary>
    /// 文本转无符号整数
    /// </summary>
    public static uint ToUInt(this string str)
    {
        uint value;
        return uint.TryParse(str == null ? null : str.Trim(), out value) ? value : 0;
    }

    /// <summary>
    /// 文本转小数
    /// </summary>
    public static decimal ToDecimal(this string str)
    {
        decimal value;
        return decimal.TryParse(str == null ? null : str.Trim(), out value) ? value : 0;
    }

    /// <summary>
    /// 浮点数转小数
    /// </summary>
    public static decimal ToDecimal(this double value)
    {
        return Convert.ToDecimal(value);
    }

    /// <summary>
    /// 整数转浮点数
    /// </summary>
    public static double ToDouble(this int value)
    {
        return value;
    }

    /// <summary>
    /// 小数转浮点数
    /// </summary>
    public static double ToDouble(this decimal value)
    {
        return Convert.ToDouble(value);
    }

    /// <summary>
    /// 文本转时间；不是时间时为 DateTime.MinValue
    /// </summary>
    public static DateTime ToDateTime(this string str)
    {
        DateTime value;
        return DateTime.TryParse(str, CultureInfo.CurrentCulture, DateTimeStyles.None, out value) ? value : DateTime.MinValue;
    }

    /// <summary>
    /// 文本（如 "08:30:00"）转一天中的时刻
    /// </summary>
    public static TimeSpan ToTimeSpan(this string str)
    {
        TimeSpan value;
        return TimeSpan.TryParse(str, out value) ? value : TimeSpan.Zero;
    }

    /// <summary>
    /// 文本转布尔（"true"/"false"，不区分大小写）
    /// </summary>
    public static bool ToBoolean(this string str)
    {
        bool value;
        return bool.TryParse(str == null ? null : str.Trim(), out value) && value;
    }

    /// <summary>
    /// 车牌号的统一写法：去掉首尾空白，字母大写
    /// </summary>
    public static string ToPlateNo(this string str)
    {
        return str == null ? "" : str.Trim().ToUpper();
    }

    /// <summary>
    /// 枚举值的描述（[Description]），见 EnumHelper.GetDescription
    /// </summary>
    public static string GetDescription(this Enum value)
    {
        return EnumHelper.GetDescription(value);
    }

    /// <summary>
    /// 第一个满足条件的元素；没有时为默认值（null）
    /// </summary>
    public static T Find<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
        return source.FirstOrDefault(predicate);
    }

    /// <summary>
    /// 全部满足条件的元素
    /// </summary>
    public static List<T> FindCollection<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
        return source.Where(predicate).ToList();
    }

    /// <summary>
    /// 各元素经 selector 取得的文本，以分隔符连接
    /// </summary>
    public static string Join<T>(this IEnumerable<T> source, string separator, Func<T, string> selector)
    {
        return string.Join(separator, source.Select(selector));
    }
}
