/*
 * Holds one department row as plain properties, with no logic of its own.
 */
using System;
using System.Collections.ObjectModel;

namespace Common.Entities
{
    /// <summary>
    /// Department of a company; key DeptID. Table BaseDept.
    /// </summary>
    public class BaseDept
    {
        public int ID { get; set; }
        public string DeptID { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Same key name as BaseCompany.CPID, tying the department to its company.
        /// </summary>
        public string CPID { get; set; }
        public string DeptName { get; set; }
        /// <summary>
        /// DeptNo is a separate string from the DeptID key, and nothing here makes either one
        /// unique.
        /// </summary>
        public string DeptNo { get; set; }
        public string Fax { get; set; }
        public string MasterID { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        /// <summary>
        /// A new instance starts as DataStatus.Normal, the enum's zero value.
        /// </summary>
        public DataStatus DataStatus { get; set; }
        public string Phone { get; set; }

        /// <summary>
        /// 下级部门（部门树显示用，不存库）
        /// </summary>
        public ObservableCollection<BaseDept> Depts { get; set; } = new ObservableCollection<BaseDept>();

        /// <summary>
        /// 上级部门（部门树用，不存库）
        /// </summary>
        public BaseDept Parent { get; set; }
    }
}
