/*
 * Stores and reads orders in the ParkOrder table. Insert and update share one column list and one
 * parameter builder, so both always bind the same fields, and every write marks the row as pending
 * upload with a fresh LastUpdateTime. Reads leave out rows whose DataStatus is 2 or more, and
 * filter by the tag the order belongs to, by a window on OrderTime, by parking lot or by booth
 * shift. The add, modify and TagID and time-window reads catch database errors, log them and
 * report them through errorMsg, while QueryByOrderNo and the booth and lot queries let exceptions
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Common.DataAccess;
using Common.Entities.Parking;

namespace Common.Services.Park
{
    /// <summary>
    /// 订单服务。订单的 TagID 指向它所属的对象：临停费用为进出场记录的 RecordID。
    /// 时间段都是前闭后开 [开始, 结束)，按下单时间 OrderTime 计。
    /// </summary>
    public static class ParkOrderServices
    {
        private static Logger logger = LogManager.GetLogger("订单服务");

        /// <summary>
        /// 订单的全部存库列（不含 ID），插入与修改共用
        /// </summary>
        private static readonly string[] Columns =
        {
            "RecordID", "OrderNo", "TagID", "OrderType", "PayWay", "Amount", "UnPayAmount", "PayAmount", "DiscountAmount", "CarderateID",
            "Status", "OrderSource", "OrderTime", "PayTime", "OldUserBegin", "OldUserulDate", "NewUsefulDate", "NewUserBegin", "OldMoney", "NewMoney",
            "PKID", "UserID", "OnlineUserID", "OnlineOrderNo", "Remark", "LastUpdateTime", "HaveUpdate", "DataStatus", "CashTime", "CashMoney", "FeeRuleID"
        };

        /// <summary>
        /// 增加订单（待上传）。成功返回该订单，失败返回 null 并在 errorMsg 中给出原因。
        /// </summary>
        public static ParkOrder AddOrder(ParkOrder model, out string errorMsg)
        {
            errorMsg = "";
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    // The parameters have to exist before the statement runs. AddOrderParameters
                    // also stamps HaveUpdate and LastUpdateTime on the model itself, so the object
                    // returned below carries the values that were written.
                    AddOrderParameters(dbOperator, model);
                    // The statement is generated from Columns and comes out as "insert into
                    // ParkOrder(RecordID,OrderNo,...) values(@RecordID,@OrderNo,...)", with one
                    // placeholder for each listed column.
                    dbOperator.ExecuteNonQuery("insert into ParkOrder(" + string.Join(",", Columns) + ") values(@" + string.Join(",@", Columns) + ")");
                }
                return model;
            }
            catch (Exception ex)
            {
                logger.Error("增加订单异常", ex);
                errorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 按订单号修改订单（待上传），RecordID 不变。失败返回 false 并在 errorMsg 中给出原因。
        /// </summary>
        public static bool ModifyOrder(ParkOrder model, out string errorMsg)
        {
            errorMsg = "";
            try
            {
                List<string> sets = new List<string>();
                foreach (string column in Columns)
                {
                    // OrderNo identifies the row in the WHERE clause and RecordID keeps its stored
                    // value, so neither one is assigned. The other 29 columns are overwritten with
                    // the model's values.
                    if (column != "RecordID" && column != "OrderNo")
                    {
                        sets.Add(column + "=@" + column);
                    }
                }
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    AddOrderParameters(dbOperator, model);
                    // Returns false when no row has this OrderNo, and errorMsg stays empty in that
                    // case. If several rows share the OrderNo, all of them are updated.
                    return dbOperator.ExecuteNonQuery("update ParkOrder set " + string.Join(",", sets) + " where OrderNo=@OrderNo") > 0;
                }
            }
            catch (Exception ex)
            {
                logger.Error("修改订单异常", ex);
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 按订单号取订单；没有时返回 null
        /// </summary>
        public static ParkOrder QueryByOrderNo(string orderNo)
        {
            // No exception is caught here. When the number is stored more than once, "limit 1"
            // takes one row without any defined order.
            return ServiceSql.First<ParkOrder>("select * from ParkOrder where OrderNo=@OrderNo and DataStatus<2 limit 1", "OrderNo", orderNo);
        }

        /// <summary>
        /// 进出场记录的全部订单（按下单时间）；出错时返回 null，原因在 errorMsg 中
        /// </summary>
        public static List<ParkOrder> GetOrderByIORecordID(string ioRecordId, ref string errorMsg)
        {
            // Passing -1 makes the "@Status<0" test true, so orders of every status come back.
            return QueryByTag(ioRecordId, -1, ref errorMsg);
        }

        /// <summary>
        /// 进出场记录的某一状态的订单（按下单时间）；出错时返回 null，原因在 errorMsg 中
        /// </summary>
        public static List<ParkOrder> GetOrderByIORecordIDByStatus(string ioRecordId, int status, ref string errorMsg)
        {
            return QueryByTag(ioRecordId, status, ref errorMsg);
        }

        /// <summary>
        /// 时间段内的全部订单（不论状态）；出错时返回空表，原因在 errorMsg 中
        /// </summary>
        public static List<ParkOrder> GetOrderByStatus(DateTime startTime, DateTime endTime, out string errorMsg)
        {
            errorMsg = "";
            try
            {
                // Unlike the TagID queries, a failure here returns an empty list rather than null,
                // so only errorMsg tells an error apart from a window with no orders. For example,
                // a start of 00:00 and an end of 00:00 the next day covers exactly one day.
                return ServiceSql.List<ParkOrder>("select * from ParkOrder where DataStatus<2 and OrderTime>=@StartTime and OrderTime<@EndTime",
                    "StartTime", startTime, "EndTime", endTime);
            }
            catch (Exception ex)
            {
                logger.Error("查询订单异常", ex);
                errorMsg = ex.Message;
                return new List<ParkOrder>();
            }
        }

        /// <summary>
        /// 岗亭在一个班次内的订单：从该岗亭通道出场的车辆的订单，以及当时在该岗亭值班的操作员所收的订单
        /// </summary>
        public static List<ParkOrder> GetOrdersByBoxID(string parkingId, string boxId, DateTime startTime, DateTime endTime)
        {
            // An order qualifies if the record in its TagID left through a gate of this booth, or
            // if its UserID had a shift at this booth that started at or before OrderTime and
            // ended after it or has no end yet. For example, a shift from 08:00 with no end
            // includes that user's 10:00 order even if the car left through another booth. An
            // order that meets both tests is still returned once.
            return ServiceSql.List<ParkOrder>(@"select o.* from ParkOrder o
                    where o.PKID=@PKID and o.DataStatus<2 and o.OrderTime>=@StartTime and o.OrderTime<@EndTime
                    and (exists (select 1 from ParkIORecord r inner join ParkGate g on g.GateID=r.ExitGateID where r.RecordID=o.TagID and g.BoxID=@BoxID)
                      or exists (select 1 from ParkChangeshiftrecord c where c.BoxID=@BoxID and c.UserID=o.UserID and c.DataStatus<2
                                 and o.OrderTime>=c.StartWorkTime and (c.EndWorkTime is null or o.OrderTime<c.EndWorkTime)))
                    order by o.OrderTime",
                "PKID", parkingId, "BoxID", boxId, "StartTime", startTime, "EndTime", endTime);
        }

        /// <summary>
        /// 车场在时间段内的全部订单
        /// </summary>
        public static List<ParkOrder> GetOrdersByParkingID(string parkingId, DateTime startTime, DateTime endTime)
        {
            return ServiceSql.List<ParkOrder>("select * from ParkOrder where PKID=@PKID and DataStatus<2 and OrderTime>=@StartTime and OrderTime<@EndTime order by OrderTime",
                "PKID", parkingId, "StartTime", startTime, "EndTime", endTime);
        }

        /// <summary>
        /// 按 TagID（及状态，-1 不限）查订单；出错时返回 null
        /// </summary>
        private static List<ParkOrder> QueryByTag(string tagId, int status, ref string errorMsg)
        {
            try
            {
                // With status -1 the first test is true and the Status column is ignored. With
                // status 1, only rows where Status=1 match.
                return ServiceSql.List<ParkOrder>("select * from ParkOrder where TagID=@TagID and DataStatus<2 and (@Status<0 or Status=@Status) order by OrderTime",
                    "TagID", tagId, "Status", status);
            }
            catch (Exception ex)
            {
                logger.Error("查询订单异常", ex);
                errorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 订单各列的参数；本地写入一律 HaveUpdate=1、LastUpdateTime=现在，未设的日期存为 NULL
        /// </summary>
        private static void AddOrderParameters(DbOperator dbOperator, ParkOrder model)
        {
            // The model is changed in place before its values are read into parameters, so these
            // two stamped values are the ones stored.
            model.HaveUpdate = 1;
            model.LastUpdateTime = DateTime.Now;
            ServiceSql.AddParameters(dbOperator, model, Columns);
        }
    }
}
