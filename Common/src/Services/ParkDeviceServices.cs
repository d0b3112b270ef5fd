/*
 * Writes parking devices to table ParkDevice and reads the live ones (DataStatus<2), either all of
 * them or those of one gate. Add, Update and Delete all run through ServiceSql.Write, so each
 * returns false after logging on an exception. Delete sets DataStatus=2 instead of removing the
 * row. GetDeviceMaxId reads the highest numeric DeviceNo so that a new device can be numbered.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Entities.Parking;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 设备服务
    /// </summary>
    public static class ParkDeviceServices
    {
        private static Logger logger = LogManager.GetLogger("设备服务");

        /// <summary>
        /// Names must match ParkDevice properties. DeviceID is listed, so it is also written back
        /// on update.
        /// </summary>
        private const string Columns = "DeviceID,GateID,DeviceType,PortType,IpAddr,IpPort,UserName,UserPwd,DeviceNo,IsCapture,IsSVoice,IsCarBit,ControllerType,IsContestDev,DisplayMode,IsMonitor,NoeffectOpenGate";

        /// <summary>
        /// 添加设备；没有编号（DeviceID）时生成一个
        /// </summary>
        public static bool Add(ParkDevice model)
        {
            // A DeviceID the caller has set is kept; only an empty one gets a new GUID string.
            if (model.DeviceID.IsEmpty())
            {
                model.DeviceID = GuidGenerator.GetGuidString();
            }
            return ServiceSql.Write(logger, "添加设备失败", db => ServiceSql.Insert(db, "ParkDevice", model, Columns) > 0);
        }

        /// <summary>
        /// 修改设备
        /// </summary>
        public static bool Update(ParkDevice model)
        {
            return ServiceSql.Write(logger, "修改设备失败", db => ServiceSql.Update(db, "ParkDevice", model, Columns, "DeviceID") > 0);
        }

        /// <summary>
        /// 删除设备
        /// </summary>
        public static bool Delete(string deviceID)
        {
            // True only if a live row was marked deleted; a second delete of the same DeviceID
            // gives false.
            return ServiceSql.Write(logger, "删除设备失败", db => ServiceSql.Delete(db, "ParkDevice", "DeviceID", deviceID) > 0);
        }

        /// <summary>
        /// 设备编号（DeviceNo）中最大的数字，用来给新设备编号
        /// </summary>
        public static int GetDeviceMaxId()
        {
            // DeviceNo is cast to a signed number before max. For live numbers 3 and 12 the result
            // is 12, and with no live rows it is 0.
            return ServiceSql.MaxNo("ParkDevice", "DeviceNo");
        }

        /// <summary>
        /// 全部设备
        /// </summary>
        public static List<ParkDevice> QueryParkDeviceAll()
        {
            return ServiceSql.List<ParkDevice>("select * from ParkDevice where DataStatus<2");
        }

        /// <summary>
        /// 通道的设备
        /// </summary>
        public static List<ParkDevice> QueryParkDeviceByGateRecordId(string gateID)
        {
            // Returns every live device of the gate, in no stated order.
            return ServiceSql.List<ParkDevice>("select * from ParkDevice where GateID=@GateID and DataStatus<2", "GateID", gateID);
        }
    }
}
