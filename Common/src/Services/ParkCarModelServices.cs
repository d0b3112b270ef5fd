using System.Collections.Generic;
using Common.DataAccess;
using Common.Entities;

namespace Common.Services
{
    /// <summary>
    /// 车型服务
    /// </summary>
    public static class ParkCarModelServices
    {
        /// <summary>
        /// 车场的全部车型（登录时载入 ShareData）
        /// </summary>
        public static List<ParkCarModel> QueryByParkingId(string parkingId)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter("PKID", parkingId);
                return dbOperator.ExecuteList<ParkCarModel>("select * from ParkCarModel where PKID=@PKID and DataStatus<2");
            }
        }
    }
}
