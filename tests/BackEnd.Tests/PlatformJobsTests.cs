/*
 * Runs the platform data-sync jobs against a local HTTP server process and an MQTT broker on
 * loopback, then checks what they leave in the test database and in the server's data folder. The
 * collection fixture starts the server once for all these tests, with a temporary data folder and
 * a free port. Each test seeds the server's answers by writing JSON files under that folder. It
 * then attaches a handler to a job singleton's progress event, starts the job, and polls with
 * WaitFor until a final event arrives. Afterwards it reads rows through Scalar and the server's
 * records under confirmed/ and uploaded/ through ReadKept and KeysOf.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Common.Core.Helpers;
using Common.DataAccess;
using Framework.Common.Model;
using Framework.Common.PlatformDataSync;
using MQTTnet;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The platform jobs share singletons and write the synced tables of the one test database,
    /// so they run alone, after the other tests.
    /// </summary>
    [CollectionDefinition("PlatformJobs", DisableParallelization = true)]
    public class PlatformJobsCollection : ICollectionFixture<PlatformServerFixture>
    {
    }

    /// <summary>
    /// Starts stubs/PlatformServer on a free loopback port with an empty data folder, and points
    /// the data access layer at BACKEND_TEST_DB.
    /// </summary>
    public class PlatformServerFixture : IDisposable
    {
        /// <summary>
        /// The server process, which Dispose kills.
        /// </summary>
        private readonly Process _Process;

        public PlatformServerFixture()
        {
            // Set before any job runs, so reads and writes both go to the one database named by
            // BACKEND_TEST_DB.
            SystemDefaultConfig.ReadConnectionString = Environment.GetEnvironmentVariable("BACKEND_TEST_DB");
            SystemDefaultConfig.WriteConnectionString = SystemDefaultConfig.ReadConnectionString;
            // A fresh folder for each fixture, so answer files and records from earlier runs are
            // never seen.
            DataFolder = Path.Combine(Path.GetTempPath(), "platform-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            // Port 0 lets the OS pick a free loopback port. The listener is stopped at once, so
            // the server can bind the same number.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Url = "http://127.0.0.1:" + port;

            // tests/BackEnd.Tests/bin/<cfg>/<tfm>/ -> stubs/PlatformServer/bin/<cfg>/net10.0/
            DirectoryInfo tfm = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // Five Parent steps climb from <tfm> through <cfg>, bin, BackEnd.Tests and tests to
            // the root. tfm.Parent.Name then reuses <cfg>, so the server built in the same
            // configuration is run.
            string root = tfm.Parent.Parent.Parent.Parent.Parent.FullName;
            string dll = Path.Combine(root, "stubs", "PlatformServer", "bin", tfm.Parent.Name, "net10.0", "PlatformServer.dll");
            // The server receives its port and data folder as the two arguments after the dll
            // path.
            ProcessStartInfo psi = new ProcessStartInfo("dotnet");
            psi.ArgumentList.Add(dll);
            psi.ArgumentList.Add(port.ToString());
            psi.ArgumentList.Add(DataFolder);
            psi.RedirectStandardOutput = true;
            psi.UseShellExecute = false;
            _Process = Process.Start(psi);
            // Standard output is redirected and drained by an empty handler, so the child process
            // never stalls on a full pipe buffer.
            _Process.OutputDataReceived += (s, e) => { };
            _Process.BeginOutputReadLine();
            // The constructor returns only once a TCP connection to the port succeeds. After 60
            // seconds WaitFor throws a TimeoutException instead.
            PlatformJobsTests.WaitFor(() =>
            {
                try
                {
                    using (TcpClient c = new TcpClient("127.0.0.1", port))
                    {
                        return true;
                    }
                }
                catch (SocketException)
                {
                    return false;
                }
            }, "PlatformServer 未启动");
        }

        /// <summary>
        /// The platform address as callers give it (CompanyServices.PlatformIP).
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// The stand-in's data folder.
        /// </summary>
        public string DataFolder { get; private set; }

        public void Dispose()
        {
            // The process is killed and waited for before its data folder is deleted recursively.
            _Process.Kill();
            _Process.WaitForExit();
            Directory.Delete(DataFolder, true);
        }
    }

    /// <summary>
    /// 003's platform jobs, each started as its callers start it, against the platform stand-in
    /// and the mosquitto broker on 127.0.0.1:1883 that tests/run.sh starts.
    /// </summary>
    [Collection("PlatformJobs")]
    public class PlatformJobsTests
    {
        private const string MqttHost = "127.0.0.1";
        private const int MqttPort = 1883;

        private readonly PlatformServerFixture _Platform;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own first eight hex
        /// digits of a GUID. Appended to keys and proxy numbers, they keep rows and folders from
        /// colliding in the shared database.
        /// </summary>
        private readonly string _Tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public PlatformJobsTests(PlatformServerFixture platform)
        {
            _Platform = platform;
        }

        [Fact]
        public void FullDownload_FillsTablesFromPlatformAndReportsProgressTo100()
        {
            string proxy = "FULL" + _Tag;
            // Each table's rows are served from a file named after it under the proxy's folder.
            WriteData(proxy + "/BaseParkinfo.json", new[] { new { PKID = "PK" + _Tag, PKName = "一号停车场", PKNo = "1", VID = "V" + _Tag, LastUpdateTime = DateTime.Now } });
            WriteData(proxy + "/ParkArea.json", new[] { new { AreaID = "A" + _Tag, AreaName = "地面", PKID = "PK" + _Tag, LastUpdateTime = DateTime.Now } });
            WriteData(proxy + "/ParkGate.json", new[]
            {
                new { GateID = "G1" + _Tag, GateName = "东门", BoxID = "B" + _Tag, IoState = 1, LastUpdateTime = DateTime.Now },
                new { GateID = "G2" + _Tag, GateName = "西门", BoxID = "B" + _Tag, IoState = 2, LastUpdateTime = DateTime.Now }
            });

            List<double> progress = RunFullDownload(proxy);

            Assert.Equal(100, progress.Last());
            // Progress must never go down: sorting the list has to give back the same sequence.
            Assert.Equal(progress.OrderBy(p => p), progress);
            Assert.Equal("一号停车场", Scalar("select PKName from BaseParkinfo where PKID=@k", "PK" + _Tag));
            Assert.Equal("地面", Scalar("select AreaName from ParkArea where AreaID=@k", "A" + _Tag));
            Assert.Equal("西门", Scalar("select GateName from ParkGate where GateID=@k", "G2" + _Tag));
            // Rows downloaded from the platform keep HaveUpdate 0, so the upload job, which posts
            // rows with HaveUpdate 1, does not send them back.
            Assert.Equal("0", Scalar("select HaveUpdate from ParkGate where GateID=@k", "G1" + _Tag));

            // The door-access sequence stores its sets too.
            string channel = "CH" + _Tag;
            WriteData(channel + "/DoorArea.json", new[] { new { AreaID = "DA" + _Tag, AreaName = "一号楼", LastUpdateTime = DateTime.Now } });
            WriteData(channel + "/VisitorInfo.json", new[] { new { RecordID = "VI" + _Tag, PlateNumber = "粤B" + _Tag.Substring(0, 5), LastUpdateTime = DateTime.Now } });

            // With channel true the door-access sequence runs, reading its own tables from the
            // channel folder.
            Assert.Equal(100, RunFullDownload(channel, true).Last());
            Assert.Equal("一号楼", Scalar("select AreaName from DoorArea where AreaID=@k", "DA" + _Tag));
            Assert.Equal("粤B" + _Tag.Substring(0, 5), Scalar("select PlateNumber from VisitorInfo where RecordID=@k", "VI" + _Tag));
        }

        [Fact]
        public void IncrementalDownload_SavesLatestRowsAndConfirmsTheirKeys()
        {
            string proxy = "INC" + _Tag;
            // subCode 1000 marks the site as enabled, so the pass goes on to the rows under
            // latest/.
            WriteData(proxy + "/BaseVillage.whetherToExamine.json", new { subCode = "1000", subMsg = "已开通" });
            WriteData(proxy + "/latest/ParkGate.json", new[] { new { GateID = "G" + _Tag, GateName = "南门", LastUpdateTime = DateTime.Now } });
            WriteData(proxy + "/latest/ParkBlacklist.json", new[] { new { RecordID = "BL" + _Tag, PlateNumber = "粤B" + _Tag.Substring(0, 5), PKID = "PK" + _Tag, Status = 1, LastUpdateTime = DateTime.Now } });

            List<Tuple<string, string, double>> events = RunIncrementalPass(proxy);

            Assert.Equal(100, events.Last().Item3);
            Assert.Equal("南门", Scalar("select GateName from ParkGate where GateID=@k", "G" + _Tag));
            Assert.Equal("0", Scalar("select HaveUpdate from ParkBlacklist where RecordID=@k", "BL" + _Tag));
            // The server keeps confirmed keys per table under confirmed/. Finding the tagged keys
            // there shows the job confirmed each row it saved.
            Assert.Contains("G" + _Tag, ReadKept<string>("confirmed/ParkGate.json"));
            Assert.Contains("BL" + _Tag, ReadKept<string>("confirmed/ParkBlacklist.json"));
        }

        /// <summary>
        /// Before the platform enables the site only the village, company and park go up; after it
        /// is enabled ReStart asks again and every row with HaveUpdate 1 is posted and marked 0
        /// (ParkCardSuspendPlan, keyed Id, too), except the type the platform refuses. Start again leaves one loop: the replaced one runs
        /// no further cycle.
        /// </summary>
        [Fact]
        public void Upload_PostsChangedRowsAndMarksThemSent()
        {
            string proxy = "UP" + _Tag;
            // The site starts out not enabled. The ParkGate.upload.json file, with no proxy folder
            // in its path, answers ParkGate uploads with subCode 2001, so gate rows stay refused.
            WriteData(proxy + "/BaseVillage.whetherToExamine.json", new { subCode = "3001", subMsg = "未开通" });
            WriteData("ParkGate.upload.json", new { subCode = "2001", subMsg = "签名错误" });
            // Each seeded row carries HaveUpdate 1, the flag the upload posts and then resets.
            Execute("insert into BaseParkinfo (PKID, PKName, HaveUpdate, LastUpdateTime, DataStatus) values (@k, '二号停车场', 1, @t, 0)", "PK" + _Tag);
            Execute("insert into ParkBlacklist (RecordID, PKID, PlateNumber, HaveUpdate, LastUpdateTime, DataStatus, Status) values (@k, 'PK', '粤C12345', 1, @t, 0, 1)", "BL" + _Tag);
            Execute("insert into ParkGate (GateID, GateName, HaveUpdate, LastUpdateTime, DataStatus) values (@k, '北门', 1, @t, 0)", "G" + _Tag);
            Execute("insert into ParkCardSuspendPlan (RecordId, GrantID, HaveUpdate, LastUpdateTime, DataStatus) values (@k, 'GR', 1, @t, 0)", "SP" + _Tag);

            UploadBasedataTask task = UploadBasedataTask.GetInstance();
            List<Tuple<string, string, double, int>> events = new List<Tuple<string, string, double, int>>();
            // Each event keeps the id of the thread that raised it; the test uses it later to spot
            // events from the replaced loop.
            UploadBasedataTask.OnUploadProcessChangedEvent handler = (err, msg, p) =>
            {
                lock (events)
                {
                    events.Add(Tuple.Create(err, msg, p, Environment.CurrentManagedThreadId));
                }
            };
            task.OnUploadProcessChanged += handler;
            try
            {
                task.Start(_Platform.Url, proxy);
                // While the site is not enabled, BaseParkinfo is already posted and reset, but the
                // blacklist row is neither posted nor reset.
                WaitFor(() => Snapshot(events).Any(e => e.Item1 == "暂未开通平台管理功能"), "未收到未开通通知");
                Assert.Contains("PK" + _Tag, KeysOf("uploaded/BaseParkinfo.json", "PKID"));
                Assert.Equal("0", Scalar("select HaveUpdate from BaseParkinfo where PKID=@k", "PK" + _Tag));
                Assert.DoesNotContain("BL" + _Tag, KeysOf("uploaded/ParkBlacklist.json", "RecordID"));
                Assert.Equal("1", Scalar("select HaveUpdate from ParkBlacklist where RecordID=@k", "BL" + _Tag));

                // With the answer switched to 1000, ReStart makes the job ask whetherToExamine
                // again.
                WriteData(proxy + "/BaseVillage.whetherToExamine.json", new { subCode = "1000", subMsg = "已开通" });
                task.ReStart();
                WaitFor(() => Snapshot(events).Any(e => e.Item2 == "本次上传完成" && e.Item3 == 100), "上传未完成");

                // The last event came from the loop that the next Start replaces. Any later event
                // from that thread id would mean the old loop ran another cycle.
                int replaced = Snapshot(events).Last().Item4;
                int seen = Snapshot(events).Count;
                task.Start(_Platform.Url, proxy);
                Thread.Sleep(7000);
                Assert.DoesNotContain(Snapshot(events).Skip(seen), e => e.Item4 == replaced);
            }
            finally
            {
                // Runs even when an assertion fails, so the singleton neither keeps uploading nor
                // calls into this test's list during later tests.
                task.Stop();
                task.OnUploadProcessChanged -= handler;
            }
            // These checks run after Stop. The blacklist and suspend-plan rows were posted and
            // reset, while the refused ParkGate row keeps its flag.
            Assert.Contains("BL" + _Tag, KeysOf("uploaded/ParkBlacklist.json", "RecordID"));
            Assert.Equal("0", Scalar("select HaveUpdate from ParkBlacklist where RecordID=@k", "BL" + _Tag));
            Assert.Equal("0", Scalar("select HaveUpdate from ParkCardSuspendPlan where RecordId=@k", "SP" + _Tag));
            Assert.NotEqual("0", Scalar("select HaveUpdate from ParkGate where GateID=@k", "G" + _Tag));
        }

        [Fact]
        public void MqttLink_ReceivesOnProxyTopicAndSendsToServerTopic()
        {
            string proxy = "MQ" + _Tag;
            // A tagged topic, so only this test's reply reaches the subscriber.
            string serverTopic = "platform/" + _Tag;
            List<PlatformMqttReModel> received = new List<PlatformMqttReModel>();
            List<string> atPlatform = new List<string>();
            MqttClientServices services = MqttClientServices.GetInstance();
            MqttClientServices.MessageRecviedEvent handler = m =>
            {
                lock (received)
                {
                    received.Add(m);
                }
            };
            services.OnMessageRecvied += handler;
            // A second client plays the platform. It connects and subscribes before the services
            // start, so no reply is published before anyone listens.
            using (IMqttClient platform = new MqttClientFactory().CreateMqttClient())
            {
                platform.ApplicationMessageReceivedAsync += e =>
                {
                    lock (atPlatform)
                    {
                        atPlatform.Add(e.ApplicationMessage.ConvertPayloadToString());
                    }
                    return System.Threading.Tasks.Task.CompletedTask;
                };
                platform.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer(MqttHost, MqttPort).WithClientId("platform" + _Tag).Build()).Wait();
                platform.SubscribeAsync(serverTopic).Wait();
                try
                {
                    // The services then listen on the proxy number as their topic.
                    Assert.True(services.Start(MqttHost, MqttPort, proxy));
                    Assert.True(services.IsConnected);

                    // biz_content is JSON text escaped inside the notice; the services hand it on
                    // as the inner string, unparsed.
                    string notice = "{\"uuid\":\"U" + _Tag + "\",\"serverTopic\":\"" + serverTopic + "\",\"type\":\"ParkGate\",\"method\":\"update\",\"biz_content\":\"{\\\"GateID\\\":\\\"G1\\\"}\",\"needAnswer\":true}";
                    platform.PublishAsync(new MqttApplicationMessageBuilder().WithTopic(proxy).WithPayload(notice).Build()).Wait();
                    WaitFor(() => Snapshot(received).Count > 0, "未收到平台消息");
                    PlatformMqttReModel got = Snapshot(received)[0];
                    Assert.Equal("U" + _Tag, got.uuid);
                    Assert.Equal("ParkGate", got.type);
                    Assert.Equal("{\"GateID\":\"G1\"}", got.biz_content);
                    Assert.True(got.needAnswer);

                    // The answer copies serverTopic from the notice. Its arrival on that
                    // subscription shows that SendMessage publishes to the answer's serverTopic.
                    PlatformMqttReModel answer = new PlatformMqttReModel { uuid = got.uuid, serverTopic = got.serverTopic, type = got.type, method = got.method, biz_content = "ok" };
                    Assert.True(services.SendMessage(answer));
                    WaitFor(() => Snapshot(atPlatform).Count > 0, "平台未收到回复");
                    JObject sent = JObject.Parse(Snapshot(atPlatform)[0]);
                    Assert.Equal("U" + _Tag, (string)sent["uuid"]);
                    Assert.Equal("ok", (string)sent["biz_content"]);
                }
                finally
                {
                    // Only the handler is removed; the singleton's connection stays as it is.
                    services.OnMessageRecvied -= handler;
                }
            }
        }

        /// <summary>
        /// The incremental download asks whetherToExamine first; a site the platform has not enabled
        /// is told so and nothing is downloaded or confirmed.
        /// </summary>
        [Fact]
        public void IncrementalDownload_SiteNotEnabled_DownloadsNothing()
        {
            string proxy = "OFF" + _Tag;
            WriteData(proxy + "/BaseVillage.whetherToExamine.json", new { subCode = "3001", subMsg = "未开通" });
            WriteData(proxy + "/latest/ParkGate.json", new[] { new { GateID = "G" + _Tag, GateName = "后门", LastUpdateTime = DateTime.Now } });

            List<Tuple<string, string, double>> events = RunIncrementalPass(proxy);

            // Exactly one event arrives: the not-enabled message with empty text and progress 0.
            Assert.Equal(Tuple.Create("暂未开通平台管理功能", "", 0d), events.Single());
            Assert.Null(Scalar("select GateName from ParkGate where GateID=@k", "G" + _Tag));
            Assert.DoesNotContain("G" + _Tag, ReadKept<string>("confirmed/ParkGate.json"));
        }

        /// <summary>
        /// A set the platform answers with a subCode other than "1000" is skipped: not saved by the
        /// full download, and neither saved nor confirmed by the incremental one; the others go on.
        /// </summary>
        [Fact]
        public void Downloads_SetRefusedByPlatform_IsSkipped()
        {
            string proxy = "REF" + _Tag;
            WriteData(proxy + "/BaseVillage.whetherToExamine.json", new { subCode = "1000", subMsg = "已开通" });
            // These answers carry subCode 2001 with rows attached, unlike the bare row lists. The
            // rows therefore arrive, but the answer refuses them.
            WriteData(proxy + "/ParkArea.listByProxyNo.json", new { subCode = "2001", subMsg = "签名错误", datas = new[] { new { AreaID = "A" + _Tag, AreaName = "地下" } } });
            WriteData(proxy + "/ParkGate.json", new[] { new { GateID = "G" + _Tag, GateName = "侧门", LastUpdateTime = DateTime.Now } });
            WriteData(proxy + "/ParkBox.listLatestByProxyNo.json", new { subCode = "2001", subMsg = "签名错误", datas = new[] { new { BoxID = "B" + _Tag, BoxName = "岗亭" } } });
            WriteData(proxy + "/latest/ParkSeller.json", new[] { new { SellerID = "S" + _Tag, SellerName = "商户", LastUpdateTime = DateTime.Now } });

            Assert.Equal(100, RunFullDownload(proxy).Last());
            Assert.Null(Scalar("select AreaName from ParkArea where AreaID=@k", "A" + _Tag));
            Assert.Equal("侧门", Scalar("select GateName from ParkGate where GateID=@k", "G" + _Tag));

            Assert.Equal(100, RunIncrementalPass(proxy).Last().Item3);
            Assert.Null(Scalar("select BoxName from ParkBox where BoxID=@k", "B" + _Tag));
            Assert.DoesNotContain("B" + _Tag, ReadKept<string>("confirmed/ParkBox.json"));
            Assert.Equal("商户", Scalar("select SellerName from ParkSeller where SellerID=@k", "S" + _Tag));
        }

        /// <summary>
        /// Runs DownloadBasedataTask as 006's first-run wizard does (channel: the door-access
        /// sequence instead) and returns the progress reported.
        /// </summary>
        private List<double> RunFullDownload(string proxy, bool channel = false)
        {
            List<double> progress = new List<double>();
            DownloadBasedataTask.OnDownloadProcessChangedEvent handler = (err, msg, p) =>
            {
                lock (progress)
                {
                    progress.Add(p);
                }
            };
            // Attached before Start so no early event is missed. It is removed in finally because
            // the job is a shared singleton.
            DownloadBasedataTask.GetInstance().OnDownloadProcessChanged += handler;
            try
            {
                DownloadBasedataTask.GetInstance().Start(_Platform.Url, proxy, channel);
                WaitFor(() => Snapshot(progress).Contains(100), "全量下载未完成");
            }
            finally
            {
                DownloadBasedataTask.GetInstance().OnDownloadProcessChanged -= handler;
            }
            return Snapshot(progress);
        }

        /// <summary>
        /// Starts DownloadNeedUpdateBasedataTask and returns the events of its first pass (it then
        /// sleeps ten minutes, or ends at once for a site not enabled).
        /// </summary>
        private List<Tuple<string, string, double>> RunIncrementalPass(string proxy)
        {
            List<Tuple<string, string, double>> events = new List<Tuple<string, string, double>>();
            DownloadNeedUpdateBasedataTask.OnDownloadProcessChangedEvent handler = (err, msg, p) =>
            {
                lock (events)
                {
                    events.Add(Tuple.Create(err, msg, p));
                }
            };
            DownloadNeedUpdateBasedataTask.GetInstance().OnDownloadProcessChanged += handler;
            try
            {
                DownloadNeedUpdateBasedataTask.GetInstance().Start(_Platform.Url, proxy);
                // A pass ends either at progress 100 or with the not-enabled error, which carries
                // progress 0.
                WaitFor(() => Snapshot(events).Any(e => e.Item3 == 100 || e.Item1 == "暂未开通平台管理功能"), "增量下载未完成");
            }
            finally
            {
                DownloadNeedUpdateBasedataTask.GetInstance().OnDownloadProcessChanged -= handler;
            }
            return Snapshot(events);
        }

        internal static void WaitFor(Func<bool> condition, string message)
        {
            // Polls every 100 ms for up to 60 seconds, testing the condition before each deadline
            // check.
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException(message);
                }
                Thread.Sleep(100);
            }
        }

        private static List<T> Snapshot<T>(List<T> list)
        {
            // Copies the list under the same lock the event handlers take, so job threads cannot
            // add to it while a test enumerates it.
            lock (list)
            {
                return list.ToList();
            }
        }

        private void WriteData(string relative, object content)
        {
            string file = Path.Combine(_Platform.DataFolder, relative);
            // Creates subfolders such as <proxy>/latest first.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(content));
        }

        private List<T> ReadKept<T>(string relative)
        {
            string file = Path.Combine(_Platform.DataFolder, relative);
            // A file the server has not written yet reads as an empty list, so DoesNotContain
            // passes before any record exists.
            return File.Exists(file) ? JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(file)) : new List<T>();
        }

        private List<string> KeysOf(string relative, string key)
        {
            // Pulls one property, as text, from each kept row.
            return ReadKept<JObject>(relative).Select(r => (string)r[key]).ToList();
        }

        private static string Scalar(string sql, string key)
        {
            using (DbOperator dbo = ConnectionManager.CreateReadConnection())
            {
                dbo.AddParameter("k", key);
                using (DbDataReader reader = dbo.ExecuteReader(sql))
                {
                    // Returns null for no row or a database NULL, and otherwise the value as a
                    // string, so a flag like HaveUpdate compares against "0" or "1".
                    return reader.Read() && !reader.IsDBNull(0) ? Convert.ToString(reader.GetValue(0)) : null;
                }
            }
        }

        private static void Execute(string sql, string key)
        {
            using (DbOperator dbo = ConnectionManager.CreateReadConnection())
            {
                dbo.AddParameter("k", key);
                // Seeded rows get a LastUpdateTime one minute in the past.
                dbo.AddParameter("t", DateTime.Now.AddMinutes(-1));
                dbo.ExecuteNonQuery(sql);
            }
        }
    }
}
