/*
 * Lists every seller whose DataStatus is below 2, ordered by SellerNo, and lets any query error
 * reach the caller.
 */
using System.Collections.Generic;
using Common.Entities;

namespace Common.Services.Park
{
    /// <summary>
    /// 商家服务
    /// </summary>
    public static class ParkSellerServices
    {
        /// <summary>
        /// 全部商家（按编号）
        /// </summary>
        public static List<ParkSeller> QueryAll()
        {
            return ServiceSql.List<ParkSeller>("select * from ParkSeller where DataStatus<2 order by SellerNo");
        }
    }
}
