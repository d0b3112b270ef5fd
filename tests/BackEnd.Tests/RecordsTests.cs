/*
 * Tests the main program's record, order, statistics, visitor and export services against one
 * MySQL test database that every test in this class shares. Each test first calls StorePark, which
 * stores a new car park under freshly generated keys. Queries are filtered by that park, booth or
 * plate, so rows left by earlier tests should not change the counts. Fixture rows go in either raw
 * through Store, a reflection-built parameterized insert, or through the services the screens use
 * (AddIORecord, AddOrder, ParkVisitorServices.Add). Every expected count and sum is worked out by
 * hand from StorePark's fixture, so changing a time, amount or lane there means recomputing the
 * assertions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Common.Entities;
using Common.Entities.Condition;
using Common.Entities.Other;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Entities.WX;
using Common.Services.Park;
using Common.Services.Statistics;
using Common.Utilities;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Records, orders, statistics and visitors (menus 报表, 统计, 访客 of 006) through the services the
    /// screens call, on a car park each test stores afresh: lanes of one booth and of another, a temp and a
    /// month car class, entries and exits on 2030-05-10, an operator's shift there, and orders.
    /// </summary>
    public class RecordsTests
    {
        /// <summary>
        /// Every fixture time is an offset from this midnight, and most queries cover Day to Day+1.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2030, 5, 10);

        /// <summary>
        /// A database of these tests' own, made once (GetOrderByStatus and the seller list read every row)
        /// </summary>
        private static string connection;

        /// <summary>
        /// xUnit builds a new instance for each test, so the static field makes the database on the
        /// first test only and reuses it afterwards.
        /// </summary>
        public RecordsTests()
        {
            if (connection == null)
            {
                connection = TestDatabase.UseFresh("records");
            }
            // Runs on every test, the first included, so the services called below use this
            // database whichever database another test class selected before.
            TestDatabase.Use(connection);
        }

        /// <summary>
        /// Keys of one stored car park
        /// </summary>
        private class Park
        {
            /// <summary>
            /// Each Park instance gets its own GUID keys, so two StorePark calls in one database
            /// never share a park, booth, lane, class or record.
            /// </summary>
            public string PKID = NewKey(), Box = NewKey(), GateIn = NewKey(), GateOut = NewKey(), OtherGate = NewKey();
            public string TempType = NewKey(), MonthType = NewKey(), Model = NewKey(), User = NewKey(), Grant = NewKey();
            /// <summary>
            /// R1 to R6 are ParkIORecord keys; Grant is only the TagID of the month renewal order
            /// and, in the card extension test, the ParkGrant GID.
            /// </summary>
            public string R1 = NewKey(), R2 = NewKey(), R3 = NewKey(), R5 = NewKey(), R6 = NewKey();
        }

        private static string NewKey()
        {
            // The "N" format gives 32 hex digits with no hyphens.
            return Guid.NewGuid().ToString("N");
        }

        private static void Store(string table, object row)
        {
            PropertyInfo[] props = row.GetType().GetProperties();
            TestDatabase.Query("insert into " + table + "(" + string.Join(",", props.Select(p => p.Name)) + ") values(" + string.Join(",", props.Select((p, i) => "@p" + i)) + ")",
                props.Select(p => p.GetValue(row)).ToArray());
        }

        /// <summary>
        /// Stores an exited record (IsExit 1) with the park's only car model; releaseType is 1 for
        /// R1 and R6 and 0 for R3 and R5, which the release-type counts rely on.
        /// </summary>
        private static void StoreExit(Park park, string recordId, string plate, string carType, DateTime enter, string gateIn, DateTime exit, string gateOut, int releaseType)
        {
            Store("ParkIORecord", new { RecordID = recordId, PlateNumber = plate, EntranceTime = enter, EntranceGateID = gateIn, ExitTime = exit, ExitGateID = gateOut, IsExit = 1, CarTypeID = carType, CarModelID = park.Model, ParkingID = park.PKID, ReleaseType = releaseType });
        }

        /// <summary>
        /// UnPayAmount is derived as amount minus paid minus discount: R1's 10-8-2 gives 0, R5's
        /// 5-0-0 gives 5. Status 1 marks a confirmed order and 2 an unconfirmed one, as the status
        /// queries below show.
        /// </summary>
        private static void StoreOrder(Park park, string tagId, OrderType type, OrderPayWay payWay, decimal amount, decimal payAmount, decimal discount, int status, DateTime time, string userId)
        {
            string msg;
            Assert.NotNull(ParkOrderServices.AddOrder(new ParkOrder
            {
                RecordID = NewKey(), OrderNo = NewKey(), TagID = tagId, OrderType = type, PayWay = payWay, Amount = amount, PayAmount = payAmount, DiscountAmount = discount,
                UnPayAmount = amount - payAmount - discount, Status = status, OrderTime = time, PKID = park.PKID, UserID = userId
            }, out msg));
        }

        /// <summary>
        /// Booth lanes GateIn (entry) and GateOut (exit), OtherGate of another booth; on Day: R1 temp in 08:00
        /// out 10:30 paid, R2 month car still parked (imported as ImportInrecordWin does), R3 temp in two days
        /// before by the other booth out 11:00, R5 month in 12:00 out 13:00 by the other booth; R6 in June.
        /// Orders: R1 cash 10 (8 paid, 2 off) by the operator, R3 WeChat 20, a month renewal 300 by the
        /// operator at 09:30, R5 unconfirmed 5 at 12:59 after the shift (08:00–12:00), R6 cash 7 in June.
        /// </summary>
        private static Park StorePark()
        {
            Park park = new Park();
            // IoState 1 marks an entry lane and 2 an exit lane; both lanes share park.Box.
            Store("ParkGate", new { GateID = park.GateIn, BoxID = park.Box, GateName = "入口", IoState = 1 });
            Store("ParkGate", new { GateID = park.GateOut, BoxID = park.Box, GateName = "出口", IoState = 2 });
            // A new BoxID puts this lane in another booth, so booth counts for park.Box never
            // include it.
            Store("ParkGate", new { GateID = park.OtherGate, BoxID = NewKey(), GateName = "东门", IoState = 2 });
            // BaseTypeID 3 (temp) and 2 (month) are the keys the card-type statistics return, as
            // in "3:1".
            Store("ParkCarType", new { CarTypeID = park.TempType, PKID = park.PKID, CarTypeName = "临时车", BaseTypeID = 3 });
            Store("ParkCarType", new { CarTypeID = park.MonthType, PKID = park.PKID, CarTypeName = "月租车", BaseTypeID = 2 });
            Store("ParkCarModel", new { CarModelID = park.Model, PKID = park.PKID, CarModelName = "小型车" });
            Store("SysUser", new { RecordID = park.User, UserAccount = "sf01", UserName = "收费员一" });
            // The operator's shift runs 08:00–12:00 on Day at this booth; the shift statistics
            // test reads these bounds back.
            Store("ParkChangeshiftrecord", new { RecordID = NewKey(), UserID = park.User, BoxID = park.Box, PKID = park.PKID, StartWorkTime = Day.AddHours(8), EndWorkTime = Day.AddHours(12) });

            // R1: temp car, in 08:00 at GateIn, out 10:30 at GateOut, release type 1.
            StoreExit(park, park.R1, "粤A10001", park.TempType, Day.AddHours(8), park.GateIn, Day.AddHours(10.5), park.GateOut, 1);
            string error = "";
            // R2 has no exit, so it is the only parked record; its Remark must survive deletion.
            Assert.NotNull(ParkIORecordServices.AddIORecord(new ParkIORecord { RecordID = park.R2, PlateNumber = "粤A10002", EntranceTime = Day.AddHours(9), EntranceGateID = park.GateIn, CarTypeID = park.MonthType, CarModelID = park.Model, ParkingID = park.PKID, Remark = "批量导入入场记录" }, ref error));
            // R3 enters at 09:00 two days before Day, so its stay is 2 days 2 hours: the report
            // shows "02天02小时00分钟" and the two-day stay filter selects it alone.
            StoreExit(park, park.R3, "粤B20003", park.TempType, Day.AddDays(-2).AddHours(9), park.OtherGate, Day.AddHours(11), park.GateOut, 0);
            // R5 enters at exactly 12:00, the shift's end, and exits through the other booth.
            StoreExit(park, park.R5, "粤A10005", park.MonthType, Day.AddHours(12), park.GateIn, Day.AddHours(13), park.OtherGate, 0);
            // R6 lies in June, outside both the Day window and the May window.
            StoreExit(park, park.R6, "粤C30006", park.TempType, new DateTime(2030, 6, 2, 8, 0, 0), park.GateIn, new DateTime(2030, 6, 2, 9, 0, 0), park.GateOut, 1);

            StoreOrder(park, park.R1, OrderType.TempCar, OrderPayWay.Cash, 10, 8, 2, 1, Day.AddHours(10.4), park.User);
            StoreOrder(park, park.R3, OrderType.Temp, OrderPayWay.OnlineWxzf, 20, 20, 0, 1, Day.AddHours(10.9), "");
            StoreOrder(park, park.Grant, OrderType.MonthCardExtend, OrderPayWay.Cash, 300, 300, 0, 1, Day.AddHours(9.5), park.User);
            // 12.98 hours is 12:58:48, after the shift, and status 2 leaves it unconfirmed with 5
            // unpaid.
            StoreOrder(park, park.R5, OrderType.TemporaryCar, OrderPayWay.Cash, 5, 0, 0, 2, Day.AddHours(12.98), park.User);
            StoreOrder(park, park.R6, OrderType.Temp, OrderPayWay.Cash, 7, 7, 0, 1, new DateTime(2030, 6, 2, 9, 0, 0), park.User);
            return park;
        }

        /// <summary>
        /// The in/out record query as InOutRecordControl calls it (page size, page, [class], model, plate,
        /// entry lane, exit lane, dates, ref total, ref error, 0 parked / 1 exited, stay days, release type, false)
        /// </summary>
        private static List<ParkIORecord> Query(Park park, int pageSize, int page, string carType, string plate, string inGate, string outGate, int recordType, int stayDays, int releaseType, out int total)
        {
            total = 0;
            string error = "";
            // The date window is always Day to Day+1 and the class list holds one value; an empty
            // string in it or in plate or lane means no filter, as the assertions show.
            return ParkIORecordServices.GetIORecordBySelectTypeWhitPageTab(park.PKID, pageSize, page, new List<string> { carType }, "", plate, inGate, outGate, Day, Day.AddDays(1), ref total, ref error, recordType, stayDays, releaseType, false);
        }

        [Fact]
        public void InOut_record_query_filters_by_lane_class_plate_stay_and_release_and_pages_with_its_total()
        {
            Park park = StorePark();
            int total;

            // Exited records on Day are R1, R3 and R5, so total is 3; the pages list them latest
            // exit first (13:00, 11:00, then 10:30 on page two).
            List<ParkIORecord> page1 = Query(park, 2, 1, "", "", "", "", 1, -1, -1, out total);
            Assert.Equal(3, total);
            Assert.Equal(new[] { park.R5, park.R3 }, page1.Select(r => r.RecordID));
            Assert.Equal(new[] { park.R1 }, Query(park, 2, 2, "", "", "", "", 1, -1, -1, out total).Select(r => r.RecordID));

            // R5 left by OtherGate, so filtering on GateOut leaves R3 and R1.
            Assert.Equal(new[] { park.R3, park.R1 }, Query(park, 50, 1, "", "", "", park.GateOut, 1, -1, -1, out total).Select(r => r.RecordID));
            Assert.Equal(2, total);
            Assert.Equal(new[] { park.R5 }, Query(park, 50, 1, park.MonthType, "", "", "", 1, -1, -1, out total).Select(r => r.RecordID));
            // "A100" matches 粤A10001 and 粤A10005 as part of the plate but not 粤B20003.
            Assert.Equal(new[] { park.R5, park.R1 }, Query(park, 50, 1, "", "A100", "", "", 1, -1, -1, out total).Select(r => r.RecordID));
            // A stay of 2 days matches only R3; R1 and R5 stayed hours.
            Assert.Equal(new[] { park.R3 }, Query(park, 50, 1, "", "", "", "", 1, 2, -1, out total).Select(r => r.RecordID));
            Assert.Equal(new[] { park.R1 }, Query(park, 50, 1, "", "", "", "", 1, -1, 1, out total).Select(r => r.RecordID));
            // Record type 0 asks for parked cars, and R2 is the only one that entered at GateIn
            // without leaving.
            Assert.Equal(new[] { park.R2 }, Query(park, 50, 1, "", "", park.GateIn, "", 0, -1, -1, out total).Select(r => r.RecordID));
        }

        [Fact]
        public void Imported_in_park_record_is_listed_until_deleted()
        {
            Park park = StorePark();
            int total;
            Assert.Equal(park.R2, ParkIORecordServices.QueryCarLastNotExitIORecord(park.PKID, "粤A10002").RecordID);

            // After the delete the row still exists: the check below expects DataStatus 2,
            // HaveUpdate 1, IsExit still false and the import remark unchanged.
            ParkIORecordServices.DelParkIORecord(park.R2);

            Assert.Empty(Query(park, 50, 1, "", "", "", "", 0, -1, -1, out total));
            Assert.Null(ParkIORecordServices.QueryCarLastNotExitIORecord(park.PKID, "粤A10002"));
            object[] row = TestDatabase.Query("select DataStatus, HaveUpdate, IsExit, Remark from ParkIORecord where RecordID=@p0", park.R2).Single();
            Assert.Equal(new object[] { 2, 1, false, "批量导入入场记录" }, new object[] { Convert.ToInt32(row[0]), Convert.ToInt32(row[1]), Convert.ToBoolean(row[2]), row[3] });
        }

        [Fact]
        public void Orders_of_one_record_and_of_one_status()
        {
            Park park = StorePark();
            // Adds an unconfirmed 3 for R1 at 10:27, after the 10 order at 10:24; the list returns
            // them in that order.
            StoreOrder(park, park.R1, OrderType.Temp, OrderPayWay.Cash, 3, 0, 0, 2, Day.AddHours(10.45), park.User);
            string error = "";

            List<ParkOrder> orders = ParkOrderServices.GetOrderByIORecordID(park.R1, ref error);
            List<ParkOrder> unconfirmed = ParkOrderServices.GetOrderByIORecordIDByStatus(park.R1, 2, ref error);

            Assert.Equal(new[] { 10m, 3m }, orders.Select(o => o.Amount));
            Assert.Equal(new[] { OrderPayWay.Cash, OrderPayWay.Cash }, orders.Select(o => o.PayWay));
            Assert.Equal(3m, unconfirmed.Single().Amount);
        }

        [Fact]
        public void Shift_statistics_of_a_booth_count_its_lanes_and_the_orders_taken_there()
        {
            Park park = StorePark();

            ParkChangeshiftrecord shift = ParkChangeshiftrecordServices.GetChangeShiftRecordByBoxid(park.Box, Day, Day.AddDays(1)).Single();
            DateTime start = shift.StartWorkTime, end = shift.EndWorkTime;

            Assert.Equal(park.User, shift.UserID);
            // The asserted 2 are R1 (08:00) and R2 (09:00) at GateIn; R5's entry at exactly 12:00
            // is left out.
            Assert.Equal(2, ParkIORecordServices.EntranceCountByBox(park.Box, start, end));
            // Exits at GateOut within the shift: R1 at 10:30 and R3 at 11:00.
            Assert.Equal(2, ParkIORecordServices.ExitCountByBox(park.Box, start, end));
            Assert.Equal(new[] { "2:1", "3:1" }, ParkIORecordServices.GetInCardTypeByBoxID(park.Box, start, end).Select(k => k.KeyName + ":" + k.Key_Value).OrderBy(s => s));
            // R3 released as 0 and R1 as 1; KeyName is the release type and Key_Value its count.
            Assert.Equal(new[] { "0:1", "1:1" }, ParkIORecordServices.GetReleaseTypeByBox(park.Box, start, end).Select(k => k.KeyName + ":" + k.Key_Value).OrderBy(s => s));
            List<ParkOrder> orders = ParkOrderServices.GetOrdersByBoxID(park.PKID, park.Box, start, end);
            // The renewal comes back as Month and R1's and R3's orders as Temp, in order time
            // (09:30, 10:24, 10:54); R5's order at 12:58 is after the shift, so 300+10+20 = 330.
            Assert.Equal(new[] { OrderType.Month, OrderType.Temp, OrderType.Temp }, orders.Select(o => o.OrderType));
            Assert.Equal(330m, orders.Sum(o => o.Amount));
        }

        [Fact]
        public void Monthly_counts_of_a_park_take_only_that_month()
        {
            Park park = StorePark();
            DateTime may = new DateTime(2030, 5, 1), june = may.AddMonths(1);

            // May entries are R1, R2, R3 (entered May 8) and R5 = 4; R6 is in June. Exits are R1,
            // R3 and R5 = 3.
            Assert.Equal(4, ParkIORecordServices.EntranceCountByParkingID(park.PKID, may, june));
            Assert.Equal(3, ParkIORecordServices.ExitCountByParkingID(park.PKID, may, june));
            Assert.Equal(new[] { "2:2", "3:2" }, ParkIORecordServices.GetInCardTypeByParkingID(park.PKID, may, june).Select(k => k.KeyName + ":" + k.Key_Value).OrderBy(s => s));
            // R3 and R5 were released as 0, R1 as 1.
            Assert.Equal(new[] { "0:2", "1:1" }, ParkIORecordServices.GetReleaseTypeByParkingID(park.PKID, may, june).Select(k => k.KeyName + ":" + k.Key_Value).OrderBy(s => s));
            // All May orders: 10 + 20 + 300 + 5 = 335; R6's 7 is in June.
            Assert.Equal(335m, ParkOrderServices.GetOrdersByParkingID(park.PKID, may, june).Sum(o => o.Amount));
        }

        /// <summary>
        /// The temp-car pay report with the filters of TempCarChargeRecordControl (all: -1 and "")
        /// </summary>
        private static InParams TempPays(Park park)
        {
            // -1 and "" turn each filter off; Zero, IsNoConfirm and DiffAmount false add no
            // condition in the all case tested here.
            return new InParams { ParkingID = park.PKID, OnLineOffLine = -1, StartTime = Day, EndTime = Day.AddDays(1), Zero = false, PlateNumber = "", BoxID = "", IsNoConfirm = false, DiffAmount = false, OutOperator = "", ReleaseType = -1, ReportType = Common.Entities.Enum.ReportType.临时车缴费统计 };
        }

        [Fact]
        public void Temp_car_pay_report_lists_and_sums_the_temp_orders_it_filters()
        {
            Park park = StorePark();

            Pagination page = StatisticsServices.Search_TempPays(TempPays(park), 2, 1);
            AmoutModel sums = StatisticsServices.Search_TempPayCount(TempPays(park));

            // Temp orders on Day are R1's, R3's and R5's; the month renewal is not a temp payment,
            // so Total is 3 and page 1 of size 2 holds the latest two.
            Assert.Equal(3, page.Total);
            Assert.Equal(new[] { "粤A10005", "粤B20003" }, page.OrderList.Select(o => o.PlateNumber));
            Assert.Equal("02天02小时00分钟", page.OrderList[1].LongTime);
            // Receivable 10+20+5 = 35, received 8+20+0 = 28, unpaid 5 (R5), discount 2 (R1).
            Assert.Equal(new[] { 35m, 28m, 5m, 2m }, new[] { sums.YS, sums.SS, sums.WS, sums.ZK });
            InParams online = TempPays(park);
            online.OnLineOffLine = 1;
            // OnLineOffLine 1 keeps the WeChat order only, R3's.
            Assert.Equal(new[] { "粤B20003" }, StatisticsServices.Search_TempPays(online, 50, 1).OrderList.Select(o => o.PlateNumber));
            InParams unconfirmed = TempPays(park);
            unconfirmed.IsNoConfirm = true;
            Assert.Equal(5m, StatisticsServices.Search_TempPayCount(unconfirmed).WS);
            InParams booth = TempPays(park);
            booth.BoxID = park.Box;
            booth.OutOperator = park.User;
            // Of the temp orders, only R1 exited through this booth with this operator; the
            // operator and model names come from the SysUser and ParkCarModel rows.
            ParkOrder own = StatisticsServices.Search_TempPays(booth, 50, 1).OrderList.Single();
            Assert.Equal(new object[] { "粤A10001", "收费员一", "小型车", 1 }, new object[] { own.PlateNumber, own.Operator, own.CarModelName, own.ReleaseType });
        }

        [Fact]
        public void Card_extension_report_names_the_grant_owner_and_filters_by_owner()
        {
            Park park = StorePark();
            string plateId = NewKey(), employeeId = NewKey();
            // The grant links through EmployeePlate to BaseEmployee for the owner's name, and
            // BaseParkinfo supplies the park name.
            Store("ParkGrant", new { GID = park.Grant, PKID = park.PKID, PlateID = plateId, CarTypeID = park.MonthType });
            Store("EmployeePlate", new { PlateID = plateId, EmployeeID = employeeId, PlateNo = "粤A10005" });
            Store("BaseEmployee", new { EmployeeID = employeeId, EmployeeName = "张三" });
            Store("BaseParkinfo", new { PKID = park.PKID, PKName = "一号车场" });
            InParams inParams = new InParams { ParkingID = park.PKID, OnLineOffLine = -1, Owner = "", StartTime = Day, EndTime = Day.AddDays(1), PlateNumber = "", ReportType = Common.Entities.Enum.ReportType.MonthCardRenewal, AdminID = "" };

            Pagination page = StatisticsServices.Search_CardExtension(inParams, 50, 1);
            // Owner is changed only after the first search, so the second search asks for "李",
            // which matches no owner, and returns 0.
            inParams.Owner = "李";

            ParkOrder order = page.OrderList.Single();
            Assert.Equal(new object[] { 1, 300m, "粤A10005", "张三", "一号车场", "现金", "收费员一" }, new object[] { page.Total, order.Amount, order.PlateNumber, order.EmployeeName, order.PKName, order.PayWayName, order.Operator });
            Assert.Equal(0, StatisticsServices.Search_CardExtension(inParams, 50, 1).Total);
        }

        [Fact]
        public void Seller_top_ups_list_online_and_offline_orders_of_the_seller()
        {
            Park park = StorePark();
            string seller = NewKey();
            StoreOrder(park, seller, OrderType.Recharge, OrderPayWay.OnlineWxzf, 100, 100, 0, 1, Day.AddHours(9), "");
            StoreOrder(park, seller, OrderType.Recharge, OrderPayWay.Cash, 50, 50, 0, 1, Day.AddHours(10), park.User);
            InParams inParams = new InParams { ParkingID = park.PKID, StartTime = Day, EndTime = Day.AddDays(1), SellerID = seller, ReportType = Common.Entities.Enum.ReportType.ChargeStatistics };

            Pagination page = StatisticsServices.Search_SellerRecharge(inParams, 50, 1);

            Assert.Equal(2, page.Total);
            // The two recharges are listed with the later one, 50 at 10:00, first.
            Assert.Equal(new[] { 50m, 100m }, page.OrderList.Select(o => o.Amount));
        }

        [Fact]
        public void Visitor_added_is_paged_soft_deleted_and_its_visits_summed()
        {
            Park park = StorePark();
            // A plate with random letters keeps visitors from earlier tests out of the plate
            // filter.
            string plate = "粤V" + NewKey().Substring(0, 5);
            VisitorInfo visitor = new VisitorInfo { RecordID = NewKey(), VisitorState = (int)VisitorStateEnum.Signed, VisitorNo = "V001", VisitorName = "访客" + plate, PlateNumber = plate, VisitorCount = 2, BeginDate = Day.AddHours(7), EndDate = Day.AddHours(18) };
            visitor.ParkVisitors = new List<ParkVisitor> { new ParkVisitor { RecordID = NewKey(), VisitorID = visitor.RecordID, PKID = park.PKID } };
            ParkVisitorServices.Add(visitor);
            string recordId = NewKey();
            StoreExit(park, recordId, plate, park.TempType, Day.AddHours(9), park.GateIn, Day.AddHours(10), park.GateOut, 1);
            StoreExit(park, NewKey(), plate, park.TempType, Day.AddHours(19), park.GateIn, Day.AddHours(20), park.GateOut, 1);
            // Only the 09:00 visit has an order: 6 due, 4 paid, so 2 unpaid; the 19:00 visit falls
            // after the visitor's EndDate of 18:00.
            StoreOrder(park, recordId, OrderType.Temp, OrderPayWay.Cash, 6, 4, 0, 1, Day.AddHours(10), park.User);
            VisitorInfoCondition condition = new VisitorInfoCondition { VisitorMobilePhone = "", PlateNumber = plate, VisitorName = "", StartTime = Day, EndTime = Day.AddDays(1), VisitorState = -1 };
            int total;

            visitor.VisitorState = (int)VisitorStateEnum.Deleted;
            // The visitor is marked deleted by an edit, not removed, so it is still listed with
            // that state and its park link is flagged HaveUpdate=1.
            ParkVisitorServices.Edit(visitor);

            VisitorInfo listed = ParkVisitorServices.QueryPage(condition, 50, 1, out total).Single();
            Assert.Equal(new object[] { 1, (int)VisitorStateEnum.Deleted, 2d }, new object[] { total, listed.VisitorState, listed.VisitorCount });
            Assert.Single(TestDatabase.Query("select 1 from ParkVisitor where VisitorID=@p0 and PKID=@p1 and HaveUpdate=1", visitor.RecordID, park.PKID));
            // The next day is outside the visit window, so no visitor is listed.
            condition.StartTime = Day.AddDays(1);
            condition.EndTime = Day.AddDays(2);
            Assert.Empty(ParkVisitorServices.QueryPage(condition, 50, 1, out total));
            // Restores the Day window for the visits query below.
            condition.StartTime = Day;
            condition.EndTime = Day.AddDays(1);
            VisitorInfo visits = ParkVisitorServices.QueryPageInOut(condition, 50, 1, out total).Single();
            Assert.Equal(new object[] { 1, 6m, 4m, 2m }, new object[] { total, visits.Amount, visits.PayAmount, visits.UnPayAmount });
        }

        [Fact]
        public void Export_to_xlsx_is_read_back_with_its_headers()
        {
            // A random temp file name avoids clashes between runs; the file is deleted once read.
            string path = Path.Combine(Path.GetTempPath(), NewKey() + ".xlsx");
            List<ParkIORecord> records = new List<ParkIORecord>
            {
                new ParkIORecord { PlateNumber = "粤A10001", EntranceTime = Day.AddHours(8), Money = 12.5m },
                new ParkIORecord { PlateNumber = "粤B20003" }
            };
            List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("PlateNumber", "车牌号码"),
                new KeyValuePair<string, string>("EntranceTime", "入场时间"),
                new KeyValuePair<string, string>("Money", "应收")
            };

            Assert.True(ExcelHelperEx.ExportToExcel(records, headers, "进出记录", path));
            DataTable table = ExcelHelperEx.ImportFromExcelFirst(path);
            File.Delete(path);

            // The header texts become the column names in the order given.
            Assert.Equal(new[] { "车牌号码", "入场时间", "应收" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Read back, every cell is text: the date as "2030-05-10 08:00:00" and 12.5m as
            // "12.5".
            Assert.Equal(new object[] { "粤A10001", "2030-05-10 08:00:00", "12.5" }, table.Rows[0].ItemArray);
            Assert.Equal("粤B20003", table.Rows[1][0]);
        }
    }
}
