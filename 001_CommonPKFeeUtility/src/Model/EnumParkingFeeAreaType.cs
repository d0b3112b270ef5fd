using System.ComponentModel;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 停车场计费区域类型
    /// </summary>
    public enum EnumParkingFeeAreaType
    {       
        /// <summary>
        /// Description属性可以定义当引用枚举项时显示的值
        /// 访客停车场外圈
        /// </summary>
        [Description("外圈")]
        FirstLayer = 0,
        /// <summary>
        /// 访客停车场内圈
        /// </summary>
        [Description("内圈")]
        SecondLayer = 1
    }
}
