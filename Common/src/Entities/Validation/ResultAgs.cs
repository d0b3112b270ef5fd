using System;
using System.Collections.Generic;

namespace Common.Entities.Validation
{
    /// <summary>
    /// Result of pricing a car's stay in the park (RateProcesser): the fee and the derates applied.
    /// </summary>
    public class ResultAgs
    {
        /// <summary>
        /// 费用；车辆不在场时为 null
        /// </summary>
        public RateInfo Rate { get; set; }

        /// <summary>
        /// 抵扣了费用的车辆优免
        /// </summary>
        public List<ParkCarDerate> Carderates { get; set; }
    }

    /// <summary>
    /// The fee of a stay up to CashTime, less what earlier settlements of the stay already covered.
    /// </summary>
    public class RateInfo
    {
        /// <summary>
        /// 应收金额（截至 CashTime 的停车费减去此前结算已计的金额）
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 优免抵扣金额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 储值卡扣款金额（后台结算不从储值卡扣款，为 0）
        /// </summary>
        public decimal CardTransactionsAmount { get; set; }

        /// <summary>
        /// 待缴金额：应收减优免与储值卡扣款
        /// </summary>
        public decimal UnPayAmount { get; set; }

        /// <summary>
        /// 计费截止时间
        /// </summary>
        public DateTime CashTime { get; set; }

        /// <summary>
        /// 入场至 CashTime 的停车费（结算订单记下它，再次计算时扣除）
        /// </summary>
        public decimal CashMoney { get; set; }
    }
}
