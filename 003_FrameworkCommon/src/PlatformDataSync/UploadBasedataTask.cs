/*
 * Uploads locally stored parking or door-access records to the platform over HTTP in batches.
 * Start launches a background worker whose DoTask asks the platform once whether this proxy may
 * upload, then runs a pass every _TaskInterval seconds. Each pass calls UploadModel<T> for a fixed
 * list of entity types. Each call reads up to PageNum pending rows through PlatformDataPlugin,
 * posts them as form-encoded JSON to {IP}/api{TypeName}/upload and, on sub code "1000", marks the
 * sent IDs as done. Two more UploadModel overloads send caller-supplied data through the same
 * endpoint pattern and the same cached permission check.
 */
using Common.Core;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Utilities.Helpers;
using Common.Entities.Door;
using Common.Entities.Parking;
using Common.Entities.Order;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Net;
using Framework.Common.Model;
using Common.Entities.WX;

namespace Framework.Common.PlatformDataSync
{
    public class UploadBasedataTask
    {
        static UploadBasedataTask _Task = null;
        /// <summary>
        /// Creates the shared instance on the first call and returns the same one afterwards.
        /// </summary>
        public static UploadBasedataTask GetInstance()
        {
            if (_Task==null)
            {
                _Task = new UploadBasedataTask();
            }
            return _Task;
        }

        Logger logger = LogManager.GetLogger("上传线下数据");
        //分页传输条数
        int PageNum = 50;
        /// <summary>
        /// Checked at the top of every UploadModel overload. While it is set, each call returns a
        /// paused message without touching the database, but the worker loop keeps running.
        /// </summary>
        public bool StopUpload = false;
        string IP = "";
        string ProxyNo = "";
        /// <summary>
        /// Set by Start and ReStart and cleared by Stop; together with the _Thread check in DoTask,
        /// it ends the worker loop.
        /// </summary>
        bool IsRuning = false;
        /// <summary>
        /// Seconds the worker sleeps between passes, so with 5 a new pass starts about 5 seconds
        /// after the previous one finishes.
        /// </summary>
        int _TaskInterval = 5;
        Thread _Thread = null;
        private bool _IsChannel = false;
        /// <summary>
        /// isCheckUpload records that the platform was asked, and isCanUpload keeps its answer.
        /// Only ReStart clears the first, so otherwise the answer is reused for the life of the
        /// instance.
        /// </summary>
        private bool isCheckUpload = false;
        private bool isCanUpload = false;

        /// <summary>
        /// The arguments are an error text, a step message and a percentage from 0 to 100.
        /// </summary>
        public delegate void OnUploadProcessChangedEvent(string errorMsg,string msg,double process);
        public event OnUploadProcessChangedEvent OnUploadProcessChanged;


        /// <summary>
        /// Replaces any running worker so only one loop runs. isChannel chooses the door-access set
        /// (true) or the parking set (false).
        /// </summary>
        public void Start(string ip, string proxyno, bool isChannel = false)
        {
            if (IsRuning&&_Thread!=null)
            {
                try
                {
                    _Thread.Abort();
                }
                catch
                {
                }
            }

            // The new worker uses the new ip, proxy number and data set; the old worker leaves its
            // loop once it sees that _Thread has changed.
            _IsChannel = isChannel;

            IP = ip;
            ProxyNo = proxyno;
            IsRuning = true;
            _Thread = new Thread(DoTask);
            _Thread.IsBackground = true;
            _Thread.Start();
        }
        /// <summary>
        /// 重新开启任务
        /// </summary>
        public void ReStart()
        {
            // Clearing the flag makes the new worker ask the platform again; IP, ProxyNo and the
            // data set from the last Start are kept.
            isCheckUpload = false;
            if (IsRuning && _Thread != null)
            {
                try
                {
                    _Thread.Abort();
                }
                catch
                {
                }
            }
            IsRuning = true;
            _Thread = new Thread(DoTask);
            _Thread.IsBackground = true;
            _Thread.Start();
        }
        public void Stop()
        {
            if (IsRuning&&_Thread!=null)
            {
                try
                {
                    _Thread.Abort();
                }
                catch
                {
                }
            }
            // The worker finishes its current pass and its sleep before it sees this flag and
            // exits.
            IsRuning = false;
        }

        private void DoTask()
        {
            // On a first run that is refused, CanUpLoad has already sent this same message, so it
            // is reported twice. Later starts reuse the cached refusal and report it only here.
            if (!CanUpLoad(IP))
            {
                ProcessChanged("暂未开通平台管理功能", "", 0);
                return;
            }
            // Stop clears IsRuning and Start/ReStart replace _Thread (Abort is not supported on .NET).
            while (IsRuning && _Thread == Thread.CurrentThread)
            {
                // _IsChannel is read on every pass, but only Start changes it.
                if (this._IsChannel)
                {
                    DoUploadChannelData();
                }
                else
                {
                    DoUploadParkingData();
                }
                // The sleep comes after the pass, so the first pass starts as soon as the
                // permission check succeeds.
                Thread.Sleep(1000 * _TaskInterval);
            }
        }
        /// <summary>
        /// 上传门禁数据
        /// </summary>
        private void DoUploadChannelData()
        {
            string errorMsg = "";
            int num = 0;

            // Each ProcessChanged call passes the errorMsg left by the previous upload together
            // with the message for the next step. An error for BaseVillage therefore appears with
            // the company step at 5, and the result of the last upload, SysRoleAuthorize, is not
            // reported.
            ProcessChanged(errorMsg, "开始上传小区", 0);
            // Each call sends at most one page of PageNum rows for its type. A table with 120
            // pending rows takes three passes: 50, 50 and then 20.
            this.UploadModel<BaseVillage>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传公司", 5);
            this.UploadModel<BaseCompany>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传部门", 8);
            this.UploadModel<BaseDept>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传门禁通道", 12);
            this.UploadModel<DoorGate>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传门禁区域", 17);
            this.UploadModel<DoorArea>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传设备", 21);
            this.UploadModel<DoorDevice>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传设备", 26);
            this.UploadModel<DoorDevGrant>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传业主", 30);
            this.UploadModel<DoorEmployee>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传业主", 33);
            this.UploadModel<DoorEmployeeFollow>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传业主", 37);
            this.UploadModel<DoorEmployeePhoto>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传事件", 41);
            this.UploadModel<DoorEvent>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传时段", 44);
            this.UploadModel<DoorTimePeriod>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传设备", 48);
            this.UploadModel<DmDevParam>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传时段", 50);
            this.UploadModel<DmPeriod>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传自定义时段", 57);
            this.UploadModel<DmTempLmt3>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传星期时段", 61);
            this.UploadModel<DmWeekLmt3>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysRoles数据", 66);
            this.UploadModel<SysRoles>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysUser数据", 71);
            this.UploadModel<SysUser>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysUserRolesMapping数据", 76);
            this.UploadModel<SysUserRolesMapping>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysScope数据", 85);
            this.UploadModel<SysScope>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysUserScopeMapping数据", 93);
            this.UploadModel<SysUserScopeMapping>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysRoleAuthorize数据", 100);
            this.UploadModel<SysRoleAuthorize>(out errorMsg, out num);
        }
        /// <summary>
        /// 上传停车数据
        /// </summary>
        private void DoUploadParkingData()
        {
            string errorMsg = "";
            int num = 0;
            // Same pattern as the door-access set: each step carries the previous step's errorMsg,
            // and the 100 at the end is reported after the last upload.
            ProcessChanged(errorMsg, "开始上传小区数据", 0);
            this.UploadModel<BaseVillage>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传公司数据", 3);
            this.UploadModel<BaseCompany>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传进出记录数据", 6);
            this.UploadModel<ParkIORecord>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传事件记录数据", 9);
            this.UploadModel<ParkEvent>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传内圈数据", 11);
            this.UploadModel<ParkTimeseries>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传订单数据", 14);
            this.UploadModel<ParkOrder>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传交班数据", 16);
            this.UploadModel<ParkChangeshiftrecord>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传设备状态数据", 18);
            this.UploadModel<ParkDeviceDetection>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传商户数据", 21);
            this.UploadModel<ParkSeller>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传优免卷数据", 24);
            this.UploadModel<ParkCarDerate>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传车场数据", 27);
            this.UploadModel<BaseParkinfo>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传车场备注数据", 30);
            this.UploadModel<BasePassRemark>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传区域数据", 31);
            this.UploadModel<ParkArea>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传岗亭数据", 35);
            this.UploadModel<ParkBox>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传通道数据", 37);
            this.UploadModel<ParkGate>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传设备数据", 40);
            this.UploadModel<ParkDevice>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传车类数据", 42);
            this.UploadModel<ParkCarType>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传车型数据", 45);
            this.UploadModel<ParkCarModel>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传收费规则数据", 47);
            this.UploadModel<ParkFeeRule>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传收费规则详细数据", 50);
            this.UploadModel<ParkFeeRuleDetail>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传授权表数据", 53);
            this.UploadModel<ParkGrant>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkCardSuspendPlan数据", 55);
            this.UploadModel<ParkCardSuspendPlan>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传用户数据", 57);
            this.UploadModel<BaseEmployee>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传车牌数据", 60);
            this.UploadModel<EmployeePlate>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传打折规则数据", 63);
            this.UploadModel<ParkDerate>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkDerateIntervar数据", 65);
            this.UploadModel<ParkDerateIntervar>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传黑名单数据", 67);
            this.UploadModel<ParkBlacklist>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysRoles数据", 69);
            this.UploadModel<SysRoles>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysUser数据", 71);
            this.UploadModel<SysUser>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysUserRolesMapping数据", 73);
            this.UploadModel<SysUserRolesMapping>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysScope数据", 75);
            this.UploadModel<SysScope>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysUserScopeMapping数据", 77);
            this.UploadModel<SysUserScopeMapping>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传SysRoleAuthorize数据", 79);
            this.UploadModel<SysRoleAuthorize>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkReserveBit数据", 81);
            // ParkReserveBit appears here and again near the end of the list, so up to two pages
            // of it go up in one pass.
            this.UploadModel<ParkReserveBit>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkCarBitGroup数据", 83);
            this.UploadModel<ParkCarBitGroup>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传OnlineNoticeFailOrder数据", 85);
            this.UploadModel<OnlineNoticeFailOrder>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkBoxDetection数据", 87);
            this.UploadModel<ParkBoxDetection>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkHolidayDate数据", 89);
            this.UploadModel<ParkHolidayDate>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkCarTypeFeeRuleEX数据", 91);
            this.UploadModel<ParkCarTypeFeeRuleEX>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkAreaFeeRuleEX数据", 93);
            this.UploadModel<ParkAreaFeeRuleEX>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkFeeRuleEXTimePeriod数据", 94);
            this.UploadModel<ParkFeeRuleEXTimePeriod>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkFeeRuleEXSubTimePeriod数据", 95);
            this.UploadModel<ParkFeeRuleEXSubTimePeriod>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传VisitorInfo数据", 96);
            this.UploadModel<VisitorInfo>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkVisitor数据", 97);
            this.UploadModel<ParkVisitor>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkReserveBit数据", 98);
            this.UploadModel<ParkReserveBit>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传WX_LockCar数据", 99);
            this.UploadModel<WX_LockCar>(out errorMsg, out num);
            ProcessChanged(errorMsg, "本次上传完成", 100);
        }

        /// <summary>
        /// Posts the stored ProxyNo, not a parameter, to {ip}/apiBaseVillage/whetherToExamine and
        /// returns true only when the reply's subCode is "1000". Any failure, including a network
        /// error or a reply that does not parse, is logged and counts as false.
        /// </summary>
        public bool IsVillageCanUpload(string ip)
        {
            try
            {
                PlatformGetData model = new PlatformGetData();
                model.proxyNo = ProxyNo;
               
                string data = "biz_content=" + JsonHelper.GetJsonString(model);
                string url = string.Format("{0}/apiBaseVillage/whetherToExamine", ip);
                string str = PostData(url, data);
                logger.Info("IsVillageCanUpload信息结果:" + str);
                PlatformResultModel restModel = JsonHelper.GetJson<PlatformResultModel>(str);
                if (restModel.subCode=="1000")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                logger.Error("IsVillageCanUpload信息异常" + ex.Message + "\r\n");
                return false;
            }
        }

        void ProcessChanged(string errorMsg,string msg,double process)
        {
            if (OnUploadProcessChanged!=null)
            {
                OnUploadProcessChanged(errorMsg, msg, process);
            }
        }

        /// <summary>
        /// Sends data as the raw body of a POST with a form content type, using UTF-8 both ways,
        /// and returns the reply text. WebClient throws on network and HTTP errors; each caller in
        /// this class catches them.
        /// </summary>
        public string PostData(string url, string data)
        {
            WebClient wc = new WebClient();

            wc.Encoding = Encoding.UTF8;
            wc.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
            byte[] buf = Encoding.UTF8.GetBytes(data);
            byte[] retbuf = wc.UploadData(url, "POST", buf);
            string result = Encoding.UTF8.GetString(retbuf);
            return result;
        }

        bool CanUpLoad(string ip)
        {
            string errorMsg = "";
            int num = 0;
            if (!isCheckUpload)
            {
                // The flag is set before asking. The UploadModel calls below call back into this
                // method, so they get the cached false instead of checking again, and forceupload
                // lets them send anyway.
                isCheckUpload = true;
                if (!IsVillageCanUpload(ip))
                {
                    // Village, company and parking info are sent even though permission was
                    // refused; each call sends one page of pending rows.
                    this.UploadModel<BaseVillage>(out errorMsg, out num, true);
                    this.UploadModel<BaseCompany>(out errorMsg, out num, true);
                    this.UploadModel<BaseParkinfo>(out errorMsg, out num, true);

                    ProcessChanged("暂未开通平台管理功能", "", 0);
                    return false;
                }
                isCanUpload = true;

                return isCanUpload;
            }
            else
            {
                return isCanUpload;
            }
           


        }

        /// <summary>
        /// 从数据库获取数据后上传
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="errorMsg"></param>
        /// <param name="num"></param>
        /// <param name="forceupload"></param>
        public void UploadModel<T>(out string errorMsg, out int num, bool forceupload = false) where T : new()
        {
            // The outputs are set first, so every early return leaves num at 0 and errorMsg empty
            // unless a reason is given.
            num = 0;
            errorMsg = "";
            if (StopUpload)
            {
                errorMsg = "上传已经暂停";
                return;
            }
            // CanUpLoad is still called first; forceupload skips only its result, not the
            // StopUpload check above.
            if (!CanUpLoad(IP)&&!forceupload)
            {
                
                return;
            }
            try
            {
                // Reading also claims rows by moving HaveUpdate from 1 to 2. If the post below
                // fails, they stay at 2 and are picked up again on the next pass.
                List<T> lists = PlatformDataPlugin.GetInstance().GetNeedUpdateModles<T>(PageNum);
                if (lists.Count > 0)
                {
                    // The JSON, with times formatted by the helper, is URL-encoded because it
                    // travels as the value of the biz_content form field.
                    string data = "biz_content=" + HttpHelper.UrlEncode(JsonHelper.GetJsonStringFormartTime(lists));
                    // The endpoint comes from the type name; for example, ParkOrder posts to
                    // {IP}/apiParkOrder/upload.
                    string url = string.Format("{0}/api{1}/upload", IP, typeof(T).Name);
                    string str = PostData(url, data);
                    PlatformResultModel restModel = JsonHelper.GetJson<PlatformResultModel>(str);
                    // For any sub code other than "1000", the failure is logged and the rows stay
                    // unmarked. errorMsg stays empty in this case, so progress reports show no
                    // error.
                    if (restModel.subCode != "1000")
                    {
                        logger.Error("上传失败" + typeof(T).Name + ":" + restModel.subMsg + "\r\n");
                        return;
                    }

                    List<string> ids = new List<string>();
                    foreach (T t in lists)
                    {

                        Type type = typeof(T);
                        // The key is found whatever its case (ParkCardSuspendPlan has Id). Rows of a
                        // type without one are uploaded but never marked, so they are sent again.
                        PropertyInfo idp = type.GetProperty("ID", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                        if (idp != null)
                        {
                            // A null ID throws here. The catch below then sets errorMsg, and no
                            // row of this batch is marked, although the platform already accepted
                            // them.
                            string id = idp.GetValue(t, null).ToString();
                            ids.Add(id);
                        }
                    }
                    if (ids.Count > 0)
                    {
                        PlatformDataPlugin.GetInstance().UpdateModlesStatus<T>(ids);
                    }
                    // num holds the page size, not the rows sent: uploading 3 rows still gives 50.
                    num = PageNum;
                }
            }
            catch (Exception ex)
            {
                logger.Error("上传数据异常" + typeof(T).Name + ":" + ex.Message + "\r\n");
                errorMsg = typeof(T).Name + "," + ex.Message;
                return;
            }
        }
        
        /// <summary>
        /// 直接传要上传数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="models"></param>
        /// <param name="errorMsg"></param>
        public void UploadModel<T>(List<T> models, out string errorMsg) where T : new()
        {
            // Unlike the table-driven overload, this one also needs ProxyNo and IP to be set
            // before it posts.
            errorMsg = "";
            if (StopUpload)
            {
                errorMsg = "上传已经暂停";
                return;
            }
            if (string.IsNullOrEmpty(this.ProxyNo))
            {
                errorMsg = "代理未配置";
                return;
            }
            if (!CanUpLoad(IP))
            {
                return;
            }
            // This check comes after the permission check. With an empty IP and no cached answer,
            // the permission request fails first, the refusal is cached, and this message is never
            // reached.
            if (string.IsNullOrEmpty(IP))
            {
                errorMsg = "服务地址未配置";
                return;
            }
            try
            {
                string url = string.Format("{0}/api{1}/upload", IP, typeof(T).Name);
                string data = "biz_content=" + HttpHelper.UrlEncode(JsonHelper.GetJsonStringFormartTime(models));
                string str = PostData(url, data);
                PlatformResultModel restModel = JsonHelper.GetJson<PlatformResultModel>(str);
                if (restModel.subCode != "1000")
                {
                    logger.Error("上传失败" + typeof(T).Name + ":" + restModel.subMsg + "\r\n");
                    return;
                }

                List<string> ids = new List<string>();
                foreach (T t in models)
                {
                    Type type = typeof(T);
                    PropertyInfo idp = type.GetProperty("ID", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (idp != null)
                    {
                        string id = idp.GetValue(t, null).ToString();
                        ids.Add(id);
                    }
                }
                if (ids.Count > 0)
                {
                    // UpdateModlesStatus<T> clears only rows at HaveUpdate=2, so rows of passed-in
                    // models that are not at 2 stay as they are.
                    PlatformDataPlugin.GetInstance().UpdateModlesStatus<T>(ids);
                }
            }
            catch (Exception ex)
            {
                logger.Error("上传数据异常" + typeof(T).Name + ":" + ex.Message + "\r\n");
                errorMsg = typeof(T).Name + ",异常" + ex.Message;
                return;
            }
        }

        /// <summary>
        /// 直接传要上传数据
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="strmodel"></param>
        /// <param name="typeName"></param>
        /// <param name="id"></param>
        /// <param name="errorMsg"></param>
        public void UploadModel(string ip,string strmodel,string typeName,string id, out string errorMsg)
        {
            errorMsg = "";
            if (StopUpload)
            {
                errorMsg = "上传已经暂停";
                return;
            }
            // Whichever overload calls first fixes the cached permission, so the ip given here is
            // used for the check only if no answer is cached yet.
            if (!CanUpLoad(ip))
            {
                return;
            }
            if (string.IsNullOrEmpty(ip))
            {
                errorMsg = "服务地址未配置";
                return;
            }
            try
            {
                // strmodel is sent as given, with only URL-encoding added, so the caller must
                // supply JSON the endpoint accepts.
                string data = "biz_content=" + HttpHelper.UrlEncode(strmodel);
                string url = string.Format("{0}/api{1}/upload", ip, typeName);
                string str = PostData(url, data);
                PlatformResultModel restModel = JsonHelper.GetJson<PlatformResultModel>(str);
                if (restModel.subCode != "1000")
                {
                    logger.Error("上传失败" + typeName + ":" + restModel.subMsg + "\r\n");
                    return;
                }

                List<string> ids = new List<string>();
                // id is a comma-separated list; for example, "3,5" marks rows 3 and 5. Spaces
                // around items are trimmed later when the IN list is built, and a null id throws
                // and is caught below.
                string[] ss = id.Split(',');
                foreach (string s in ss)
                {
                    ids.Add(s);
                }
                if (ids.Count > 0)
                {
                    // The non-generic update requires typeName to be a plain identifier and clears
                    // the flag whatever its state. An invalid name throws, and the catch below
                    // puts it in errorMsg.
                    PlatformDataPlugin.GetInstance().UpdateModlesStatus(typeName, ids);
                }
            }
            catch (Exception ex)
            {
                logger.Error("上传数据异常" + typeName + ":" + ex.Message + "\r\n");
                errorMsg = typeName + ",异常" + ex.Message;
                return;
            }
        }
    }
}
