/*
 * Plain data holder with no behaviour; OrderList and CarDerateList have no initializer, so both
 * are null until assigned.
 */
using System.Collections.Generic;
using Common.Entities.Parking;

namespace Common.Entities.Other
{
    /// <summary>
    /// 一页统计结果：Total 为满足条件的总条数，列表只含当前页。
    /// </summary>
    public class Pagination
    {
        public int Total { get; set; }
        public List<ParkOrder> OrderList { get; set; }
        public List<ParkCarDerate> CarDerateList { get; set; }
    }
}
