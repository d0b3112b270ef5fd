/*
 * Holds one visitor appointment row: plate, contact and certificate details, visit window, status
 * and who handled it. Most fields map to columns. ParkVisitors and the three amount fields only
 * carry data to and from the screens and are not stored.
 */
using System;
using System.Collections.Generic;

namespace Common.Entities.WX
{
    /// <summary>
    /// Visitor appointment; key RecordID. Table VisitorInfo.
    /// </summary>
    public class VisitorInfo
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string PlateNumber { get; set; }
        public string VisitorMobilePhone { get; set; }
        /// <summary>
        /// VisitorCount is a double, not an int.
        /// </summary>
        public double VisitorCount { get; set; }
        /// <summary>
        /// BeginDate and EndDate are nullable, so a visit window may be open at either end; code
        /// that reads them must handle null.
        /// </summary>
        public DateTime? BeginDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string AccountID { get; set; }
        public DateTime? CreateTime { get; set; }
        /// <summary>
        /// Holds VisitorStateEnum values, Signed 1 or Deleted 2, stored as a plain int.
        /// </summary>
        public int VisitorState { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public string VID { get; set; }
        public int LookSate { get; set; }
        public bool IsExamine { get; set; }
        public string VisitorName { get; set; }
        /// <summary>
        /// VisitorSex and Sex are two separate int fields, and both are kept.
        /// </summary>
        public int VisitorSex { get; set; }
        public DateTime? Birthday { get; set; }
        public int CertifType { get; set; }
        public string CertifNo { get; set; }
        public string CertifAddr { get; set; }
        public string EmployeeID { get; set; }
        public string CardNo { get; set; }
        public string OperatorID { get; set; }
        public string VisitorCompany { get; set; }
        public string VistorPhoto { get; set; }
        public string CertifPhoto { get; set; }
        public int VisitorSource { get; set; }
        public string Remark { get; set; }
        public string CarModelID { get; set; }
        public string VisitorNo { get; set; }
        public string ToDeptID { get; set; }
        public string ToEmpID { get; set; }
        public string CertifRegDept { get; set; }
        /// <summary>
        /// The certificate validity dates are nullable like the other optional dates in this class.
        /// </summary>
        public DateTime? CertifLmtBegin { get; set; }
        public DateTime? CertifLmtEnd { get; set; }
        public string FamilyAddr { get; set; }
        public int TakeGoods { get; set; }
        public int Sex { get; set; }
        public string Email { get; set; }
        public string FromDeptName { get; set; }
        public int PassStatus { get; set; }
        public string HandleUser { get; set; }
        public string ResourceInfoID { get; set; }

        /// <summary>
        /// 以下不存库：访客所属车场的关联（新增时一并写入 ParkVisitor），进出记录的订单金额合计
        /// </summary>
        public List<ParkVisitor> ParkVisitors { get; set; }
        /// <summary>
        /// ParkVisitors above has no initializer, so it stays null until set. These decimal totals
        /// stay 0 until a caller fills them; nothing in this class computes them.
        /// </summary>
        public decimal Amount { get; set; }
        public decimal PayAmount { get; set; }
        public decimal UnPayAmount { get; set; }
    }
}
