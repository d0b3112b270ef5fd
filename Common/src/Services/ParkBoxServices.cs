using System.Collections.Generic;
using Common.DataAccess;
using Common.Entities;

namespace Common.Services
{
    /// <summary>
    /// 岗亭服务
    /// </summary>
    public static class ParkBoxServices
    {
        /// <summary>
        /// 车场的全部岗亭（登录时载入 ShareData）
        /// </summary>
        public static List<ParkBox> QueryByParkingID(string parkingId)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter("PKID", parkingId);
                return dbOperator.ExecuteList<ParkBox>("select b.* from ParkBox b join ParkArea a on a.AreaID=b.AreaID where a.PKID=@PKID and b.DataStatus<2");
            }
        }
    }
}
