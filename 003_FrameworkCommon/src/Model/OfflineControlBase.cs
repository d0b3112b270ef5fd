using Framework.Common.Model.OfflineCamera;

namespace Framework.Common.Model
{
    /// <summary>
    /// 脱机收费控制器
    /// </summary>
    public abstract class OfflineControlBase
    {
        /// <summary>
        /// 连接
        /// </summary>
        /// <returns></returns>
        public abstract bool Connect();

        /// <summary>
        /// 断开连接
        /// </summary>
        public abstract void DisConnect();

        /// <summary>
        /// 控制器IP
        /// </summary>
        public string IP { get { return ip; } set { ip = value; } }
        /// <summary>
        /// Port and DeviceID start at 0, and IsConnected at false, until a subclass sets them.
        /// </summary>
        private string ip;

        /// <summary>
        /// 控制器Port
        /// </summary>
        public int Port { get { return port; } set { port = value; } }
        private int port = 0;

        /// <summary>
        /// 控制器deviceId
        /// </summary>
        public int DeviceID { get { return deviceid; } set { deviceid = value; } }
        private int deviceid = 0;

        /// <summary>
        /// 连接标识
        /// </summary>
        public bool IsConnected { get { return _isConnected; } set { _isConnected = value; } }
        private bool _isConnected = false;

        /// <summary>
        /// 下载设备参数
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public abstract bool DownloadPara(DownloadParaModel model);

        /// <summary>
        /// 下载用户信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public abstract bool DownloadUser(DownloadUserModel model);

        /// <summary>
        /// 下载记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public abstract bool DownloadRecord(DownloadRecordModel model);

        /// <summary>
        /// 读取记录
        /// </summary>
        /// <returns></returns>
        public abstract bool ServerReadRecord();

        /// <summary>
        /// 车位刷新显示
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public abstract bool SeverDisplayLED(DisplayModel model);

        /// <summary>
        /// 设备语音提示
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public abstract bool SeverPlay(SeverPlayModel model);

        /// <summary>
        /// 设备脱机远程开闸
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public abstract bool SeverOpen(SeverOpenModel model);

        /// <summary>
        /// 删除所有用户信息
        /// </summary>
        /// <returns></returns>
        public abstract bool ServerDelAllUser();

        /// <summary>
        /// 配置收费规则
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public abstract bool SetFeeRule(int devid, FeeRuleModel model);
    }
}
