/*
 * Holds one site row as plain properties, with no logic of its own.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Site (village) with its proxy number for the platform; key VID. Table BaseVillage.
    /// </summary>
    public class BaseVillage
    {
        public int ID { get; set; }
        public string VID { get; set; }
        public string VNo { get; set; }
        public string VName { get; set; }
        /// <summary>
        /// Same key name as BaseCompany.CPID, the owning company.
        /// </summary>
        public string CPID { get; set; }
        public string LinkMan { get; set; }
        public string Mobile { get; set; }
        public string Address { get; set; }
        public string Coordinate { get; set; }
        /// <summary>
        /// ProxyNo is free text, and no format is enforced here.
        /// </summary>
        public string ProxyNo { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public DataStatus DataStatus { get; set; }
        /// <summary>
        /// False on a new instance.
        /// </summary>
        public bool IsBoxWatch { get; set; }
        public string Secretkey { get; set; }
    }
}
