/*
 * Holds process-wide static state for the parking settings program: the logged-in user, the backup
 * options, a logger, and the single car park with lookup tables of its areas, boxes, gates, users,
 * car models and car types. InitLoginData fills that state. It requires exactly one car park
 * record, attaches the park's village, then loads each related list keyed by its ID. The tables
 * start empty, so lookups made before a successful call find nothing.
 */
using Common.Core;
using Common.Entities;
using Common.Services;
using ParkSetting.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ParkSetting.Common
{
    public class ShareData
    {
        /// <summary>
        /// 最近一次备份数据库时间
        /// </summary>
        public static String LastBackUpDataBaseTime = "";

        /// <summary>
        /// 是否自动备份Mysql数据
        /// </summary>
        public static bool IsAutoBackUpMysqlData = false;
        /// <summary>
        /// 备份Mysql数据路径
        /// </summary>
        public static string BackUpMysqlDataPath = "";

        /// <summary>
        /// 数据备份过程方式：“0”表次数，“1”表天数，“2”表日期
        /// </summary>
        public static int MySqlBackupType = 0;

        /// <summary>
        /// 登陆的用户
        /// </summary>
        public static SysUser LoginUser = null;

        /// <summary>
        /// 登陆日期
        /// </summary>
        public static DateTime LoginDateTime = DateTime.Now;

        public static Window MainWindow = null;
        /// <summary>
        /// Created once, when the class is first used, under the name given here; Loger exposes it
        /// read-only.
        /// </summary>
        private static Logger _Loger = global::Common.Core.LogManager.GetLogger("主程序");
        public static Logger Loger
        {
            get { return _Loger; }
        }

        /// <summary>
        /// 车场信息
        /// </summary>
        public static BaseParkinfo Parkinfo = null;

        /// <summary>
        /// 车场中区域信息，key为<see cref="ParkArea.AreaID"/>
        /// </summary>
        public static Dictionary<string, ParkArea> Areas = new Dictionary<string, ParkArea>();
        /// <summary>
        /// 车场中收费箱信息，key为<see cref="ParkBox.BoxID"/>
        /// </summary>
        public static Dictionary<string, ParkBox> Boxs = new Dictionary<string, ParkBox>();
        /// <summary>
        /// 车场中道闸信息，key为<see cref="ParkGate.GateID"/>
        /// </summary>
        public static Dictionary<string, ParkGate> Gates = new Dictionary<string, ParkGate>();
        /// <summary>
        /// 系统用户信息,key为<see cref="SysUser.RecordID"/>
        /// </summary>
        public static Dictionary<string, SysUser> SysUsers = new Dictionary<string, SysUser>();
        /// <summary>
        /// 车型信息，key为<see cref="ParkCarModel.CarModelID"/>
        /// </summary>
        public static Dictionary<string, ParkCarModel> CarModels = new Dictionary<string, ParkCarModel>();
        /// <summary>
        /// 车辆类型信息，key为<see cref="ParkCarType.CarTypeID"/>
        /// </summary>
        public static Dictionary<string, ParkCarType> CarTypes = new Dictionary<string, ParkCarType>();

        /// <summary>
        /// 是否存在车场数据
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static bool InitLoginData(out string errMsg)
        {
            // Stays empty when the method returns true; each false return sets it to a message
            // naming the problem.
            errMsg = "";
            var ParkingList = ParkingServices.QueryAllParking();
            // Exactly one car park must exist. Both two or more records and zero records fail
            // before any shared state is touched.
            if (ParkingList.Count > 1)
            {
                errMsg = "数据异常:存在多个车场信息。";
                return false;
            }
            else if (ParkingList.Count <= 0)
            {
                errMsg = "数据异常:未找到车场数据。";
                return false;
            }
            // Parkinfo is assigned before the village check, so a missing village returns false
            // with Parkinfo already set but no tables loaded.
            Parkinfo = ParkingList[0];
            // The village is looked up by the park's VID and stored on the park object itself.
            Parkinfo.Village = VillageServices.QueryVillageByRecordId(Parkinfo.VID);
            if (Parkinfo.Village == null)
            {
                errMsg = "数据异常:未找到小区基础数据。";
                return false;
            }
            //加载数据
            foreach (var item in ParkAreaServices.GetParkAreaByParkingId(Parkinfo.PKID))
            {
                // Each loop uses Dictionary.Add, which throws ArgumentException on a key already
                // present, so IDs must be unique and the tables must be empty when this runs.
                Areas.Add(item.AreaID, item);
            }
            foreach (var item in ParkBoxServices.QueryByParkingID(Parkinfo.PKID))
            {
                Boxs.Add(item.BoxID, item);
            }
            foreach (var item in ParkGateServices.QueryByParkingId(Parkinfo.PKID))
            {
                Gates.Add(item.GateID, item);
            }
            foreach (var item in SysUserServices.QuerySysUserByParkingId(Parkinfo.PKID))
            {
                SysUsers.Add(item.RecordID, item);
            }
            foreach (var item in ParkCarModelServices.QueryByParkingId(Parkinfo.PKID))
            {
                CarModels.Add(item.CarModelID, item);
            }
            foreach (var item in ParkCarTypeServices.QueryParkCarTypeByParkingId(Parkinfo.PKID))
            {
                CarTypes.Add(item.CarTypeID, item);
            }
            // A true result means Parkinfo, its Village and all six tables are loaded for the one
            // car park.
            return true;
        }
    }
}
