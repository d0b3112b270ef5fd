/*
 * Lists one merchant's derate schemes in ID order, leaving out rows whose DataStatus is 2 or more.
 */
using System.Collections.Generic;
using Common.Entities;

namespace Common.Services.Park
{
    /// <summary>
    /// 商家优免方案服务
    /// </summary>
    public static class ParkDerateServices
    {
        /// <summary>
        /// 商家的全部优免方案
        /// </summary>
        public static List<ParkDerate> QueryBySellerID(string sellerId)
        {
            return ServiceSql.List<ParkDerate>("select * from ParkDerate where SellerID=@SellerID and DataStatus<2 order by ID", "SellerID", sellerId);
        }
    }
}
