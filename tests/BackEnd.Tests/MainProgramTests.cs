using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using Common.Core.Security;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using MySql.Data.MySqlClient;
using ParkSettingManage.Controls.CarManageSetting;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The main program (006) with its own code where it runs without WPF: the database its login screen
    /// creates from the program's resource, the classic fee rule as its edit window stores it, and the
    /// park settings page's save.
    /// </summary>
    public class MainProgramTests
    {
        /// <summary>
        /// As LoginControl's create-database: SmartSystem.sql read from the program's WPF resources,
        /// decoded as gb2312 and run as one command on an empty database, creates every table it names.
        /// </summary>
        [Fact]
        public void Create_database_runs_the_programs_own_script_and_makes_every_table()
        {
            Assembly program = Assembly.Load("ParkSettingManage");
            byte[] bytes = null;
            using (ResourceReader reader = new ResourceReader(program.GetManifestResourceStream("ParkSettingManage.g.resources")))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    if ((string)entry.Key == "updatedb/smartsystem.sql")
                    {
                        MemoryStream stream = new MemoryStream();
                        ((Stream)entry.Value).CopyTo(stream);
                        bytes = stream.ToArray();
                    }
                }
            }
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string script = Encoding.GetEncoding("gb2312").GetString(bytes);

            string created = TestDatabase.Create("created", script.Trim(), "CHARACTER SET utf8 COLLATE utf8_general_ci");
            using (MySqlConnection cnn = new MySqlConnection(created))
            {
                cnn.Open();
                MySqlCommand count = new MySqlCommand("select count(*) from information_schema.TABLES where TABLE_SCHEMA=@db", cnn);
                count.Parameters.AddWithValue("@db", cnn.Database);
                int named = script.Split("CREATE TABLE IF NOT EXISTS").Length - 1;
                Assert.True(named > 60);
                Assert.Equal(named, Convert.ToInt32(count.ExecuteScalar()));
            }
        }

        /// <summary>
        /// FeeRuleEditWin saves its ParkFeeRuleView through ToParkFeeRule, FeeRuleSettingControl reads it
        /// back with ToParkFeeRuleView: every field comes back, and TestFeeWin prices a stay over the stored
        /// day and night periods.
        /// </summary>
        [Fact]
        public void Classic_rule_saved_from_its_view_reads_back_the_same_and_prices_a_stay()
        {
            TestDatabase.UseFresh("main");
            ParkAreaServices.Add(new ParkArea { AreaID = "A1", PKID = "PK-MAIN", AreaName = "地面" });
            ParkFeeRuleView view = new ParkFeeRuleView
            {
                RuleName = "白天夜间", FeeType = FeeType.DayNight, ParkingID = "PK-MAIN", AreaID = "A1", CarTypeID = "T1", CarModelID = "M1",
                FirstStartTime = "08:00", FirstEndTime = "20:00", FirstSupplement = 1, FirstLimit = 20, FirstFreeTime = 15, FirstFirstTime = 60,
                FirstFirstFee = 5, FirstLoop1PerTime = 30, FirstLoop1PerFee = 2, FirstLoop2Start = 600, FirstLoop2PerTime = 60, FirstLoop2PerFee = 1,
                LastStartTime = "20:00", LastEndTime = "08:00", LastLimit = 5, LastLoop1PerTime = 60, LastLoop1PerFee = 1
            };
            Assert.True(ParkFeeRuleServices.Add(view.ToParkFeeRule()));

            ParkFeeRuleView stored = ParkFeeRuleServices.QueryFeeRules("PK-MAIN", "T1", "M1").Single().ToParkFeeRuleView();
            // Every field the window set (the keys and display names it leaves empty are made on save and load);
            // ParkingID is set again at each save, the rule belongs to the park through its area.
            foreach (PropertyInfo p in typeof(ParkFeeRuleView).GetProperties().Where(p => p.GetValue(view) != null && p.Name != "ParkingID"))
            {
                Assert.True(Equals(p.GetValue(view), p.GetValue(stored)), p.Name);
            }
            // 10:00-12:00: the first hour 5, then 2 a half hour.
            DateTime day = new DateTime(2026, 12, 14);
            Assert.Equal(9m, ParkFeeRuleServices.TestCalculateFee(day.AddHours(10), day.AddHours(12), stored.FeeRuleID));
        }

        /// <summary>
        /// ParkingManageControl: the park's settings edited on a copy and saved are what the next login loads.
        /// </summary>
        [Fact]
        public void Park_settings_saved_are_loaded_at_the_next_login()
        {
            TestDatabase.UseFresh("main");
            string error;
            Assert.True(CompanyServices.InitSystemDefaultCompanyCS("阳光小区", "阳光物业", "admin", "888888", Path.Combine(AppContext.BaseDirectory, "SystemModule.xml"), out error));
            BaseParkinfo park = ParkingServices.QueryAllParking().Single();

            BaseParkinfo model = new BaseParkinfo();
            CloneUtil.Clone(model, park);
            model.PKName = "阳光停车场";
            model.CarBitNum = 120;
            model.CarBitNumLeft = 30;
            model.ImagePath = "D:\\Images";
            model.PlatformIP = "http://127.0.0.1:8090";
            model.PlatformMqttPort = 1883;
            Assert.True(ParkingServices.Update(model));

            BaseParkinfo loaded = ParkingServices.QueryAllParking().Single();
            Assert.Equal(new object[] { park.PKID, "阳光停车场", 120, 30, "D:\\Images", "http://127.0.0.1:8090", 1883, park.VID },
                new object[] { loaded.PKID, loaded.PKName, loaded.CarBitNum, loaded.CarBitNumLeft, loaded.ImagePath, loaded.PlatformIP, loaded.PlatformMqttPort, loaded.VID });
        }

        /// <summary>
        /// The update check's download (CheckAPPUpdateTask.StartUpdate) against a folder served over HTTP on
        /// this machine: the package lands beside the program as tempAppupdate.exe with the same bytes. Reading
        /// the manifest shows its answer through ShareData.MainWindow, which can't run here.
        /// </summary>
        [Fact]
        public void Update_task_downloads_the_package_beside_the_program()
        {
            byte[] package = new byte[5000];
            new Random(22).NextBytes(package);
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add(prefix);
            server.Start();
            new Thread(() =>
            {
                // The task's length probe drops its connection unread, and Close ends GetContext.
                while (server.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = server.GetContext();
                        context.Response.ContentLength64 = package.Length;
                        context.Response.OutputStream.Write(package, 0, package.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();

            string landed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tempAppupdate.exe");
            // The second run resumes a download broken off after 1000 bytes; this server ignores
            // the range and sends the whole package again.
            foreach (int leftover in new[] { 0, 1000 })
            {
                File.Delete(landed);
                if (leftover > 0)
                {
                    File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tempAppupdate.downloading"), package.Take(leftover).ToArray());
                }
                new ParkSettingManage.Task.CheckAPPUpdateTask().StartUpdate(prefix + "ParkSettingManageSetup.exe");
                for (int i = 0; i < 100 && !File.Exists(landed); i++)
                {
                    Thread.Sleep(100);
                }

                Assert.Equal(package, File.ReadAllBytes(landed));
            }
            server.Close();
            File.Delete(landed);
        }
    }
}
