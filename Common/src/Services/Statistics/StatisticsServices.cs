/*
 * Builds report queries over ParkOrder and ParkCarDerate. Each public method opens one connection,
 * and the where builders add SQL placeholders and bind their values on that same connection, so
 * the where text is valid only with the DbOperator it was built on. OrderWhere supplies the shared
 * conditions. PayWhere and CardWhere add their own, and the result goes to OrderPage, which runs
 * count and page on the same parameters through ServiceSql.Page, or to Amounts for sums. The entry
 * and release counts are delegated to ParkIORecordServices and turned into dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.Other;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Services.Park;
using Common.Utilities.Helpers;

namespace Common.Services.Statistics
{
    /// <summary>
    /// 报表统计服务：各类缴费、续期、充值、优免记录的分页查询与金额合计，首页的分类计数。
    /// 时间段前闭后开，订单按下单时间 OrderTime、优免按发放时间 CreateTime 计。
    /// </summary>
    public static class StatisticsServices
    {
        /// <summary>
        /// 临时停车费的订单性质
        /// </summary>
        private static readonly OrderType[] TempOrderTypes = { OrderType.Temp, OrderType.ForceTemp, OrderType.HourRules, OrderType.DayRules };

        /// <summary>
        /// 线上支付方式
        /// </summary>
        private static readonly OrderPayWay[] OnlinePayWays = { OrderPayWay.OnlineCashe, OrderPayWay.OnlineWxzf, OrderPayWay.OnlineAlizf, OrderPayWay.Alioutcharge };

        /// <summary>
        /// 缴费订单及其进出场记录、车型、收费员
        /// </summary>
        private const string PayFrom = @" from ParkOrder o left join ParkIORecord r on r.RecordID=o.TagID
                                          left join ParkCarModel m on m.CarModelID=r.CarModelID left join SysUser u on u.RecordID=o.UserID";

        /// <summary>
        /// The aliases fill ParkOrder properties: u.UserName fills Operator, and EntranceTime and
        /// ExitTime from the record are what OrderPage uses for the duration. The left joins keep
        /// orders with no matching record, whose joined fields stay unset.
        /// </summary>
        private const string PaySelect = "select o.*,r.PlateNumber,r.EntranceTime,r.ExitTime,r.ReleaseType,m.CarModelName,u.UserName Operator";

        /// <summary>
        /// 月卡、储值卡订单及其授权车辆的车牌、车主，车场与操作员（订单 TagID 为授权 GID）
        /// </summary>
        private const string CardFrom = @" from ParkOrder o left join ParkGrant g on g.GID=o.TagID left join EmployeePlate p on p.PlateID=g.PlateID
                                           left join BaseEmployee e on e.EmployeeID=p.EmployeeID left join BaseParkinfo k on k.PKID=o.PKID
                                           left join SysUser u on u.RecordID=o.UserID";

        /// <summary>
        /// p.PlateNo is aliased to PlateNumber, so card orders carry the plate in the same property
        /// as pay orders.
        /// </summary>
        private const string CardSelect = "select o.*,p.PlateNo PlateNumber,e.EmployeeName,k.PKName,u.UserName Operator";

        /// <summary>
        /// 临时车缴费记录（分页），带出车牌、进出时间、放行类型、停车时长、车型与收费员
        /// </summary>
        public static Pagination Search_TempPays(InParams inParams, int pageSize, int pageIndex)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // A type list with no pay way gives any pay way, limited to the four
                // temporary-parking order types.
                string where = PayWhere(dbOperator, inParams, TempOrderTypes, null);
                return OrderPage(dbOperator, PaySelect, PayFrom + where, pageSize, pageIndex);
            }
        }

        /// <summary>
        /// 临时车缴费记录的金额合计（全部满足条件的订单）
        /// </summary>
        public static AmoutModel Search_TempPayCount(InParams inParams)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // Sums cover every matching order, not one page. PayWhere refers to r, so the same
                // PayFrom joins are required.
                return Amounts(dbOperator, PayFrom + PayWhere(dbOperator, inParams, TempOrderTypes, null));
            }
        }

        /// <summary>
        /// 储值车缴费记录（以储值卡支付的订单，分页），带出的内容同临时车缴费记录
        /// </summary>
        public static Pagination Search_RechargePays(InParams inParams, int pageSize, int pageIndex)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // No type list: any order type qualifies as long as it was paid with PayWay
                // Stored.
                string where = PayWhere(dbOperator, inParams, null, OrderPayWay.Stored);
                return OrderPage(dbOperator, PaySelect, PayFrom + where, pageSize, pageIndex);
            }
        }

        /// <summary>
        /// 储值车缴费记录的金额合计
        /// </summary>
        public static AmoutModel Search_RechargePayCount(InParams inParams)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                return Amounts(dbOperator, PayFrom + PayWhere(dbOperator, inParams, null, OrderPayWay.Stored));
            }
        }

        /// <summary>
        /// 月卡续期记录（分页），带出车牌、车主、车场、操作员与支付方式文字
        /// </summary>
        public static Pagination Search_CardExtension(InParams inParams, int pageSize, int pageIndex)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // CardWhere filters on the e and p aliases, so it only works after CardFrom.
                return OrderPage(dbOperator, CardSelect, CardFrom + CardWhere(dbOperator, inParams, OrderType.MonthCardExtend), pageSize, pageIndex);
            }
        }

        /// <summary>
        /// 储值卡充值记录（分页），带出的内容同月卡续期记录
        /// </summary>
        public static Pagination Search_CardRecharge(InParams inParams, int pageSize, int pageIndex)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                return OrderPage(dbOperator, CardSelect, CardFrom + CardWhere(dbOperator, inParams, OrderType.StoredRecharge), pageSize, pageIndex);
            }
        }

        /// <summary>
        /// 商家充值记录（分页；订单 TagID 为商家 SellerID，商家为空时不过滤），带出操作员
        /// </summary>
        public static Pagination Search_SellerRecharge(InParams inParams, int pageSize, int pageIndex)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // The where built by OrderWhere refers only to o, so the shorter join with SysUser
                // below is enough.
                StringBuilder where = OrderWhere(dbOperator, inParams);
                where.Append(" and o.OrderType=@OrderType");
                dbOperator.AddParameter("OrderType", OrderType.Recharge);
                // An empty SellerID leaves orders of every seller.
                if (!inParams.SellerID.IsEmpty())
                {
                    where.Append(" and o.TagID=@SellerID");
                    dbOperator.AddParameter("SellerID", inParams.SellerID);
                }
                return OrderPage(dbOperator, "select o.*,u.UserName Operator", " from ParkOrder o left join SysUser u on u.RecordID=o.UserID" + where, pageSize, pageIndex);
            }
        }

        /// <summary>
        /// 车辆优免记录（分页）：按发放时间、状态（-1 不限）、车牌（包含匹配）与发放商家过滤
        /// </summary>
        public static Pagination Search_CarDerates(InParams inParams, int pageSize, int pageIndex)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // Derates need their own conditions because the time field is c.CreateTime, and
                // they reuse the parameter names ParkingID, StartTime and EndTime.
                StringBuilder where = new StringBuilder(" where c.PKID=@ParkingID and c.DataStatus<2 and c.CreateTime>=@StartTime and c.CreateTime<@EndTime");
                dbOperator.AddParameter("ParkingID", inParams.ParkingID);
                dbOperator.AddParameter("StartTime", inParams.StartTime);
                dbOperator.AddParameter("EndTime", inParams.EndTime);
                // A negative Status, such as -1, adds no status condition.
                if (inParams.Status >= 0)
                {
                    where.Append(" and c.Status=@Status");
                    dbOperator.AddParameter("Status", inParams.Status);
                }
                if (!inParams.PlateNumber.IsEmpty())
                {
                    where.Append(" and c.PlateNumber like @PlateNumber");
                    // The plate is wrapped in % on both sides, so "A12" matches any plate that
                    // contains it.
                    dbOperator.AddParameter("PlateNumber", "%" + inParams.PlateNumber + "%");
                }
                if (!inParams.SellerID.IsEmpty())
                {
                    where.Append(" and d.SellerID=@SellerID");
                    dbOperator.AddParameter("SellerID", inParams.SellerID);
                }
                string from = " from ParkCarDerate c left join ParkDerate d on d.DerateID=c.DerateID" + where;
                Pagination page = new Pagination();
                int total;
                // Newest first. Pages start at 1: pageIndex 3 with pageSize 20 skips 40 rows.
                page.CarDerateList = ServiceSql.Page<ParkCarDerate>(dbOperator, "select c.*", from, "c.CreateTime desc", pageSize, pageIndex, out total);
                page.Total = total;
                return page;
            }
        }

        /// <summary>
        /// 时间段内的入场车次按车类的基础类型分组（键为基础类型的数值）；岗亭为空时统计全车场
        /// </summary>
        public static Dictionary<int, int> Search_EnterTypeCount(string parkingId, string boxId, DateTime startTime, DateTime endTime)
        {
            // An empty boxId counts the whole car park; otherwise only that box is counted.
            return ToDictionary(boxId.IsEmpty() ? ParkIORecordServices.GetInCardTypeByParkingID(parkingId, startTime, endTime) : ParkIORecordServices.GetInCardTypeByBoxID(boxId, startTime, endTime));
        }

        /// <summary>
        /// 时间段内的出场车次按放行类型分组（键为放行类型的数值）；岗亭为空时统计全车场
        /// </summary>
        public static Dictionary<int, int> Search_ReleaseTypeCount(string parkingId, string boxId, DateTime startTime, DateTime endTime)
        {
            return ToDictionary(boxId.IsEmpty() ? ParkIORecordServices.GetReleaseTypeByParkingID(parkingId, startTime, endTime) : ParkIORecordServices.GetReleaseTypeByBox(boxId, startTime, endTime));
        }

        /// <summary>
        /// 订单的共同条件：车场、时间段、线上线下
        /// </summary>
        private static StringBuilder OrderWhere(DbOperator dbOperator, InParams inParams)
        {
            // Half-open range: an order at exactly EndTime is left out, so consecutive ranges do
            // not count it twice.
            StringBuilder where = new StringBuilder(" where o.PKID=@ParkingID and o.DataStatus<2 and o.OrderTime>=@StartTime and o.OrderTime<@EndTime");
            dbOperator.AddParameter("ParkingID", inParams.ParkingID);
            dbOperator.AddParameter("StartTime", inParams.StartTime);
            dbOperator.AddParameter("EndTime", inParams.EndTime);
            // A negative value means no pay-way filter, 1 keeps the online ways, and any other
            // non-negative value, such as 0, keeps the rest.
            if (inParams.OnLineOffLine >= 0)
            {
                where.Append(inParams.OnLineOffLine == 1 ? " and o.PayWay in (" : " and o.PayWay not in (");
                for (int i = 0; i < OnlinePayWays.Length; i++)
                {
                    where.Append(i == 0 ? "@PayWay0" : ",@PayWay" + i);
                    // Binds PayWay0 to PayWay3, one for each online way. These names differ from
                    // the PayWay that PayWhere binds, so both can be on one connection.
                    dbOperator.AddParameter("PayWay" + i, OnlinePayWays[i]);
                }
                where.Append(")");
            }
            return where;
        }

        /// <summary>
        /// 缴费订单的条件：订单性质属于 orderTypes 或支付方式为 payWay，另按车牌、岗亭出口、收费员、
        /// 放行类型、未确认、有未付金额、零金额过滤
        /// </summary>
        private static string PayWhere(DbOperator dbOperator, InParams inParams, OrderType[] orderTypes, OrderPayWay? payWay)
        {
            StringBuilder where = OrderWhere(dbOperator, inParams);
            // Binds OrderType0 onward for the types given; a null list adds no type condition.
            if (orderTypes != null)
            {
                where.Append(" and o.OrderType in (");
                for (int i = 0; i < orderTypes.Length; i++)
                {
                    where.Append(i == 0 ? "@OrderType0" : ",@OrderType" + i);
                    dbOperator.AddParameter("OrderType" + i, orderTypes[i]);
                }
                where.Append(")");
            }
            if (payWay != null)
            {
                where.Append(" and o.PayWay=@PayWay");
                dbOperator.AddParameter("PayWay", payWay.Value);
            }
            if (!inParams.PlateNumber.IsEmpty())
            {
                where.Append(" and r.PlateNumber like @PlateNumber");
                dbOperator.AddParameter("PlateNumber", "%" + inParams.PlateNumber + "%");
            }
            // Keeps orders whose exit gate is one of the box's gates. An order with no exit gate
            // or no record drops out whenever a box is chosen.
            if (!inParams.BoxID.IsEmpty())
            {
                where.Append(" and r.ExitGateID in (select GateID from ParkGate where BoxID=@BoxID)");
                dbOperator.AddParameter("BoxID", inParams.BoxID);
            }
            if (!inParams.OutOperator.IsEmpty())
            {
                where.Append(" and o.UserID=@OutOperator");
                dbOperator.AddParameter("OutOperator", inParams.OutOperator);
            }
            // A negative ReleaseType, such as -1, means no filter.
            if (inParams.ReleaseType >= 0)
            {
                where.Append(" and r.ReleaseType=@ReleaseType");
                dbOperator.AddParameter("ReleaseType", inParams.ReleaseType);
            }
            if (inParams.IsNoConfirm)
            {
                where.Append(" and o.Status=2");
            }
            if (inParams.DiffAmount)
            {
                where.Append(" and o.UnPayAmount>0");
            }
            if (inParams.Zero)
            {
                where.Append(" and o.Amount=0");
            }
            return where.ToString();
        }

        /// <summary>
        /// 月卡续期、储值卡充值订单的条件：订单性质，另按车主姓名、车牌（包含匹配）与操作员过滤
        /// </summary>
        private static string CardWhere(DbOperator dbOperator, InParams inParams, OrderType orderType)
        {
            StringBuilder where = OrderWhere(dbOperator, inParams);
            where.Append(" and o.OrderType=@OrderType");
            // Here the name is OrderType without an index, because CardWhere never calls the
            // indexed variant.
            dbOperator.AddParameter("OrderType", orderType);
            if (!inParams.Owner.IsEmpty())
            {
                where.Append(" and e.EmployeeName like @Owner");
                dbOperator.AddParameter("Owner", "%" + inParams.Owner + "%");
            }
            if (!inParams.PlateNumber.IsEmpty())
            {
                where.Append(" and p.PlateNo like @PlateNumber");
                dbOperator.AddParameter("PlateNumber", "%" + inParams.PlateNumber + "%");
            }
            // An empty AdminID keeps orders of all operators.
            if (!inParams.AdminID.IsEmpty())
            {
                where.Append(" and o.UserID=@AdminID");
                dbOperator.AddParameter("AdminID", inParams.AdminID);
            }
            return where.ToString();
        }

        /// <summary>
        /// 一页订单（按下单时间倒序）与总条数；订单填上支付方式文字与停车时长
        /// </summary>
        private static Pagination OrderPage(DbOperator dbOperator, string select, string fromWhere, int pageSize, int pageIndex)
        {
            Pagination page = new Pagination();
            int total;
            page.OrderList = ServiceSql.Page<ParkOrder>(dbOperator, select, fromWhere, "o.OrderTime desc", pageSize, pageIndex, out total);
            page.Total = total;
            foreach (ParkOrder order in page.OrderList)
            {
                // Values not defined in OrderPayWay get an empty name instead of a description.
                order.PayWayName = Enum.IsDefined(typeof(OrderPayWay), order.PayWay) ? EnumHelper.GetDescription(order.PayWay) : "";
                // Unset times read back as DateTime.MinValue, and then no duration is shown.
                if (order.EntranceTime != DateTime.MinValue && order.ExitTime != DateTime.MinValue)
                {
                    TimeSpan longTime = order.ExitTime - order.EntranceTime;
                    // 1 day 2 h 5 min gives "01天02小时05分钟"; 2 h 5 min gives "02小时05分钟" without the
                    // day part.
                    order.LongTime = longTime.Days > 0 ? longTime.ToString(@"dd\天hh\小\时mm\分\钟") : longTime.ToString(@"hh\小\时mm\分\钟");
                }
            }
            return page;
        }

        /// <summary>
        /// 应收、实收、未收、折扣金额合计
        /// </summary>
        private static AmoutModel Amounts(DbOperator dbOperator, string fromWhere)
        {
            // An aggregate without group by returns exactly one row, and ifnull turns the sums
            // into 0 when nothing matches, so list[0] exists even for an empty result.
            List<AmoutModel> list = dbOperator.ExecuteList<AmoutModel>("select ifnull(sum(o.Amount),0) YS,ifnull(sum(o.PayAmount),0) SS,ifnull(sum(o.UnPayAmount),0) WS,ifnull(sum(o.DiscountAmount),0) ZK" + fromWhere);
            return list[0];
        }

        /// <summary>
        /// 分组计数转为字典（键为分组值）
        /// </summary>
        private static Dictionary<int, int> ToDictionary(List<KeyValue> list)
        {
            Dictionary<int, int> dic = new Dictionary<int, int>();
            foreach (KeyValue item in list)
            {
                // KeyName is converted to int. If a value repeats, the later item overwrites the
                // earlier one.
                dic[Convert.ToInt32(item.KeyName)] = item.Key_Value;
            }
            return dic;
        }
    }
}
