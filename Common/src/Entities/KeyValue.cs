namespace Common.Entities
{
    /// <summary>
    /// 分组计数的一项：KeyName 为分组值（如车类基础类型、放行类型）的文本，Key_Value 为条数。
    /// </summary>
    public class KeyValue
    {
        public string KeyName { get; set; }
        public int Key_Value { get; set; }
    }
}
