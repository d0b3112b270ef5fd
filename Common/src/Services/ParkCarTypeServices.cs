using System.Collections.Generic;
using Common.DataAccess;
using Common.Entities;

namespace Common.Services
{
    /// <summary>
    /// 车辆类型服务
    /// </summary>
    public static class ParkCarTypeServices
    {
        /// <summary>
        /// 车场的全部车辆类型（登录时载入 ShareData）
        /// </summary>
        public static List<ParkCarType> QueryParkCarTypeByParkingId(string parkingId)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter("PKID", parkingId);
                return dbOperator.ExecuteList<ParkCarType>("select * from ParkCarType where PKID=@PKID and DataStatus<2");
            }
        }
    }
}
