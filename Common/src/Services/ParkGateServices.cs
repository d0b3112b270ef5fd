using System.Collections.Generic;
using Common.DataAccess;
using Common.Entities;

namespace Common.Services
{
    /// <summary>
    /// 通道服务
    /// </summary>
    public static class ParkGateServices
    {
        /// <summary>
        /// 车场的全部通道（登录时载入 ShareData）
        /// </summary>
        public static List<ParkGate> QueryByParkingId(string parkingId)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter("PKID", parkingId);
                return dbOperator.ExecuteList<ParkGate>("select g.* from ParkGate g join ParkBox b on b.BoxID=g.BoxID join ParkArea a on a.AreaID=b.AreaID where a.PKID=@PKID and g.DataStatus<2");
            }
        }
    }
}
