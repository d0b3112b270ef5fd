/*
 * Marks a merchant derate voucher as used by setting Status to 0 on the model and then in its
 * stored row.
 */
using Common.DataAccess;
using Common.Entities;

namespace Common.Services.Park
{
    /// <summary>
    /// 车辆优免（商家减免券）服务
    /// </summary>
    public static class ParkCarDerateServices
    {
        /// <summary>
        /// 把已抵扣停车费的优免记为已使用（Status 0，优免记录查询的“已经大卖”）
        /// </summary>
        public static void UpadteFreeTime(ParkCarDerate model)
        {
            model.Status = 0;
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // Only the Status column is written, matched on CarDerateID; other changes to the
                // model are not saved.
                ServiceSql.Update(dbOperator, "ParkCarDerate", model, "Status", "CarDerateID");
            }
        }
    }
}
