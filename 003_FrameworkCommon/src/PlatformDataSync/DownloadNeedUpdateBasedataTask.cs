/*
 * Keeps local base data in step with a remote platform by pulling changed records for each entity
 * type and acknowledging them. Start launches a background loop that first asks the platform,
 * through IsVillageCanUpload, whether this proxy may sync. It then repeats a full download every
 * _TaskInterval seconds, choosing the parking set or the channel set of entity types by
 * _IsChannel. Each step calls DownloadModel<T>, which posts to an endpoint named after T, hands
 * the records to UpdateModelStateService and then posts their ids back to a status endpoint.
 * Progress and per-step errors reach subscribers through OnDownloadProcessChanged. IP and ProxyNo,
 * set by Start, are shared by every request, including those made by the on-demand DownloadAllData
 * and DownloadCurrTableData threads.
 */
using Common.Core;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Parking;
using Common.Entities.WX;
using Common.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Common.Entities.Door;
using Framework.Common.Model;
using System.Threading;
using System.Net;
using System.Reflection;

namespace Framework.Common.PlatformDataSync
{
    /// <summary>
    /// One object normally serves the process through GetInstance. The constructor is public, so
    /// callers can also build separate instances, each with its own fields, lock and loop.
    /// </summary>
    public class DownloadNeedUpdateBasedataTask
    {
        /// <summary>
        /// Every log message in this class goes through this named logger: failed downloads,
        /// rejected status updates, failed opening checks and failed photo fetches. Progress goes
        /// to the event instead.
        /// </summary>
        private Logger logger = LogManager.GetLogger("下载平台需要更新数据");

        /// <summary>
        /// Base address written directly before each "/api..." path with no separator added, so a
        /// trailing slash here produces a doubled slash. It is empty until Start assigns it.
        /// </summary>
        private string IP = ""; //返回的变更信息的ip
        /// <summary>
        /// Sent as proxyNo inside biz_content on the opening check and on every list request. The
        /// status update sends only ids.
        /// </summary>
        private string ProxyNo = "";
        /// <summary>
        /// Set by Start to show that a loop thread has already been launched. It gates the Abort
        /// attempt on a later Start. Nothing in this class sets it back to false.
        /// </summary>
        private bool IsRuning = false;
        // 最近一次开通检查是否因异常而未得到结果
        private bool _UploadCheckFailed = false;

        /// <summary>
        /// Seconds between loop passes and between retries of a failed opening check. Thread.Sleep
        /// receives 1000 * 600 = 600000 ms, which is ten minutes.
        /// </summary>
        private int _TaskInterval = 600;
        // 任务线程
        private Thread _Thread = null;
        /// <summary>
        /// Chooses the set each loop pass downloads. True runs DoDownloadAllChannelData (company,
        /// village, department, door and Dm tables, system users and roles). False runs
        /// DoDownloadAllParkingData.
        /// </summary>
        private bool _IsChannel = false;

        /// <summary>
        /// Serializes DownloadCurrTableData requests so that two single-table downloads never run
        /// at once. The full downloads do not take this lock, so a single-table download can
        /// overlap a loop pass or a DownloadAllData run.
        /// </summary>
        private object LocktableObj = new object();

        /// <summary>
        /// 实例
        /// </summary>
        private static DownloadNeedUpdateBasedataTask _Task = null;

        public DownloadNeedUpdateBasedataTask()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object on later calls.
        /// </summary>
        public static DownloadNeedUpdateBasedataTask GetInstance()
        {
            if (_Task == null)
            {
                _Task = new DownloadNeedUpdateBasedataTask();
            }
            return _Task;
        }

        #region 下载硬件数据推送
        /// <summary>
        /// Progress callback signature. errorMsg carries the failure of the step that just finished
        /// and is empty when that step went fine; msg names the step about to start; process is a
        /// percentage from 0 to 100. DoTask also uses the errorMsg slot, with an empty msg and 0,
        /// to report that syncing is not enabled.
        /// </summary>
        public delegate void OnDownloadProcessChangedEvent(string errorMsg, string msg, double process);
        /// <summary>
        /// Raised synchronously on whichever background thread is running the download, so a UI
        /// handler must marshal back to its own thread.
        /// </summary>
        public event OnDownloadProcessChangedEvent OnDownloadProcessChanged;

        /// <summary>
        /// Starting again replaces the running loop: the previous thread leaves it at its next
        /// check, being no longer _Thread (Abort is not supported on .NET). IP, ProxyNo and the
        /// mode are shared fields, so they are overwritten before the new thread reads them.
        /// </summary>
        public void Start(string ip,string proxyno, bool ischannel = false)
        {
            // Only a thread that Start itself launched is a candidate. The first call finds no
            // thread and goes straight to setting the fields.
            if (IsRuning&&_Thread != null)
            {
                try
                {
                    // Abort throws PlatformNotSupportedException on .NET. The exception is swallowed
                    // so that a restart always proceeds; the loop check in DoTask ends the old thread.
                    _Thread.Abort();
                }
                catch { }
            }
            // An old loop thread still in the middle of a pass reads these same fields. It
            // therefore finishes that pass against the new address, proxy number and mode.
            _IsChannel = ischannel;
            ProxyNo = proxyno;
            IP = ip;
            // Set before the thread starts, so a second Start sees that a loop exists.
            IsRuning = true;

            _Thread = new Thread(DoTask);
            // A background thread never keeps the process alive, so the loop simply stops when the
            // application exits.
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        public void DownloadAllData()
        {
            // This thread is a local that shadows the _Thread field, so a manual full download
            // never replaces the loop thread and DoTask's ownership check stays true. It always
            // runs the parking set whatever _IsChannel holds, and it can run alongside a loop
            // pass.
            Thread _Thread = new Thread(DoDownloadAllParkingData);
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        /// <summary>
        /// 下载当前界面的数据
        /// </summary>
        /// <param name="tableName"></param>
        public void DownloadCurrTableData(string tableName)
        {
            // This is also a local thread that leaves the loop's _Thread untouched. The table name
            // reaches DoDownloadCurrTableData as the ParameterizedThreadStart argument.
            Thread _Thread = new Thread(DoDownloadCurrTableData);
            _Thread.IsBackground = true;
            _Thread.Start(tableName);
        }


        /// <summary>
        /// Maps a table name to its DownloadModel&lt;T&gt; call. The name must match a case exactly
        /// and with the same casing, e.g. "ParkGate". An unknown name matches no case, so only the
        /// log line is written. The errorMsg from DownloadModel is not passed to subscribers here,
        /// so failures of a single-table download appear only in the log.
        /// </summary>
        private void DoDownloadCurrTableData(object tablename)
        {
            // Held for the whole download, including both HTTP calls and the store update, so a
            // second table request waits until the first one has finished.
            lock (LocktableObj)
            {
                string errorMsg = "";
                // A null argument throws NullReferenceException here, inside the lock, on the
                // worker thread.
                string tablenamestr = tablename.ToString();
                logger.Info("通知下载" + tablenamestr + "变更信息");
                // A non-string argument becomes null through the as-cast and matches no case.
                // ToString above has already run for it, so it is still logged.
                switch (tablename as string)
                {
                    case "ParkDevice":
                        DownloadModel<ParkDevice>(out errorMsg);
                        break;
                    case "BaseCompany":
                        DownloadModel<BaseCompany>(out errorMsg);
                        break;
                    case "BaseParkinfo":
                        DownloadModel<BaseParkinfo>(out errorMsg);
                        break;
                    case "BaseEmployee":
                        DownloadModel<BaseEmployee>(out errorMsg);
                        break;
                    case "BasePassRemark":
                        DownloadModel<BasePassRemark>(out errorMsg);
                        break;
                    case "EmployeePlate":
                        DownloadModel<EmployeePlate>(out errorMsg);
                        break;
                    case "ParkArea":
                        DownloadModel<ParkArea>(out errorMsg);
                        break;
                    case "ParkBlacklist":
                        DownloadModel<ParkBlacklist>(out errorMsg);
                        break;
                    case "ParkBox":
                        DownloadModel<ParkBox>(out errorMsg);
                        break;
                    case "ParkCardSuspendPlan":
                        DownloadModel<ParkCardSuspendPlan>(out errorMsg);
                        break;
                    case "ParkCarModel":
                        DownloadModel<ParkCarModel>(out errorMsg);
                        break;         
                    case "ParkCarType":
                        DownloadModel<ParkCarType>(out errorMsg);
                        break; 
                    case "ParkFeeRule":
                        DownloadModel<ParkFeeRule>(out errorMsg);
                        break;
                    case "ParkFeeRuleDetail":
                        DownloadModel<ParkFeeRuleDetail>(out errorMsg);
                        break;
                       case "ParkCarTypeFeeRuleEX":
                        DownloadModel<ParkCarTypeFeeRuleEX>(out errorMsg);
                        break;
                    case "ParkAreaFeeRuleEX":
                        DownloadModel<ParkAreaFeeRuleEX>(out errorMsg);
                        break;
                    case "ParkFeeRuleEXTimePeriod":
                        DownloadModel<ParkFeeRuleEXTimePeriod>(out errorMsg);
                        break;
                    case "ParkFeeRuleEXSubTimePeriod":
                        DownloadModel<ParkFeeRuleEXSubTimePeriod>(out errorMsg);
                        break;
                    case "ParkHolidayDate":
                        DownloadModel<ParkHolidayDate>(out errorMsg);
                        break;
                    case "ParkGate":
                        DownloadModel<ParkGate>(out errorMsg);
                        break;
                    case "ParkGrant":
                        DownloadModel<ParkGrant>(out errorMsg);
                        break;
                    case "ParkSeller":
                        DownloadModel<ParkSeller>(out errorMsg);
                        break;
                    case "ParkCarDerate":
                        DownloadModel<ParkCarDerate>(out errorMsg);
                        break;
                    case "SysRoleAuthorize":
                        DownloadModel<SysRoleAuthorize>(out errorMsg);
                        break;
                    case "SysRoles":
                        DownloadModel<SysRoles>(out errorMsg);
                        break;
                    case "SysScope":
                        DownloadModel<SysScope>(out errorMsg);
                        break;
                    case "ParkDerate":
                        DownloadModel<ParkDerate>(out errorMsg);
                        break;
                    case "ParkDerateQRcode":
                        DownloadModel<ParkDerateQRcode>(out errorMsg);
                        break;
                    case "SysScopeAuthorize":
                        DownloadModel<SysScopeAuthorize>(out errorMsg);
                        break;
                    case "SysUser":
                        DownloadModel<SysUser>(out errorMsg);
                        break;
                    case "SysUserRolesMapping":
                        DownloadModel<SysUserRolesMapping>(out errorMsg);
                        break;
                    case "SysUserScopeMapping":
                        DownloadModel<SysUserScopeMapping>(out errorMsg);
                        break;
                    case "VisitorInfo":
                        DownloadModel<VisitorInfo>(out errorMsg);
                        break;
                    case "ParkVisitor":
                        DownloadModel<ParkVisitor>(out errorMsg);
                        break;
                    case "ParkReserveBit":
                        DownloadModel<ParkReserveBit>(out errorMsg);
                        break;
                    case "DoorGate":
                        DownloadModel<DoorGate>(out errorMsg);
                        break;
                    case "DoorArea":
                        DownloadModel<DoorArea>(out errorMsg);
                        break;
                    case "DoorDevice":
                        DownloadModel<DoorDevice>(out errorMsg);
                        break;
                    case "DoorDevGrant":
                        DownloadModel<DoorDevGrant>(out errorMsg);
                        break;                
                    case "DoorEmployee":
                        DownloadModel<DoorEmployee>(out errorMsg);
                        break;
                    case "DoorEmployeeFollow":
                        DownloadModel<DoorEmployeeFollow>(out errorMsg);
                        break;
                    case "DoorEmployeePhoto":
                        DownloadModel<DoorEmployeePhoto>(out errorMsg);
                        break;
                    case "DoorTimePeriod":
                        DownloadModel<DoorTimePeriod>(out errorMsg);
                        break;
                    case "DmDevParam":
                        DownloadModel<DmDevParam>(out errorMsg);
                        break;
                    case "DmPeriod":
                        DownloadModel<DmPeriod>(out errorMsg);
                        break;
                    case "DmTempLmt3":
                        DownloadModel<DmTempLmt3>(out errorMsg);
                        break;
                    case "DmWeekLmt3":
                        DownloadModel<DmWeekLmt3>(out errorMsg);
                        break;

                    // BaseDept is offered here and in the channel set, but the parking set never
                    // fetches it.
                    case "BaseDept":
                        DownloadModel<BaseDept>(out errorMsg);
                        break;
                }
            }
        }

        /// <summary>
        /// 下载所有信息
        /// </summary>
        private void DoDownloadAllParkingData()
        {
            // Fetches the parking entity types one after another in a fixed order. Each
            // ProcessChanged call reports the errorMsg left by the previous DownloadModel together
            // with the name of the next step. For example, a ParkDevice failure reaches
            // subscribers alongside the company message at 6. A failed step does not stop the
            // sequence; the next type is still fetched.
            logger.Info("通知下载所有变更信息");
            // The first report carries an empty error because nothing has run yet, and progress
            // starts at 3 rather than 0.
            ProcessChanged("", "开始下载设备数据", 3);
            string errorMsg = "";
            // errorMsg is reused for every step. Each DownloadModel resets it to empty before
            // trying, so it only ever holds the most recent step's failure.
            DownloadModel<ParkDevice>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载公司数据", 6);

            DownloadModel<BaseCompany>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载车场信息", 9);

            DownloadModel<BaseParkinfo>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载用户信息", 12);


            DownloadModel<BaseEmployee>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载车场备注", 15);
            DownloadModel<BasePassRemark>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载车牌信息", 18);

            DownloadModel<EmployeePlate>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载区域", 22);

            DownloadModel<ParkArea>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载黑名单", 27);

            DownloadModel<ParkBlacklist>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载岗亭信息", 32);
            DownloadModel<ParkBox>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载CardSuspendPlan", 37);

            DownloadModel<ParkCardSuspendPlan>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载车型", 40);

            DownloadModel<ParkCarModel>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载车类", 44);

            DownloadModel<ParkCarType>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载收费规则", 47);

            DownloadModel<ParkFeeRule>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载收费规则配置", 50);
            DownloadModel<ParkFeeRuleDetail>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载车型收费规则", 53);

            DownloadModel<ParkCarTypeFeeRuleEX>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载区域收费规则配置", 55);

            DownloadModel<ParkAreaFeeRuleEX>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载区域时段收费规则配置", 58);
            DownloadModel<ParkFeeRuleEXTimePeriod>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载区域子时段收费规则配置", 61);

            DownloadModel<ParkFeeRuleEXSubTimePeriod>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载节假日配置", 63);

            DownloadModel<ParkHolidayDate>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载收费通道", 65);
            DownloadModel<ParkGate>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载授权信息", 70);

            DownloadModel<ParkGrant>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载商户信息", 74);

            DownloadModel<ParkSeller>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载优免卷信息", 76);

            DownloadModel<ParkCarDerate>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysRoleAuthorize", 79);

            DownloadModel<SysRoleAuthorize>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysRoles", 82);

            DownloadModel<SysRoles>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysScope", 85);

            DownloadModel<SysScope>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载优免规则", 87);

            DownloadModel<ParkDerate>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载ParkDerateQRcode", 88);
            DownloadModel<ParkDerateQRcode>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysScopeAuthorize", 90);

            DownloadModel<SysScopeAuthorize>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载SysUser", 93);

            DownloadModel<SysUser>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysUserRolesMapping", 95);

            DownloadModel<SysUserRolesMapping>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载SysUserScopeMapping", 96);
            DownloadModel<SysUserScopeMapping>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载VisitorInfo", 97);
            DownloadModel<VisitorInfo>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载ParkReserveBit", 98);
            DownloadModel<ParkReserveBit>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载ParkVisitor", 99);
            DownloadModel<ParkVisitor>(out errorMsg);
            // The final report at 100 carries only ParkVisitor's outcome. Reaching 100 does not
            // mean every step succeeded; earlier errors were visible only in their own reports and
            // in the log.
            ProcessChanged(errorMsg, "下载完成", 100);
        }

        /// <summary>
        /// 下载所有信息
        /// </summary>
        private void DoDownloadAllChannelData()
        {
            // Runs when _IsChannel is true and pairs reports with the previous step's errorMsg in
            // the same way as the parking set. It includes BaseVillage and DoorEvent, which the
            // per-table switch does not offer.
            string errorMsg = "";
            logger.Info("通知下载所有变更信息");

            // errorMsg is still empty here, so the first report carries no error.
            ProcessChanged(errorMsg, "开始下载公司数据", 3);
            DownloadModel<BaseCompany>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载小区数据", 6);
            // BaseVillage is fetched only by this set; neither the parking set nor the table
            // switch requests it.
            DownloadModel<BaseVillage>(out errorMsg);
            
            ProcessChanged(errorMsg, "开始下载部门", 8);
            DownloadModel<BaseDept>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载门禁通道", 12);
            DownloadModel<DoorGate>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载门禁区域", 17);
            DownloadModel<DoorArea>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载设备", 21);
            DownloadModel<DoorDevice>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载设备授权", 26);
            DownloadModel<DoorDevGrant>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载业主", 30);
            DownloadModel<DoorEmployee>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载关注用户", 33);
            DownloadModel<DoorEmployeeFollow>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载业主", 37);
            DownloadModel<DoorEmployeePhoto>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载事件", 41);
            DownloadModel<DoorEvent>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载时段", 44);
            DownloadModel<DoorTimePeriod>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载设备", 48);
            DownloadModel<DmDevParam>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载时段", 50);
            DownloadModel<DmPeriod>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载自定义时段", 57);
            DownloadModel<DmTempLmt3>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载星期时段", 61);
            DownloadModel<DmWeekLmt3>(out errorMsg);
            
            ProcessChanged(errorMsg, "开始下载SysRoles数据", 66);
            DownloadModel<SysRoles>(out errorMsg);


            ProcessChanged(errorMsg, "开始下载SysUser数据", 71);
            DownloadModel<SysUser>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载SysUserRolesMapping数据", 76);
            DownloadModel<SysUserRolesMapping>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载SysScope数据", 85);
            DownloadModel<SysScope>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载SysUserScopeMapping数据", 93);
            DownloadModel<SysUserScopeMapping>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载SysRoleAuthorize数据", 100);
            DownloadModel<SysRoleAuthorize>(out errorMsg);

        }

        /// <summary>
        /// 是否需要推送数据库
        /// </summary>
        /// <returns></returns>
        public bool IsVillageCanUpload()
        {
            // Returns true only when the reply's subCode is "1000". Any other reply returns false
            // and leaves _UploadCheckFailed false. An exception, from a failed request or a reply
            // that cannot be read, returns false with the flag set, which lets DoTask tell "not
            // enabled" apart from "could not ask". The flag is reset first so that a failure from
            // an earlier call never carries into this result.
            _UploadCheckFailed = false;
            try
            {
                PlatformGetData platformGetData = new PlatformGetData();
                platformGetData.proxyNo = ProxyNo;
                // The body is form-style. The single field biz_content holds the JSON of
                // PlatformGetData, whose proxyNo is the only value set here.
                string param = "biz_content=" + JsonHelper.GetJsonString(platformGetData);
                // A fixed endpoint made of IP followed by "/apiBaseVillage/whetherToExamine".
                // DownloadModel, by contrast, builds its path from the type name.
                string ApiUrl = string.Format("{0}/apiBaseVillage/whetherToExamine", IP);
                string result = PostData(ApiUrl, param);
                PlatformResultModel resultModel = JsonHelper.GetJson<PlatformResultModel>(result);
                // An exact string comparison; a null subCode compares unequal and yields false.
                if (resultModel.subCode == "1000")
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                logger.Error("下载信息异常" + ex.Message + "\r\n");
                // Marks the answer as unknown rather than refused, so DoTask waits and asks again
                // instead of giving up.
                _UploadCheckFailed = true;
            }
            // Reached only through the catch. The flag set there is what lets DoTask retry.
            return false;
        }
        #endregion  

    /// <summary>
    /// 推送数据库
    /// </summary>
    private void DoTask()
        {
            // Runs on the thread made by Start. The first loop waits until the platform allows
            // syncing. While the check fails with an exception, the thread sleeps ten minutes and
            // asks again. When the platform answers with any other subCode, the thread reports
            // that and ends for good with no later retry. Because && short-circuits, a replaced
            // thread skips the check, also fails the second loop's condition and returns.
            while (_Thread == Thread.CurrentThread && !IsVillageCanUpload())
            {
                // The flag was set by the IsVillageCanUpload call just made in the loop condition,
                // on this same thread.
                if (_UploadCheckFailed)
                {
                    // A 600 s pause before the next check. The loop condition tests ownership
                    // first, so a Start during the sleep ends this thread when it wakes.
                    Thread.Sleep(1000 * _TaskInterval);
                    continue;
                }
                // The notice goes in the errorMsg slot with an empty msg and progress 0, so
                // subscribers receive it as an error. After the return, only a new Start brings
                // syncing back.
                ProcessChanged("暂未开通平台管理功能", "", 0);
                return;
            }
            // The loop ends once Start has replaced this thread, or at process exit.
            // An exception that escapes a pass would end the thread.
            while (_Thread == Thread.CurrentThread)
            {
                // _IsChannel is read on every pass. Start writes it just before launching the
                // replacement thread.
                if (_IsChannel)
                {
                    DoDownloadAllChannelData();
                }
                else
                {
                    DoDownloadAllParkingData();
                }
                // The sleep comes after the pass. The first download therefore starts right after
                // the opening check succeeds, and each later one begins about ten minutes after
                // the previous pass ended rather than on a fixed clock.
                Thread.Sleep(1000 * _TaskInterval);
            }
        }

        /// <summary>
        /// Forwards progress to subscribers and does nothing when none are attached. Handlers run
        /// synchronously, so a slow handler delays the next download step.
        /// </summary>
        private void ProcessChanged(string errorMsg, string msg, double process)
        {
            if (OnDownloadProcessChanged != null)
            {
                OnDownloadProcessChanged(errorMsg, msg, process);
            }
        }


        /// <summary>
        /// post请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string PostData(string url, string data)
        {
            //提交请求
            WebClient client = new WebClient();
            // A new WebClient is made on every call, so the header added below never accumulates
            // across requests. The Encoding setting affects only WebClient's string methods, while
            // this method encodes and decodes bytes itself.
            client.Encoding = Encoding.UTF8;
            client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");//采取POST方式必须加的header，如果改为GET方式的话就去掉这句话即可
            // No URL encoding is applied here. The JSON after biz_content= is sent exactly as the
            // caller built it, as UTF-8 bytes.
            byte[] postData = Encoding.UTF8.GetBytes(data);
            // Blocks until the whole reply arrives. HTTP error statuses and network failures throw
            // WebException, which this method does not catch, so each caller's try/catch turns
            // them into log entries or an errorMsg.
            byte[] responseData = client.UploadData(url, "POST", postData);//得到返回字符流
            string srcString = Encoding.UTF8.GetString(responseData);//解码
            return srcString;
        }

        /// <summary>
        /// 下载信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private void DownloadModel<T>(out string errorMsg)
        {
            // Fetches the changed records of one type and acknowledges them in three ordered
            // calls: list the latest records for ProxyNo, write them through
            // UpdateModelStateService, then report their ids to updateStatusByIds. errorMsg is set
            // only when an exception is thrown. A non-"1000" subCode from either platform call is
            // only logged, so callers report that step as fine.
            errorMsg = "";
            try
            {
                PlatformGetData platformGetData = new PlatformGetData();
                platformGetData.proxyNo = ProxyNo;
                // Same body as the opening check: biz_content holding the JSON of a
                // PlatformGetData that carries ProxyNo.
                string param = "biz_content=" + JsonHelper.GetJsonString(platformGetData);
                // The path comes from the type name with no separator after "api". For example, T
                // = ParkGate gives "{IP}/apiParkGate/listLatestByProxyNo", so renaming an entity
                // class changes the URL it calls.
                string ApiUrl = string.Format("{0}/api{1}/listLatestByProxyNo", IP, typeof(T).Name);

                // A failed request throws out of PostData and lands in the catch at the end, which
                // sets errorMsg.
                string result = PostData(ApiUrl, param);
                PlatformResultModel resultModel = JsonHelper.GetJson<PlatformResultModel>(result);
                // Any subCode other than "1000" stops here with a log entry and no status update,
                // so nothing is acknowledged and errorMsg stays empty.
                if (resultModel.subCode != "1000")
                {
                    logger.Error(" 下载失败" + typeof(T).Name + ":" + resultModel.subMsg + "\r\n");
                    return;
                }
                // datas is turned back into text and parsed as a list of T, so its shape must
                // match T's properties.
                List<T> modelList = JsonHelper.GetJson<List<T>>(resultModel.datas.ToString());
                // An empty list returns before the store call and before the acknowledgement, so
                // no status request goes out for it.
                if (!(modelList.Count > 0))
                {
                    return;
                }
                // One service object per call. Each branch below hands it this type's whole batch
                // in a single call.
                UpdateModelStateService updateModelStateService = new UpdateModelStateService();
                //处理返回接过
                var type = typeof(T);
                // Looked up by name through reflection. Types without a HaveUpdate property skip
                // the reset below.
                PropertyInfo haveUpdateProperty = type.GetProperty("HaveUpdate");
                foreach (var item in modelList)
                {
                    if (haveUpdateProperty != null)
                    {
                        // Clears the flag to 0 on every record before it is stored. The value is a
                        // boxed int, so the property must accept an int; otherwise SetValue throws
                        // and the outer catch records the error.
                        haveUpdateProperty.SetValue(item, 0, null);
                    }
                }
                // Collects each record's key, read from a type-specific property such as DeviceID,
                // CPID or RecordID, for the acknowledgement at the end.
                List<string> ids = new List<string>();
                // Dispatch by exact type. Each branch converts the items to its concrete type,
                // records their key and passes the list to the matching Update method. A T with no
                // branch stores nothing, and ids stays empty.
                if (typeof(T) == typeof(ParkDevice))
                {
                    List<ParkDevice> models = new List<ParkDevice>();
                    foreach (var item in modelList)
                    {
                        // T is ParkDevice in this branch, so ChangeType only turns the T-typed
                        // item into a ParkDevice reference. Every branch below uses the same step.
                        ParkDevice model = (ParkDevice)Convert.ChangeType(item, typeof(ParkDevice));
                        ids.Add(model.DeviceID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkDevice(models);
                }
                else if (typeof(T) == typeof(BaseCompany))
                {
                    List<BaseCompany> models = new List<BaseCompany>();
                    foreach (var item in modelList)
                    {
                        BaseCompany model = (BaseCompany)Convert.ChangeType(item, typeof(BaseCompany));
                        ids.Add(model.CPID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateBaseCompany(models);
                }
                else if (typeof(T) == typeof(BaseEmployee))
                {
                    List<BaseEmployee> models = new List<BaseEmployee>();
                    foreach (var item in modelList)
                    {
                        BaseEmployee model = (BaseEmployee)Convert.ChangeType(item, typeof(BaseEmployee));
                        ids.Add(model.EmployeeID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateBaseEmployee(models);
                }
                else if (typeof(T) == typeof(BaseParkinfo))
                {
                    List<BaseParkinfo> models = new List<BaseParkinfo>();
                    foreach (var item in modelList)
                    {
                        BaseParkinfo model = (BaseParkinfo)Convert.ChangeType(item, typeof(BaseParkinfo));
                        ids.Add(model.PKID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateBaseParkinfo(models);
                }
                else if (typeof(T) == typeof(BasePassRemark))
                {
                    List<BasePassRemark> models = new List<BasePassRemark>();
                    foreach (var item in modelList)
                    {
                        BasePassRemark model = (BasePassRemark)Convert.ChangeType(item, typeof(BasePassRemark));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateBasePassRemark(models);
                }
                else if (typeof(T) == typeof(BaseVillage))
                {
                    List<BaseVillage> models = new List<BaseVillage>();
                    foreach (var item in modelList)
                    {
                        BaseVillage model = (BaseVillage)Convert.ChangeType(item, typeof(BaseVillage));
                        ids.Add(model.VID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateBaseVillage(models);
                }
                else if (typeof(T) == typeof(EmployeePlate))
                {
                    List<EmployeePlate> models = new List<EmployeePlate>();
                    foreach (var item in modelList)
                    {
                        EmployeePlate model = (EmployeePlate)Convert.ChangeType(item, typeof(EmployeePlate));
                        ids.Add(model.PlateID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateEmployeePlate(models);
                }
                else if (typeof(T) == typeof(ParkArea))
                {
                    List<ParkArea> models = new List<ParkArea>();
                    foreach (var item in modelList)
                    {
                        ParkArea model = (ParkArea)Convert.ChangeType(item, typeof(ParkArea));
                        ids.Add(model.AreaID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkArea(models);
                }
                else if (typeof(T) == typeof(ParkBlacklist))
                {
                    List<ParkBlacklist> models = new List<ParkBlacklist>();
                    foreach (var item in modelList)
                    {
                        ParkBlacklist model = (ParkBlacklist)Convert.ChangeType(item, typeof(ParkBlacklist));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkBlacklist(models);
                }
                else if (typeof(T) == typeof(ParkBox))
                {
                    List<ParkBox> models = new List<ParkBox>();
                    foreach (var item in modelList)
                    {
                        ParkBox model = (ParkBox)Convert.ChangeType(item, typeof(ParkBox));
                        ids.Add(model.BoxID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkBox(models);
                }
                else if (typeof(T) == typeof(ParkCardSuspendPlan))
                {
                    List<ParkCardSuspendPlan> models = new List<ParkCardSuspendPlan>();
                    foreach (var item in modelList)
                    {
                        ParkCardSuspendPlan model = (ParkCardSuspendPlan)Convert.ChangeType(item, typeof(ParkCardSuspendPlan));
                        ids.Add(model.RecordId);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkCardSuspendPlan(models);
                }
                else if (typeof(T) == typeof(ParkCarModel))
                {
                    List<ParkCarModel> models = new List<ParkCarModel>();
                    foreach (var item in modelList)
                    {
                        ParkCarModel model = (ParkCarModel)Convert.ChangeType(item, typeof(ParkCarModel));
                        ids.Add(model.CarModelID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkCarModel(models);
                }
                else if (typeof(T) == typeof(ParkCarType))
                {
                    List<ParkCarType> models = new List<ParkCarType>();
                    foreach (var item in modelList)
                    {
                        ParkCarType model = (ParkCarType)Convert.ChangeType(item, typeof(ParkCarType));
                        ids.Add(model.CarTypeID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkCarType(models);
                }
                else if (typeof(T) == typeof(ParkDeviceParam))
                {
                    List<ParkDeviceParam> models = new List<ParkDeviceParam>();
                    foreach (var item in modelList)
                    {
                        ParkDeviceParam model = (ParkDeviceParam)Convert.ChangeType(item, typeof(ParkDeviceParam));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkDeviceParam(models);
                }
                else if (typeof(T) == typeof(ParkFeeRule))
                {
                    List<ParkFeeRule> models = new List<ParkFeeRule>();
                    foreach (var item in modelList)
                    {
                        ParkFeeRule model = (ParkFeeRule)Convert.ChangeType(item, typeof(ParkFeeRule));
                        ids.Add(model.FeeRuleID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkFeeRule(models);
                }
                else if (typeof(T) == typeof(ParkFeeRuleDetail))
                {
                    List<ParkFeeRuleDetail> models = new List<ParkFeeRuleDetail>();
                    foreach (var item in modelList)
                    {
                        ParkFeeRuleDetail model = (ParkFeeRuleDetail)Convert.ChangeType(item, typeof(ParkFeeRuleDetail));
                        ids.Add(model.RuleDetailID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkFeeRuleDetail(models);
                }
                else if (typeof(T) == typeof(ParkGate))
                {
                    List<ParkGate> models = new List<ParkGate>();
                    foreach (var item in modelList)
                    {
                        ParkGate model = (ParkGate)Convert.ChangeType(item, typeof(ParkGate));
                        ids.Add(model.GateID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkGate(models);
                }
                else if (typeof(T) == typeof(ParkGrant))
                {
                    List<ParkGrant> models = new List<ParkGrant>();
                    foreach (var item in modelList)
                    {
                        ParkGrant model = (ParkGrant)Convert.ChangeType(item, typeof(ParkGrant));
                        ids.Add(model.GID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkGrant(models);
                }
                else if (typeof(T) == typeof(ParkSeller))
                {
                    List<ParkSeller> models = new List<ParkSeller>();
                    foreach (var item in modelList)
                    {
                        ParkSeller model = (ParkSeller)Convert.ChangeType(item, typeof(ParkSeller));
                        ids.Add(model.SellerID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkSeller(models);
                }
                else if (typeof(T) == typeof(SysRoleAuthorize))
                {
                    List<SysRoleAuthorize> models = new List<SysRoleAuthorize>();
                    foreach (var item in modelList)
                    {
                        SysRoleAuthorize model = (SysRoleAuthorize)Convert.ChangeType(item, typeof(SysRoleAuthorize));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateSysRoleAuthorize(models);
                }
                else if (typeof(T) == typeof(SysRoles))
                {
                    List<SysRoles> models = new List<SysRoles>();
                    foreach (var item in modelList)
                    {
                        SysRoles model = (SysRoles)Convert.ChangeType(item, typeof(SysRoles));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateSysRoles(models);
                }
                else if (typeof(T) == typeof(SysScope))
                {
                    List<SysScope> models = new List<SysScope>();
                    foreach (var item in modelList)
                    {
                        SysScope model = (SysScope)Convert.ChangeType(item, typeof(SysScope));
                        ids.Add(model.ASID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateSysScope(models);
                }
                else if (typeof(T) == typeof(SysScopeAuthorize))
                {
                    List<SysScopeAuthorize> models = new List<SysScopeAuthorize>();
                    foreach (var item in modelList)
                    {
                        SysScopeAuthorize model = (SysScopeAuthorize)Convert.ChangeType(item, typeof(SysScopeAuthorize));
                        ids.Add(model.ASDID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateSysScopeAuthorize(models);
                }
                else if (typeof(T) == typeof(SysUser))
                {
                    List<SysUser> models = new List<SysUser>();
                    foreach (var item in modelList)
                    {
                        SysUser model = (SysUser)Convert.ChangeType(item, typeof(SysUser));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateSysUser(models);
                }
                else if (typeof(T) == typeof(SysUserRolesMapping))
                {
                    List<SysUserRolesMapping> models = new List<SysUserRolesMapping>();
                    foreach (var item in modelList)
                    {
                        SysUserRolesMapping model = (SysUserRolesMapping)Convert.ChangeType(item, typeof(SysUserRolesMapping));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateSysUserRolesMapping(models);
                }

                else if (typeof(T) == typeof(SysUserScopeMapping))
                {
                    List<SysUserScopeMapping> models = new List<SysUserScopeMapping>();
                    foreach (var item in modelList)
                    {
                        SysUserScopeMapping model = (SysUserScopeMapping)Convert.ChangeType(item, typeof(SysUserScopeMapping));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateSysUserScopeMapping(models);
                }
                else if (typeof(T) == typeof(ParkHolidayDate))
                {
                    List<ParkHolidayDate> models = new List<ParkHolidayDate>();
                    foreach (var item in modelList)
                    {
                        ParkHolidayDate model = (ParkHolidayDate)Convert.ChangeType(item, typeof(ParkHolidayDate));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkHolidayDate(models);
                }
                else if (typeof(T) == typeof(ParkCarTypeFeeRuleEX))
                {
                    List<ParkCarTypeFeeRuleEX> models = new List<ParkCarTypeFeeRuleEX>();
                    foreach (var item in modelList)
                    {
                        ParkCarTypeFeeRuleEX model = (ParkCarTypeFeeRuleEX)Convert.ChangeType(item, typeof(ParkCarTypeFeeRuleEX));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkCarTypeFeeRuleEX(models);
                }
                else if (typeof(T) == typeof(ParkAreaFeeRuleEX))
                {
                    List<ParkAreaFeeRuleEX> models = new List<ParkAreaFeeRuleEX>();
                    foreach (var item in modelList)
                    {
                        ParkAreaFeeRuleEX model = (ParkAreaFeeRuleEX)Convert.ChangeType(item, typeof(ParkAreaFeeRuleEX));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkAreaFeeRuleEX(models);
                }
                else if (typeof(T) == typeof(ParkFeeRuleEXTimePeriod))
                {
                    List<ParkFeeRuleEXTimePeriod> models = new List<ParkFeeRuleEXTimePeriod>();
                    foreach (var item in modelList)
                    {
                        ParkFeeRuleEXTimePeriod model = (ParkFeeRuleEXTimePeriod)Convert.ChangeType(item, typeof(ParkFeeRuleEXTimePeriod));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkFeeRuleEXTimePeriod(models);
                }
                else if (typeof(T) == typeof(ParkFeeRuleEXSubTimePeriod))
                {
                    List<ParkFeeRuleEXSubTimePeriod> models = new List<ParkFeeRuleEXSubTimePeriod>();
                    foreach (var item in modelList)
                    {
                        ParkFeeRuleEXSubTimePeriod model = (ParkFeeRuleEXSubTimePeriod)Convert.ChangeType(item, typeof(ParkFeeRuleEXSubTimePeriod));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkFeeRuleEXSubTimePeriod(models);
                }
                else if (typeof(T) == typeof(ParkDerateQRcode))
                {
                    List<ParkDerateQRcode> models = new List<ParkDerateQRcode>();
                    foreach (var item in modelList)
                    {
                        ParkDerateQRcode model = (ParkDerateQRcode)Convert.ChangeType(item, typeof(ParkDerateQRcode));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkDerateQRcode(models);
                }
                else if (typeof(T) == typeof(ParkDerate))
                {
                    List<ParkDerate> models = new List<ParkDerate>();
                    foreach (var item in modelList)
                    {
                        ParkDerate model = (ParkDerate)Convert.ChangeType(item, typeof(ParkDerate));
                        ids.Add(model.DerateID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkDerate(models);
                }
                else if (typeof(T) == typeof(ParkCarDerate))
                {
                    List<ParkCarDerate> models = new List<ParkCarDerate>();
                    foreach (var item in modelList)
                    {
                        ParkCarDerate model = (ParkCarDerate)Convert.ChangeType(item, typeof(ParkCarDerate));
                        ids.Add(model.CarDerateID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkCarDerate(models);
                }
                else if (typeof(T) == typeof(VisitorInfo))
                {
                    List<VisitorInfo> models = new List<VisitorInfo>();
                    foreach (var item in modelList)
                    {
                        VisitorInfo model = (VisitorInfo)Convert.ChangeType(item, typeof(VisitorInfo));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateVisitorInfo(models);
                }
                else if (typeof(T) == typeof(ParkVisitor))
                {
                    List<ParkVisitor> models = new List<ParkVisitor>();
                    foreach (var item in modelList)
                    {
                        ParkVisitor model = (ParkVisitor)Convert.ChangeType(item, typeof(ParkVisitor));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkVisitor(models);
                }
                else if (typeof(T) == typeof(ParkReserveBit))
                {
                    List<ParkReserveBit> models = new List<ParkReserveBit>();
                    foreach (var item in modelList)
                    {
                        ParkReserveBit model = (ParkReserveBit)Convert.ChangeType(item, typeof(ParkReserveBit));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateParkReserveBit(models);
                }
                else if (typeof(T) == typeof(BaseDept))
                {
                    List<BaseDept> models = new List<BaseDept>();
                    foreach (var item in modelList)
                    {
                        BaseDept model = (BaseDept)Convert.ChangeType(item, typeof(BaseDept));
                        ids.Add(model.DeptID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateBaseDept(models);
                }
                else if (typeof(T) == typeof(DoorGate))
                {
                    List<DoorGate> models = new List<DoorGate>();
                    foreach (var item in modelList)
                    {
                        DoorGate model = (DoorGate)Convert.ChangeType(item, typeof(DoorGate));
                        ids.Add(model.RecordId);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateDoorGate(models);
                }
                else if (typeof(T) == typeof(DoorArea))
                {
                    List<DoorArea> models = new List<DoorArea>();
                    foreach (var item in modelList)
                    {
                        DoorArea model = (DoorArea)Convert.ChangeType(item, typeof(DoorArea));
                        ids.Add(model.AreaID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateDoorArea(models);
                }
                else if (typeof(T) == typeof(DoorDevice))
                {
                    List<DoorDevice> models = new List<DoorDevice>();
                    foreach (var item in modelList)
                    {
                        DoorDevice model = (DoorDevice)Convert.ChangeType(item, typeof(DoorDevice));
                        ids.Add(model.DeviceID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateDoorDevice(models);
                }
                else if (typeof(T) == typeof(DoorDevGrant))
                {
                    List<DoorDevGrant> models = new List<DoorDevGrant>();
                    foreach (var item in modelList)
                    {
                        DoorDevGrant model = (DoorDevGrant)Convert.ChangeType(item, typeof(DoorDevGrant));
                        ids.Add(model.GrantID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateDoorDevGrant(models);
                }
                else if (typeof(T) == typeof(DoorEmployee))
                {
                    List<DoorEmployee> models = new List<DoorEmployee>();
                    foreach (var item in modelList)
                    {
                        DoorEmployee model = (DoorEmployee)Convert.ChangeType(item, typeof(DoorEmployee));
                        ids.Add(model.EmpID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateDoorEmployee(models);
                }
                else if (typeof(T) == typeof(DoorEmployeeFollow))
                {
                    List<DoorEmployeeFollow> models = new List<DoorEmployeeFollow>();
                    foreach (var item in modelList)
                    {
                        DoorEmployeeFollow model = (DoorEmployeeFollow)Convert.ChangeType(item, typeof(DoorEmployeeFollow));
                        ids.Add(model.RecordId);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateDoorEmployeeFollow(models);
                }
                else if (typeof(T) == typeof(DoorEmployeePhoto))
                {
                    List<DoorEmployeePhoto> models = new List<DoorEmployeePhoto>();
                    foreach (var item in modelList)
                    {
                        // Photos are the one type that needs an extra fetch: each record's image
                        // is downloaded from its PhotoFilePath before the record is stored.
                        DoorEmployeePhoto model = (DoorEmployeePhoto)Convert.ChangeType(item, typeof(DoorEmployeePhoto));
                        try
                        {
                            // A blocking HTTP GET runs once per record, one after another, so the
                            // time this branch takes grows with the batch size.
                            model.PhotoData = HttpHelper.Get(model.PhotoFilePath,30000);
                        }
                        catch (Exception ex) 
                        {
                            // A failed photo drops only that record. It is logged with its EmpID,
                            // is not stored, and its RecordID is left out of the acknowledgement.
                            logger.Error("获取人员图片失败：" + model.EmpID, ex);
                            continue;
                        }
                        // The key is added only after the photo has arrived, so ids lists exactly
                        // the records handed to the store.
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    // Called even when every photo failed, in which case the list passed is empty.
                    updateModelStateService.UpdateDoorEmployeePhoto(models);
                }
                else if (typeof(T) == typeof(DoorTimePeriod))
                {
                    List<DoorTimePeriod> models = new List<DoorTimePeriod>();
                    foreach (var item in modelList)
                    {
                        DoorTimePeriod model = (DoorTimePeriod)Convert.ChangeType(item, typeof(DoorTimePeriod));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateDoorTimePeriod(models);
                }
                else if (typeof(T) == typeof(DmDevParam))
                {
                    List<DmDevParam> models = new List<DmDevParam>();
                    foreach (var item in modelList)
                    {
                        DmDevParam model = (DmDevParam)Convert.ChangeType(item, typeof(DmDevParam));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateDmDevParam(models);
                }
                else if (typeof(T) == typeof(DmPeriod))
                {
                    List<DmPeriod> models = new List<DmPeriod>();
                    foreach (var item in modelList)
                    {
                        DmPeriod model = (DmPeriod)Convert.ChangeType(item, typeof(DmPeriod));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateDmPeriod(models);
                }
                else if (typeof(T) == typeof(DmTempLmt3))
                {
                    List<DmTempLmt3> models = new List<DmTempLmt3>();
                    foreach (var item in modelList)
                    {
                        DmTempLmt3 model = (DmTempLmt3)Convert.ChangeType(item, typeof(DmTempLmt3));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateDmTempLmt3(models);
                }
                else if (typeof(T) == typeof(DmWeekLmt3))
                {
                    List<DmWeekLmt3> models = new List<DmWeekLmt3>();
                    foreach (var item in modelList)
                    {
                        DmWeekLmt3 model = (DmWeekLmt3)Convert.ChangeType(item, typeof(DmWeekLmt3));
                        ids.Add(model.RecordID);
                        models.Add(model);
                    }
                    updateModelStateService.UpdateDmWeekLmt3(models);
                }

                // The acknowledgement body is biz_content holding a JSON array of the collected
                // keys in the order received, e.g. ["a","b"] for two records. No proxyNo is sent
                // with it.
                string postparam = "biz_content=" + JsonHelper.GetJsonString(ids);
                // Uses the same naming scheme as the list call, e.g.
                // "{IP}/apiParkGate/updateStatusByIds".
                string updateUrl = string.Format("{0}/api{1}/updateStatusByIds", IP, typeof(T).Name);

                // Runs after the local store call, so if this request fails the records are
                // already saved locally but the platform has not been told.
                string results = PostData(updateUrl, postparam);
                PlatformResultModel resultModels = JsonHelper.GetJson<PlatformResultModel>(results);
                // A rejected acknowledgement is only logged. errorMsg stays empty, so the progress
                // report shows this step as fine.
                if (resultModels.subCode != "1000")
                {
                    logger.Error("下载成功,更新平台状态" + typeof(T).Name + ":" + resultModels.subMsg + "\r\n");
                    return;
                }
            }
            catch (Exception ex)
            {
                // This is the message subscribers see: the type name, "异常:" and the exception
                // text, e.g. "ParkGate异常:" followed by the message. A failure anywhere in the list
                // call, parsing, reflection, store update or acknowledgement ends up here, and the
                // remaining work for this type is skipped.
                errorMsg = typeof(T).Name + "异常:" + ex.Message;
                logger.Error(typeof(T).Name + "下载信息异常" + ex.Message + "\r\n");
            }
        }
    }
}
