/*
 * Holds one door-access person row as plain properties; the dates that may be unknown are
 * nullable, and the rest use defaults.
 */
using System;

namespace Common.Entities.Door
{
    /// <summary>
    /// Person known to the door-access system; key EmpID. Table DoorEmployee.
    /// </summary>
    public class DoorEmployee
    {
        public int ID { get; set; }
        public string EmpID { get; set; }
        /// <summary>
        /// Null when no birthday is set, unlike LastUpdateTime, which reads DateTime.MinValue when
        /// unset.
        /// </summary>
        public DateTime? Birthday { get; set; }
        public string CardNo { get; set; }
        public int CarType { get; set; }
        public string CertifAddr { get; set; }
        /// <summary>
        /// Each certificate validity bound can be null on its own.
        /// </summary>
        public DateTime? CertifLmtBegin { get; set; }
        public DateTime? CertifLmtEnd { get; set; }
        public string CertifNo { get; set; }
        public string CertifRegDept { get; set; }
        /// <summary>
        /// Same key name as BaseDept.DeptID.
        /// </summary>
        public string DeptID { get; set; }
        public string Duty { get; set; }
        public string Email { get; set; }
        public string EmpName { get; set; }
        public string EmpNO { get; set; }
        /// <summary>
        /// EmpType is a bare int, unlike BaseEmployee's enum-typed EmployeeType.
        /// </summary>
        public int EmpType { get; set; }
        public string HomePhone { get; set; }
        public int InoutPermission { get; set; }
        public int IsParents { get; set; }
        public int Marriage { get; set; }
        public string MobilePhone { get; set; }
        public string Nationality { get; set; }
        public int PassStatus { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Sex and the other int codes here default to 0.
        /// </summary>
        public int Sex { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public DateTime LastUpdateTime { get; set; }
    }
}
