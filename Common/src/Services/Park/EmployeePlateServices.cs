/*
 * Deletes and looks up plate rows, each call on its own database access.
 */
using System;
using Common.DataAccess;
using Common.Entities;

namespace Common.Services.Park
{
    /// <summary>
    /// 车牌服务
    /// </summary>
    public static class EmployeePlateServices
    {
        /// <summary>
        /// 删除车牌
        /// </summary>
        public static void Delete(string plateID)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // The result of the delete is ignored, so an unknown PlateID fails silently.
                ServiceSql.Delete(dbOperator, "EmployeePlate", "PlateID", plateID);
            }
        }

        /// <summary>
        /// 按车牌号码查车牌；没有时为 null，出错时为 null 并由 err 带回错误信息
        /// </summary>
        public static EmployeePlate GetEmployeePlateNumberByPlateNumber(string plateNumber, ref string err)
        {
            try
            {
                // Ordering by ID means that when several live rows share a plate number, the
                // lowest-ID row is returned.
                return ServiceSql.First<EmployeePlate>("select * from EmployeePlate where PlateNo=@PlateNo and DataStatus<2 order by ID", "PlateNo", plateNumber);
            }
            catch (Exception ex)
            {
                // On success err is left as the caller passed it, so callers should clear it
                // before the call.
                err = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 按编号（PlateID）查车牌；没有时为 null
        /// </summary>
        public static EmployeePlate Query(string plateID)
        {
            // Returns null for a plate whose DataStatus is 2 or above.
            return ServiceSql.First<EmployeePlate>("select * from EmployeePlate where PlateID=@PlateID and DataStatus<2", "PlateID", plateID);
        }
    }
}
