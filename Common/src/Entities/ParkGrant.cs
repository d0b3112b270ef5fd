/*
 * Records one car's grant to a car park: its date window from BeginDate to EndDate, car class and
 * model, lot, areas and lane. PlateNo and OwnerPlateNumber are not stored; they are filled from
 * the plate record on query. ParkGrantView extends this type with owner name, base car type and
 * balance.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// Grant (permit) of a car to park; key GID. Table ParkGrant.
    /// </summary>
    public class ParkGrant
    {
        public int ID { get; set; }
        public string GID { get; set; }
        public string PKID { get; set; }
        /// <summary>
        /// BeginDate and EndDate are non-nullable DateTime, so every grant carries a value for both
        /// bounds.
        /// </summary>
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public string CarTypeID { get; set; }
        public string CarModelID { get; set; }
        public string PKLot { get; set; }
        public string PlateID { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int HaveUpdate { get; set; }
        public int ComdState { get; set; }
        public string AreaIDS { get; set; }
        public string GateID { get; set; }
        public int State { get; set; }
        public DataStatus DataStatus { get; set; }
        public int PKLotNum { get; set; }

        /// <summary>
        /// 部门
        /// </summary>
        public string DeptID { get; set; }

        /// <summary>
        /// 进出场提示信息
        /// </summary>
        public string UserDisplay { get; set; }

        /// <summary>
        /// 车牌号码（不存库，查询时由车牌信息填入）
        /// </summary>
        public string PlateNo { get; set; }

        /// <summary>
        /// 车主车牌（不存库）
        /// </summary>
        public EmployeePlate OwnerPlateNumber { get; set; }
    }
}
