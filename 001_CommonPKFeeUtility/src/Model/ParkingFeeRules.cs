/*
 * Holds one fee rule per car type and looks one up by matching both its name and its RuleID.
 */
using System.Collections.Generic;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 停车场计费规则集
    /// </summary>
    [System.Serializable]
    public class ParkingFeeRules
    {
        /// <summary>
        /// Created empty by the constructor, but the Rules setter can replace it with null.
        /// </summary>
        private List<ParkingFeeRuleCarType> m_Rules;
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        public ParkingFeeRules()
        {
            m_Rules = new List<ParkingFeeRuleCarType>();
        }
        /// <summary>
        /// 停车场不同车型计费规则集
        /// </summary>
        public List<ParkingFeeRuleCarType> Rules
        {
            get { return m_Rules; }
            set { m_Rules = value; }
        }

        /// <summary>
        /// 获取车型费用规则
        /// </summary>
        /// <param name="carTypeName">车辆类型</param>
        /// <param name="ruleID">规则编号</param>
        /// <returns></returns>
        public virtual ParkingFeeRuleCarType GetCarTypeRule(string carTypeName, string ruleID)
        {
            // Returns null both when the list is null or empty and when no rule matches.
            if (m_Rules == null || Rules.Count == 0)
                return null;
            // Find returns the first rule matching both fields, so with duplicate pairs the
            // earlier entry wins.
            ParkingFeeRuleCarType carTypeRule = m_Rules.Find(r => r.Name == carTypeName && r.RuleID == ruleID);
            return carTypeRule;
        }
    }
}
