using Common.PKFeeUtility.Model;
namespace Common.PKFeeUtility
{
    /// <summary>
    /// 日计费器
    /// </summary>
    public interface IParkingFeeDayCalc
    {
        /// <summary>
        /// 时段计费器
        /// </summary>
        /// <param name="rule">时段计费出场规则</param>
        /// <param name="calcDatetimeRange">计费时段范围</param>
        /// <param name="freeTimeDisabled">是否忽略免费时间</param>
        /// <param name="calcMode">时段计费模式</param>
        /// <returns>时段计费金额</returns>
        Common.PKFeeUtility.Model.ParkingFeeResultDuring DuringCalc(ParkingFeeRuleDuring rule, DateTimeRange calcDatetimeRange, bool freeTimeDisabled, EnumParkingFeeDuringCalcMode calcMode);

        /// <summary>
        /// 计算区域计费
        /// </summary>
        /// <param name="calc">日计费器</param>
        /// <param name="rule">区域类型计费规则</param>
        /// <param name="calcDatetimeRange">计算时间段范围</param>
        /// <param name="firstDuringFreeTimeDisabled">忽略之间段免费时间</param>
        /// <param name="firstDuringCalcMode">首时段合并计费模式</param>
        /// <returns></returns>
        Common.PKFeeUtility.Model.ParkingFeeResultArea AreaCalcFee(IParkingFeeDayCalc calc, ParkingFeeRuleArea rule,
            DateTimeRange calcDatetimeRange, bool firstDuringFreeTimeDisabled, EnumParkingFeeDuringCalcMode firstDuringCalcMode);
        /// <summary>
        /// 计算车型计费
        /// </summary>
        /// <param name="calc">日计费器</param>
        /// <param name="rule">车型类型计费规则</param>
        /// <param name="dayInfo">计算日期时间范围</param>
        /// <param name="firstAreaFreeTimeDisabled">忽略首日免费时间</param>
        /// <param name="firstAreaCalcMode">首区域之间计算方式</param>
        /// <returns></returns>
        Common.PKFeeUtility.Model.ParkingFeeResultDay CarTypeCalcFee(IParkingFeeDayCalc calc, ParkingFeeRuleCarType rule, ParkingDuringInfos dayInfo, bool firstAreaFreeTimeDisabled, EnumParkingFeeDuringCalcMode firstAreaCalcMode);
    }
}
