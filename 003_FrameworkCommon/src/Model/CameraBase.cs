/*
 * Defines the abstract base that every camera driver derives from, plus the events that report
 * what the camera sees. Derived classes implement the hardware work: connecting, triggering, live
 * video, capture, gate control and offline plate lists. The base class holds the shared connection
 * settings: IP, port, credentials and lane. It raises events through small helper methods that
 * first check for subscribers. Optional features have virtual defaults that report failure or
 * return empty values. A helper copies an unmanaged image buffer into a managed byte array.
 */
using System;
using System.Drawing.Imaging;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Common.Entities.Validation;
using Common.Entities;
using System.Xml.Serialization;
using Common.Entities.Query;
using Common.Core;
using Common.Services;
using System.Runtime.InteropServices;

namespace Framework.Common.Model
{
    /// <summary>
    /// 相机超类
    /// </summary>
    public abstract class CameraBase
    {
        /// <summary>
        /// Signature for plate-recognition notifications; subscribers receive the whole PlateResult
        /// and no separate IP, so any source information must travel inside that object.
        /// </summary>
        public delegate void CameraEvent_CarTriggerEventHandler(PlateResult dataObject);

        public delegate void CameraEvent_CarbitAlarmEventHandler(string ip, CarbitInfo dataObject);

        public delegate void ConnectStateChangedEvent(string ip, bool connectState);

        public delegate void CapturePictureEvent(string PictureName);

        /// <summary>
        /// Raised only through OnCarTrigger below; outside code can subscribe but cannot invoke the
        /// event directly.
        /// </summary>
        public event CameraEvent_CarTriggerEventHandler OnCarTrigger_EventHandler;
        public delegate void YKQOpenGateChangedEvent(string ip);

        /// <summary>
        /// 远程开杆事件进来,表示相机自动抬杆
        /// </summary>
        public event YKQOpenGateChangedEvent OnYKQOpenGateChange_EventHandle;

        /// <summary>
        /// Passes its single string argument straight through as the handler's one parameter, which
        /// the delegate type names ip; the method does no conversion or lookup.
        /// </summary>
        public void OnYKQOpenGate(string platenumberNo)
        {
            // A field-like event with no subscribers is null, and invoking it would throw
            // NullReferenceException, so every raise helper here checks first.
            if (OnYKQOpenGateChange_EventHandle != null)
            {
                OnYKQOpenGateChange_EventHandle(platenumberNo);
            }
        }

        /// <summary>
        /// Public, so a driver or any other holder of the camera can push a recognised plate to
        /// subscribers.
        /// </summary>
        public void OnCarTrigger(PlateResult plateInfoObject)
        { 
            if (OnCarTrigger_EventHandler != null)
            {
                OnCarTrigger_EventHandler(plateInfoObject);
            }
        }

        public event CameraEvent_CarbitAlarmEventHandler OnCarbitAlarm_EventHandler;

        public event ConnectStateChangedEvent OnConnectStateChanged_EventHandle;

        public event CapturePictureEvent OnCapturePicture_EventHandle;

        /// <summary>
        /// Protected, so only derived drivers report connect or disconnect changes; the helper does
        /// not touch IsConnected, which must be set separately.
        /// </summary>
        protected void OnCameraStateChanged(string ip, bool connectState)
        {
            if (OnConnectStateChanged_EventHandle != null)
            {
                OnConnectStateChanged_EventHandle(ip, connectState);
            }
        }

        /// <summary>
        /// Protected raise helper for the Carbit alarm event; it forwards the camera IP and the
        /// CarbitInfo unchanged.
        /// </summary>
        protected void OnCarbitAlarm(string ip, CarbitInfo carbitInfo)
        {
            if (OnCarbitAlarm_EventHandler != null)
            {
                OnCarbitAlarm_EventHandler(ip, carbitInfo);
            }
        }

        /// <summary>
        /// The abstract members below form the contract each concrete driver must fulfil; the base
        /// class supplies no behaviour or call ordering for them.
        /// </summary>
        public abstract bool Initialize();

        public abstract bool Connect();

        public abstract void DisConnect();

        public abstract bool CheckStatus();

        public abstract bool ForceTrigger();

        public abstract void StopRealPlay();

        //远程开闸控制
        public abstract void RemoteControlRoadGate(uint channel, byte laneno, byte command);

        // 远程开视频

        public abstract bool RealplayVideo(IntPtr hPlayWnd);

        //远程抓拍
        public abstract bool CapturePicture(string imgpath);

        // 同步时间
        public abstract bool SetVideoTime();

        // 下载离线黑白灰名单
        public abstract bool SetOfflinePlateNumber(string plateNumber, DateTime limitEnd);

        /// <summary>
        /// Batch form of the single-plate overload above; each key is a plate number and each value
        /// is that plate's limit end time.
        /// </summary>
        public abstract bool SetOfflinePlateNumber(Dictionary<string, DateTime> platenumberInfo);

        public abstract bool ClearOfflinePlateNumber();

        #region 连接信息
        /// <summary>
        /// Defaults to false and is only changed through the public setter.
        /// </summary>
        private bool _isCertificateCamera = false;

        /// <summary>
        /// 是否认证相机
        /// </summary>
        public bool IsCertificateCamera
        {
            set { _isCertificateCamera = value; }
            get { return _isCertificateCamera; }
        }

        /// <summary>
        /// Starts false; nothing in this class sets it to true, so drivers or callers must keep it
        /// in step with the actual connection.
        /// </summary>
        private bool _isConnected = false;

        /// <summary>
        /// 线程启动后是否已经连接相机
        /// </summary>
        public bool IsConnected
        {
            set { _isConnected = value; }
            get { return _isConnected; }
        }

        //相机的IP地址
        private string ip;

        public string IP
        {
            get { return ip; }
            set { ip = value; }
        }

        //相机客户端使用的端口
        private int port;

        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        //设备登陆卡口相机用户名
        private string userName;

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        //设备登陆卡口相机密码
        private string passWord;

        public string PassWord
        {
            get { return passWord; }
            set { passWord = value; }
        }

        #endregion






        //相机所属车道
        private string gateid;

        public string Gateid
        {
            get {
                return gateid;
            }
            set { gateid = value; }
        }

        //设备类型
        public string DevClass { get; set; }

        /// <summary>
        /// 车道软件开闸专用
        /// </summary>
        public virtual void ResetBaudRate()
        { }

        /// <summary>
        /// 获取相机物理编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetPhysicsNo()
        {
            // Default for drivers without a physical code: an empty string, not null.
            return "";
        }

        /// <summary>
        /// 导出在场车辆信息
        /// </summary>
        /// <returns></returns>
        public virtual bool ExportInParkingVehicleInfo(string path, out string errmsrg)
        {
            // Default implementation reports failure through both the out message and a false
            // return, so callers can show the text directly.
            errmsrg = "该相机暂不支持此方法";
            return false;
        }

        /// <summary>
        /// 导出在场车辆信息
        /// </summary>
        /// <returns></returns>
        public virtual bool ExportOutParkingVehicleInfo(string path, out string errmsrg)
        {
            errmsrg = "该相机暂不支持此方法";
            return false;
        }

        /// <summary>
        /// 开始录像
        /// </summary>
        /// <returns></returns>
        public virtual bool StartRecord(string path)
        {
            // Recording is unsupported unless a derived driver overrides this; false signals that.
            return false;
        }
        /// <summary>
        /// 远程开小视频
        /// </summary>
        /// <returns></returns>
        public virtual bool RealplayMinVideo(IntPtr hPlayWnd)
        {
            return false;
        }

        public virtual void StopRealPlayMinVideo()
        { }

        /// <summary>
        /// 停止录像
        /// </summary>
        /// <returns></returns>
        public virtual bool StopRecord()
        {
            return false;
        }

        /// <summary>
        /// Allocates exactly len bytes and copies them from the native pointer. Any exception is
        /// swallowed and null is returned, so callers must check for null. For example, len = -1
        /// makes the array allocation throw, and the method returns null.
        /// </summary>
        public byte[] ImageIntPtrToByte(IntPtr pBuffer, int len)
        {
            byte[] bits;
            try
            {
                bits = new byte[len];
                Marshal.Copy(pBuffer, bits, 0, len);
                return bits;
            }
            catch (System.Exception err)
            {
            }
            return null;
        }
        /// <summary>
        /// Each driver decides how its two feature byte arrays are compared and what range the
        /// returned score has.
        /// </summary>
        public abstract float CompareFeat(byte[] source, byte[] target);
    }
}
