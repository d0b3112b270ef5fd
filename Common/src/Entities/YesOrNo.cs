namespace Common.Entities
{
    /// <summary>
    /// 是/否（存为整数：否 0，是 1）。调用处用了多种写法，同义的名字取相同的值。
    /// </summary>
    public enum YesOrNo
    {
        No = 0,
        N = 0,
        否 = 0,
        Yes = 1,
        Y = 1,
        YES = 1,
        是 = 1
    }
}
