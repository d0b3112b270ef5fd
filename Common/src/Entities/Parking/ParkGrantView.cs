namespace Common.Entities.Parking
{
    /// <summary>
    /// A car grant as the car lists show it: the grant (ParkGrant) with its plate, owner and car class
    /// joined in. Not a table.
    /// </summary>
    public class ParkGrantView : ParkGrant
    {
        /// <summary>
        /// 车主姓名
        /// </summary>
        public string EmployeeName { get; set; }

        /// <summary>
        /// 车类的基础类型（ParkCarType.BaseTypeID）
        /// </summary>
        public BaseCarType BaseCarType { get; set; }

        /// <summary>
        /// 储值余额（EmployeePlate.Balance）
        /// </summary>
        public decimal Balance { get; set; }
    }
}
