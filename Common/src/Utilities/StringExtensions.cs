/// <summary>
/// 字符串扩展方法。放在全局命名空间，所有调用处不需 using 即可使用。
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// 字符串为 null、空或只含空白时返回 true
    /// </summary>
    public static bool IsEmpty(this string str)
    {
        return string.IsNullOrWhiteSpace(str);
    }
}
