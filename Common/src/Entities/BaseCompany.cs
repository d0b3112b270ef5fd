using System;

namespace Common.Entities
{
    /// <summary>
    /// Company (property management company) that owns the sites; key CPID. Table BaseCompany.
    /// </summary>
    public class BaseCompany
    {
        public int ID { get; set; }
        public string CPID { get; set; }
        public string CPName { get; set; }
        public string CityID { get; set; }
        public string Address { get; set; }
        public string LinkMan { get; set; }
        public string Mobile { get; set; }
        public string MasterID { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        public string Secretkey { get; set; }

        /// <summary>
        /// 创建默认用户时的账号（不存库）
        /// </summary>
        public string UserAccount { get; set; }

        /// <summary>
        /// 创建默认用户时的密码明文（不存库）
        /// </summary>
        public string UserPassword { get; set; }
    }
}
