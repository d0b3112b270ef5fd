using Framework.Common.Enums;
using System;
using System.Windows.Controls;
using Framework.Common.Interface;
using Common.Entities;
using Framework.Common.Interface;

namespace Framework.Common.Interface
{
    /// <summary>
    /// 读卡二维码支付事件
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="Msg"></param>
    public delegate void ReadQRPayCodeHandle(string ip, string Msg);
    /// <summary>
    /// 设备IP
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="cardNo"></param>
    public delegate void ReadCardNoEvent(string ip, string cardNo);
    /// <summary>
    /// 抬杆
    /// </summary>
    /// <param name="ip"></param>
    public delegate void HandGateEvent(string ip);
    /// <summary>
    /// 心跳事件状态
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="e"></param>
    public delegate void HeartChangedHandle(string ip, bool e);

    /// <summary>
    /// 控制器统一接口定义
    /// </summary>
    public interface IController
    {
        /// <summary>
        /// 无权限请刷卡
        /// </summary>
        void VolNoPass();
       
        /// <summary>
        /// 扫描二维码（无出票）
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="domain"></param>
        /// <param name="parkingID"></param>
        /// <param name="gateID"></param>
        void ScanQRCodeInOut(DateTime dateTime, string domain, string parkingID, string gateID);

        /// <summary>
        /// 调用二维码支付
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="parkID">车场ID</param>
        /// <param name="plateNumber">车牌号</param>
        /// <param name="gateid">出口ID</param>
        /// <param name="amount">费用</param>
        /// 
        /// <param name="indateTime">入场时间</param>
        /// <param name="outdateTime">出场时间</param>
        void ScanQRPay(string domain, string parkID, string plateNumber, string gateid, decimal amount, DateTime indateTime, DateTime outdateTime);

        /// <summary>
        /// 车位控制器控制为小车满
        /// </summary>
        /// <param name="result"></param>
        void SetCarBitControl(bool result);

        /// <summary>
        /// 判断车位控是不是小车满
        /// </summary>
        /// <returns></returns>
        bool IsCarBitControl();

        /// <summary>
        /// 获取语音开关
        /// </summary>
        /// <returns></returns>
        bool IsSmartVoice();
        /// <summary>
        /// 设置语音开关
        /// </summary>
        void SetSmartVoice(bool result);

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        bool Initialize();


        /// <summary>
        /// 扣费语音提示
        /// </summary>
        /// <param name="money"></param>
        void VolChargeMoney(decimal money);

        /// <summary>
        /// 扣费语音提示
        /// </summary>
        /// <param name="platenumber"></param>
        /// <param name="money"></param>
        void VolChargeMoney(string platenumber, decimal money, int hours, int mintue);
        /// <summary>
        /// 余额提示语音
        /// </summary>
        /// <param name="money"></param>
        void VolBlance(decimal money);


        /// <summary>
        /// 车牌语音提示
        /// </summary>
        /// <param name="platenumber"></param>
        void VolPlate(string platenumber);

        /// <summary>
        /// 欢迎进入语音
        /// </summary>
        void VolWelcome();
        /// <summary>
        /// 欢迎进入语音
        /// </summary>
        void VolWelcome(string platenumber, int days, int days2, BaseCarType baseCarType);


        /// <summary>
        /// 再见语音
        /// </summary>
        void GoodBye();

        /// <summary>
        /// Exit counterpart of the VolWelcome overload with the same parameters. Keep the two
        /// signatures in step, because ITransController declares the same pair.
        /// </summary>
        void GoodBye(string platenumber, int days, int days2, BaseCarType baseCarType);

        /// <summary>
        /// 语音播报当前时间
        /// </summary>
        /// <param name="time"></param>
        void VolRight(DateTime time);

        /// <summary>
        /// 车场访问 无权限
        /// </summary>
        void VolUnAccredit();

        /// <summary>
        /// 道闸故障
        /// </summary>
        void VolLocked();
        /// <summary>
        /// 语音播报车位已满
        /// </summary>
        void VolNoCarbit();

        /// <summary>
        /// 播报月卡或者储值卡剩余时间
        /// </summary>
        /// <param name="days"></param>
        void VolRestTime(int days);

        /// <summary>
        /// 请稍等
        /// </summary>
        void VolWait(string platenumber = "");
        /// <summary>
        /// 欢迎入场语音播报
        /// </summary>
        void VolWaitIn(string platenumber, BaseCarType baseCarType);

        /// <summary>
        /// 过期 语音播报
        /// </summary>
        void VolOverTime(string PlayPlateNmber);

        /// <summary>
        /// 车停得过久
        /// </summary>
        void VolLongCar();
        /// <summary>
        /// 临时车收费
        /// </summary>
        void VolTempCar();
        /// <summary>
        /// 储值车收费
        /// </summary>
        void VolValueCar();
        /// <summary>
        /// 时长
        /// </summary>
        /// <param name="hours"></param>
        /// <param name="mins"></param>
        void VolOnTimes(int hours, int mins);

        /// <summary>
        /// VIP车辆
        /// </summary>
        void VolVipCar();

        /// <summary>
        /// 欢迎回家语音播报
        /// </summary>
        void VolWelcomeToHome();

        /// <summary>
        /// 进入收费区域 语音播报
        /// </summary>
        void VolInChargeArea();

        /// <summary>
        /// 进入小区，请减速慢行，注意行人和车辆
        /// </summary>
        void VolSlowDown();

        /// <summary>
        /// 显示LED
        /// </summary>
        /// <param name="ledstring"></param>
        /// <param name="ledNum"></param>
        /// <param name="timeNum">停留时间秒</param>
        /// <param name="color"></param>
        /// <param name="entermode"></param>
        /// <param name="exitMode"></param>
        /// <param name="fontsize"></param>
        /// <returns></returns>
        bool ShowLed(string ledstring, int ledNum, int timeNum, int color = 0, int entermode = -1, int exitMode = -1, int fontsize = 3);

        /// <summary>
        /// 打开道闸
        /// </summary>
        /// <returns></returns>
        bool OpenRoadGate();
        /// <summary>
        /// 关闭道闸
        /// </summary>
        /// <returns></returns>
        bool CloseRoadGate();

        /// <summary>
        /// 自由LED显示
        /// </summary>
        /// <param name="ledNum"></param>
        /// <param name="ledstr"></param>
        /// <param name="color"></param>
        /// <param name="entermode"></param>
        /// <param name="exitMode"></param>
        bool LedFreeShow(int ledNum, string ledstr, int color, int entermode,int exitMode, int fontsize = 3);
        /// <summary>
        /// 控制闸门输出类型 true常开 false常闭  type 0脉冲 -1常开 1常闭
        /// </summary>
        /// <returns></returns>
        bool PassType(int type);

        /// <summary>
        /// Raised with the controller IP and the current heartbeat state, where true or false
        /// reports whether the device answered. Subscribers that track several controllers must key
        /// on the IP, because one handler may serve many devices.
        /// </summary>
        event HeartChangedHandle HeartChanged;
        /// <summary>
        /// Carries only the IP, so the handler must look up the gate itself from that address. It
        /// is raised when the barrier is lifted from the device side, not through OpenRoadGate.
        /// </summary>
        event HandGateEvent HandGateEventArrived;
        /// <summary>
        /// Delivers the card number read at the device identified by the IP. The card string is
        /// passed on exactly as the controller reported it.
        /// </summary>
        event ReadCardNoEvent ReadCardNoArrived;

        /// <summary>
        /// 自定义播报语音
        /// </summary>
        /// <param name="str"></param>
        void VolCustom(string str);

        /// <summary>
        /// 设置音量大小
        /// </summary>
        /// <param name="size"></param>
        void SetVolSize(int size);

        /// <summary>
        /// 同步系辰时间
        /// </summary>
        /// <param name="dt"></param>
        void SyncDateTime(DateTime dt);

        /// <summary>
        /// 同步显示内容
        /// </summary>
        /// <param name="ledNum"></param>
        /// <param name="ledstr"></param>
        /// <param name="color"></param>
        /// <param name="enterMode"></param>
        /// <param name="exitMode"></param>
        /// <returns></returns>
        bool ReDownloadFreeShow(int ledNum, string ledstr, int color, int enterMode, int exitMode, int fontsize = 3);

        /// <summary>
        /// 全屏下播放自定义二维码
        /// </summary>
        /// <param name="str">二维码</param>
        /// <param name="color">预留</param>
        void SendCustomQRCode(string str, int color);

        /// <summary>
        /// 置顶消息
        /// </summary>
        /// <param name="ledNum"></param>
        /// <param name="ledstr"></param>
        /// <param name="color"></param>
        /// <param name="entermode"></param>
        /// <param name="exitMode"></param>
        /// <param name="fontsize"></param>
        /// <returns></returns>
        bool ShowCarbitMsg(int ledNum, string ledstr, int color, int entermode, int exitMode, int fontsize);

        /// <summary>
        /// Also declared on ITransController, so a class implementing both interfaces satisfies
        /// both with one method.
        /// </summary>
        void CloseShowTime();
    }
}
