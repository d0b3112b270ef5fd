/*
 * Holds one employee row as plain properties, with no logic of its own.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Employee (car owner) registered at a site; key EmployeeID. Table BaseEmployee.
    /// </summary>
    public class BaseEmployee
    {
        public int ID { get; set; }
        public string EmployeeID { get; set; }
        public string EmployeeName { get; set; }
        /// <summary>
        /// Sex and CertifType are bare ints; the codes they use are not defined here.
        /// </summary>
        public int Sex { get; set; }
        public int CertifType { get; set; }
        public string CertifNo { get; set; }
        public string MobilePhone { get; set; }
        public string HomePhone { get; set; }
        public string Email { get; set; }
        public string FamilyAddr { get; set; }
        /// <summary>
        /// Not nullable, so an unset registration time reads as DateTime.MinValue.
        /// </summary>
        public DateTime RegTime { get; set; }
        public EmployeeType EmployeeType { get; set; }
        public string Remark { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public string AreaName { get; set; }
        /// <summary>
        /// DeptID and VID share key names with BaseDept and BaseVillage.
        /// </summary>
        public string DeptID { get; set; }
        public string VID { get; set; }
    }
}
