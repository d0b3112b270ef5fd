using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Common.CarInOutValidation;
using Common.Entities;
using Common.Entities.ExpressExtend;
using Common.Entities.Parking;
using Common.Entities.Validation;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Base info and cars through the services, with the arguments the screens pass:
    /// areas, booths, lanes and devices; lane time rules; the extended and the classic fee rules
    /// computed with the fee engine; grants with renewals and top-ups; the fee of a car in the park.
    /// Amounts are worked out by hand from the rules stored here. 2026-12-14 is a Monday.
    /// </summary>
    public class BaseInfoAndCarsTests
    {
        private const string PKID = "PK-CARS";

        public BaseInfoAndCarsTests()
        {
            TestDatabase.UseFresh("cars");
        }

        private static DateTime At(int day, int hour, int minute = 0)
        {
            return new DateTime(2026, 12, day, hour, minute, 0);
        }

        [Fact]
        public void Areas_with_a_parent_then_booths_lanes_and_devices_under_them_numbered_by_the_next_id_helpers()
        {
            // As AreaEditWin: a root area, then a sub-area numbered after the largest AreaNo.
            ParkArea root = new ParkArea { PKID = PKID, AreaName = "地面", AreaNo = "0007", MasterID = "", CarbitNum = 50 };
            Assert.True(ParkAreaServices.Add(root));
            ParkArea sub = new ParkArea { PKID = PKID, AreaName = "地面的下级区域", AreaNo = (ParkAreaServices.GetAreaMaxId() + 1).ToString().PadLeft(4, '0'), MasterID = root.AreaID };
            Assert.True(ParkAreaServices.Add(sub));
            Assert.Equal("0008", sub.AreaNo);
            Assert.Equal(sub.AreaID, ParkAreaServices.GetParkAreaByMasterId(root.AreaID).Single().AreaID);

            ParkBox box = new ParkBox { AreaID = sub.AreaID, BoxName = "岗亭", BoxNo = (ParkBoxServices.GetBoxMaxId() + 1).ToString().PadLeft(4, '0'), IsProxyClient = YesOrNo.Y, IsTalkback = true };
            Assert.True(ParkBoxServices.Add(box));
            ParkGate gate = new ParkGate { BoxID = box.BoxID, GateName = "岗亭进通道", GateNo = (ParkGateServices.GetGateMaxId() + 1).ToString().PadLeft(4, '0'), IoState = IoState.进 };
            Assert.True(ParkGateServices.Add(gate));
            ParkDevice device = new ParkDevice { GateID = gate.GateID, DeviceNo = (ParkDeviceServices.GetDeviceMaxId() + 1).ToString().PadLeft(4, '0'),
                DeviceType = DeviceType.兔起鹘落, ControllerType = DeviceTypeBK.一体机协议, PortType = PortType.网口, IpPort = 30000, NoeffectOpenGate = true };
            Assert.True(ParkDeviceServices.Add(device));

            Assert.Equal("0001", box.BoxNo);
            Assert.Equal(box.BoxID, ParkBoxServices.QueryByParkAreaId(sub.AreaID).Single().BoxID);
            Assert.Equal(box.BoxID, ParkBoxServices.QueryProxyServiceBox().BoxID);
            Assert.Equal(gate.GateID, ParkGateServices.QueryByParkBoxRecordId(box.BoxID).Single().GateID);
            Assert.Equal(sub.AreaID, ParkAreaServices.GetParkAreaByParkGateRecordId(gate.GateID).AreaID);
            ParkDevice stored = ParkDeviceServices.QueryParkDeviceByGateRecordId(gate.GateID).Single();
            Assert.Equal(new object[] { DeviceType.兔起鹘落, DeviceTypeBK.一体机协议, true }, new object[] { stored.DeviceType, stored.ControllerType, stored.NoeffectOpenGate });
            // The login loaders reach the booth and the lane through their area's park; local writes are marked for upload.
            Assert.Single(ParkBoxServices.QueryByParkingID(PKID));
            Assert.Single(ParkGateServices.QueryByParkingId(PKID));
            Assert.Equal(1, Convert.ToInt32(TestDatabase.Query("select HaveUpdate from ParkDevice where DeviceID=@p0", device.DeviceID)[0][0]));

            // A deleted booth leaves the lists and no longer blocks deleting its area.
            Assert.True(ParkBoxServices.Delete(box.BoxID));
            Assert.Empty(ParkBoxServices.QueryByParkAreaId(sub.AreaID));
            Assert.True(ParkAreaServices.Delete(sub.AreaID));
            Assert.Equal(new[] { root.AreaID }, ParkAreaServices.GetParkAreaByParkingId(PKID).Select(a => a.AreaID));
        }

        [Fact]
        public void Lane_time_rules_saved_again_replace_the_earlier_ones()
        {
            for (int round = 0; round < 2; round++)
            {
                // As GateInOutRuleWin's save: both kinds deleted, then seven weekday rules and the date rules added.
                ParkGateServices.DelIOTimeByRuleType("G1", 0);
                ParkGateServices.DelIOTimeByRuleType("G1", 1);
                List<ParkGateIOTime> week = Enumerable.Range(0, 7).Select(i => new ParkGateIOTime
                {
                    GateID = "G1", RuleType = 0, WeekIndex = i, RuleDate = DateTime.Now, StartTime = "0" + round + ":00:00", EndTime = "23:59:59", InOutState = i % 2
                }).ToList();
                Assert.True(ParkGateServices.AddIOTime(week));
                Assert.True(ParkGateServices.AddIOTime(new List<ParkGateIOTime> { new ParkGateIOTime { GateID = "G1", RuleType = 1, RuleDate = At(20 + round, 0), StartTime = "08:00:00", EndTime = "18:00:00", InOutState = 1 } }));
            }

            List<ParkGateIOTime> weekly = ParkGateServices.QueryGateIOTimeByRuleType("G1", 0);
            Assert.Equal(Enumerable.Range(0, 7), weekly.Select(r => r.WeekIndex));
            Assert.All(weekly, r => Assert.Equal("01:00:00", r.StartTime));
            Assert.Equal(1, weekly[3].InOutState);
            Assert.Equal(new[] { At(21, 0) }, ParkGateServices.QueryGateIOTimeByRuleType("G1", 1).Select(r => r.RuleDate));
        }

        /// <summary>
        /// An extended rule for one car class and model: in its area a free quarter hour; on workdays
        /// the first two hours for 5, then 3 an hour, at most 30 a day; on other days 1 an hour. The
        /// park's holidays make Wednesday the 16th a rest day.
        /// </summary>
        [Fact]
        public void Extended_rule_stored_through_the_services_prices_a_stay_as_worked_out_by_hand()
        {
            ParkCarTypeFeeRuleEX carTypeRule = new ParkCarTypeFeeRuleEX { ParkingID = PKID, FeeRuleDes = "月保车", CarModelId = "M1", CarTypeId = "T1" };
            Assert.True(ParkCarTypeFeeRuleEXServices.Add(carTypeRule));
            // As AreaFeeRuleEditWin: the area rule, then its periods and each period's sub periods.
            ParkAreaFeeRuleEX areaRule = new ParkAreaFeeRuleEX { RecordID = GuidGenerator.GetGuidString(), CarTypeFeeRuleID = carTypeRule.RecordID, PKAreaID = "A1", FreeTime = 15 };
            Assert.True(ParkAreaFeeRuleEXServices.Add(areaRule));
            ParkFeeRuleEXTimePeriod workday = new ParkFeeRuleEXTimePeriod { ParkAreaFeeRuleID = areaRule.RecordID, TimePeriodName = "工作日收费", AvailableRange = AvailableRange.工作日收费,
                StartTime = "00:00:00", EndTime = "00:00:00", MaxFee = 30, UnitTimePeriod = 60, UnitFee = 3 };
            ParkFeeRuleEXTimePeriodServices.Add(workday);
            ParkFeeRuleEXSubTimePeriodServices.Add(new ParkFeeRuleEXSubTimePeriod { AreaTimePeriodID = workday.RecordID, TimePeriod = "02:00:00", Fee = 5 });
            ParkFeeRuleEXTimePeriodServices.Add(new ParkFeeRuleEXTimePeriod { ParkAreaFeeRuleID = areaRule.RecordID, TimePeriodName = "非工作日收费", AvailableRange = AvailableRange.非工作日收费,
                StartTime = "00:00:00", EndTime = "00:00:00", UnitTimePeriod = 60, UnitFee = 1 });
            Assert.True(ParkHolidayDateServices.Add(new ParkHolidayDate { ParkingID = PKID, HolidayDate = "2026-12-16", ContainSaturday = true, ContainSunday = true, ExcludeDate = "" }));

            // As FeeRuleExSettingControl's test button: the stored area rule with its car-class rule attached.
            ParkCarTypeFeeRuleEX storedCarTypeRule = ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByParkingID(PKID).Single();
            ParkAreaFeeRuleEX rule = ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByCarTypeFeeRuleID(storedCarTypeRule.RecordID).Find(a => a.PKAreaID == "A1");
            rule.CarTypeFeeRuleEX = storedCarTypeRule;
            FeeRulePlugin plugin = new FeeRulePlugin(PKID);
            Func<DateTime, DateTime, decimal> amount = (t1, t2) => plugin.GetAmount(rule, false, t1, t2, true, true);

            Assert.Equal(0m, amount(At(14, 10), At(14, 10, 10)));
            Assert.Equal(5m + 2 * 3m, amount(At(14, 10), At(14, 14)));
            // 20 hours: 5 + 18 * 3 = 59, capped at 30.
            Assert.Equal(30m, amount(At(14, 8), At(15, 4)));
            // The holiday (a Wednesday) and a Saturday at the other days' rate.
            Assert.Equal(2m, amount(At(16, 10), At(16, 12)));
            Assert.Equal(2m, amount(At(19, 10), At(19, 12)));
            Assert.Equal(5m, amount(At(17, 10), At(17, 12)));
        }

        /// <summary>
        /// A classic rule as FeeRuleEditWin stores it: the day period (first detail) and the night
        /// period (second detail).
        /// </summary>
        private static ParkFeeRule ClassicRule(FeeType feeType, ParkFeeRuleDetail first, ParkFeeRuleDetail last)
        {
            ParkFeeRule rule = new ParkFeeRule { RuleName = "测试", FeeType = (int)feeType, AreaID = "A1", CarTypeID = "T1", CarModelID = "M1" };
            rule.FeeRuleDetails.Add(first);
            rule.FeeRuleDetails.Add(last);
            Assert.True(ParkFeeRuleServices.Add(rule));
            return rule;
        }

        [Fact]
        public void Classic_rule_test_fee_day_and_night_periods_and_the_loops_of_a_24_hour_rule()
        {
            // Day 08:00-20:00: 15 free minutes, the first hour 5, then 2 a half hour, at most 20.
            // Night 20:00-08:00: 1 an hour, at most 5.
            ParkFeeRule dayNight = ClassicRule(FeeType.DayNight,
                new ParkFeeRuleDetail { StartTime = "08:00", EndTime = "20:00", FreeTime = 15, FirstTime = 60, FirstFee = 5, Loop1PerTime = 30, Loop1PerFee = 2, Limit = 20 },
                new ParkFeeRuleDetail { StartTime = "20:00", EndTime = "08:00", Loop1PerTime = 60, Loop1PerFee = 1, Limit = 5 });
            Assert.Equal(0m, ParkFeeRuleServices.TestCalculateFee(At(14, 10), At(14, 10, 10), dayNight.FeeRuleID));
            Assert.Equal(5m + 2 * 2m, ParkFeeRuleServices.TestCalculateFee(At(14, 10), At(14, 12), dayNight.FeeRuleID));
            // 10 day hours: 5 + 18 * 2 = 41, capped at 20; then 2 night hours.
            Assert.Equal(20m + 2m, ParkFeeRuleServices.TestCalculateFee(At(14, 10), At(14, 22), dayNight.FeeRuleID));
            // The night's cap, and the day period started over the next morning.
            Assert.Equal(20m + 5m + 5m, ParkFeeRuleServices.TestCalculateFee(At(14, 10), At(15, 9), dayNight.FeeRuleID));

            // 24 hours: the first hour 5, 2 an hour up to the third hour, then 1 an hour, at most 15 a day.
            ParkFeeRule hours = ClassicRule(FeeType.Hour24,
                new ParkFeeRuleDetail { StartTime = "00:00", EndTime = "00:00", FirstTime = 60, FirstFee = 5, Loop1PerTime = 60, Loop1PerFee = 2, Loop2Start = 180, Loop2PerTime = 60, Loop2PerFee = 1, Limit = 15 },
                new ParkFeeRuleDetail());
            Assert.Equal(5m + 2 * 2m + 2 * 1m, ParkFeeRuleServices.TestCalculateFee(At(14, 10), At(14, 15), hours.FeeRuleID));
            // 30 hours: the first 24 capped at 15, the next 6 priced from the first hour again (5 + 4 + 3).
            Assert.Equal(15m + 12m, ParkFeeRuleServices.TestCalculateFee(At(14, 10), At(15, 16), hours.FeeRuleID));

            // Stored and read back by park as FeeRuleSettingControl lists them, day period first.
            ParkAreaServices.Add(new ParkArea { AreaID = "A1", PKID = PKID, AreaName = "地面" });
            List<ParkFeeRule> listed = ParkFeeRuleServices.QueryParkFeeRuleByParkingId(PKID);
            Assert.Equal(2, listed.Count);
            Assert.Equal(new[] { "08:00", "20:00" }, listed.Single(r => r.FeeRuleID == dayNight.FeeRuleID).FeeRuleDetails.Select(d => d.StartTime));
            Assert.True(ParkFeeRuleServices.Delete(hours.FeeRuleID));
            Assert.Single(ParkFeeRuleServices.QueryFeeRules(PKID, "T1", "M1"));
        }

        [Fact]
        public void Grant_added_with_owner_and_plate_then_renewed_topped_up_and_batch_renewed()
        {
            ParkCarType monthly = new ParkCarType { PKID = PKID, CarTypeName = "月租车", BaseTypeID = BaseCarType.MonthlyCar, Amount = 200 };
            Assert.True(ParkCarTypeServices.Add(monthly));
            // As CarInfoEditWin: a new owner, plate and grant saved together.
            BaseEmployee employee = new BaseEmployee { EmployeeID = GuidGenerator.GetGuidString(), EmployeeName = "张三", MobilePhone = "13800000000", RegTime = DateTime.Now, VID = "V1" };
            EmployeePlate plate = new EmployeePlate { PlateID = GuidGenerator.GetGuidString(), EmployeeID = employee.EmployeeID, PlateNo = "粤A12345", Color = PlateColor.Blue };
            ParkGrant grant = new ParkGrant { PKID = PKID, CarTypeID = monthly.CarTypeID, CarModelID = "M1", BeginDate = At(1, 0), EndDate = At(31, 23, 59), PKLot = "", PKLotNum = 1, GateID = "" };
            Assert.True(ParkGrantServices.Add(employee, plate, grant));
            // Saving the edited grant again updates the same rows.
            employee.EmployeeName = "张三丰";
            Assert.True(ParkGrantServices.Add(employee, plate, grant));

            ParkGrantView view = ParkGrantServices.QueryParkGrantView(PKID, "A123", "").Single();
            Assert.Equal(new object[] { grant.GID, "粤A12345", "张三丰", BaseCarType.MonthlyCar }, new object[] { view.GID, view.PlateNo, view.EmployeeName, view.BaseCarType });
            Assert.Empty(ParkGrantServices.QueryParkGrantView(PKID, "", "李四"));
            string err = "";
            Assert.Equal(plate.PlateID, EmployeePlateServices.GetEmployeePlateNumberByPlateNumber("粤A12345", ref err).PlateID);

            // MonthChargeWin: one month more, booked as an order of the grant.
            DateTime newEnd = At(31, 0).AddMonths(1).AddDays(1).AddSeconds(-1);
            Assert.True(ParkGrantServices.RenewalsOrRecharge(grant.GID, 1, 200m, "admin", At(1, 0), newEnd));
            Assert.Equal(newEnd, ParkGrantServices.QueryByParkingAndPlateNumber(PKID, "粤A12345").EndDate);
            // ValueCarChargeWin: a top-up and a refund change the plate's balance.
            Assert.True(ParkGrantServices.RenewalsOrRecharge(grant.GID, 0, 50m, "admin", DateTime.Now, DateTime.Now.AddYears(1)));
            Assert.True(ParkGrantServices.RenewalsOrRecharge(grant.GID, 0, -20m, "admin", DateTime.Now, DateTime.Now.AddYears(1)));
            Assert.Equal(30m, EmployeePlateServices.Query(plate.PlateID).Balance);
            List<object[]> orders = TestDatabase.Query("select OrderType,Amount,NewMoney from ParkOrder where TagID=@p0 order by ID", grant.GID);
            Assert.Equal(new[] { "2 200.00 0.00", "4 50.00 50.00", "4 -20.00 30.00" }, orders.Select(o => string.Join(" ", o)));

            // MonthListChargeWin: the same end date for every selected grant, no order.
            Assert.True(ParkGrantServices.UpdateEndTime(new List<ParkGrant> { new ParkGrant { GID = grant.GID, EndDate = At(31, 0).AddYears(1) } }));
            Assert.Equal(At(31, 0).AddYears(1), ParkGrantServices.QueryParkGrantView(PKID, "", "张").Single().EndDate);
            Assert.Equal(3, TestDatabase.Query("select ID from ParkOrder").Count);
        }

        [Fact]
        public void Class_saved_as_temp_car_is_counted_as_temporary_by_the_dashboard_and_the_statistics()
        {
            // As CarTypeEditWin saves 临时车; the dashboard and the statistics read base type 3 as temporary.
            ParkCarType temp = new ParkCarType { PKID = PKID, CarTypeName = "临时车", BaseTypeID = BaseCarType.Temp };
            Assert.True(ParkCarTypeServices.Add(temp));
            TestDatabase.Query(@"insert into ParkIORecord(RecordID,PlateNumber,EntranceTime,CarTypeID,ParkingID,IsExit,DataStatus)
                values('IO1','粤B88888',@p0,@p1,@p2,0,0)", At(14, 9), temp.CarTypeID, PKID);

            Assert.Equal(3, ParkIORecordServices.QueryIORecordIds(At(14, 0), At(15, 0), PKID, false).Single().BaseTypeID);
            Assert.Equal("3:1", ParkIORecordServices.GetInCardTypeByParkingID(PKID, At(14, 0), At(15, 0)).Select(k => k.KeyName + ":" + k.Key_Value).Single());
        }

        [Fact]
        public void Rate_of_a_car_in_the_park_less_its_derate_and_nothing_left_after_settling()
        {
            // The classic day rule (no night: a 24-hour period): the first hour 5, then 2 an hour.
            ParkFeeRule rule = ClassicRule(FeeType.Hour24,
                new ParkFeeRuleDetail { StartTime = "00:00", EndTime = "00:00", FirstTime = 60, FirstFee = 5, Loop1PerTime = 60, Loop1PerFee = 2 }, new ParkFeeRuleDetail());
            TestDatabase.Query(@"insert into ParkIORecord(RecordID,PlateNumber,EntranceTime,CarTypeID,CarModelID,AreaID,ParkingID,IsExit,DataStatus)
                values('IO1','粤B88888',@p0,'T1','M1','A1',@p1,0,0)", At(14, 9), PKID);
            TestDatabase.Query(@"insert into ParkCarDerate(CarDerateID,PlateNumber,IORecordID,FreeMoney,FreeTime,Status,CreateTime,PKID,DataStatus)
                values('CD1','粤B88888','IO1',3,0,1,@p0,@p1,0)", At(14, 10), PKID);

            // As MonthChargeWin: priced up to now (12:00), 3 hours = 9, less the derate's 3.
            ResultAgs result = RateProcesser.VerificationAndGetRateResult("粤B88888", "A1", At(14, 12), null);
            Assert.Equal(new[] { 9m, 3m, 6m }, new[] { result.Rate.Amount, result.Rate.DiscountAmount, result.Rate.UnPayAmount });
            Assert.Equal("CD1", result.Carderates.Single().CarDerateID);

            // Settling: the derate used and the order booked with the priced total; then nothing is due.
            foreach (ParkCarDerate c in result.Carderates)
            {
                ParkCarDerateServices.UpadteFreeTime(c);
            }
            TestDatabase.Query("insert into ParkOrder(RecordID,TagID,Status,CashTime,CashMoney,DataStatus) values('O1','IO1',1,@p0,@p1,0)", result.Rate.CashTime, result.Rate.CashMoney);
            ResultAgs after = RateProcesser.VerificationAndGetRateResult("粤B88888", "A1", At(14, 12), null);
            Assert.Equal(0m, after.Rate.UnPayAmount);
            Assert.Empty(after.Carderates);
            // An hour later only the new hour is due.
            Assert.Equal(2m, RateProcesser.VerificationAndGetRateResult("粤B88888", "A1", At(14, 13), null).Rate.UnPayAmount);
            Assert.Null(RateProcesser.VerificationAndGetRateResult("粤C00000", "A1", At(14, 13), null).Rate);
        }

        [Fact]
        public void Cars_imported_from_an_xlsx_sheet_each_get_an_owner_plate_and_grant()
        {
            // The sheet CarImportWin reads: a header row, then a car a row; dates as date cells.
            string path = Path.Combine(Path.GetTempPath(), "cars-import.xlsx");
            XSSFWorkbook book = new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("车辆");
            ICellStyle date = book.CreateCellStyle();
            date.DataFormat = book.CreateDataFormat().GetFormat("yyyy-mm-dd");
            object[][] rows =
            {
                new object[] { "车主姓名", "车主电话", "车牌号", "余额", "有效开始日期", "有效结束日期" },
                new object[] { "李四", "13900000001", "粤A20001", 100d, At(1, 0), At(1, 0).AddYears(1) },
                new object[] { "王五", "13900000002", "粤A20002", 0d, At(2, 0), At(2, 0).AddMonths(6) }
            };
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    ICell cell = row.CreateCell(c);
                    if (rows[r][c] is DateTime)
                    {
                        cell.SetCellValue((DateTime)rows[r][c]);
                        cell.CellStyle = date;
                    }
                    else if (rows[r][c] is double)
                    {
                        cell.SetCellValue((double)rows[r][c]);
                    }
                    else
                    {
                        cell.SetCellValue((string)rows[r][c]);
                    }
                }
            }
            using (FileStream file = File.Create(path))
            {
                book.Write(file);
            }
            // 王五's plate is known already: the import gives it to the new owner and keeps its key.
            EmployeePlate known = new EmployeePlate { PlateID = GuidGenerator.GetGuidString(), PlateNo = "粤A20002", Balance = 7 };
            Assert.True(ParkGrantServices.Add(new BaseEmployee { EmployeeID = GuidGenerator.GetGuidString(), EmployeeName = "旧车主" }, known,
                new ParkGrant { PKID = "PK-OTHER", BeginDate = At(1, 0), EndDate = At(2, 0) }));

            // As CarImportWin.DoTask, row by row, into the class and model picked in the window.
            foreach (DataRow dr in ExcelHelperEx.ImportFromExcelFirst(path).Rows)
            {
                BaseEmployee employee = new BaseEmployee { EmployeeID = GuidGenerator.GetGuidString(), EmployeeName = dr["车主姓名"].ToString(),
                    MobilePhone = dr["车主电话"].ToString(), RegTime = DateTime.Now, VID = "V1", EmployeeType = EmployeeType.ParkCar };
                string err = "";
                EmployeePlate plate = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(dr["车牌号"].ToString().ToPlateNo(), ref err)
                    ?? new EmployeePlate { PlateID = ApplicationServices.GetApplicationId(), PlateNo = dr["车牌号"].ToString().ToPlateNo(), Balance = dr["余额"].ToString().ToDecimal() };
                plate.EmployeeID = employee.EmployeeID;
                ParkGrant grant = new ParkGrant { PKID = PKID, PlateID = plate.PlateID, PlateNo = plate.PlateNo, CarTypeID = "T1", CarModelID = "M1", AreaIDS = "", GateID = "",
                    BeginDate = dr["有效开始日期"].GetDateTimeDefaultNull().Value, EndDate = dr["有效结束日期"].GetDateTimeDefaultNull().Value };
                Assert.True(ParkGrantServices.Add(employee, plate, grant));
            }
            File.Delete(path);

            List<ParkGrantView> grants = ParkGrantServices.QueryParkGrantView(PKID, "粤A2000", "").OrderBy(g => g.PlateNo).ToList();
            Assert.Equal(new[] { "粤A20001 李四 100.00 2027-12-01", "粤A20002 王五 7.00 2027-06-02" },
                grants.Select(g => g.PlateNo + " " + g.EmployeeName + " " + g.Balance.ToString("f2") + " " + g.EndDate.ToString("yyyy-MM-dd")));
            Assert.Equal(known.PlateID, grants[1].PlateID);
        }
    }
}
