using System.ComponentModel;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 停车时间段类型
    /// </summary>
    public enum EnumParkingFeeDayType
    {        
        /// <summary>
        /// 不区分
        /// </summary>
        [Description("不区分")]
        None = 0, 
        /// <summary>
        /// 非工作日
        /// </summary>
        [Description("非工作日")]
        NotWorkday = 1, 
        /// <summary>
        /// 工作日
        /// </summary>
        [Description("工作日")]
        Workday = 2
    }
}
