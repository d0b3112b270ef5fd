namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 单日停车记录
    /// </summary>
    public class ParkingRecord : ParkingInfo<ParkingDuringInfo>
    {
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        /// <param name="carTypeName">车辆类型</param>
        public ParkingRecord(string carTypeName)
        {
            // Only the car type is set here; segments are added to SubInfos afterwards.
            CarTypeName = carTypeName;
        }

        /// <summary>
        /// 车辆类型
        /// </summary>
        public string CarTypeName { get; set; }
    }
}
