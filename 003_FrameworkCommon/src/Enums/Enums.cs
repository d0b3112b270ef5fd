using System.ComponentModel;

namespace Framework.Common.Enums
{
    /// <summary>
    /// 模块枚举
    /// </summary>
    public enum ModuleKey
    {
        /// <summary>
        /// 未指定
        /// </summary>
        [Description("未指定")]
        UnSetting = -1,
        /// <summary>
        /// 公司管理
        /// </summary>
        [Description("公司管理")]
        CompanyManage = 0,
        /// <summary>
        /// 物业管理
        /// </summary>
        [Description("物业管理")]
        PropertyManage = 1,
        /// <summary>
        /// 车场管理
        /// </summary>
        [Description("车场管理")]
        ParkingManage = 2,
        /// <summary>
        /// 商家管理
        /// </summary>
        [Description("商家管理")]
        SellerManage = 3,
        /// <summary>
        /// 中心缴费
        /// </summary>
        [Description("中心缴费")]
        CenterCharge = 4
    }

    /// <summary>
    /// 权限列表
    /// </summary>
    public enum PurviewKey
    {
        /// <summary>
        /// 车场管理
        /// </summary>
        [Description("车场管理")]
        ParkingManage = 1,
        /// <summary>
        /// 车场管理
        /// </summary>
        [Description("车场管理")]
        ParkingManage_ParkManage = 101,
        /// <summary>
        /// 车场管理/添加车场
        /// </summary>
        [Description("添加车场")]
        ParkingManage_ParkManage_Add = 10101,
        /// <summary>
        /// 车场管理/修改车场
        /// </summary>
        [Description("修改车场")]
        ParkingManage_ParkManage_Modify = 10102,
        /// <summary>
        /// 车场管理/删除车场
        /// </summary>
        [Description("删除车场")]
        ParkingManage_ParkManage_Remove = 10103,
        /// <summary>
        /// 车场管理/添加区域
        /// </summary>
        [Description("添加区域")]
        ParkingManage_AreaManage_Add = 10104,
        /// <summary>
        /// 车场管理/修改区域
        /// </summary>
        [Description("修改区域")]
        ParkingManage_AreaManage_Modify = 10105,
        /// <summary>
        /// 车场管理/删除区域
        /// </summary>
        [Description("删除区域")]
        ParkingManage_AreaManage_Remove = 10106,
        /// <summary>
        /// 通道管理
        /// </summary>
        [Description("通道管理")]
        ParkingManage_GateManage=103,
        /// <summary>
        /// 通道管理/添加通道
        /// </summary>
        [Description("添加通道")]
        ParkingManage_GateManage_Add = 10301,
        /// <summary>
        /// 通道管理/修改通道
        /// </summary>
        [Description("修改通道")]
        ParkingManage_GateManage_Modify = 10302,
        /// <summary>
        /// 通道管理/删除通道
        /// </summary>
        [Description("删除通道")]
        ParkingManage_GateManage_Remove = 10303,
        /// <summary>
        /// 卡片类型
        /// </summary>
        [Description("卡片类型")]
        ParkingManage_CardType = 104,
        /// <summary>
        /// 卡片类型/添加卡片类型
        /// </summary>
        [Description("添加卡片类型")]
        ParkingManage_CardType_Add = 10401,
        /// <summary>
        /// 卡片类型/修改卡片类型
        /// </summary>
        [Description("修改卡片类型")]
        ParkingManage_CardType_Modify = 10402,
        /// <summary>
        /// 卡片类型/删除卡片类型
        /// </summary>
        [Description("删除卡片类型")]
        ParkingManage_CardType_Remove = 10403,
        /// <summary>
        /// 卡片类型/添加车辆类型
        /// </summary>
        [Description("添加车辆类型")]
        ParkingManage_CardType_AddCarType = 10404,
        /// <summary>
        /// 卡片类型/修改车辆类型
        /// </summary>
        [Description("修改车辆类型")]
        ParkingManage_CardType_ModifyCarType = 10405,
        /// <summary>
        /// 卡片类型/删除车辆类型
        /// </summary>
        [Description("删除车辆类型")]
        ParkingManage_CardType_RemoveCarType = 10406,
        /// <summary>
        /// 收费管理
        /// </summary>
        [Description("收费设置")]
        ParkingManage_FeeManage = 105,
        /// <summary>
        /// 收费管理/添加
        /// </summary>
        [Description("添加")]
        ParkingManage_FeeManage_Add = 10501,
        /// <summary>
        /// 收费管理/修改
        /// </summary>
        [Description("修改")]
        ParkingManage_FeeManage_Modify = 10502,
        /// <summary>
        /// 收费管理/删除
        /// </summary>
        [Description("删除")]
        ParkingManage_FeeManage_Remove = 10503,
        /// <summary>
        /// 卡片管理
        /// </summary>
        [Description("卡片管理")]
        ParkingManage_CardManage = 106,
        /// <summary>
        /// 卡片管理/添加
        /// </summary>
        [Description("卡片续费")]
        ParkingManage_CardManag_Add = 10601,
        /// <summary>
        /// 卡片管理/修改
        /// </summary>
        [Description("修改卡片")]
        ParkingManage_CardManag_Modify = 10602,
        /// <summary>
        /// 卡片管理/删除
        /// </summary>
        [Description("删除卡片")]
        ParkingManage_CardManag_Remove = 10603,
        /// <summary>
        /// 报表管理
        /// </summary>
        [Description("报表管理")]
        ReportManage = 2,
        /// <summary>
        /// 进出卡记录
        /// </summary>
        [Description("进出卡记录")]
        ReportManage_InOutRecord = 201,
        /// <summary>
        /// 月卡续费
        /// </summary>
        [Description("月卡续费")]
        ReportManage_MonthCharge = 202,
        /// <summary>
        /// 储值卡充值
        /// </summary>
        [Description("储值卡充值")]
        ReportManage_ValueCharge = 203,
        /// <summary>
        /// VIP卡续期
        /// </summary>
        [Description("VIP卡续期")]
        ReportManage_VIPCharge = 204,
        /// <summary>
        /// 月卡记录
        /// </summary>
        [Description("月卡记录")]
        ReportManage_MonthInOutRecord = 205,
        /// <summary>
        /// VIP卡记录
        /// </summary>
        [Description("VIP卡记录")]
        ReportManage_VIPInOutRecord = 206,
        /// <summary>
        /// 储值卡记录
        /// </summary>
        [Description("储值卡记录")]
        ReportManage_ValueInOutRecord = 207,
        /// <summary>
        /// 在场记录
        /// </summary>
        [Description("在场记录")]
        ReportManage_InParkingRecord = 209,
        /// <summary>
        /// 临时卡收费
        /// </summary>
        [Description("临时卡收费")]
        ReportManage_TempChargeRecord = 208,
        /// <summary>
        /// 操作日志
        /// </summary>
        [Description("操作日志")]
        ReportManage_OperateRecord = 210,
        /// <summary>
        /// 当班统计
        /// </summary>
        [Description("当班统计")]
        ReportManage_ChangeShiftRecord = 211,
        /// <summary>
        /// 系统管理
        /// </summary>
        [Description("系统管理")]
        SystemManage = 3,
        /// <summary>
        /// 角色管理
        /// </summary>
        [Description("角色管理")]
        SystemManage_RoleManage = 301,
        /// <summary>
        /// 用户管理
        /// </summary>
        [Description("用户管理")]
        SystemManage_UserManage = 302,
        /// <summary>
        /// 日志管理
        /// </summary>
        [Description("日志管理")]
        SystemManage_LogManage = 303,
        /// <summary>
        /// 公司管理
        /// </summary>
        [Description("公司管理")]
        CompanyManage = 4,
        /// <summary>
        /// 公司管理/添加公司
        /// </summary>
        [Description("公司添加")]
        CompanyManage_AddCompany = 401,
        /// <summary>
        /// 公司管理/修改公司
        /// </summary>
        [Description("公司修改")]
        CompanyManage_ModifyCompany = 402,
        /// <summary>
        /// 公司管理/删除公司
        /// </summary>
        [Description("公司删除")]
        CompanyManage_RemoveCompany = 403,
        /// <summary>
        /// 公司管理/添加小区
        /// </summary>
        [Description("小区添加")]
        CompanyManage_AddVillage = 404,
        /// <summary>
        /// 公司管理/修改小区
        /// </summary>
        [Description("小区修改")]
        CompanyManage_ModifyVillage = 405,
        /// <summary>
        /// 公司管理/删除小区
        /// </summary>
        [Description("小区删除")]
        CompanyManage_RemoveVillage = 406,
        /// <summary>
        /// 物业管理
        /// </summary>
        [Description("物业管理")]
        PropertyManage = 5,
        /// <summary>
        /// 区域管理
        /// </summary>
        [Description("区域管理")]
        PropertyManage_AreaManage = 501,
        /// <summary>
        /// 区域管理/添加区域
        /// </summary>
        [Description("添加区域")]
        PropertyManage_AreaManage_Add = 50101,
        /// <summary>
        /// 区域管理/修改区域
        /// </summary>
        [Description("修改区域")]
        PropertyManage_AreaManage_Modify = 50102,
        /// <summary>
        /// 区域管理/删除区域
        /// </summary>
        [Description("删除区域")]
        PropertyManage_AreaManage_Remove = 50103,
        /// <summary>
        /// 物业管理/物业用户管理
        /// </summary>
        [Description("业主管理")]
        PropertyManage_OwnerManage = 502,
        /// <summary>
        /// 物业管理/物业用户管理/添加用户
        /// </summary>
        [Description("添加业主")]
        PropertyManage_OwnerManage_Add = 50201,
        /// <summary>
        /// 物业管理/物业用户管理/修改用户
        /// </summary>
        [Description("修改业主")]
        PropertyManage_OwnerManage_Modify = 50202,
        /// <summary>
        /// 物业管理/物业用户管理/删除用户
        /// </summary>
        [Description("删除业主")]
        PropertyManage_OwnerManage_Remove = 50203,
        /// <summary>
        /// 物业管理/卡片管理
        /// </summary>
        [Description("卡片管理")]
        PropertyManage_CardManage = 503,
        /// <summary>
        /// 物业管理/卡片管理/卡片添加
        /// </summary>
        [Description("添加卡片")]
        PropertyManage_CardManage_Add = 50301,
        /// <summary>
        /// 物业管理/卡片管理/卡片修改
        /// </summary>
        [Description("修改卡片")]
        PropertyManage_CardManage_Modify = 50302,
        /// <summary>
        /// 物业管理/卡片管理/卡片删除
        /// </summary>
        [Description("删除卡片")]
        PropertyManage_CardManage_Remove = 50303,
        /// <summary>
        /// 物业管理/卡片管理/卡片充值
        /// </summary>
        [Description("卡片充值")]
        PropertyManage_CardManage_CardCharge = 50304,
        /// <summary>
        /// 物业管理/卡片授权
        /// </summary>
        [Description("卡片授权")]
        PropertyManage_GaveManage = 504,
        /// <summary>
        /// 物业管理/卡片授权/用户发卡
        /// </summary>
        [Description("用户发卡")]
        PropertyManage_GaveManage_OwnerInitCard = 50401,
        /// <summary>
        /// 物业管理/卡片授权/车场授权
        /// </summary>
        [Description("车场授权")]
        PropertyManage_GaveManage_ParkingGave = 50402,
        /// <summary>
        /// 物业管理/卡片授权/卡片注销
        /// </summary>
        [Description("卡片注销")]
        PropertyManage_GaveManage_CardLogout = 50403,
        /// <summary>
        /// 商家管理
        /// </summary>
        [Description("商家管理")]
        SellerManage = 6,
        /// <summary>
        /// 商家管理/添加商家
        /// </summary>
        [Description("添加商家")]
        SellerManage_Addseller = 601,
        /// <summary>
        /// 商家管理/修改商家
        /// </summary>
        [Description("修改商家")]
        SellerManage_Modifyseller = 602,
        /// <summary>
        /// 商家管理/删除商家
        /// </summary>
        [Description("删除商家")]
        SellerManage_Removeseller = 603,
        /// <summary>
        /// 商家管理/添加优免
        /// </summary>
        [Description("添加优免")]
        SellerManage_AddDerate = 604,
        /// <summary>
        /// 商家管理/修改优免
        /// </summary>
        [Description("修改优免")]
        SellerManage_ModifyDerate = 605,
        /// <summary>
        /// 商家管理/删除优免
        /// </summary>
        [Description("删除优免")]
        SellerManage_RemoveDerate = 606,
        /// <summary>
        /// 商家管理/添加优免卷
        /// </summary>
        [Description("添加优免卷")]
        SellerManage_AddDerateTicket = 607,
        /// <summary>
        /// 中央缴费
        /// </summary>
        [Description("中央缴费")]
        CenterCharge = 7
    }

    /// <summary>
    /// 对象类型
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// 未知
        /// </summary>
        [Description("未知")]
        Unknown = -1,
        /// <summary>
        /// 公司
        /// </summary>
        [Description("公司")]
        Company = 0,
        /// <summary>
        /// 小区
        /// </summary>
        [Description("小区")]
        Village = 1,
        /// <summary>
        /// 车场
        /// </summary>
        [Description("车场")]
        Parking = 2,
        /// <summary>
        /// 区域
        /// </summary>
        [Description("区域")]
        Area = 3,
        /// <summary>
        /// 岗亭
        /// </summary>
        [Description("岗亭")]
        Box = 4,
        /// <summary>
        /// 通道
        /// </summary>
        [Description("通道")]
        Gate = 5,
        /// <summary>
        /// 通道设备
        /// </summary>
        [Description("通道设备")]
        GateDevices=6,
        /// <summary>
        /// 安防区域
        /// </summary>
        [Description("安防区域")]
        DMArea = 7,
        /// <summary>
        /// 业主
        /// </summary>
        [Description("业主")]
        Owner = 8,
    }

    /// <summary>
    /// 停车场用户权限枚举
    /// </summary>
    public enum ParkUserPurview
    {
        /// <summary>
        /// 岗亭管理
        /// </summary>
        [Description("岗亭管理")]
        PK0107 = -1,
        /// <summary>
        /// 退出权限
        /// </summary>
        [Description("退出权限")]
        PK010701 = 0,
        /// <summary>
        /// 异常放行
        /// </summary>
        [Description("异常放行")]
        PK010702 = 1,
        /// <summary>
        /// 免费放行
        /// </summary>
        [Description("免费放行")]
        PK010703 = 2,
        /// <summary>
        /// 当班详情
        /// </summary>
        [Description("当班详情")]
        PK010704 = 3,
        /// <summary>
        /// 常用工具
        /// </summary>
        [Description("常用工具")]
        PK010705 = 4,
        /// <summary>
        /// 系统设置
        /// </summary>
        [Description("系统设置")]
        PK010706 = 5,
        /// <summary>
        /// 手动出入场
        /// </summary>
        [Description("手动出入场")]
        PK010707 = 6,
        /// <summary>
        /// 消费打折
        /// </summary>
        [Description("消费打折")]
        PK010708 = 7,
        /// <summary>
        /// 手动放行
        /// </summary>
        [Description("手动放行")]
        PK010709 = 8,
        /// <summary>
        /// 车队模式
        /// </summary>
        [Description("车队模式")]
        PK010710 = 9,
        /// <summary>
        /// 免费放行
        /// </summary>
        [Description("免费放行")]
        PK010711 = 10
    }

    /// <summary>
    /// DM对象枚举
    /// </summary>
    public enum DMAreaType
    {
        /// <summary>
        /// 区域
        /// </summary>
        [Description("区域")]
        Area = 1,
        /// <summary>
        /// 大楼
        /// </summary>
        [Description("大楼")]
        Building = 2,
        /// <summary>
        /// 楼层
        /// </summary>
        [Description("楼层")]
        Floor = 3,
        /// <summary>
        /// 房间
        /// </summary>
        [Description("房间")]
        Room = 4
    }

    /// <summary>
    /// LED显示规则
    /// </summary>
    public enum LedRuleType
    {
        /// <summary>
        /// 剩余车位数
        /// </summary>
        [Description("剩余车位数")]
        CarBitNum = 1,
        /// <summary>
        /// 临时车入场成功
        /// </summary>
        [Description("临时车入场成功")]
        TempCarInOK = 2,
        /// <summary>
        /// 临时车入场失败
        /// </summary>
        [Description("临时车入场失败")]
        TempCarInFailed = 3,

        /// <summary>
        /// 固定车入场成功
        /// </summary>
        [Description("固定车入场成功")]
        FixedCarInOk=4,
        /// <summary>
        /// 固定车出场成功
        /// </summary>
        [Description("固定车出场成功")]
        FixedCarOutOk = 5,
        /// <summary>
        /// 固定车入场失败
        /// </summary>
        [Description("固定车入场失败")]
        FixedCarInFailed = 6,


        /// <summary>
        /// 临时车出场待支付
        /// </summary>
        [Description("临时车出场待支付")]
        TempCarOutWaitPay = 7,
        /// <summary>
        /// 临时车出场成功
        /// </summary>
        [Description("临时车出场成功")]
        TempCarOutOk = 8,
        /// <summary>
        /// 出场取消放行
        /// </summary>
        [Description("出场取消放行")]
        TempCarCancelOut = 9,
        /// <summary>
        /// 出场异常放行
        /// </summary>
        [Description("出场异常放行")]
        TempCarExceptOut = 10,
        /// <summary>
        /// 固定车出场失败
        /// </summary>
        [Description("固定车出场失败")]
        FixedCarOutFailed = 11,
        /// <summary>
        /// 临时车出场失败
        /// </summary>
        [Description("临时车出场失败")]
        TempCarOutFailed = 12,

        /// <summary>
        /// 储值卡入场成功
        /// </summary>
        [Description("储值卡入场成功")]
        ValueCarInOk = 13,
        /// <summary>
        /// 储值卡出场成功
        /// </summary>
        [Description("储值卡出场成功")]
        ValueCarOutOk = 14,

        /// <summary>
        /// 余位屏设置
        /// </summary>
        [Description("余位屏设置")]
        ResidualScreen=15

    }

    /// <summary>
    /// 设备状态
    /// </summary>
    public enum DeviceStatus
    {
        /// <summary>
        /// 在线
        /// </summary>
        [Description("在线")]
        Online = 0,
        /// <summary>
        /// 部分断开
        /// </summary>
        [Description("部分断开")]
        PartialOffline = 1,
        /// <summary>
        /// 断开
        /// </summary>
        [Description("断开")]
        Offline = 2
    }

}
