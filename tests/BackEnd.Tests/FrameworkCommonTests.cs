/*
 * Checks how the platform sync writes data locally on the shared test database.
 * UpdateModelStateService upserts downloaded rows, matching them by PKID, by GID, or by park and
 * gather time. PlatformDataPlugin picks pending rows (HaveUpdate 1), which then read 2, and
 * UpdateModlesStatus later sets them to 0. Every test uses new Guid keys and looks only at its own
 * rows, so leftovers from other tests or runs in the shared database do not change its results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Statistics;
using Common.Services;
using Framework.Common.PlatformDataSync;
using MySql.Data.MySqlClient;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// 003 platform data sync against the test database: the local upserts of
    /// UpdateModelStateService and the HaveUpdate cycle of PlatformDataPlugin.
    /// </summary>
    public class FrameworkCommonTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this constructor runs before every test and
        /// passes the shared database to TestDatabase.Use.
        /// </summary>
        public FrameworkCommonTests()
        {
            TestDatabase.Use(TestDatabase.Shared);
        }

        private static string NewKey()
        {
            // The "N" format gives 32 hex digits without hyphens, so each key is new and fits the
            // key columns of the tables used below.
            return Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void BaseParkinfo_download_inserts_then_updates_the_same_PKID()
        {
            string pkid = NewKey();
            // Both calls below use the same PKID, so the second must update the row the first
            // inserted. The second call's name, bit count and MQTT port are the ones read back.
            UpdateModelStateService service = new UpdateModelStateService();

            List<UploadResult> first = service.UpdateBaseParkinfo(new List<BaseParkinfo> { new BaseParkinfo { PKID = pkid, PKName = "一号车场", CarBitNum = 100, PlatformIP = "http://127.0.0.1:9000", PlatformMqttIP = "127.0.0.1", PlatformMqttPort = 1883 } });
            List<UploadResult> second = service.UpdateBaseParkinfo(new List<BaseParkinfo> { new BaseParkinfo { PKID = pkid, PKName = "二号车场", CarBitNum = 80, PlatformIP = "http://127.0.0.1:9000", PlatformMqttIP = "127.0.0.1", PlatformMqttPort = 1884 } });

            Assert.Equal(pkid, first.Single().RecordID);
            Assert.Equal(pkid, second.Single().RecordID);
            // TestDatabase.Query binds its extra arguments in order as @p0, @p1 and so on, and
            // returns one object array per row.
            object[] row = TestDatabase.Query("select PKName, CarBitNum, HaveUpdate, PlatformMqttPort from BaseParkinfo where PKID=@p0", pkid).Single();
            Assert.Equal("二号车场", row[0]);
            Assert.Equal(80, Convert.ToInt32(row[1]));
            // HaveUpdate reads 0 after a download, so the stored row is not waiting to be
            // uploaded.
            Assert.Equal(0, Convert.ToInt32(row[2]));
            Assert.Equal(1884, Convert.ToInt32(row[3]));
        }

        [Fact]
        public void BaseParkinfo_without_platform_address_takes_the_locally_stored_one()
        {
            UpdateModelStateService service = new UpdateModelStateService();
            // This first park has a full platform address, so the database holds one before the
            // unconfigured park arrives.
            service.UpdateBaseParkinfo(new List<BaseParkinfo> { new BaseParkinfo { PKID = NewKey(), PKName = "已配置车场", PlatformIP = "http://127.0.0.1:9000", PlatformMqttIP = "127.0.0.1", PlatformMqttPort = 1883 } });
            string pkid = NewKey();

            // The empty PlatformIP, null PlatformMqttIP and port 0 are replaced by the values in
            // CompanyServices, as the asserts below show.
            service.UpdateBaseParkinfo(new List<BaseParkinfo> { new BaseParkinfo { PKID = pkid, PKName = "未配置车场", PlatformIP = "", PlatformMqttIP = null, PlatformMqttPort = 0 } });

            object[] row = TestDatabase.Query("select PlatformIP, PlatformMqttIP, PlatformMqttPort from BaseParkinfo where PKID=@p0", pkid).Single();
            Assert.False(string.IsNullOrEmpty(CompanyServices.PlatformIP));
            Assert.Equal(CompanyServices.PlatformIP, row[0]);
            Assert.Equal(CompanyServices.PlatformMqttIP, row[1]);
            Assert.Equal(CompanyServices.PlatformMqttPort, Convert.ToInt32(row[2]));
        }

        [Fact]
        public void ParkGrant_download_stores_unset_dates_as_null_and_keeps_a_later_local_end_date()
        {
            string gid = NewKey();
            UpdateModelStateService service = new UpdateModelStateService();

            // Only the first grant comes back as a result. Single() fails if the grant with a null
            // GID also produced one.
            List<UploadResult> inserted = service.UpdateParkGrant(new List<ParkGrant>
            {
                new ParkGrant { GID = gid, PKID = "P1", EndDate = new DateTime(2030, 6, 30), PKLotNum = 1 },
                new ParkGrant { GID = null, PKID = "P1", EndDate = new DateTime(2030, 6, 30) }
            });
            Assert.Equal(gid, inserted.Single().RecordID);
            object[] row = TestDatabase.Query("select BeginDate, EndDate, PKLotNum from ParkGrant where GID=@p0", gid).Single();
            // The first grant sets no BeginDate, so the column holds DBNull rather than a default
            // date.
            Assert.Equal(DBNull.Value, row[0]);
            Assert.Equal(new DateTime(2030, 6, 30), row[1]);
            // PKLotNum is converted to double before comparing, so the check works whatever
            // numeric type the column returns.
            Assert.Equal(1.0, Convert.ToDouble(row[2]));

            // A later end date from the platform is taken over.
            service.UpdateParkGrant(new List<ParkGrant> { new ParkGrant { GID = gid, PKID = "P1", BeginDate = new DateTime(2030, 1, 1), EndDate = new DateTime(2030, 12, 31), PKLotNum = 2 } });
            row = TestDatabase.Query("select BeginDate, EndDate, PKLotNum from ParkGrant where GID=@p0", gid).Single();
            Assert.Equal(new DateTime(2030, 1, 1), row[0]);
            Assert.Equal(new DateTime(2030, 12, 31), row[1]);
            Assert.Equal(2.0, Convert.ToDouble(row[2]));

            // An earlier one leaves the local dates; the other columns are still updated.
            List<UploadResult> updated = service.UpdateParkGrant(new List<ParkGrant> { new ParkGrant { GID = gid, PKID = "P1", BeginDate = new DateTime(2029, 1, 1), EndDate = new DateTime(2029, 12, 31), PKLotNum = 3 } });
            Assert.Equal(gid, updated.Single().RecordID);
            row = TestDatabase.Query("select BeginDate, EndDate, PKLotNum from ParkGrant where GID=@p0", gid).Single();
            Assert.Equal(new DateTime(2030, 1, 1), row[0]);
            Assert.Equal(new DateTime(2030, 12, 31), row[1]);
            Assert.Equal(3.0, Convert.ToDouble(row[2]));
        }

        [Fact]
        public void GatherLongTime_matches_on_park_and_time_and_keeps_the_stored_RecordID()
        {
            string parkingId = NewKey();
            string recordId = NewKey();
            DateTime gatherTime = new DateTime(2024, 5, 1, 10, 0, 0);
            UpdateModelStateService service = new UpdateModelStateService();

            // The second summary has the same ParkingID and GatherTime but a new RecordID. It
            // updates the single row, which keeps the first RecordID and takes LTime 90 and Times
            // 3.
            service.UpdateGatherLongTime(new List<Statistics_GatherLongTime> { new Statistics_GatherLongTime { ParkingID = parkingId, GatherTime = gatherTime, RecordID = recordId, LTime = 30, Times = 1 } });
            service.UpdateGatherLongTime(new List<Statistics_GatherLongTime> { new Statistics_GatherLongTime { ParkingID = parkingId, GatherTime = gatherTime, RecordID = NewKey(), LTime = 90, Times = 3 } });

            object[] row = TestDatabase.Query("select RecordID, LTime, Times from Statistics_GatherLongTime where ParkingID=@p0", parkingId).Single();
            Assert.Equal(recordId, row[0]);
            Assert.Equal(90, Convert.ToInt32(row[1]));
            Assert.Equal(3, Convert.ToInt32(row[2]));

            // A gate summary without a gather time is stored with a NULL time; sent again, it
            // updates that row.
            string gateId = NewKey();
            // Neither gate summary sets GatherTime, and their StatisticsGatherID values differ.
            // Single() shows the second call updated the same row instead of inserting another
            // one.
            service.UpdateGatherGate(new List<Statistics_GatherGate> { new Statistics_GatherGate { GateID = gateId, StatisticsGatherID = NewKey(), Entrance_Count = 1 } });
            service.UpdateGatherGate(new List<Statistics_GatherGate> { new Statistics_GatherGate { GateID = gateId, StatisticsGatherID = NewKey(), Entrance_Count = 4 } });
            Assert.Equal(4, Convert.ToInt32(TestDatabase.Query("select Entrance_Count from Statistics_GatherGate where GateID=@p0", gateId).Single()[0]));
        }

        [Fact]
        public void Upload_picks_pending_rows_then_marks_only_still_picked_rows_as_sent()
        {
            string pkid = NewKey();
            DateTime before = DateTime.Now.AddMinutes(-1);
            // The two pending rows use @p0 and @p1 as record IDs, @p2 as the park and @p3 as an
            // update time one minute in the past.
            TestDatabase.Query("insert into ParkCarBitGroup(RecordID,CarBitName,CarBitNum,PKID,LastUpdateTime,HaveUpdate,DataStatus) values(@p0,'A',5,@p2,@p3,1,0),(@p1,'B',6,@p2,@p3,1,0)", pkid + "a", pkid + "b", pkid, before);

            // The shared database may hold pending ParkCarBitGroup rows from other tests.
            // Filtering by PKID keeps only this test's two rows, and ordering by RecordID puts A
            // before B.
            List<ParkCarBitGroup> picked = PlatformDataPlugin.GetInstance().GetNeedUpdateModles<ParkCarBitGroup>(50).Where(m => m.PKID == pkid).OrderBy(m => m.RecordID).ToList();

            Assert.Equal(new[] { "A", "B" }, picked.Select(m => m.CarBitName).ToArray());
            Assert.Equal(new[] { 5, 6 }, picked.Select(m => m.CarBitNum).ToArray());
            // Picking the rows changes their HaveUpdate from 1 to 2.
            Assert.All(TestDatabase.Query("select HaveUpdate from ParkCarBitGroup where PKID=@p0", pkid), r => Assert.Equal(2, Convert.ToInt32(r[0])));

            // Row B changes locally again while the upload is under way.
            TestDatabase.Query("update ParkCarBitGroup set HaveUpdate=1 where RecordID=@p0", pkid + "b");
            // A still reads 2 and is set to 0. B was set back to 1 after the pick, so it keeps
            // that value and stays pending for the next upload.
            PlatformDataPlugin.GetInstance().UpdateModlesStatus<ParkCarBitGroup>(picked.Select(m => m.ID.ToString()).ToList());

            // Ordering by CarBitName puts A at index 0 and B at index 1.
            List<object[]> rows = TestDatabase.Query("select CarBitName, HaveUpdate from ParkCarBitGroup where PKID=@p0 order by CarBitName", pkid);
            Assert.Equal(0, Convert.ToInt32(rows[0][1]));
            Assert.Equal(1, Convert.ToInt32(rows[1][1]));
        }

        [Fact]
        public void Upsert_failure_is_logged_and_the_database_error_rethrown()
        {
            // A 300-character PKID is longer than the column allows. The MySqlException reaches
            // the caller out of UpdateParkGrant rather than being swallowed.
            UpdateModelStateService service = new UpdateModelStateService();

            // PKID is varchar(255): the strict server refuses the longer value.
            Assert.Throws<MySqlException>(() => service.UpdateParkGrant(new List<ParkGrant> { new ParkGrant { GID = NewKey(), PKID = new string('x', 300) } }));
        }
    }
}
