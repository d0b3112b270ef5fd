using System.Collections.Generic;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 时段停车计费规则
    /// </summary>
    public abstract class ParkingFeeRuleBase<RULE>
    {
        private List<RULE> m_Rules;
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        public ParkingFeeRuleBase()
        {
            // The list starts empty rather than null, but the setter can still replace it with
            // null.
            m_Rules = new List<RULE>();
        }
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        /// <param name="name">名称</param>
        public ParkingFeeRuleBase(string name)
            : this()
        {
            Name = name;
        }

        /// <summary>
        /// 规则名称
        /// </summary>
        public virtual string Name { get; set; }
        /// <summary>
        /// 停车车场子级规则集
        /// </summary>
        public virtual List<RULE> AreaRules
        {
            get { return m_Rules; }
            set { m_Rules = value; }
        }
        /// <summary>
        /// 停车免费时间
        /// </summary>
        public virtual int? Freetime { get; set; }
        /// <summary>
        /// 最高收费
        /// </summary>
        public virtual float? HighestFee { get; set; }
    }
}
