/*
 * Holds one operator account row; Password holds the digest that MD5.Encrypt produces.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Operator account; key RecordID. Table SysUser.
    /// </summary>
    public class SysUser
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string UserAccount { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// This holds the 32-character lowercase hex digest from MD5.Encrypt. A login check must
        /// hash the typed text the same way before comparing.
        /// </summary>
        public string Password { get; set; }
        public string CPID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
        public string AddUserRecordId { get; set; }

        /// <summary>
        /// 收费金额显示比例（1 为全额显示）
        /// </summary>
        public decimal DisPlayFeeScale { get; set; }

        /// <summary>
        /// 是否系统默认账户（默认账户不能删除）
        /// </summary>
        public YesOrNo IsDefaultUser { get; set; }

        /// <summary>
        /// 用户所属角色名称（逗号分隔，仅用于显示）
        /// </summary>
        public string RoleNames { get; set; }
    }
}
