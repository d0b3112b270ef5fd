namespace Common.Utilities.Helpers
{
    /// <summary>
    /// 枚举的一项：名称、整数值和描述（下拉框显示 Description）
    /// </summary>
    public class EnumContext
    {
        /// <summary>
        /// 枚举项名称
        /// </summary>
        public string EnumString { get; set; }

        /// <summary>
        /// 枚举项的整数值
        /// </summary>
        public int EnumValue { get; set; }

        /// <summary>
        /// 枚举项的描述（[Description]，没有时为名称）
        /// </summary>
        public string Description { get; set; }
    }
}
