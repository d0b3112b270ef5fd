namespace Common.PKFeeUtility
{
    /// <summary>
    /// 停车计费器
    /// </summary>
    public interface IParkingFeeCalc
    {
        /// <summary>
        /// 计费日规则金额
        /// </summary>
        /// <param name="rule">计费车型规则</param>
        /// <param name="record">停车记录</param>
        /// <param name="firstDayFreeTimeDisabled">是否忽略首日免费时间</param>
        /// <param name="firstDayCalcMode">首日之间计算方式</param>
        /// <returns>计费车型金额</returns>
        Common.PKFeeUtility.Model.ParkingFeeResult CalcFee(Common.PKFeeUtility.Model.ParkingFeeRuleCarType rule, 
            Common.PKFeeUtility.Model.ParkingRecord record, bool firstDayFreeTimeDisabled, Common.PKFeeUtility.Model.EnumParkingFeeDuringCalcMode firstDayCalcMode);
    }
}
