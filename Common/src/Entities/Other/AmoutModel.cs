namespace Common.Entities.Other
{
    /// <summary>
    /// 金额合计：YS 应收，SS 实收，WS 未收，ZK 折扣。
    /// </summary>
    public class AmoutModel
    {
        public decimal YS { get; set; }
        public decimal SS { get; set; }
        public decimal WS { get; set; }
        public decimal ZK { get; set; }
    }
}
