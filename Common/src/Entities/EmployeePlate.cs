using System;

namespace Common.Entities
{
    /// <summary>
    /// Plate of an employee car; key PlateID. Table EmployeePlate.
    /// </summary>
    public class EmployeePlate
    {
        public int ID { get; set; }
        public string PlateID { get; set; }
        public string EmployeeID { get; set; }
        public string PlateNo { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public PlateColor Color { get; set; }
        public string CarBrand { get; set; }
        public decimal Balance { get; set; }

        /// <summary>
        /// 车身颜色
        /// </summary>
        public string CarColor { get; set; }
    }
}
