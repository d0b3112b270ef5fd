using System.Net.Sockets;

namespace Framework.Common.Model
{
    /// <summary>
    /// 下载参数
    /// </summary>
    public class DownloadParaModel
    {
        /// <summary>
        /// 月租车有效区 1 无效2有效
        /// </summary>
        public int VipMode { get; set; }

        /// <summary>
        /// 临时车有效区 1 无效2有效
        /// </summary>
        public int TempMode { get; set; }

        /// <summary>
        /// 离线放行模式 0 不放行 1 临时车放行 2全部放行 
        /// </summary>
        public int NetOffMode { get; set; }

        /// <summary>
        /// 月租车入场是否检测出入场标志
        /// 
        /// 0 不检测出入场标志，只检测状态未过期  1 只检测出入场标志 2检测出入场标志与状态
        /// </summary>
        public int VipDevMultIn { get; set; }

        /// <summary>
        /// 泊位收费减免         
        /// </summary>
        public int PloicFree { get; set; }

        /// <summary>
        /// 校时船期天数        
        /// </summary>
        public int VipDutyDay { get; set; }

        /// <summary>
        /// 欠费允许通过天数        
        /// </summary>
        public int OverDutyYorN { get; set; }

        /// <summary>
        /// 欠费顺延天数        
        /// </summary>
        public int OverDutyDay { get; set; }

        /// <summary>
        /// 系统ID        
        /// </summary>
        public int SysID { get; set; }


        /// <summary>
        /// 设备ID        
        /// </summary>
        public int DevID { get; set; }

        /// <summary>
        /// 系统入口设备号      入场设备号(地磅天数)       
        /// </summary>
        public int SysInDev { get; set; }

        /// <summary>
        /// 系统出口设备号       出场设备号(地磅标志位)
        /// </summary>
        public int SysOutDev { get; set; }

        /// <summary>
        /// 系统总车位数       
        /// </summary>
        public int SysParkNumber { get; set; }



        /// <summary>
        /// 设备进出标志        
        /// </summary>
        public int DevInorOut { get; set; }

        /// <summary>
        /// 设备刷卡间隔         
        /// </summary>
        public int SwipeInterval { get; set; }

        /// <summary>
        /// 未知卡允许通行        
        /// </summary>
        public int UnKonwCardType { get; set; }

        /// <summary>
        /// 设备下LED显示行数        
        /// </summary>
        public int LEDNumber { get; set; }

    }

    /// <summary>
    /// 下载用户
    /// </summary>
    public class DownloadUserModel
    {
        /// <summary>
        /// 卡编号        
        /// </summary>
        public int CardNo { get; set; }

        /// <summary>
        /// 卡类型      1物理卡号2IC卡
        /// </summary>
        public int CardMode { get; set; }
        /// <summary>
        /// 1. 有车牌无指纹  2.无车牌有指纹 3.车牌指纹都有       
        /// </summary>
        public int CardType { get; set; }

        /// <summary>
        /// 车牌号码
        /// </summary>
        public string PlateNo { get; set; }

        /// <summary>
        /// 卡开始日期      格式yyyyMMdd HH:mm:ss
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// 卡有效日期      格式yyyyMMdd HH:mm:ss
        /// </summary>
        public string EndTime { get; set; }


        /// <summary>
        /// Code values for these fields follow the controller protocol and are not defined here.
        /// </summary>
        public int PlateColor { get; set; }

        public int CarColor { get; set; }

        public int Status { get; set; }

        public int PlateType { get; set; }

    }

    /// <summary>
    /// 下载记录
    /// </summary>
    public class DownloadRecordModel
    {
        /// <summary>
        /// 事件类型        
        /// </summary>
        public int EventType { get; set; }

        /// <summary>
        /// 卡类型(1有效月租卡，2超时月租卡，3无牌， 4临时卡，5过期月租车，6黑名单，7其它卡，8用户车牌免费，9无牌车固定车牌临时卡，10不是本停车场的固定月租车)        
        /// </summary>
        public int CardType { get; set; }

        /// <summary>
        /// 卡类型        
        /// </summary>
        public int CardMode { get; set; }

        /// <summary>
        /// 卡号        
        /// </summary>
        public int CardNo { get; set; }

        /// <summary>
        /// 车牌号码        
        /// </summary>
        public string PlateNo { get; set; }

        /// <summary>
        /// 车牌颜色        
        /// </summary>
        public int Platecolor { get; set; }

        /// <summary>
        /// 车牌类型        
        /// </summary>
        public int PlateType { get; set; }


        /// <summary>
        /// 车颜色        
        /// </summary>
        public int CarColor { get; set; }


        /// <summary>
        /// 进出日期       格式yyyyMMdd HH:mm:ss
        /// </summary>
        public string InParkTime { get; set; }


        /// <summary>
        ///进出日期       格式 yyyyMMdd HH:mm:ss
        /// </summary>
        public string OutParkTime { get; set; }

        /// <summary>
        /// 记录编号        
        /// </summary>
        public int RecordNo { get; set; }

        /// <summary>
        /// 付钱金额（根据车场费用计算出来的金额）        
        /// </summary>
        public int PayMoney { get; set; }

    }

    /// <summary>
    /// 设备下LED显示
    /// </summary>
    public class DisplayModel
    {
        /// <summary>
        /// 显示行数编号，从0开始        
        /// </summary>
        public int Line;

        /// <summary>
        /// 显示模式1即时，4向左移动，5向右移动，15随机        
        /// </summary>
        public int Mode;
        /// <summary>
        /// 显示色0红1绿2黄        
        /// </summary>
        public int ShowColor;

        /// <summary>
        /// 显示内容        
        /// </summary>
        public string text;
    }

    /// <summary>
    /// 设备语音提示
    /// </summary>
    public class SeverPlayModel
    {
        public string text { get; set; }
    }

    /// <summary>
    /// 设备脱机远程开闸
    /// </summary>
    public class SeverOpenModel
    {
        /// <summary>
        /// 用户信息        
        /// </summary>
        public int Operator { get; set; }
    }

    /// <summary>
    /// 读取弹出记录的ACK应答返回的结构体参数的ManagedStruct
    /// </summary>
    public class ServerReadRecordModel
    {
        /// <summary>
        /// 事件类型        
        /// </summary>
        public int EventType { get; set; }

        /// <summary>
        /// 卡类型
        /// 1有效月租卡，2超时月租卡，3无牌， 4临时卡，5过期月租车，6黑名单，7其它卡，8用户车牌免费，9无牌车固定车牌临时卡，10不是本停车场的固定月租车                
        /// </summary>
        public int CardType { get; set; }

        /// <summary>
        /// 卡类型        
        /// </summary>
        public int CardMode { get; set; }

        /// <summary>
        /// 卡号        
        /// </summary>
        public int CardNo { get; set; }

        /// <summary>
        /// 由设备算法机时判断的真实车牌号
        /// </summary>
        public string PlateNo { get; set; }

        /// <summary>
        /// 进场日期
        /// </summary>
        public string InParkTime { get; set; }

        /// <summary>
        /// 出场日期
        /// </summary>
        public string OutParkTime { get; set; }

        /// <summary>
        /// 付钱金额
        /// </summary>
        public int PayMoney { get; set; }

        /// <summary>
        /// 操作员        
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 图片ID        
        /// </summary>
        public int ImageID { get; set; }


        /// <summary>
        /// 记录编号        
        /// </summary>
        public int RecordNo { get; set; }

    }

    #region 自行定义
    /// <summary>
    /// CardNo is a string here, unlike the int CardNo in the download models.
    /// </summary>
    public class DelUserInfoCardModel
    {
        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNo { get; set; }
    }

    /// <summary>
    /// Amounts are integer units: e.g. UnitMinutes 30 with UnitMoney 2 charges 2 per half hour,
    /// capped by DayMaxMoney.
    /// </summary>
    public class DownloadChargeModel
    {
        /// <summary>
        /// 车辆类型
        /// </summary>
        public int CardType { get; set; }

        /// <summary>
        /// 免费额度
        /// </summary>
        public int FreeMoney { get; set; }

        /// <summary>
        /// 日最高限额
        /// </summary>
        public int DayMaxMoney { get; set; }

        /// <summary>
        /// 单位时间
        /// </summary>
        public int UnitMinutes { get; set; }

        /// <summary>
        /// 单位费用
        /// </summary>
        public int UnitMoney { get; set; }
    }

    /// <summary>
    /// 清理记录
    /// </summary>
    public class ServerCleanInParkModel
    {
        /// <summary>
        /// 起始时间
        /// </summary>
        public string starttime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string endtime { get; set; }

    }


    /// <summary>
    /// AckStaus carries the controller's acknowledgement code next to the version string.
    /// </summary>
    public class VerModel
    {
        public int AckStaus { get; set; }

        public string Ver { get; set; }
    }
    #endregion
}
