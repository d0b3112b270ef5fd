namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 停车计费车型规则
    /// </summary>
    public class ParkingFeeRuleCarType : ParkingFeeRuleBase<ParkingFeeRuleArea>
    {
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        public ParkingFeeRuleCarType()
            : this(string.Empty, "0")
        { }
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        /// <param name="carTypeName">车辆类型</param>
        /// <param name="ruleID">规则编号</param>
        public ParkingFeeRuleCarType(string carTypeName, string ruleID)
            : base(carTypeName)
        {
            // The parameterless constructor passes rule ID "0", so rules built that way match
            // lookups for "0".
            RuleID = ruleID;
        }

        /// <summary>
        /// 规则主键编号
        /// </summary>
        public string RuleID { get; set; }

        /// <summary>
        /// 日之间跨时段是否借用时段
        /// </summary>
        public bool CrossDayBorrow { get; set; }
        /// <summary>
        /// 跨日合并计费模式
        /// </summary>
        public EnumParkingFeeDuringCalcMode CrossDayCalcMode { get; set; }
        /// <summary>
        /// 跨日区域合并计费模式
        /// </summary>
        public EnumParkingFeeDuringCalcMode CrossAreaCalcMode { get; set; }

        /// <summary>
        /// 获取区域计费规则
        /// </summary>
        /// <param name="areaName">区域类型名称</param>
        /// <param name="areaType">区域类型</param>
        /// <returns></returns>
        public virtual ParkingFeeRuleArea GetAreaRule(string areaName, EnumParkingFeeAreaType areaType)
        {
            // Returns null instead of throwing when nothing matches, so callers must check the
            // result.
            if (AreaRules == null || AreaRules.Count == 0)
                return null;
            // Both the name and the area type must match, so one area name can carry separate
            // inner and outer rules.
            ParkingFeeRuleArea areaRule = AreaRules.Find(r => r.Name == areaName && r.AreaType == areaType);
            return areaRule;
        }
    }
}
