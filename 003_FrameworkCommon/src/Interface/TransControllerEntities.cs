using System;
using Framework.Common.Interface;
using Common.Entities;
using Framework.Common.Interface;

namespace Framework.Common.Interface
{
    /// <summary>
    /// Carries a raw frame as bytes. The implementation produces it and the subscriber owns the
    /// actual serial-port write.
    /// </summary>
    public delegate void DelegateSendTransSerialPort(byte[] dt);
    /// <summary>
    /// 串口透传接口
    /// </summary>
    public interface ITransController
    {
        /// <summary>
        /// Same name and signature as IController.CloseShowTime, so one implementation can serve
        /// both interfaces.
        /// </summary>
        void CloseShowTime();

        /// <summary>
        /// Pass-through controllers emit frames through this event instead of writing to a port.
        /// With no subscriber the event is null, and the implementation must check for that before
        /// raising it, or nothing is sent.
        /// </summary>
        event DelegateSendTransSerialPort SendTransSerialPort;

        /// <summary>
        /// 调用语音，无开闸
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
        /// <param name="gateID">出口ID</param>
        void ScanQRPay(string domain, string parkID, string plateNumber, string gateID);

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
        void VolChargeMoney(string platenumber, decimal money,int hours,int mintue);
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
        void VolWelcome(string platenumber);
        /// <summary>
        /// 欢迎进入语音
        /// </summary>
        void VolWelcome(string platenumber, int days, int days2, BaseCarType baseCarType);
        /// <summary>
        /// 再见语音
        /// </summary>
        void GoodBye();
        /// <summary>
        /// Exit counterpart of the four-argument VolWelcome overload. This interface also has a
        /// plate-only VolWelcome that IController lacks, so the two interfaces are not
        /// interchangeable.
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
        void VolWait(string platenumber="");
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
        /// <param name="timeNum"></param>
        /// <param name="color"></param>
        /// <param name="entermode"></param>
        /// <param name="exitMode"></param>
        /// <param name="fontsize"></param>
        void ShowLed(string ledstring, int ledNum, int timeNum, int disPlayMode, int color = 0, int entermode = -1, int exitMode = -1, int fontsize = 3);

        /// <summary>
        /// 自由LED显示
        /// </summary>
        /// <param name="ledNum"></param>
        /// <param name="ledstr"></param>
        /// <param name="color"></param>
        /// <param name="entermode"></param>
        /// <param name="exitMode"></param>
        void LedFreeShow(int ledNum, string ledstr, int color, int entermode, int exitMode, int disPlayMode, int fontsize = 3);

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
        /// 全屏下播放自定义二维码
        /// </summary>
        /// <param name="str">二维码</param>
        /// <param name="color">预留</param>
        void SendCustomQRCode(string str, int color);
        /// <summary>
        /// Unlike the IController version, this returns void, takes an extra disPlayMode, and gives
        /// fontsize no default. Callers cannot learn whether the display succeeded, and adapters
        /// between the two interfaces must supply disPlayMode.
        /// </summary>
        void ShowCarbitMsg(int ledNum, string ledstr, int color, int entermode, int exitMode, int disPlayMode, int fontsize);

        /// <summary>
        /// 打开道闸
        /// </summary>
        /// <param name="times">打开持续时间</param>
        void OpenLight(int times);
        /// <summary>
        /// 无权限请刷卡
        /// </summary>
        void VolNoPass();
    }
}
