/*
 * Pulls base data from a platform over HTTP and writes it into local storage, one entity type at a
 * time, on a background thread. Start records the server address, proxy number and mode, then
 * DoTask runs either the parking sequence or the channel sequence. Each step raises a progress
 * event and then calls DownloadModel<T>, which posts the proxy number to a per-type endpoint,
 * parses the returned list, clears HaveUpdate where present and hands the list to UpdateStatus.
 * UpdateStatus picks the matching UpdateModelStateService method by comparing typeof(T). The
 * IsRuning flag stays set from Start until a sequence finishes, so a second Start in that window
 * does nothing.
 */
using Common.Core;
using Common.Core.Helpers;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Door;
using Common.Entities.Parking;
using Common.Entities.WX;
using Common.Services;
using Common.Utilities.Helpers;
using Framework.Common.Model;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Framework.Common.PlatformDataSync
{

    /// <summary>
    /// Single shared downloader reached through GetInstance. Its fields hold the settings of the
    /// current run and are read from the worker thread.
    /// </summary>
    public class DownloadBasedataTask
    {
        /// <summary>
        /// Created on the first GetInstance call and kept for the life of the process.
        /// </summary>
        private static DownloadBasedataTask _Task = null;

        /// <summary>
        /// Returns the cached instance, creating it only when _Task is still null.
        /// </summary>
        public static DownloadBasedataTask GetInstance()
        {
            if (_Task == null)
            {
                _Task = new DownloadBasedataTask();
            }
            return _Task;
        }

        /// <summary>
        /// errorMsg carries the failure text of the step before this one, msg names the step about
        /// to start, and process is a percentage from 0 to 100.
        /// </summary>
        public delegate void OnDownloadProcessChangedEvent(string errorMsg, string msg, double process);

        /// <summary>
        /// Raised from the worker thread that Start creates, so handlers run there and not on the
        /// thread that called Start.
        /// </summary>
        public event OnDownloadProcessChangedEvent OnDownloadProcessChanged;

        private Logger logger = LogManager.GetLogger("下载平台基础数据");

        /// <summary>
        /// Base address that DownloadModel puts in front of "/api{TypeName}/listByProxyNo". It is
        /// set by Start before the thread begins.
        /// </summary>
        private string IP = "";
        /// <summary>
        /// Sent to the platform inside the biz_content JSON of every request as proxyNo.
        /// </summary>
        private string ProxyNo = "";
        /// <summary>
        /// Set true by Start and set false again only in the last lines of each download sequence.
        /// </summary>
        private bool IsRuning = false;

        /// <summary>
        /// Chooses the sequence in DoTask: true runs DownLoadChanneldata and false runs
        /// DownLoadParkingdata.
        /// </summary>
        private bool _IsChannel = false;

        /// <summary>
        /// 启动线程
        /// </summary>
        public void Start(String ip,string proxyno,bool ischannel=false)
        {
            // A run is already under way, so the new ip, proxyno and mode are dropped rather than
            // replacing the settings the running thread is reading.
            if (IsRuning)
            {
                return;
            }
            // All three settings are stored before IsRuning is set and the thread is started, so
            // DoTask and DownloadModel see the values for this run.
            _IsChannel = ischannel;
            ProxyNo = proxyno;
            IP = ip;
            IsRuning = true;
            // The whole download runs on this thread, and Start returns at once. Progress comes
            // back only through OnDownloadProcessChanged.
            Thread thread = new Thread(DoTask);
            // A background thread does not keep the process alive, so closing the application ends
            // any download still running.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Thread entry point. It runs exactly one of the two sequences, chosen by the _IsChannel
        /// value stored in Start.
        /// </summary>
        private void DoTask()
        {
            if (_IsChannel)
            {
                DownLoadChanneldata();
            }
            else
            {
                DownLoadParkingdata();
            }
        }

        /// <summary>
        /// 下载车场系统数据
        /// </summary>
        private void DownLoadParkingdata()
        {
            // Steps run strictly in this order, and the progress values only rise, ending at 100.
            // DownloadModel catches its own exceptions, so a failed type does not stop the later
            // steps.
            ProcessChanged("", "开始下载设备数据", 3);
            // Must start empty because the first progress event has no earlier step whose error it
            // could report.
            string msg = "";
            // The out parameter overwrites msg, and the next ProcessChanged passes it on. If
            // ParkDevice throws "timeout", the following event is ("ParkDevice异常:timeout",
            // "开始下载公司数据", 6), so each step's error arrives with the next step's start message.
            DownloadModel<ParkDevice>(out msg);//设备数据
            
            ProcessChanged(msg , "开始下载公司数据", 6);
            DownloadModel<BaseCompany>(out msg);//公司数据

            ProcessChanged(msg , "开始下载小区数据", 8);
            DownloadModel<BaseVillage>(out msg);//小区数据

            ProcessChanged(msg , "开始下载车场信息", 10);
            DownloadModel<BaseParkinfo>(out msg);//车场信息

            ProcessChanged(msg , "开始下载用户信息", 12);
            DownloadModel<BaseEmployee>(out msg);//用户信息

            ProcessChanged(msg , "开始下载车场备注", 15);
            DownloadModel<BasePassRemark>(out msg);//车场备注

            ProcessChanged(msg , "开始下载车牌信息", 18);
            DownloadModel<EmployeePlate>(out msg);//车牌信息


            ProcessChanged(msg, "开始下载进出记录信息", 22);
            DownloadModel<ParkIORecord>(out msg);//进出记录


            ProcessChanged(msg , "开始下载区域", 25);
            DownloadModel<ParkArea>(out msg);//停车场区域

            ProcessChanged(msg , "开始下载黑名单", 27);
            DownloadModel<ParkBlacklist>(out msg);//黑名单用户

            ProcessChanged(msg, "开始下载岗亭信息", 32);
            DownloadModel<ParkBox>(out msg);//门岗亭

            ProcessChanged(msg , "开始下载CardSuspendPlan", 37);
            DownloadModel<ParkCardSuspendPlan>(out msg);//月卡挂失计划

            ProcessChanged(msg, "开始下载车型", 41);
            DownloadModel<ParkCarModel>(out msg);//车型

            ProcessChanged(msg, "开始下载车类", 45);
            DownloadModel<ParkCarType>(out msg);//车类

            ProcessChanged(msg, "开始下载收费规则", 50);
            DownloadModel<ParkFeeRule>(out msg);//计费规则

            ProcessChanged(msg, "开始下载收费规则配置", 52);
            DownloadModel<ParkFeeRuleDetail>(out msg);//计费规则明细

            ProcessChanged(msg, "开始下载车型收费规则", 55);
            DownloadModel<ParkCarTypeFeeRuleEX>(out msg);//车型计费规则扩展

            ProcessChanged(msg , "开始下载区域收费规则配置", 59);
            DownloadModel<ParkAreaFeeRuleEX>(out msg);//区域计费规则扩展

            ProcessChanged(msg, "开始下载区域时段收费规则配置", 62);
            DownloadModel<ParkFeeRuleEXTimePeriod>(out msg);//时段计费规则

            ProcessChanged(msg, "开始下载区域子时段收费规则配置", 65);
            DownloadModel<ParkFeeRuleEXSubTimePeriod>(out msg);//子时段计费规则


            ProcessChanged(msg, "开始下载节假日配置", 67);
            DownloadModel<ParkHolidayDate>(out msg);//节假日

            ProcessChanged(msg , "开始下载收费通道", 70);
            DownloadModel<ParkGate>(out msg);//停车场通道            

            ProcessChanged(msg , "开始下载授权信息", 74);
            DownloadModel<ParkGrant>(out msg);//停车场授权

            ProcessChanged(msg , "开始下载商户信息", 77);
            DownloadModel<ParkSeller>(out msg);//收款商户

            ProcessChanged(msg, "开始下载SysRoleAuthorize", 80);
            DownloadModel<SysRoleAuthorize>(out msg);//授权角色功能

            ProcessChanged(msg, "开始下载SysRoles", 83);
            DownloadModel<SysRoles>(out msg);//角色

            ProcessChanged(msg, "开始下载SysScope", 87);
            DownloadModel<SysScope>(out msg);//功能点

            ProcessChanged(msg, "开始下载ParkDerateQRcode", 88);
            DownloadModel<ParkDerateQRcode>(out msg);//生成减免优惠二维码信息

            ProcessChanged(msg, "开始下载SysScopeAuthorize", 90);
            DownloadModel<SysScopeAuthorize>(out msg);//分配角色功能点

            ProcessChanged(msg , "开始下载SysUser", 93);
            DownloadModel<SysUser>(out msg);//系统用户
           
            ProcessChanged(msg , "开始下载ParkReserveBit", 96);
            DownloadModel<ParkReserveBit>(out msg);//预留车位

            ProcessChanged(msg, "开始下载SysUserRolesMapping", 98);
            DownloadModel<SysUserRolesMapping>(out msg);//系统用户的角色

            ProcessChanged(msg, "开始下载SysUserScopeMapping", 99);
            DownloadModel<SysUserScopeMapping>(out msg);//系统用户授权功能

            // The final event reports the error of the last step, SysUserScopeMapping, together
            // with 100.
            ProcessChanged(msg , "下载完成", 100);
            // Clearing the flag is what lets a later Start call launch a new run.
            IsRuning = false;
        }


        /// <summary>
        /// 下载通道机数据
        /// </summary>
        private void DownLoadChanneldata()
        {

            // Same scheme as the parking sequence: each event reports the outcome of the step
            // before it, and the progress percentages rise to 100.
            string msg = "";

            // The first event reports an empty error because nothing has been downloaded yet.
            ProcessChanged(msg , "开始下载公司数据", 5);
            DownloadModel<BaseCompany>(out msg);//公司数据

            ProcessChanged(msg , "开始下载小区数据", 10);
            DownloadModel<BaseVillage>(out msg);//小区数据
            

            ProcessChanged(msg , "开始下载区域信息", 13);
            DownloadModel<DoorArea>(out msg);//区域数据
            

            ProcessChanged(msg , "开始下载通道信息", 16);
            DownloadModel<DoorGate>(out msg);//门禁通道
            

            ProcessChanged(msg , "开始下载设备信息", 21);
            DownloadModel<DoorDevice>(out msg);//门禁设备

            ProcessChanged(msg, "开始下载设备参数", 24);
            DownloadModel<DoorDeviceParam>(out msg);//设备参数
            
            ProcessChanged(msg , "开始下载时间段信息", 28);
            DownloadModel<DoorTimePeriod>(out msg);//时段信息

            ProcessChanged(msg, "开始下载星期设置", 31);
            DownloadModel<DmWeekLmt3>(out msg);//星期设置

            ProcessChanged(msg, "开始下载自定义时段设置", 35);
            DownloadModel<DmPeriod>(out msg);//自定义时段
            
            ProcessChanged(msg , "开始下载人员组", 38);
            DownloadModel<BaseDept>(out msg);//用户组数据

            ProcessChanged(msg , "开始下载用户", 42);
            DownloadModel<DoorEmployee>(out msg);//门禁用户

            ProcessChanged(msg , "开始下载用户照片", 48);
            DownloadModel<DoorEmployeePhoto>(out msg);//门禁用户照片

            ProcessChanged(msg, "开始下载关注用户", 51);
            DownloadModel<DoorEmployeeFollow>(out msg);//门禁用户关注

            ProcessChanged(msg , "开始下载访客", 56);
            DownloadModel<VisitorInfo>(out msg);//访客

            ProcessChanged(msg , "开始下载访客图片", 61);
            DownloadModel<VisitorInfoPhoto>(out msg);//访客照片

            // Progress jumps from 61 to 80 here. The percentages are fixed per step and are not
            // derived from the number of steps.
            ProcessChanged(msg, "开始下载SysScopeAuthorize", 80);
            DownloadModel<SysScopeAuthorize>(out msg);//分配角色功能点

            ProcessChanged(msg, "开始下载SysUser", 84);
            DownloadModel<SysUser>(out msg);//系统用户

            ProcessChanged(msg, "开始下载ParkReserveBit", 89);
            DownloadModel<ParkReserveBit>(out msg);//预留车位

            ProcessChanged(msg, "开始下载SysUserRolesMapping", 93);
            DownloadModel<SysUserRolesMapping>(out msg);//系统用户的角色

            ProcessChanged(msg, "开始下载SysUserScopeMapping", 96);
            DownloadModel<SysUserScopeMapping>(out msg);//系统用户授权功能

            // Carries the error, if any, of SysUserScopeMapping.
            ProcessChanged(msg , "下载完成", 100);
            // Resetting here allows a later Start, just as at the end of the parking sequence.
            IsRuning = false;
            
            
        }


        /// <summary>
        /// Uses a null check so the steps can run with no subscriber attached.
        /// </summary>
        private void ProcessChanged(string errorMsg, string msg, double process)
        {
            if (OnDownloadProcessChanged != null)
            {
                OnDownloadProcessChanged(errorMsg,msg,process);
            }
        }


        /// <summary>
        /// POST 数据
        /// </summary>
        public string PostData(string url, string data)
        {
            // Any network or HTTP failure is thrown out of this method. DownloadModel's catch
            // turns it into that step's error text.
            WebClient wc = new WebClient();
            wc.Encoding = Encoding.UTF8;
            // The body is sent as a form post, so the server reads the biz_content field as a form
            // value.
            wc.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
            byte[] dataBytes = Encoding.UTF8.GetBytes(data);
            // Sends the UTF-8 bytes of data as they are, and blocks the worker thread until the
            // whole response has arrived.
            byte[] responseBytes = wc.UploadData(url, "POST", dataBytes);
            // The response is decoded as UTF-8 whatever charset the server declares.
            string json = Encoding.UTF8.GetString(responseBytes);
            return json;
        }

        /// <summary>
        /// 下载模型数据
        /// </summary>
        private void DownloadModel<T>(out string errorMsg)
        {
            // The out value must be set on every path, and it stays empty both on success and when
            // the platform returns a non-1000 subCode.
            errorMsg = "";
            try
            {
                PlatformGetData pgd = new PlatformGetData();
                pgd.proxyNo = ProxyNo;
                // Only the proxy number is sent, wrapped as JSON in the biz_content form field.
                string data = "biz_content=" + JsonHelper.GetJsonString(pgd);
                // The endpoint comes from the CLR type name. For T = ParkGate the path becomes IP
                // + "/apiParkGate/listByProxyNo", so renaming an entity class changes the URL it
                // requests.
                string url = string.Format("{0}/api{1}/listByProxyNo", IP, typeof(T).Name);
                string json = PostData(url, data);
                PlatformResultModel prm = JsonHelper.GetJson<PlatformResultModel>(json);
                // Only subCode "1000" is treated as success. Any other value is logged and the
                // method returns without touching local data, and no error text is passed to the
                // progress event.
                if (prm.subCode != "1000")
                {
                    logger.Error(" 下载失败" + typeof(T).Name + ":" + prm.subMsg + "\r\n");
                    return;
                }
                // datas is turned back into text and parsed again as List<T>, so its JSON shape
                // must match the property names of T.
                List<T> listmodel = JsonHelper.GetJson<List<T>>(prm.datas.ToString());

                Type type = typeof(T);
                // Looked up once per type rather than once per item. Types without a HaveUpdate
                // property get null here and skip the reset.
                PropertyInfo haveUpdate = type.GetProperty("HaveUpdate");                
                foreach (T m in listmodel)
                {
                     if (haveUpdate != null)
                    {
                        // Every downloaded row is marked with HaveUpdate = 0 before it is stored.
                        // The property must accept a boxed int, or SetValue throws and the catch
                        // below reports the type as failed.
                        haveUpdate.SetValue(m, 0, null);
                    }
                }
                // Runs only after parsing and the HaveUpdate reset have succeeded. An empty list
                // is still passed on.
                UpdateStatus(listmodel);
            }
            catch (Exception ex)
            {
                // This is the text the next progress event carries as its errorMsg, for example
                // "ParkGate异常:" followed by the exception message.
                errorMsg = typeof(T).Name + "异常:" + ex.Message;
                logger.Error(typeof(T).Name + "下载信息异常" + ex.Message + "\r\n");
                return;
            }
        }


        /// <summary>
        /// Sends the list to the UpdateModelStateService method whose name matches T, by testing
        /// typeof(T) against each supported entity type in turn. Only the first matching branch
        /// runs.
        /// </summary>
        private void UpdateStatus<T>(List<T> listmodel)
        {
            // A new service instance is created for each call, so no service state carries over
            // from one type to the next.
            UpdateModelStateService uMSS = new UpdateModelStateService();
            if (typeof(T) == typeof(ParkDevice))
            {
                List<ParkDevice> models = new List<ParkDevice>();
                foreach (T m in listmodel)
                {
                    // Casting through object is needed because a generic T cannot be cast straight
                    // to a concrete class at compile time. The branch test has already made sure
                    // the cast succeeds.
                    models.Add((ParkDevice)((object)m));
                }
                // Each branch builds its own typed list because the service methods take List of a
                // concrete entity type, not List<T>.
                uMSS.UpdateParkDevice(models);
            }
            else if (typeof(T) == typeof(BaseCompany))
            {
                List<BaseCompany> models = new List<BaseCompany>();
                foreach (T m in listmodel)
                {
                    models.Add((BaseCompany)((object)m));
                }
                uMSS.UpdateBaseCompany(models);
            }
            else if (typeof(T) == typeof(BaseEmployee))
            {
                List<BaseEmployee> models = new List<BaseEmployee>();
                foreach (T m in listmodel)
                {
                    models.Add((BaseEmployee)((object)m));
                }
                uMSS.UpdateBaseEmployee(models);
            }
            else if (typeof(T) == typeof(BaseParkinfo))
            {
                List<BaseParkinfo> models = new List<BaseParkinfo>();
                foreach (T m in listmodel)
                {
                    models.Add((BaseParkinfo)((object)m));
                }
                uMSS.UpdateBaseParkinfo(models);
            }
            else if (typeof(T) == typeof(BasePassRemark))
            {
                List<BasePassRemark> models = new List<BasePassRemark>();
                foreach (T m in listmodel)
                {
                    models.Add((BasePassRemark)((object)m));
                }
                uMSS.UpdateBasePassRemark(models);
            }
            else if (typeof(T) == typeof(BaseVillage))
            {
                List<BaseVillage> models = new List<BaseVillage>();
                foreach (T m in listmodel)
                {
                    models.Add((BaseVillage)((object)m));
                }
                uMSS.UpdateBaseVillage(models);
            }
            else if (typeof(T) == typeof(EmployeePlate))
            {
                List<EmployeePlate> models = new List<EmployeePlate>();
                foreach (T m in listmodel)
                {
                    models.Add((EmployeePlate)((object)m));
                }
                uMSS.UpdateEmployeePlate(models);
            }
            else if (typeof(T) == typeof(ParkArea))
            {
                List<ParkArea> models = new List<ParkArea>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkArea)((object)m));
                }
                uMSS.UpdateParkArea(models);
            }
            else if (typeof(T) == typeof(ParkBlacklist))
            {
                List<ParkBlacklist> models = new List<ParkBlacklist>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkBlacklist)((object)m));
                }
                uMSS.UpdateParkBlacklist(models);
            }
            else if (typeof(T) == typeof(ParkBox))
            {
                List<ParkBox> models = new List<ParkBox>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkBox)((object)m));
                }
                uMSS.UpdateParkBox(models);
            }
            else if (typeof(T) == typeof(ParkCardSuspendPlan))
            {
                List<ParkCardSuspendPlan> models = new List<ParkCardSuspendPlan>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkCardSuspendPlan)((object)m));
                }
                uMSS.UpdateParkCardSuspendPlan(models);
            }
            else if (typeof(T) == typeof(ParkCarModel))
            {
                List<ParkCarModel> models = new List<ParkCarModel>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkCarModel)((object)m));
                }
                uMSS.UpdateParkCarModel(models);
            }
            else if (typeof(T) == typeof(ParkCarType))
            {
                List<ParkCarType> models = new List<ParkCarType>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkCarType)((object)m));
                }
                uMSS.UpdateParkCarType(models);
            }
            else if (typeof(T) == typeof(ParkDeviceParam))
            {
                List<ParkDeviceParam> models = new List<ParkDeviceParam>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkDeviceParam)((object)m));
                }
                uMSS.UpdateParkDeviceParam(models);
            }
            else if (typeof(T) == typeof(ParkFeeRule))
            {
                List<ParkFeeRule> models = new List<ParkFeeRule>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkFeeRule)((object)m));
                }
                uMSS.UpdateParkFeeRule(models);
            }
            else if (typeof(T) == typeof(ParkFeeRuleDetail))
            {
                List<ParkFeeRuleDetail> models = new List<ParkFeeRuleDetail>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkFeeRuleDetail)((object)m));
                }
                uMSS.UpdateParkFeeRuleDetail(models);
            }
            else if (typeof(T) == typeof(ParkGate))
            {
                List<ParkGate> models = new List<ParkGate>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkGate)((object)m));
                }
                uMSS.UpdateParkGate(models);
            }
            else if (typeof(T) == typeof(ParkGrant))
            {
                List<ParkGrant> models = new List<ParkGrant>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkGrant)((object)m));
                }
                uMSS.UpdateParkGrant(models);
            }
            else if (typeof(T) == typeof(ParkSeller))
            {
                List<ParkSeller> models = new List<ParkSeller>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkSeller)((object)m));
                }
                uMSS.UpdateParkSeller(models);
            }
            else if (typeof(T) == typeof(SysRoleAuthorize))
            {
                List<SysRoleAuthorize> models = new List<SysRoleAuthorize>();
                foreach (T m in listmodel)
                {
                    models.Add((SysRoleAuthorize)((object)m));
                }
                uMSS.UpdateSysRoleAuthorize(models);
            }
            else if (typeof(T) == typeof(SysRoles))
            {
                List<SysRoles> models = new List<SysRoles>();
                foreach (T m in listmodel)
                {
                    models.Add((SysRoles)((object)m));
                }
                uMSS.UpdateSysRoles(models);
            }
            else if (typeof(T) == typeof(SysScope))
            {
                List<SysScope> models = new List<SysScope>();
                foreach (T m in listmodel)
                {
                    models.Add((SysScope)((object)m));
                }
                uMSS.UpdateSysScope(models);
            }
            else if (typeof(T) == typeof(SysScopeAuthorize))
            {
                List<SysScopeAuthorize> models = new List<SysScopeAuthorize>();
                foreach (T m in listmodel)
                {
                    models.Add((SysScopeAuthorize)((object)m));
                }
                uMSS.UpdateSysScopeAuthorize(models);
            }
            else if (typeof(T) == typeof(SysUser))
            {
                List<SysUser> models = new List<SysUser>();
                foreach (T m in listmodel)
                {
                    models.Add((SysUser)((object)m));
                }
                uMSS.UpdateSysUser(models);
            }
            else if (typeof(T) == typeof(SysUserRolesMapping))
            {
                List<SysUserRolesMapping> models = new List<SysUserRolesMapping>();
                foreach (T m in listmodel)
                {
                    models.Add((SysUserRolesMapping)((object)m));
                }
                uMSS.UpdateSysUserRolesMapping(models);
            }
            else if (typeof(T) == typeof(SysUserScopeMapping))
            {
                List<SysUserScopeMapping> models = new List<SysUserScopeMapping>();
                foreach (T m in listmodel)
                {
                    models.Add((SysUserScopeMapping)((object)m));
                }
                uMSS.UpdateSysUserScopeMapping(models);
            }
            else if (typeof(T) == typeof(ParkCarTypeFeeRuleEX))
            {
                List<ParkCarTypeFeeRuleEX> models = new List<ParkCarTypeFeeRuleEX>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkCarTypeFeeRuleEX)((object)m));
                }
                uMSS.UpdateParkCarTypeFeeRuleEX(models);
            }
            else if (typeof(T) == typeof(ParkAreaFeeRuleEX))
            {
                List<ParkAreaFeeRuleEX> models = new List<ParkAreaFeeRuleEX>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkAreaFeeRuleEX)((object)m));
                }
                uMSS.UpdateParkAreaFeeRuleEX(models);
            }
            else if (typeof(T) == typeof(ParkFeeRuleEXTimePeriod))
            {
                List<ParkFeeRuleEXTimePeriod> models = new List<ParkFeeRuleEXTimePeriod>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkFeeRuleEXTimePeriod)((object)m));
                }
                uMSS.UpdateParkFeeRuleEXTimePeriod(models);
            }
            else if (typeof(T) == typeof(ParkFeeRuleEXSubTimePeriod))
            {
                List<ParkFeeRuleEXSubTimePeriod> models = new List<ParkFeeRuleEXSubTimePeriod>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkFeeRuleEXSubTimePeriod)((object)m));
                }
                uMSS.UpdateParkFeeRuleEXSubTimePeriod(models);
            }
            else if (typeof(T) == typeof(ParkHolidayDate))
            {
                List<ParkHolidayDate> models = new List<ParkHolidayDate>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkHolidayDate)((object)m));
                }
                uMSS.UpdateParkHolidayDate(models);
            }
            else if (typeof(T) == typeof(ParkDerateQRcode))
            {
                List<ParkDerateQRcode> models = new List<ParkDerateQRcode>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkDerateQRcode)((object)m));
                }
                uMSS.UpdateParkDerateQRcode(models);
            }
            else if (typeof(T) == typeof(ParkReserveBit))
            {
                List<ParkReserveBit> models = new List<ParkReserveBit>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkReserveBit)((object)m));
                }
                uMSS.UpdateParkReserveBit(models);
            }
            else if (typeof(T) == typeof(ParkIORecord))
            {
                List<ParkIORecord> models = new List<ParkIORecord>();
                foreach (T m in listmodel)
                {
                    models.Add((ParkIORecord)((object)m));
                }
                uMSS.UpdateParkIORecord(models);
            }
            else if (typeof(T) == typeof(BaseDept))
            {
                List<BaseDept> models = new List<BaseDept>();
                foreach (T m in listmodel)
                {
                    models.Add((BaseDept)((object)m));
                }
                uMSS.UpdateBaseDept(models);
            }
            else if (typeof(T) == typeof(DoorArea))
            {
                List<DoorArea> models = new List<DoorArea>();
                foreach (T m in listmodel)
                {
                    models.Add((DoorArea)((object)m));
                }
                uMSS.UpdateDoorArea(models);
            }
            else if (typeof(T) == typeof(DoorGate))
            {
                List<DoorGate> models = new List<DoorGate>();
                foreach (T m in listmodel)
                {
                    models.Add((DoorGate)((object)m));
                }
                uMSS.UpdateDoorGate(models);
            }
            else if (typeof(T) == typeof(DoorDevice))
            {
                List<DoorDevice> models = new List<DoorDevice>();
                foreach (T m in listmodel)
                {
                    models.Add((DoorDevice)((object)m));
                }
                uMSS.UpdateDoorDevice(models);
            }
            else if (typeof(T) == typeof(DoorTimePeriod))
            {
                List<DoorTimePeriod> models = new List<DoorTimePeriod>();
                foreach (T m in listmodel)
                {
                    models.Add((DoorTimePeriod)((object)m));
                }
                uMSS.UpdateDoorTimePeriod(models);
            }
            else if (typeof(T) == typeof(DmWeekLmt3))
            {
                List<DmWeekLmt3> models = new List<DmWeekLmt3>();
                foreach (T m in listmodel)
                {
                    models.Add((DmWeekLmt3)((object)m));
                }
                uMSS.UpdateDmWeekLmt3(models);
            }
            else if (typeof(T) == typeof(DmPeriod))
            {
                List<DmPeriod> models = new List<DmPeriod>();
                foreach (T m in listmodel)
                {
                    models.Add((DmPeriod)((object)m));
                }
                uMSS.UpdateDmPeriod(models);
            }
            else if (typeof(T) == typeof(DoorEmployee))
            {
                List<DoorEmployee> models = new List<DoorEmployee>();
                foreach (T m in listmodel)
                {
                    models.Add((DoorEmployee)((object)m));
                }
                uMSS.UpdateDoorEmployee(models);
            }
            else if (typeof(T) == typeof(DoorEmployeePhoto))
            {
                List<DoorEmployeePhoto> models = new List<DoorEmployeePhoto>();
                foreach (T m in listmodel)
                {
                    models.Add((DoorEmployeePhoto)((object)m));
                }
                uMSS.UpdateDoorEmployeePhoto(models);
            }
            else if (typeof(T) == typeof(DoorEmployeeFollow))
            {
                List<DoorEmployeeFollow> models = new List<DoorEmployeeFollow>();
                foreach (T m in listmodel)
                {
                    models.Add((DoorEmployeeFollow)((object)m));
                }
                uMSS.UpdateDoorEmployeeFollow(models);
            }
            else if (typeof(T) == typeof(VisitorInfo))
            {
                // This is the last type tested. A T that matches none of the branches leaves the
                // method without any call, and DownloadModel still finishes with an empty error
                // message.
                List<VisitorInfo> models = new List<VisitorInfo>();
                foreach (T m in listmodel)
                {
                    models.Add((VisitorInfo)((object)m));
                }
                uMSS.UpdateVisitorInfo(models);
            }
        }
    }

    
}
