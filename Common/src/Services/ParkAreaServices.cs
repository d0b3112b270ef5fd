using System.Collections.Generic;
using Common.DataAccess;
using Common.Entities;

namespace Common.Services
{
    /// <summary>
    /// 区域服务
    /// </summary>
    public static class ParkAreaServices
    {
        /// <summary>
        /// 车场的全部区域（登录时载入 ShareData）
        /// </summary>
        public static List<ParkArea> GetParkAreaByParkingId(string parkingId)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter("PKID", parkingId);
                return dbOperator.ExecuteList<ParkArea>("select * from ParkArea where PKID=@PKID and DataStatus<2");
            }
        }
    }
}
